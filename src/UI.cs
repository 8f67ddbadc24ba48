using UnityEngine;

/// <summary>
/// UI class, stores global references for fast acesss.
/// </summary>
public class UI : MonoBehaviour
{
	/// <summary>
	/// The text for our instructions.
	/// </summary>
	public tk2dTextMesh TextInstructions;
	
	/// <summary>
	/// The text for our score.
	/// </summary>
	public ScoreText TextScore;
	/// <summary>
	/// The text for our score label.
	/// </summary>
	public ScoreText LabelScore;

	/// <summary>
	/// The text for our gem count.
	/// </summary>
	public ScoreText TextGemCount;
	/// <summary>
	/// The text for our gem count label.
	/// </summary>
	public ScoreText LabelGemCount;

	/// <summary>
	/// The text for the highest score.
	/// </summary>
	public ScoreText TextScoreHighest;
	/// <summary>
	/// The text for our highest score label.
	/// </summary>
	public ScoreText LabelScoreHighest;

	/// <summary>
	/// The text for our life count.
	/// </summary>
	public ScoreText TextLives;
	/// <summary>
	/// The text for our life count label.
	/// </summary>
	public ScoreText LabelLives;

	/// <summary>
	/// The text for our message overlay.
	/// </summary>
	public SpriteFade TextStatus;

	/// <summary>
	/// The container for our score content.
	/// </summary>
	public GameObject ScoreContainer;

	/// <summary>
	/// The container for our highest score content.
	/// </summary>
	public GameObject ScoreHighestContainer;
	
	/// <summary>
	/// The container for our gem content.
	/// </summary>
	public GameObject GemContainer;

	/// <summary>
	/// The container for our life content.
	/// </summary>
	public GameObject LifeContainer;

	/// <summary>
	/// The tutorial container.
	/// </summary>
	public GameObject TutorialContainer;
	
	/// <summary>
	/// The in game menu button.
	/// </summary>
	public GameObject ButtonInGameMenu;
	
	/// <summary>
	/// The game title.
	/// </summary>
	public tk2dTextMesh GameTitle;

	/// <summary>
	/// These start hidden so other code can show them when needed.
	/// </summary>
	private void Start()
	{
		// Get rid of anything inactive
		TutorialContainer.SetActive(false);
		GameTitle.gameObject.SetActive(false);
		ButtonInGameMenu.SetActive(false);
	}
}
