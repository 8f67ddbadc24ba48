using UnityEngine;

/// <summary>
/// Controls the tutorial screen.
/// </summary>
public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// The hand sprite
	/// </summary>
	public tk2dSprite Hand;

	/// <summary>
	/// The tap sprite.
	/// </summary>
	public tk2dSprite Tap;

	/// <summary>
	/// Total loop progress.
	/// </summary>
	private float _progress;

	private void OnEnable()
	{
		_progress = 0.0f;

		UpdateState();
	}

	private void Update()
	{
		// One loop takes two thirds of a second; subtracting 1 rather than zeroing keeps the
		// overshoot.
		_progress += (Time.deltaTime * 1.5f);
		if(_progress >= 1.0f)
		{
			_progress--;
		}

		UpdateState();
	}

	private void UpdateState()
	{
		// The tap grows from zero to full scale while fading from opaque to clear each loop.
		Tap.scale = new Vector3(_progress, _progress, Tap.scale.z);
		Tap.color = new Color(Tap.color.r, Tap.color.g, Tap.color.b, 1.0f - _progress);
	}
}
