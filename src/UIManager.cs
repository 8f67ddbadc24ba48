using UnityEngine;

/// <summary>
/// Shows the play HUD on the screens that want it and hides it on the others.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	/// <summary>
	/// The HUD; its object holds every HUD element.
	/// </summary>
	public UI UIObj;

	private bool _showGameUI;

	private void Update()
	{
		ApplyGameUI();
	}

	/// <summary>
	/// Shows or hides the HUD: the menu button and title, and the score, lives, instruction and status texts.
	/// Each text keeps what GemStackBase set for it. Without force the change lands on the next update.
	/// </summary>
	public void ShowGameUI(bool show, bool force)
	{
		_showGameUI = show;

		if(force)
		{
			ApplyGameUI();
		}
	}

	private void ApplyGameUI()
	{
		// Hiding the parent keeps each text's own active flag as GemStackBase left it.
		UIObj.gameObject.SetActive(_showGameUI);
		UIObj.ButtonInGameMenu.SetActive(_showGameUI);
		UIObj.GameTitle.gameObject.SetActive(_showGameUI);
	}
}
