/*
 * Fades a score text in over two seconds, or out over about three, each frame; ShowScore picks the
 * direction.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour
{
	public tk2dTextMesh TextObj;

	float _progress;

	bool _showing;

	// Use this for initialization
	void Start ()
	{
		ShowScore(false, true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		DoUpdate();
	}

	void DoUpdate()
	{
		_progress = Mathf.Clamp(_progress + Time.deltaTime * (_showing? .5f : .33f), 0, 1);
		TextObj.color = new Color(TextObj.color.r, TextObj.color.g, TextObj.color.b, _showing ? _progress : 1 - _progress);
	}

	public void ShowScore(bool show, bool force = false)
	{
		if(_showing != show)
		{
			_showing = show;
			_progress = 0;
		}

		// Force jumps straight to the final alpha and marks the fade complete.
		if(force)
		{
			TextObj.color = new Color(TextObj.color.r, TextObj.color.g, TextObj.color.b, show ? 1 : 0);
			_progress = 1;
		}
	}
}
