using UnityEngine;

/// <summary>
/// Triggers a specific area at center of the screen. Useful for events that don't need real physics to trigger correctly.
/// </summary>
public class TriggerScreenCenter : MonoBehaviour
{
	/// <summary>
	/// Called when another trigger enters.
	/// </summary>
	public event GameManager.TriggerEvent OnTriggerEnterEvent;

	/// <summary>
	/// Called when another trigger exits.
	/// </summary>
	public event GameManager.TriggerEvent OnTriggerExitEvent;
	
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// Signals other trigger has entered the area.
	/// </summary>
	/// <param name="other">Other collider.</param>
	private void OnTriggerEnter(Collider other)
	{
		if(OnTriggerEnterEvent != null)
		{
			// Both events pass this trigger's own collider first, then the other collider.
			OnTriggerEnterEvent(this.collider, other);
		}
	}

	/// <summary>
	/// Signals other trigger has exited the area.
	/// </summary>
	/// <param name="other">Other collider.</param>
	private void OnTriggerExit(Collider other)
	{
		// Nothing is raised when no handler is attached.
		if(OnTriggerExitEvent != null)
		{
			OnTriggerExitEvent(this.collider, other);
		}
	}
}
