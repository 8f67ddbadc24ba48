/*
 * Animates a popup in and out by tweening its scale between its scene scale and ScaleHidden, while
 * fading the listed text meshes and sprites between zero and their original alpha. Awake records
 * those original alphas in _targetAlpha, texts first and then sprites, and makes everything
 * invisible. Both fade lambdas walk the arrays in that same order to index it. ClosePopup leaves
 * the object active until a separate tween reaches its end.
 */
using UnityEngine;
using Prime31.GoKitLite;
using System;

public class PopupWindow : MonoBehaviour
{
	private Vector3 onUpScale;
	public Vector3 ScaleHidden = new Vector3(.9f, .9f, .9f);

	public float TweenDurationShow = .2f;
	public float TweenDurationHide = .1f;
	
	public float FadeDurationShow = .1f;
	public float FadeDurationHide = .1f;
	
	public tk2dTextMesh[] FadeControlTexts;
	public tk2dBaseSprite[] FadeControlSprites;

	float[] _targetAlpha;
	
	void Awake()
	{
		// The scale set in the scene is the shown size; the object starts shrunk to ScaleHidden.
		onUpScale = transform.localScale;
		transform.localScale = ScaleHidden;
		
		_targetAlpha = new float[FadeControlTexts.Length + FadeControlSprites.Length];
		int i = 0;
		foreach(tk2dTextMesh mesh in FadeControlTexts)
		{
			_targetAlpha[i++] = mesh.color.a;
			mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, 0);
		}
		foreach(tk2dBaseSprite sprite in FadeControlSprites)
		{
			_targetAlpha[i++] = sprite.color.a;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		}

	}

	public void ClosePopup()
	{
		if(!gameObject.activeSelf)
			return;

		// Snaps to the shown scale first, so the shrink always starts from the same size.
		transform.localScale = onUpScale;
		GoKitLite.instance.scaleTo(gameObject.transform, TweenDurationHide, ScaleHidden, 0, GoKitLiteEasing.Sinusoidal.EaseOut);

		Action<Transform, float> alphaChanger = (Transform trans, float dt) =>
		{
			int i = 0;
			foreach(tk2dTextMesh mesh in FadeControlTexts)
			{
				float a = _targetAlpha[i++];
				// dt runs from 0 to 1 over FadeDurationHide, so alpha falls from the recorded
				// value to 0; at dt 0.5 an alpha of 0.8 becomes 0.4.
				mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, (1-dt)*a);
			}
			foreach(tk2dBaseSprite sprite in FadeControlSprites)
			{
				float a = _targetAlpha[i++];
				sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (1-dt)*a);
			}
		};
		GoKitLite.instance.customAction(gameObject.transform, FadeDurationHide, alphaChanger, 0,	GoKitLiteEasing.Linear.EaseNone);

		// Deactivates only when this tween completes. Until then, activeSelf checks here and in
		// ScreenGame still see the popup as open during its fade.
		Action<Transform, float> finishing = (Transform trans, float dt) =>
		{
			if(dt >= 1)
			{
				gameObject.SetActive(false);
			}
		};
		GoKitLite.instance.customAction(gameObject.transform, FadeDurationHide, finishing, 0, GoKitLiteEasing.Linear.EaseNone);
	}

	public void ShowPopup()
	{
		gameObject.SetActive(true);

		transform.localScale = ScaleHidden;
		GoKitLite.instance.scaleTo(gameObject.transform, TweenDurationShow, onUpScale, 0, GoKitLiteEasing.Elastic.EaseOut);

		Action<Transform, float> alphaChanger = (Transform trans, float dt) =>
		{
			int i = 0;
			foreach(tk2dTextMesh mesh in FadeControlTexts)
			{
				float a = _targetAlpha[i++];
				mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, dt*a);
			}
			foreach(tk2dBaseSprite sprite in FadeControlSprites)
			{
				float a = _targetAlpha[i++];
				sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, dt*a);
			}
		};
		GoKitLite.instance.customAction(gameObject.transform, FadeDurationShow, alphaChanger, 0,	GoKitLiteEasing.Linear.EaseNone);
	}
}
