// The game's two scenes, built in code from the real classes with the values a scene would hold.
// Sprites are names only. Components are added in the order their Start needs, GameManager first,
// as the script execution order would set it.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Handed to the gem logic as its GemSprites in BuildGameScreen, so the logic holds this same
	/// array, not a copy: editing an entry here changes what the running logic sees.
	/// </summary>
	public static readonly string[] GemColours = { "Red", "Green", "Blue", "Purple" };

	/// <summary>
	/// The screens of the Game scene, as ScreenManager holds them.
	/// </summary>
	public static ScreenBase[] Screens;

	/// <summary>
	/// The game screen's play logic, which the scene's touch area sends its touches to.
	/// </summary>
	public static GemStackBase Logic;

	/// <summary>
	/// Only stores the two builders under their scene names; nothing is built until a builder is
	/// invoked. Each BuildGame call replaces the static Screens and Logic with the new scene's
	/// objects.
	/// </summary>
	public static void Register()
	{
		Application.Scenes["Preload"] = BuildPreload;
		Application.Scenes["Game"] = BuildGame;
	}

	static void BuildPreload()
	{
		// 1136 is the same height as the Game camera and its native resolution, so both scenes
		// report one screen height.
		Add<Camera>("Main Camera", null).pixelHeight = 1136;
		Add<Preload>("Preload", null);
	}

	static void BuildGame()
	{
		Camera camera = Add<Camera>("Main Camera", null);
		camera.pixelHeight = 1136;
		// The tk2d camera goes on the Main Camera's own object, not on a child.
		tk2dCamera tk2dCamera = camera.gameObject.AddComponent<tk2dCamera>();
		tk2dCamera.NativeResolution = new Vector2(640, 1136);
		// At 100 pixels per unit, the 640 by 1136 native view is 6.4 by 11.36 units, so its top
		// and bottom edges lie 5.68 units from the centre; the play-field heights in
		// BuildGameScreen are measured against that.
		tk2dCamera.CameraSettings.orthographicPixelsPerMeter = 100;

		GameManager gameManager = Add<GameManager>("GameManager", null);
		gameManager.CameraObj = tk2dCamera;

		AudioController audio = Add<AudioController>("AudioController", null);
		// sounds and lengths are parallel arrays read by index: a sound added without a length
		// makes the loop below throw IndexOutOfRangeException, while a spare length is ignored
		// because the loop runs over sounds.Length.
		string[] sounds = { "ButtonClick", "ButtonClickDenied", "ChangeColor", "ChangeColorChosen", "CorrectColor", "GemExplode", "GemFall", "GemFallStop", "GemMismatch", "GemSetExplode", "MatchThis", "Respawn", "Game" };
		float[] lengths = { 0.2f, 0.3f, 0.2f, 0.2f, 0.5f, 0.8f, 0.6f, 0.3f, 1.2f, 0.8f, 0.7f, 1.0f, 90f };
		audio.Items = new AudioController.AudioItem[sounds.Length];
		for(int i = 0; i < sounds.Length; i++)
		{
			audio.Items[i] = new AudioController.AudioItem { Name = sounds[i], Length = lengths[i] };
		}

		AdManager ads = Add<AdManager>("AdManager", null);
		// These Android values are the zone and app names the tests expect in the log; the iOS
		// config keeps every field at its default.
		ads.AdZonesAndroid = new AdManager.AdManagerConfig { AdZoneNonReward = "zone-interstitial", AdZoneRewarding = "zone-rewarded", AppId = "app-id" };
		ads.AdZonesIOS = new AdManager.AdManagerConfig();

		LeaderboardManager leaderboards = Add<LeaderboardManager>("LeaderboardManager", null);
		// The size 3 is set separately from boards, so it must match boards.Length: more names
		// make the loop throw, and fewer leave null entries.
		leaderboards.LeaderboardsAndroid = new LeaderboardManager.LeaderboardConfig[3];
		string[] boards = { "leaderboard_normal_mode", "leaderboard_hardcore_mode", "leaderboard_simonsays_mode" };
		for(int i = 0; i < boards.Length; i++)
		{
			// The id takes the word between the first two underscores: "leaderboard_hardcore_mode"
			// splits into leaderboard, hardcore and mode, giving "board-hardcore". A name with no
			// underscore makes index 1 throw.
			leaderboards.LeaderboardsAndroid[i] = new LeaderboardManager.LeaderboardConfig { LeaderboardRef = boards[i], LeaderboardId = "board-" + boards[i].Split('_')[1] };
		}
		// iOS gets an empty array, not null.
		leaderboards.LeaderboardsIOS = new LeaderboardManager.LeaderboardConfig[0];

		AchievementManager achievements = Add<AchievementManager>("AchievementManager", null);
		string[] refs = { "points1k", "points2k", "points3k", "points4k", "stack5", "stack10", "stack15", "stack20" };
		achievements.AchievementsAndroid = new AchievementManager.AchievementConfig[refs.Length];
		for(int i = 0; i < refs.Length; i++)
		{
			// For "stack10" this gives the ref "achievement_stack10" and the id "id-stack10"; the
			// ids are what the achievements log lists.
			achievements.AchievementsAndroid[i] = new AchievementManager.AchievementConfig { AchievementRef = "achievement_" + refs[i], AchievementId = "id-" + refs[i] };
		}

		Add<GarbageCollectManager>("GarbageCollectManager", null);

		UIManager uiManager = Add<UIManager>("UIManager", null);
		UI ui = Add<UI>("UI", uiManager.transform);
		uiManager.UIObj = ui;
		Transform hud = ui.transform;
		// Texts made with alpha 1 start visible; the status and title texts below pass 0 and start
		// fully transparent.
		ui.TextInstructions = Text("TextInstructions", hud, "", 1);
		// Score sits at (0, 5), best just under it at (0, 4.5), gems to its left at x -2 and lives
		// to its right at x 2, in units from the centre.
		ui.ScoreContainer = Node("ScoreContainer", hud, 0, 5).gameObject;
		ui.TextScore = Score("TextScore", ui.ScoreContainer.transform, "0");
		ui.LabelScore = Score("LabelScore", ui.ScoreContainer.transform, "SCORE");
		ui.ScoreHighestContainer = Node("ScoreHighestContainer", hud, 0, 4.5f).gameObject;
		ui.TextScoreHighest = Score("TextScoreHighest", ui.ScoreHighestContainer.transform, "0");
		ui.LabelScoreHighest = Score("LabelScoreHighest", ui.ScoreHighestContainer.transform, "BEST");
		ui.GemContainer = Node("GemCountContainer", hud, -2, 5).gameObject;
		ui.TextGemCount = Score("TextGemCount", ui.GemContainer.transform, "0");
		ui.LabelGemCount = Score("LabelGemCount", ui.GemContainer.transform, "GEMS");
		ui.LifeContainer = Node("LifeContainer", hud, 2, 5).gameObject;
		ui.TextLives = Score("TextLives", ui.LifeContainer.transform, "3");
		ui.LabelLives = Score("LabelLives", ui.LifeContainer.transform, "LIVES");
		ui.TextStatus = Add<SpriteFade>("TextStatus", hud);
		// Text gets this object's own name and transform, so it takes its reuse branch and puts
		// the mesh on the SpriteFade object itself.
		ui.TextStatus.TextObj = Text("TextStatus", ui.TextStatus.transform, "", 0);
		Tutorial tutorial = Add<Tutorial>("TutorialContainer", hud);
		tutorial.Hand = Add<tk2dSprite>("Hand", tutorial.transform);
		tutorial.Tap = Add<tk2dSprite>("Tap", tutorial.transform);
		ui.TutorialContainer = tutorial.gameObject;
		// Button prefixes the name, so this object is "ButtonInGameMenu" and its label reads
		// "InGameMenu".
		ui.ButtonInGameMenu = Button("InGameMenu", hud);
		ui.GameTitle = Text("GameTitle", hud, "TITLE", 0);
		// GameTitle is added on the title text's own object and points back at that text.
		ui.GameTitle.gameObject.AddComponent<GameTitle>().TitleObj = ui.GameTitle;

		ScreenManager screenManager = Add<ScreenManager>("ScreenManager", null);
		Transform screens = Node("Screens", null, 0, 0);

		ScreenMainMenu mainMenu = Add<ScreenMainMenu>("MainMenu", screens);
		ScreenPlayTypeMenu playTypeMenu = Add<ScreenPlayTypeMenu>("PlayTypeMenu", screens);
		ScreenGame game = Add<ScreenGame>("Game", screens);
		ScreenInGameMenu inGameMenu = Add<ScreenInGameMenu>("InGameMenu", screens);
		ScreenLevelEnd levelEnd = Add<ScreenLevelEnd>("LevelEnd", screens);
		// The order is relied on: tests take Screens[0] as the main menu and Screens[4] as the
		// level end. ScreenManager gets a List copied from the array, so later changes to the
		// array's slots do not reach it.
		Screens = new ScreenBase[] { mainMenu, playTypeMenu, game, inGameMenu, levelEnd };
		screenManager.Screens = new System.Collections.Generic.List<ScreenBase>(Screens);
		screenManager.ScreenStart = mainMenu;
		screenManager.ScreenLevelEnd = levelEnd;

		string[] menuButtons = { "Play", "Leaderboards", "Achievements", "Rate", "Tutorial", "WatchReplays", "SignIn" };
		mainMenu.Buttons = new Transform[menuButtons.Length];
		for(int i = 0; i < menuButtons.Length; i++)
		{
			mainMenu.Buttons[i] = Button(menuButtons[i], mainMenu.transform).transform;
			// The buttons stack one unit apart going down from y 1: Play at 1, Leaderboards at 0,
			// and so on down to SignIn at -5.
			mainMenu.Buttons[i].localPosition = new Vector3(0, 1 - i, 0);
		}
		mainMenu.ScreenPlayType = playTypeMenu;
		mainMenu.GameTitle = Text("Title", mainMenu.transform, "TITLE", 1);
		mainMenu.VersionText = Text("VersionText", mainMenu.transform, "", 1);
		mainMenu.BackgroundSprite = Add<tk2dSprite>("Background", mainMenu.transform);

		playTypeMenu.ScreenPlay = game;
		// These buttons are kept in no field; their names, such as "ButtonNormal", are all that
		// tells them apart.
		foreach(string name in new[] { "Normal", "Hardcore", "SimonSays", "MainMenu" })
		{
			Button(name, playTypeMenu.transform);
		}

		inGameMenu.ScreenPlay = game;
		inGameMenu.ScreenMainMenu = mainMenu;
		foreach(string name in new[] { "Resume", "Restart", "MainMenu", "Rate" })
		{
			Button(name, inGameMenu.transform);
		}

		levelEnd.ScreenPlay = game;
		levelEnd.ScreenMainMenu = mainMenu;
		levelEnd.TextScore = Text("TextScore", levelEnd.transform, "", 1);
		levelEnd.TextHighScore = Text("TextHighScore", levelEnd.transform, "", 1);
		levelEnd.LeaderboardContainer = Node("LeaderboardContainer", levelEnd.transform, 0, -1).gameObject;
		levelEnd.TextLeaderboardRank = Text("TextLeaderboardRank", levelEnd.LeaderboardContainer.transform, "", 1);
		// Restart and MainMenu are likewise known only by name; Rate and ShareReplay are also held
		// by the screen.
		Button("Restart", levelEnd.transform);
		Button("MainMenu", levelEnd.transform);
		levelEnd.ButtonRate = Button("Rate", levelEnd.transform);
		levelEnd.ButtonShareReplay = Button("ShareReplay", levelEnd.transform);

		// Built last, once the in-game menu, level end and GameManager exist, because the game
		// screen and the manager get references to them.
		BuildGameScreen(game, inGameMenu, levelEnd, gameManager);
	}

	/// <summary>
	/// The play field: one gem is one unit high, the ground is 4 units below the screen centre and gems spawn
	/// above the top edge.
	/// </summary>
	static void BuildGameScreen(ScreenGame game, ScreenInGameMenu inGameMenu, ScreenLevelEnd levelEnd, GameManager gameManager)
	{
		Transform screen = game.transform;
		game.ShowGameUI = true;
		game.ScreenInGameMenu = inGameMenu;
		game.ScreenEndOfGame = levelEnd;
		game.PopupRespawn = Popup("PopupRespawn", screen, "WATCH A VIDEO FOR 3 MORE LIVES?");
		game.PopupRespawnNearScore = Popup("PopupRespawnNearScore", screen, "");
		// This is the near-score popup's Prompt mesh, made with empty text; Popup puts exactly one
		// text in FadeControlTexts.
		game.NearPromptText = game.PopupRespawnNearScore.FadeControlTexts[0];

		GemStackBase logic = Add<GemStackBase>("GemStack", screen);
		// Tests reach this scene's logic through the static field.
		Logic = logic;
		game.Logic = logic;
		logic.GameLevel = game;
		logic.GemSprites = GemColours;

		Transform ground = Node("Ground", screen, 0, -4);
		gameManager.LowerTrigger = Node("LowerTrigger", ground, 0, 0).gameObject;
		gameManager.FixedBackgroundContainer = Node("FixedBackground", screen, 0, 0);
		gameManager.Levels = new ScreenLevelBase[] { game };

		// The start container shares the ground's height of -4.
		logic.StartContainer = Node("StartContainer", screen, 0, -4);
		logic.BackgroundGroundStart = Add<tk2dTiledSprite>("GroundStart", logic.StartContainer);
		// 640 pixels wide matches the native view's width.
		logic.BackgroundGroundStart.dimensions = new Vector2(640, 100);
		game.BackgroundGroundStartSprite = logic.BackgroundGroundStart;
		// At -3.5, the gem container is half a unit above the ground at -4, so a one-unit gem
		// centred there rests its bottom on the ground.
		logic.GemContainer = Node("GemContainer", screen, 0, -3.5f);
		logic.ParticleContainer = Node("ParticleContainer", screen, 0, 0);
		// 6.5 is above the view's top edge at 5.68.
		logic.GemSpawnStart = Node("GemSpawnStart", screen, 0, 6.5f);
		logic.CameraTransform = Node("CameraRig", screen, 0, 0);
		// -6 is below the view's bottom edge at -5.68.
		logic.OutOfBounds = Node("OutOfBounds", screen, 0, -6).gameObject;
		logic.ScreenCenterObj = Node("ScreenCenter", screen, 0, 0);

		logic.SimonSaysPresentObject = Add<PresentObject>("SimonSays", screen);
		logic.SimonSaySprite = Add<tk2dSprite>("SimonGem", logic.SimonSaysPresentObject.transform);
		// Both fields are private and are set by name through Set, so renaming either one breaks
		// this only at run time.
		Set(logic.SimonSaysPresentObject, "ObjectToPresent", logic.SimonSaySprite.gameObject);
		Set(logic.SimonSaysPresentObject, "MoveOnPresentAmount", 1.5f);

		// Prefabs are assets, outside the scene: kept under an inactive holder.
		Transform prefabs = Node("Prefabs", null, 0, 0);
		// The holder is deactivated before anything is added under it, so no prefab object is ever
		// active in the hierarchy.
		prefabs.gameObject.SetActive(false);

		GameObject glass = Add<ParticleSystem>("GlassParticles", prefabs).gameObject;
		glass.GetComponent<ParticleSystem>().startLifetime = 1.0f;
		glass.AddComponent<SelfDestruct>();

		GemSlot gem = Add<GemSlot>("Gem", prefabs);
		gem.SpriteObj = Add<tk2dSprite>("Sprite", gem.transform);
		gem.SpriteBackObj = Add<tk2dSprite>("SpriteBack", gem.transform);
		gem.ContainerShellObj = Add<tk2dSprite>("Shell", gem.transform);
		// Bounds of one by one unit on the shell, matching a gem one unit high; the zero depth
		// keeps it flat.
		gem.ContainerShellObj.gameObject.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
		gem.CrackObj = new tk2dSprite[4];
		for(int i = 0; i < gem.CrackObj.Length; i++)
		{
			// (i + 1) names them Crack1 to Crack4, while the array indexes start at 0.
			gem.CrackObj[i] = Add<tk2dSprite>("Crack" + (i + 1), gem.transform);
		}
		gem.GetSetLeft = Add<tk2dClippedSprite>("SetLeft", gem.transform);
		gem.GetSetRight = Add<tk2dClippedSprite>("SetRight", gem.transform);
		// This points at the prefab's own particle system under the inactive holder, not at a
		// copy.
		gem.ParticleGlass = glass.GetComponent<ParticleSystem>();
		GemSparkle sparkle = Add<GemSparkle>("Sparkle", gem.transform);
		sparkle.SpriteObj = sparkle.gameObject.AddComponent<tk2dSprite>();
		logic.GemPrefab = gem.gameObject;
	}

	static PopupWindow Popup(string name, Transform parent, string prompt)
	{
		PopupWindow popup = Add<PopupWindow>(name, parent);
		// Each popup's fade lists hold exactly one text, the prompt, and one panel sprite; the two
		// buttons are in neither list.
		popup.FadeControlTexts = new[] { Text("Prompt", popup.transform, prompt, 1) };
		popup.FadeControlSprites = new tk2dBaseSprite[] { Add<tk2dSprite>("Panel", popup.transform) };
		Button("Respawn", popup.transform);
		Button("Decline", popup.transform);
		return popup;
	}

	/// <summary>
	/// A button whose label is the name that `click` takes.
	/// </summary>
	static GameObject Button(string name, Transform parent)
	{
		// For example, Button("Play", parent) makes a child "ButtonPlay" that reads "Play" at full
		// alpha. Two buttons of one name under one parent give two objects with the same name.
		return Text("Button" + name, parent, name, 1).gameObject;
	}

	static ScoreText Score(string name, Transform parent, string text)
	{
		ScoreText score = Add<ScoreText>(name, parent);
		// Text gets the same name and the ScoreText's own transform as parent, so it takes its
		// reuse branch and the mesh shares the ScoreText's object.
		score.TextObj = Text(name, score.transform, text, 1);
		return score;
	}

	/// <summary>
	/// A text mesh on the object of that name under the parent, or on the parent itself when it has that name.
	/// </summary>
	static tk2dTextMesh Text(string name, Transform parent, string text, float alpha)
	{
		// With a null parent the first test fails, so a new root object is always made.
		GameObject go = parent != null && parent.name == name ? parent.gameObject : Node(name, parent, 0, 0).gameObject;
		tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		mesh.color = new Color(1, 1, 1, alpha);
		return mesh;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		// Every call makes a new object at the parent's origin, so each component added here gets
		// an object of its own.
		return Node(name, parent, 0, 0).gameObject.AddComponent<T>();
	}

	static Transform Node(string name, Transform parent, float x, float y)
	{
		Transform t = new GameObject(name).transform;
		// The parent is set before the position, so x and y are local to it; with no parent the
		// object sits at the root and they are world coordinates.
		t.parent = parent;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	/// <summary>
	/// Sets a private [SerializeField] field, as the scene file would.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		// Finds only a non-public instance field visible on the target's runtime type. A wrong
		// name, a public field or a private field of a base class makes GetField give null, and
		// SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
