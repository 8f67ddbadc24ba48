/*
 * Sets up one level button in the level-select list and opens its level when tapped, but only if
 * the level is unlocked.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class ListItemLevelSelect : MonoBehaviour
{
	public tk2dTextMesh LevelNumber;
	public tk2dSprite[] Stars;
	public string BackgroundSpriteNormal;
	public string BackgroundSpriteLocked;
	public tk2dUIUpDownButton ButtonObject;

	public ScreenLevelBase Level;

	bool _unlocked;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetupLevel(ScreenLevelBase level, int levelNumber, int starCount, bool unlocked)
	{
		#region text
		Level = level;

		LevelNumber.text = levelNumber.ToString();

		Color color = new Color(1,1,1,.2f);
		for(int i = 0; i < Stars.Length; i++)
		{
			// Star i is lit when starCount >= i+1. With 3 stars and starCount 2, the first two are
			// white and the third is white at 20% alpha. All stars are hidden when the level is
			// locked.
			Stars[i].color = starCount >= i+1 ? Color.white : color;
			Stars[i].gameObject.SetActive(unlocked);
		}

		gameObject.SetActive(true);

		tk2dSprite background;

		// Both up and down states get the same sprite, so pressing the button never changes its
		// locked or unlocked look.
		background = ButtonObject.upStateGO.GetComponent<tk2dSprite>();
		background.SetSprite(unlocked ? BackgroundSpriteNormal: BackgroundSpriteLocked);

		background = ButtonObject.downStateGO.GetComponent<tk2dSprite>();
		background.SetSprite(unlocked? BackgroundSpriteNormal: BackgroundSpriteLocked);

			LevelNumber.gameObject.SetActive(unlocked);

		_unlocked = unlocked;
		#endregion
	}

	// For UI Button event
	public void OnClickLoadLevel()
	{
		if(_unlocked)
			Singleton<ScreenManager>.Get.GoForwardToScreen(Level);
	}
}
