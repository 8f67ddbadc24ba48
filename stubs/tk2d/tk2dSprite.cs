// Stand-in for 2D Toolkit's sprites: the colour, scale and sprite name the scripts set; no mesh is built.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// The name of the sprite shown, from the sprite collection.
	/// </summary>
	public string spriteName;

	public void SetSprite(string name)
	{
		spriteName = name;
	}

	/// <summary>
	/// Rebuilds the mesh; nothing is drawn here.
	/// </summary>
	public void ForceBuild()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	/// <summary>
	/// The part of the sprite shown, from 0 to 1 on each axis.
	/// </summary>
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}
