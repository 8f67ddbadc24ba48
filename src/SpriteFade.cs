using UnityEngine;

/// <summary>
/// Shows a status text and fades it out.
/// </summary>
public class SpriteFade : SpriteEffectBase
{
	/// <summary>
	/// The text to show and fade.
	/// </summary>
	public tk2dTextMesh TextObj;

	/// <summary>
	/// Shows the text at full alpha and fades it out; timeScale 1 fades in one second, 0.25 in four.
	/// </summary>
	public void Activate(string text, float timeScale)
	{
		TextObj.text = text;
		TimeScale = timeScale;

		Reset();
		Begin();
	}

	protected override void OnReset()
	{
		base.OnReset();

		TextObj.color = new Color(TextObj.color.r, TextObj.color.g, TextObj.color.b, 1.0f);
	}

	protected override void OnUpdate()
	{
		TextObj.color = new Color(TextObj.color.r, TextObj.color.g, TextObj.color.b, 1.0f - _progress);
	}
}
