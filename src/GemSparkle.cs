/*
 * Sparkle effect that registers with GemStackBase on Awake and unregisters on destroy if that
 * singleton still exists. Sparkle reactivates the object and restarts a cycle in which the sprite
 * grows and fades in, then shrinks and fades out while spinning. After that it deactivates itself.
 */
using UnityEngine;

public class GemSparkle : MonoBehaviour {
	public tk2dSprite SpriteObj;
	
	private float _progress;
	
	void Awake() {
		GemStackBase.Get.RegisterSparkle(this);
	}
	
	void OnDestroy()
	{
		// The Exists check keeps teardown from reaching a stack that is already gone.
		if (GemStackBase.Exists)
		{
			GemStackBase.Get.UnRegisterSparkle(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// normalProgress rises by 3 per second (1.5 divided by 0.5), so fading in takes about a
		// third of a second and fading out another third. Rotation runs at 360 degrees per second
		// throughout. Deactivation stops Update until Sparkle is called again.
		_progress += Time.deltaTime * 1.5f;
		float normalProgress = _progress / 0.5f;
		
		if (normalProgress <= 1) {
			SpriteObj.color = new Color(SpriteObj.color.r, SpriteObj.color.g, SpriteObj.color.b, normalProgress);
			SpriteObj.scale = new Vector3(normalProgress, normalProgress, SpriteObj.scale.z);
			SpriteObj.transform.Rotate(new Vector3(0, 0, 360 * Time.deltaTime));
		} else if (normalProgress <= 2) {
			SpriteObj.color = new Color(SpriteObj.color.r, SpriteObj.color.g, SpriteObj.color.b, 2 - normalProgress);
			SpriteObj.scale = new Vector3(2 - normalProgress, 2 - normalProgress, SpriteObj.scale.z);
			SpriteObj.transform.Rotate(new Vector3(0, 0, 360 * Time.deltaTime));
		} else {
			gameObject.SetActive(false);
		}
	}
	
	public void Sparkle() {
		gameObject.SetActive(true);
		
		_progress = 0;
	}
}
