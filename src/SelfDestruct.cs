using UnityEngine;

/// <summary>
/// A simple self destruct for projectiles. Goes back into the pool.
/// </summary>
public class SelfDestruct : MonoBehaviour
{
	/// <summary>
	/// The time till destruct.
	/// </summary>
	public float TimeTillDestruct = 1.0f;

	/// <summary>
	/// Current progress towards destructiion.
	/// </summary>
	private float _progress;

	private void Start()
	{
	}

	/// <summary>
	/// Progress resets on Awake, so a pooled instance only restarts from zero if Awake runs again
	/// when reused.
	/// </summary>
	void Awake()
	{
		// Reset destructive progress
		_progress = 0.0f;
	}

	// Update is called once per frame
	private void Update()
	{
		_progress += Time.deltaTime;
		if(_progress >= TimeTillDestruct)
		{
			// Returns the object to the pool instead of destroying it.
			ObjectPoolController.Destroy(this.gameObject);
		}
	}
}
