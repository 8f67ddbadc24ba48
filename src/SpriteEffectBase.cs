using UnityEngine;

/// <summary>
/// Handles visuals for a sprite explosion.
/// </summary>
public class SpriteEffectBase : MonoBehaviour
{
	/// <summary>
	/// The sprite container.
	/// </summary>
	public tk2dSprite SpriteObj;

	/// <summary>
	/// Tracks progress towards visualization complete.
	/// </summary>
	protected float _progress;

	protected bool _started;

	
	public float TimeScale = 1.0f;

	public bool IsFinished
	{
		get 
		{
			return _progress >= 1.0f;
		}
	}

	private void Start()
	{

	}
	
	// Update is called once per frame
	private void Update()
	{

		if(_started)
		{
			// Progress runs from 0 to 1 at TimeScale per second, e.g. TimeScale 2 finishes in half
			// a second.
			_progress = Mathf.Clamp(_progress + Time.deltaTime * TimeScale, 0.0f, 1.0f);
			OnUpdate();
			// Stops after the update that reached 1, so OnUpdate always sees the final value once.
			if(_progress >= 1.0f)
			{
					_started = false;
			}
		}
	}

	protected virtual void OnUpdate()
	{

	}

	public void Begin()
	{

		// Begin does not reset progress; call Reset first to replay a finished effect.
		_started = true;
		OnBegin();

	}
	
	public void Reset()
	{
		_progress = 0.0f;
		_started = false;
		OnReset();
	}

	protected virtual void OnReset()
	{

	}

	protected virtual void OnBegin()
	{

	}
}
