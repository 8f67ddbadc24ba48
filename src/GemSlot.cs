/*
 * Drives one gem slot's visuals: the front sprite, a back sprite revealed by a "set" animation
 * that opens two clipped sprites, crack overlays shown one stage at a time, and a pooled glass
 * particle burst. Awake collapses both clip rects and hides the back sprite and the cracks.
 * ChangeSprite should come before PerformSet, because the back sprite's name is the last front
 * name plus "Back".
 */
using UnityEngine;
using Prime31.GoKitLite;

public class GemSlot : MonoBehaviour {
	public tk2dSprite SpriteObj;
	public tk2dSprite SpriteBackObj;
	
	public tk2dSprite ContainerShellObj;
	
	public tk2dSprite[] CrackObj;
	
	public tk2dClippedSprite GetSetLeft;
	public tk2dClippedSprite GetSetRight;
	
	public ParticleSystem ParticleGlass;
	
	[HideInInspector]
	public Transform ParticleContainer;
	
	private string _lastSetSprite;
	private int _lastCrackedStage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void Awake() {
		// A left clip of zero width and a right clip starting at 1 leave both clipped sprites
		// fully hidden until PerformSet opens them.
		GetSetLeft.ClipRect = new Rect(GetSetLeft.ClipRect.x, GetSetLeft.ClipRect.y, 0, GetSetLeft.ClipRect.height);
		GetSetRight.ClipRect = new Rect(1, GetSetRight.ClipRect.y, GetSetRight.ClipRect.width, GetSetRight.ClipRect.height);

		SpriteBackObj.gameObject.SetActive(false);
		
		foreach (tk2dSprite sprite in CrackObj) {
			sprite.gameObject.SetActive(false);
		}
		
		_lastCrackedStage = 0;
	}
	
	public void ChangeSprite(string spriteName) {
		SpriteObj.SetSprite(spriteName);
		_lastSetSprite = spriteName;
	}
	
	public float GetSpriteHeight() {
		return ContainerShellObj.renderer.bounds.extents.y * 2;
	}
	
	public void PerformSet(bool forceEnd = false) {
		SpriteBackObj.gameObject.SetActive(true);
		SpriteBackObj.color = new Color(SpriteBackObj.color.r, SpriteBackObj.color.g, SpriteBackObj.color.b, 0);
		// After ChangeSprite("Red") this sets "RedBack". Without an earlier ChangeSprite the name
		// is just "Back".
		SpriteBackObj.SetSprite(_lastSetSprite + "Back");
		SpriteBackObj.ForceBuild();

		if (forceEnd == true) {
			GetSetLeft.ClipRect = new Rect(GetSetLeft.ClipRect.x, GetSetLeft.ClipRect.y, 1, GetSetLeft.ClipRect.height);
			GetSetRight.ClipRect = new Rect(0, GetSetRight.ClipRect.y, GetSetRight.ClipRect.width, GetSetRight.ClipRect.height);
			SpriteBackObj.color = new Color(SpriteBackObj.color.r, SpriteBackObj.color.g, SpriteBackObj.color.b, 1);
			
			return;
		}

		// Runs each tween step with the eased progress dt from 0 to 1. At 0.5, the left width and
		// the right start are both 0.5 and the back sprite is half opaque.
		System.Action<Transform, float> deleg = (trans, dt) => {
			GetSetLeft.ClipRect = new Rect(GetSetLeft.ClipRect.x, GetSetLeft.ClipRect.y, dt, GetSetLeft.ClipRect.height);
			GetSetRight.ClipRect = new Rect(1 - dt, GetSetRight.ClipRect.y, GetSetRight.ClipRect.width, GetSetRight.ClipRect.height);
			SpriteBackObj.color = new Color(SpriteBackObj.color.r, SpriteBackObj.color.g, SpriteBackObj.color.b, dt);
		};
		// The left sprite's transform serves only as the tween target; the tween runs 0.5 s with
		// no delay.
		GoKitLite.instance.customAction(GetSetLeft.transform, 0.5f, deleg, 0f, GoKitLiteEasing.Sinusoidal.EaseInOut);
	}
	
	public float Explode() {
		var particleObj = ObjectPoolController.Instantiate(ParticleGlass.gameObject, transform.position, transform.rotation);
		particleObj.transform.parent = transform.parent;
		var particlesObj = particleObj.GetComponent<ParticleSystem>();
		particlesObj.Play();
		
		// The burst is parented to this slot's parent rather than the slot, and its start lifetime
		// is returned so callers know how long it lasts.
		return particlesObj.startLifetime;
	}
	
	/// <summary>
	/// Returns true while more stages remain. With three crack sprites, calls return true, true,
	/// then false as the last crack shows. Further calls return false without changing anything.
	/// </summary>
	public bool CrackNextStage() {
		if (_lastCrackedStage >= CrackObj.Length) {
			return false;
		}
		
		CrackObj[_lastCrackedStage].gameObject.SetActive(true);
		CrackObj[_lastCrackedStage].ForceBuild();
		_lastCrackedStage++;
		
		if (_lastCrackedStage >= CrackObj.Length) {
			return false;
		}
		
		return true;
	}
	
public int GetCrackStages() {
		return CrackObj.Length;
	}
}
