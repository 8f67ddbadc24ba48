/*
 * Fades the title text in and later partly out, restarting on each enable, with time counted only
 * once the gem stack reports a proper start.
 */
using UnityEngine;

public class GameTitle : MonoBehaviour {
	public tk2dTextMesh TitleObj;
	
	private float _progress;
	
	void Start() {
		
	}
	
	void OnEnable() {
		ResetTitle();
	}

	void Update () {
		if (GemStackBase.Get.GetHasStartedProperly() == false) {
			return;
		}
		
		if (_progress <= 15) {
			_progress += Time.deltaTime;
			
			if (_progress >= 5) {
				float normalProgress = Mathf.Clamp(_progress - 5, 0, 0.75f);
				
				//Cannot start characters off faded out due to an engine issue
				if (_progress >= 14) {
					// Fade-out trace: at 14.25 s the alpha is 0.75, at 14.5 s it is 0.5, and from
					// 14.75 s it stays at 0.25. Progress past 15 s stops updating, so the alpha
					// holds at 0.25 rather than reaching zero.
					normalProgress = Mathf.Clamp(15 - Mathf.Clamp(_progress, 14, 15), 0.25f, 0.75f);
				}

				TitleObj.color = new Color(TitleObj.color.r, TitleObj.color.g, TitleObj.color.b, normalProgress);
			}
		}
	}
	
	/// <summary>
	/// Alpha goes to 0 and the timer to 0, so enabling the object again replays the whole sequence.
	/// </summary>
	private void ResetTitle() {
		TitleObj.color = new Color(TitleObj.color.r, TitleObj.color.g, TitleObj.color.b, 0);
		_progress = 0;
	}
}
