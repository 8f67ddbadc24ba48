using UnityEngine;

/// <summary>
/// Triggers things leaving the screen.
/// </summary>
public class TriggerOutOfBounds : MonoBehaviour
{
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
	/// Signals other trigger has exited the area.
	/// </summary>
	/// <param name="other">Other collider.</param>
	private void OnTriggerExit(Collider other)
	{
		if(OnTriggerExitEvent != null)
		{
			// Passes this trigger's collider first and the exiting collider second.
			OnTriggerExitEvent(this.collider, other);
		}
	}
}
