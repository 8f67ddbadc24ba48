/*
 * Runs a grow, hold and shrink animation on ObjectToPresent. When growth finishes, it switches
 * every given gem slot to the chosen sprite and sets it. Show starts Grow, a tween completion
 * moves to Present, Update moves to Shrink after half a second, and another completion returns to
 * Inactive. Callers can poll IsInactive to know when the sequence is over.
 */
using UnityEngine;
using Prime31.GoKitLite;
using System.Collections.Generic;

public class PresentObject : MonoBehaviour
{
	enum State
	{
		Inactive,
		Grow,
		Present,
		Shrink
	};

	[SerializeField]
	private GameObject ObjectToPresent;	
	[SerializeField]
	private float MoveOnPresentAmount;

	State _state;
	/// <summary>
	/// Seconds since the last ChangeState; only the Present state reads it.
	/// </summary>
	float _stateProgress;
	List<GemSlot> _gems;
	int _chosenGemSpriteIndex;


	// Use this for initialization
	void Start ()
	{
		ChangeState(State.Inactive);
		Hide ();
	}
	
	// Update is called once per frame
	void Update ()
	{
        _stateProgress += Time.deltaTime;

        switch(_state)
        {
            case State.Present:
                if (_stateProgress >= 0.5f)
                {
                    ChangeState(State.Shrink);
                }
                break;
        }
	}

	public void Show(List<GemSlot> gems, int chosenGemSpriteIndex)
	{
		_gems = gems;
		_chosenGemSpriteIndex = chosenGemSpriteIndex;

		ObjectToPresent.SetActive(true);

		ChangeState(State.Grow);
	}

	public void Hide()
	{
		ChangeState(State.Inactive);
		ObjectToPresent.SetActive(false);
	}

	/// <summary>
	/// Runs the entry actions for the new state before recording it; the tween completion handlers
	/// call back into this method later.
	/// </summary>
	void ChangeState(State state)
	{
		switch(state)
		{
			case State.Present:
			{
				// _gems is set by this point, because Present is reached only from the Grow that
				// Show starts.
				foreach(GemSlot gem in _gems)
				{
					//update the sprite, as we're unlocking it.
					gem.ChangeSprite(Singleton<GemStackBase>.Get.GemSprites[_chosenGemSpriteIndex]);
					gem.PerformSet(true);
				}
				break;
			}
				
			case State.Grow:
			{
				AudioController.Play("MatchThis");

				GoKitLite.instance.localPositionTo(ObjectToPresent.transform, .5f, new Vector3(ObjectToPresent.transform.localPosition.x, MoveOnPresentAmount, ObjectToPresent.transform.localPosition.z), 0, GoKitLiteEasing.Sinusoidal.EaseInOut);
				GoKitLite.Tween t = GoKitLite.instance.scaleTo(ObjectToPresent.transform, .5f, new Vector3 (2, 2, 2), 0, GoKitLiteEasing.Sinusoidal.EaseIn);
			
				t.setCompletionHandler((Transform a) =>
				{
					//finished scaling
					ChangeState(State.Present);
				});
				
				break;
			}

            case State.Shrink:
            {
				GoKitLite.instance.localPositionTo(ObjectToPresent.transform, .5f, new Vector3(ObjectToPresent.transform.localPosition.x, 0, ObjectToPresent.transform.localPosition.z), 0, GoKitLiteEasing.Sinusoidal.EaseInOut);
                GoKitLite.Tween t = GoKitLite.instance.scaleTo(ObjectToPresent.transform, .5f, new Vector3(1, 1, 1), 0, GoKitLiteEasing.Sinusoidal.EaseOut);
			
				// Returning to Inactive leaves ObjectToPresent active at unit scale; only Hide
				// deactivates it.
				t.setCompletionHandler((Transform a) =>
				{
					//finished
					ChangeState(State.Inactive);
				});
                break;
            }
		}

		_state = state;
		_stateProgress = 0;
	}

    public bool IsInactive()
    {
        return _state == State.Inactive;
    }
}
