using UnityEngine;

/// <summary>
/// Handles visuals for a sprite explosion.
/// </summary>
public class SpriteExpandAndFade : SpriteEffectBase
{
	/// <summary>
	/// Maximum amount to scale sprite.
	/// </summary>
	public float MaxScale = 5.0f;

	protected override void OnUpdate()
	{
		// Scale sprite
		SpriteObj.transform.localScale = Vector3.one * (1.0f + _progress * MaxScale);

		// Update color
		SpriteObj.color = new Color(1, 1, 1, 1.0f - _progress);
	}

	protected override void OnReset()
	{
		base.OnReset();

		if(SpriteObj != null)
		{
			SpriteObj.transform.localScale = Vector3.one;
			SpriteObj.color = Color.white;
		}
	}
}
