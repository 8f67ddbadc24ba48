using UnityEngine;

/// <summary>
/// Handles visuals for a sprite explosion.
/// </summary>
public class SpriteEffectParticle : SpriteEffectBase
{
	/// <summary>
	/// The particle system for our effects.
	/// </summary>
	public ParticleSystem Particles;

	/// <summary>
	/// Transparent, white color.
	/// </summary>
	private Color _transparent = new Color(1, 1, 1, 0);

	protected override void OnReset()
	{
		base.OnReset();

		// Stop for now
		Particles.Stop();

		if(SpriteObj != null)
		{
			SpriteObj.color = Color.white;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// The sprite is hidden once a tenth of the effect has passed, leaving only the particles.
		if(SpriteObj != null && _progress > 0.1f)
		{
			SpriteObj.color = _transparent;
		}
	}

	protected override void OnBegin()
	{
		base.OnBegin();

		// Particles take the game's FavColor at each Begin.
		Particles.startColor = Singleton<GameManager>.Get.FavColor;
		Particles.Play();
	}
}
