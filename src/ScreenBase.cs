/*
 * Base for screens switched by the screen manager. It calls subclass hooks for start, update,
 * activation and deactivation, and tracks _isActive for input guards. It also disables any
 * attached logic at start until EnableLogic turns it on.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour
{
	public bool ShowGameUI = false;
	public GemStackBase Logic;	//only some screens have this
	
	protected bool _isActive = false;

	// Use this for initialization
	void Start ()
	{
		if(Logic != null)
		{
			Logic.enabled = false;
		}

		OnStart();
	}

	protected virtual void OnUpdate()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		OnUpdate();
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnScreenActivated()
	{
		_isActive = true;
	}
	
	protected virtual void OnScreenDeactivated()
	{
		_isActive = false;
	}

	public void EnableLogic(bool enable)
	{
		if(Logic != null)
		{
			Logic.Enable(enable);
		}
	}

	public void ResetLogic()
	{
		if(Logic != null)
		{
			Logic.ResetState();
		}
	}

	public void ScreenActivated()
	{
		OnScreenActivated();
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
	}

	public void ScreenDeactivated()
	{
		OnScreenDeactivated();
	}
}
