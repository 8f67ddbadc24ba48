// One test a job that the game offers, played through the example's scenes.
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class JobTests
{
	/// <summary>
	/// Read afresh at each use rather than kept in a field, since several tests call Play.Start
	/// more than once and then query the manager again.
	/// </summary>
	static GameManager Game
	{
		get { return Singleton<GameManager>.Get; }
	}

	[Fact]
	public void Boot_hides_the_bars_keeps_the_screen_awake_picks_2x_and_loads_the_game()
	{
		Play.Start();
		// The platform and the sleep timeout are reset before the boot, so the asserts below pass
		// only if the Preload scene changed them.
		tk2dSystem.CurrentPlatform = "";
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Application.Boot("Preload");
		Application.RunFrame(Host.Step);

		Assert.Equal(1, ImmersiveMode.instance.EnabledCount);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal("2x", tk2dSystem.CurrentPlatform);
		Assert.Equal(ThreadPriority.High, Application.backgroundLoadingPriority);
		Assert.NotNull(Object.FindObjectOfType(typeof(GameManager)));
		// Two more frames are stepped before the main menu is expected to be shown.
		Host.Frames(2);
		Assert.Contains("== screen: MainMenu ==", Host.Screen());
	}

	[Fact]
	public void Start_up_sets_up_the_services_and_a_cancelled_sign_in_says_so()
	{
		Play.Start();
		Assert.Contains("[music] Game", Play.Log);
		Assert.Contains("[ad] configured app-id with version:1.08,store:google", Play.Log);
		Assert.Contains("[google play] signed in", Play.Log);
		Assert.True(Game.GameServicesActive);
		Assert.False(Game.GetWereCheatsDetected());
		Assert.False(AndroidNativeSettings.Instance.EnablePlusAPI);

		// Makes the next sign-in fail as if it were cancelled; the second Play.Start then expects
		// the failure dialog and services left inactive.
		GooglePlayConnection.CancelNextSignIn = true;
		Play.Start();
		Assert.Contains("[dialog] Sign in failed: You must sign in to use Leaderboards and Achievements! [Okay]", Play.Log);
		Assert.False(Game.GameServicesActive);
	}

	[Fact]
	public void Navigation_slides_forward_and_back_shows_the_hud_in_game_only_and_back_quits_at_the_start()
	{
		Play.Start();
		// During the slide both the old screen and the new one are shown; one second later only
		// the new one is.
		Assert.Contains("== screen: MainMenu + PlayTypeMenu ==", Play.Run("click Play"));
		Assert.Contains("== screen: PlayTypeMenu ==", Play.Run("wait 1"));
		Assert.Contains("== screen: MainMenu ==", Play.Run("back", "wait 1"));
		// Outside a game the in-game menu button is expected to give no text; in a game it reads
		// InGameMenu.
		Assert.Null(Play.Text("ButtonInGameMenu"));

		Play.NewGame("Normal");
		Assert.Equal("InGameMenu", Play.Text("ButtonInGameMenu"));
		Assert.Equal("Choose Gem", Play.Text("TextInstructions"));

		Play.Start();
		// Back on the start screen quits the application instead of moving to another screen.
		Play.Run("back");
		Assert.True(Application.HasQuit);
	}

	[Fact]
	public void Main_menu_slides_in_fades_its_version_and_runs_its_buttons()
	{
		Play.Start();
		// Buttons[0] is the Play button, which the scene lays out at y 1. It starts below 0 and
		// must have slid up to 1 within 3.5 seconds.
		Transform play = ((ScreenMainMenu)Scenes.Screens[0]).Buttons[0];
		Assert.True(play.localPosition.y < 0);
		Assert.Equal("VERSION 1.08", Play.Text("VersionText"));
		Play.Run("wait 3.5");
		Assert.Equal(1, play.localPosition.y, 3);
		Assert.Equal("TITLE", Play.Text("Title"));
		Assert.NotNull(Play.Text("VersionText"));
		// After 1.5 more seconds, 5 in all, the version text must be gone.
		Play.Run("wait 1.5");
		Assert.Null(Play.Text("VersionText"));

		Play.Run("click Leaderboards", "click Achievements", "click Rate", "click Tutorial", "click WatchReplays");
		Assert.Contains("[analytics] Clicked:MainMenu:ShowLeaderboards\n[google play] leaderboards:", Play.Log);
		Assert.Contains("[analytics] Clicked:MainMenu:ShowAchievements\n[google play] achievements unlocked:", Play.Log);
		Assert.Contains("[analytics] Clicked:MainMenu:RateApp\n[url] https://play.google.com/store/apps/details?id=", Play.Log);
		Assert.Contains("[analytics] Clicked:MainMenu:Tutorial", Play.Log);
		Assert.Contains("[analytics] Clicked:MainMenu:WatchReplays", Play.Log);

		// Play.Start signs in, so the first click on SignIn signs out and logs SignOut; the second
		// click signs back in.
		Play.Run("click SignIn");
		Assert.Contains("[analytics] Clicked:MainMenu:SignOut\n[google play] signed out", Play.Log);
		Play.Run("click SignIn");
		Assert.Contains("[analytics] Clicked:MainMenu:SignIn\n[google play] signed in", Play.Log);
	}

	[Fact]
	public void Play_type_menu_sets_the_mode_and_starts_a_game_or_goes_back()
	{
		Play.Start();
		Play.Run("click Play", "wait 1", "click MainMenu", "wait 1");
		Assert.Contains("[analytics] Clicked:PlayTypeMenu:MainMenu", Play.Log);
		Assert.Contains("== screen: MainMenu ==", Host.Screen());

		// mode.ToString() gives Hardcore, SimonSays and Normal, the same names as the play-type
		// buttons in the scene. Each mode gets a fresh Play.Start.
		foreach(GameManager.GameModeType mode in new[] { GameManager.GameModeType.Hardcore, GameManager.GameModeType.SimonSays, GameManager.GameModeType.Normal })
		{
			Play.Start();
			Play.NewGame(mode.ToString());
			Assert.Equal(mode, Game.GameMode);
			Assert.Contains("[analytics] Clicked:PlayTypeMenu:" + mode, Play.Log);
			Assert.Contains("== screen: Game ==", Host.Screen());
		}
	}

	[Fact]
	public void Normal_play_sets_gems_scores_by_height_scrolls_and_raises_the_pitch()
	{
		Play.Start();
		Play.NewGame("Normal");
		Play.Run("wait 4");
		// After four seconds without input the tutorial is showing; the first set must hide it.
		Assert.True(Singleton<UIManager>.Get.UIObj.TutorialContainer.activeSelf);
		Play.Set();
		string chosen = Play.Current();
		Assert.Equal("GREAT!", Play.Text("TextStatus"));
		Assert.Equal("Match Gem", Play.Text("TextInstructions"));
		Assert.False(Singleton<UIManager>.Get.UIObj.TutorialContainer.activeSelf);
		// The i-th matching set is expected to show +10 times i, so five of them add 10 + 20 + 30
		// + 40 + 50 = 150, the score asserted below.
		for(int i = 1; i <= 5; i++)
		{
			Play.Set(chosen);
			Assert.Equal("+" + (i * 10), Play.Text("TextStatus"));
		}
		Assert.Equal("150", Play.Text("TextScore"));
		Assert.Null(Play.Text("TextInstructions"));
		Assert.Contains("[pitch] 1.122", Play.Log);
		Play.Run("wait 1.5");
		Assert.Null(Play.Text("TextStatus"));
		// The gem container sits at y -3.5 in the scene, so a lowest gem below -3.9 can only come
		// from the stack having scrolled down.
		float lowest = Object.FindObjectsOfType(typeof(GemSlot)).Min(g => ((GemSlot)g).transform.position.y);
		Assert.True(lowest < -3.9f, "the stack scrolled down past the centre");
		Play.Run("wait 5");
		Assert.Equal("TITLE", Play.Text("GameTitle"));

		// A miss costs one of the three lives the HUD starts with, leaving 2.
		Play.Miss(chosen);
		Assert.Equal("MISS!", Play.Text("TextStatus"));
		Play.Run("wait 3");
		Assert.Equal("2", Play.Text("TextLives"));
	}

	[Fact]
	public void Hardcore_has_red_ground_ends_at_the_first_miss_and_shows_an_interstitial_every_second_end()
	{
		Play.Start();
		// Play.Start runs once, outside the loop, so both games share one session; the
		// interstitial line is expected only after the second end.
		for(int end = 1; end <= 2; end++)
		{
			Play.NewGame("Hardcore");
			Assert.Equal(Color.red, Scenes.Logic.BackgroundGroundStart.color);
			Play.Set();
			Play.Miss(Play.Current());
			string screen = Play.Run("wait 4");
			Assert.Contains("== screen: LevelEnd ==", screen);
			// A run ended at the first miss submits 0 to the id the scene built from
			// "leaderboard_hardcore_mode".
			Assert.Contains("[google play] score 0 submitted to board-hardcore", Play.Log);
			Assert.Equal(end == 2, Play.Log.Contains("[music] paused\n[ad] video in zone-interstitial watched\n[music] playing"));
			Play.Run("click MainMenu", "wait 1");
		}
	}

	[Fact]
	public void Simon_says_presents_a_colour_that_the_first_gem_must_match()
	{
		Play.Start();
		Play.NewGame("SimonSays");
		Assert.Equal("Match this Gem", Play.Text("TextInstructions"));
		Assert.Contains("[sound] MatchThis", Play.Log);
		string presented = Play.Text("presented");
		Play.Run("wait 2");
		Assert.True(Scenes.Logic.SimonSaysPresentObject.IsInactive());
		Play.Miss(presented);
		Play.Run("wait 4");
		Play.Set(presented);
		Assert.Equal("GREAT!", Play.Text("TextStatus"));
	}

	[Fact]
	public void Pause_is_refused_while_a_gem_falls_and_the_menu_resumes_restarts_rates_and_quits()
	{
		Play.Start();
		Play.NewGame("Normal");
		// Right after a new game, the first pause request is refused with the denied sound; one
		// second later it is accepted.
		Play.Run("click InGameMenu");
		Assert.Contains("[sound] ButtonClickDenied\n[analytics] Clicked:GameEnd:InGameMenuDenied", Play.Log);
		Play.Run("wait 1");
		Assert.Contains("== screen: InGameMenu ==", Play.Run("click InGameMenu", "wait 1"));
		// The instructions are hidden while the menu is up and come back on resume.
		Assert.Null(Play.Text("TextInstructions"));
		Assert.Contains("== screen: Game ==", Play.Run("click Resume", "wait 1"));
		Assert.Equal("Choose Gem", Play.Text("TextInstructions"));
		Play.Set();
		Play.Run("wait 2", "click InGameMenu", "wait 1", "click Rate");
		Assert.Contains("[analytics] Clicked:InGameMenu:RateApp", Play.Log);
		string screen = Play.Run("click Restart", "wait 1");
		Assert.Contains("== screen: Game ==", screen);
		Assert.Equal("Choose Gem", Play.Text("TextInstructions"));
		Play.Run("wait 1", "click InGameMenu", "wait 1");
		Assert.Contains("== screen: MainMenu ==", Play.Run("click MainMenu", "wait 1"));
		Play.Run("back");
		Assert.True(Application.HasQuit);
	}

	[Fact]
	public void Respawn_through_a_rewarded_ad_brings_the_lives_back_once_a_run()
	{
		Play.Start();
		Play.NewGame("Normal");
		string chosen = Play.Stack(7);
		Play.Lose(chosen);
		// Losing the lives with the chosen colour is expected to bring up the respawn popup's
		// prompt.
		Assert.Equal("WATCH A VIDEO FOR 3 MORE LIVES?", Play.Text("Prompt"));
		Play.Run("click Respawn", "wait 1");
		Assert.Contains("[music] paused\n[ad] rewarded video in zone-rewarded watched\n[music] playing\n[analytics] Ad:RespawnMenu:AdWatched\n[sound] Respawn", Play.Log);
		Assert.Equal("+ 3 Lives!", Play.Text("TextStatus"));
		Assert.Equal("3", Play.Text("TextLives"));

		// Losing again in the same run goes straight to the level end, so the respawn is offered
		// once per run.
		Play.Lose(chosen);
		Assert.Contains("== screen: LevelEnd ==", Host.Screen());
	}

	[Fact]
	public void Level_end_submits_keeps_the_high_score_and_shows_the_scores()
	{
		Play.Start();
		Play.NewGame("Normal");
		string chosen = Play.Stack(2);
		Play.Lose(chosen);
		string score = Play.Text("TextScore");
		// A clean run's score must be above 0 and becomes the high score, both on screen and in
		// ObscuredPrefs under HighScore.
		Assert.True(int.Parse(score) > 0);
		Assert.Contains("[google play] score " + score + " submitted to board-normal\n[analytics] Game:LevelEnd:Score " + score, Play.Log);
		Assert.Equal(score, Play.Text("TextHighScore"));
		Assert.Equal(score, ObscuredPrefs.GetInt("HighScore").ToString());
		// Screens[4] is the level end. A clean score is shown in the colour (0, 1, 251/255), while
		// a cheated one is shown in red, as the speed hack test checks.
		Assert.Equal(new Color(0, 1, 251.0f / 255.0f), ((ScreenLevelEnd)Scenes.Screens[4]).TextScore.color);
		Assert.Null(Play.Text("ButtonShareReplay"));

		// The share-replay button gives no text, yet clicking it is still expected to log the
		// share event.
		Play.Run("click ShareReplay", "click Rate");
		Assert.Contains("[analytics] Game:LevelEnd:ShareReplay", Play.Log);
		Assert.Contains("[analytics] Clicked:LevelEnd:RateApp", Play.Log);
		Assert.Contains("== screen: Game ==", Play.Run("click Restart", "wait 1"));
		Play.Set();
		Play.Lose(Play.Current());
		Assert.Equal("1", Play.Text("TextLeaderboardRank"));
		// The restarted run scores 0, so the high score must stay at the first run's value.
		Assert.Equal("0", Play.Text("TextScore"));
		Assert.Equal(score, Play.Text("TextHighScore"));
		Assert.Contains("== screen: MainMenu ==", Play.Run("click MainMenu", "wait 1"));
	}

	[Fact]
	public void Leaderboards_fetch_the_players_score_and_reconnect_to_show_the_boards()
	{
		Play.Start();
		// The score is submitted before any game starts; starting a game must fetch it back as the
		// player's entry, with rank 1.
		GooglePlayManager.instance.submitScoreById("board-normal", 500);
		Play.NewGame("Normal");
		Assert.Equal(500, Singleton<LeaderboardManager>.Get.LeaderboardScorePlayer.Score);
		Assert.Equal(1, Singleton<LeaderboardManager>.Get.LeaderboardScorePlayer.Rank);

		// With the connection dropped, ShowLeaderboards is expected to sign in again before
		// listing the boards.
		GooglePlayConnection.instance.disconnect();
		Singleton<LeaderboardManager>.Get.ShowLeaderboards("Test");
		Assert.Contains("[google play] signed in\n[google play] leaderboards:\n  board-normal: 500 (rank 1)", Play.Log);
	}

	[Fact]
	public void Achievements_unlock_at_points_and_flawless_runs_and_are_shown()
	{
		Play.Start();
		Play.NewGame("Normal");
		string chosen = Play.Stack(16);
		Assert.Equal("1200", Play.Text("TextScore"));
		Singleton<AchievementManager>.Get.ShowAchievements("Test");
		// id-points2k and id-stack20 are missing from the expected list, in line with a score of
		// 1200 and a stack of 16; no achievement may be reported twice.
		Assert.Contains("[analytics] Clicked:Test:ShowAchievements\n[google play] achievements unlocked: id-stack5, id-stack10, id-points1k, id-stack15", Play.Log);
		Assert.DoesNotContain("already unlocked", Play.Log);
	}

	[Fact]
	public void Ads_pause_the_music_around_the_videos_and_pass_the_results_on()
	{
		Play.Start();
		AdManager ads = Singleton<AdManager>.Get;
		string results = "";
		// Results are appended in call order, so the expected string also fixes the order: for the
		// skipped rewarded ad, the plain video event comes before the reward event.
		ads.VideoAdFinished += shown => results += "video " + shown + ";";
		ads.VideoRewardAdFinished += (success, name, amount) => results += "reward " + success + ";";
		Assert.True(ads.AreAnyAdsAvailable());
		ads.ShowAdInterstitial();
		// Only the next ad is skipped; the interstitial before it plays in full.
		AdColony.SkipNextAd = true;
		ads.ShowAdForMonetaryExchange();
		Assert.Equal("video True;video False;reward False;", results);
		// Each of the two videos pauses the music once and resumes it once.
		Assert.Equal(2, Play.Count("[music] paused"));
		Assert.Equal(2, Play.Count("[music] playing"));
	}

	[Fact]
	public void Analytics_design_events_are_sent_with_and_without_a_value()
	{
		Play.Start();
		Game.GameAnalyticsDesignEvent("Test:Event");
		Game.GameAnalyticsDesignEvent("Test:Value", 2.5f);
		Assert.Contains("[analytics] Test:Event\n[analytics] Test:Value 2.5", Play.Log);
	}

	[Fact]
	public void A_speed_hack_marks_the_run_as_cheated_and_its_score_as_minus_one_in_red()
	{
		Play.Start();
		long ticks = System.Environment.TickCount64;
		// Each read of the clock moves it on by 2000 TickCount64 milliseconds, so time seems to
		// run faster than it does. The finally puts back the real clock, which is static and would
		// otherwise carry over into later tests.
		SpeedHackDetector.TickClock = () => ticks += 2000;
		try
		{
			Play.NewGame("Normal");
		}
		finally
		{
			SpeedHackDetector.TickClock = () => System.Environment.TickCount64;
		}
		// The hack is expected to be logged only once, however many times the clock is read.
		Assert.Equal(1, Play.Count("[analytics] Hack:SpeedDetected"));
		Assert.True(Game.GetWereCheatsDetected());
		Play.Set();
		Play.Lose(Play.Current());
		Assert.Contains("[google play] score -1 submitted to board-normal\n[analytics] Game:LevelEnd:Score -1", Play.Log);
		Assert.Equal(Color.red, ((ScreenLevelEnd)Scenes.Screens[4]).TextScore.color);
	}

	[Fact]
	public void Level_progression_unlocks_the_next_level_and_the_level_select_cell_opens_it_once_unlocked()
	{
		Play.Start();
		ScreenLevelBase first = Game.Levels[0];
		ScreenLevelBase second = new GameObject("Level2").AddComponent<ScreenLevelBase>();
		ScreenLevelBase last = new GameObject("Level3").AddComponent<ScreenLevelBase>();
		// Three levels in order; the stranger made below belongs to none of them.
		Game.Levels = new[] { first, second, last };
		Assert.False(Game.IsNextLevelUnlocked(first));
		// Unlocking from a level unlocks only the level after it: second becomes unlocked and last
		// stays locked.
		Game.UnlockNextLevel(first);
		Assert.True(Game.IsNextLevelUnlocked(first));
		Assert.False(Game.IsNextLevelUnlocked(second));
		Assert.Same(last, Game.GetNextLevelScreen(second));
		// last has nothing after it, so unlocking from it changes nothing and it reports no next
		// level.
		Game.UnlockNextLevel(last);
		Assert.Null(Game.GetNextLevelScreen(last));
		Assert.False(Game.IsNextLevelUnlocked(last));
		ScreenLevelBase stranger = new GameObject("Stranger").AddComponent<ScreenLevelBase>();
		// A level that is not in the list unlocks nothing and has no next level.
		Game.UnlockNextLevel(stranger);
		Assert.True(second.Unlocked);
		Assert.False(last.Unlocked);
		Assert.Null(Game.GetNextLevelScreen(stranger));

		ListItemLevelSelect cell = new GameObject("Cell").AddComponent<ListItemLevelSelect>();
		cell.LevelNumber = new GameObject("Number").AddComponent<tk2dTextMesh>();
		cell.Stars = new[] { new GameObject("Star1").AddComponent<tk2dSprite>(), new GameObject("Star2").AddComponent<tk2dSprite>() };
		cell.BackgroundSpriteNormal = "CellNormal";
		cell.BackgroundSpriteLocked = "CellLocked";
		cell.ButtonObject = new GameObject("Button").AddComponent<tk2dUIUpDownButton>();
		cell.ButtonObject.upStateGO = new GameObject("Up").AddComponent<tk2dSprite>().gameObject;
		cell.ButtonObject.downStateGO = new GameObject("Down").AddComponent<tk2dSprite>().gameObject;
		cell.gameObject.SetActive(false);

		// Locked setup (false): the cell turns itself active but hides the number and the stars
		// and shows the locked sprite; clicking it leaves the main menu in place.
		cell.SetupLevel(first, 7, 1, false);
		Assert.True(cell.gameObject.activeSelf);
		Assert.Equal("7", cell.LevelNumber.text);
		Assert.False(cell.LevelNumber.gameObject.activeSelf);
		Assert.False(cell.Stars[0].gameObject.activeSelf);
		Assert.Equal("CellLocked", cell.ButtonObject.downStateGO.GetComponent<tk2dSprite>().spriteName);
		cell.OnClickLoadLevel();
		Assert.Contains("== screen: MainMenu ==", Play.Run("wait 1"));

		// Unlocked, with 1 as the third argument: the first star is white, the second is dimmed to
		// alpha 0.2, and clicking opens the game screen.
		cell.SetupLevel(first, 7, 1, true);
		Assert.True(cell.LevelNumber.gameObject.activeSelf);
		Assert.Equal(Color.white, cell.Stars[0].color);
		Assert.Equal(0.2f, cell.Stars[1].color.a, 3);
		Assert.Equal("CellNormal", cell.ButtonObject.upStateGO.GetComponent<tk2dSprite>().spriteName);
		cell.OnClickLoadLevel();
		Assert.Contains("== screen: Game ==", Play.Run("wait 1"));
	}

	[Fact]
	public void Effects_and_helpers_run_over_game_time()
	{
		Play.Start();
		SpriteExpandAndFade expand = new GameObject("Expand").AddComponent<SpriteExpandAndFade>();
		expand.SpriteObj = new GameObject("Ring").AddComponent<tk2dSprite>();
		expand.Reset();
		expand.Begin();
		SpriteEffectParticle burst = new GameObject("Burst").AddComponent<SpriteEffectParticle>();
		burst.SpriteObj = new GameObject("Flash").AddComponent<tk2dSprite>();
		burst.Particles = burst.gameObject.AddComponent<ParticleSystem>();
		Game.FavColor = Color.red;
		burst.Reset();
		burst.Begin();
		Assert.True(burst.Particles.isPlaying);
		Assert.Equal(Color.red, burst.Particles.startColor);
		ScoreText score = new GameObject("Score").AddComponent<ScoreText>();
		score.TextObj = score.gameObject.AddComponent<tk2dTextMesh>();
		GameObject tutorialContainer = new GameObject("Tutorial");
		tutorialContainer.SetActive(false);
		Tutorial tutorial = tutorialContainer.AddComponent<Tutorial>();
		tutorial.Tap = new GameObject("Tap").AddComponent<tk2dSprite>();
		tutorialContainer.SetActive(true);
		GemSparkle sparkle = new GameObject("Sparkle").AddComponent<GemSparkle>();
		sparkle.SpriteObj = sparkle.gameObject.AddComponent<tk2dSprite>();
		// The effects start one frame ahead of the score fade, so after the 29 frames below they
		// have run 30 frames and the fade 29, hence the 29 in 29 / 120.
		Host.Frames(1);
		score.ShowScore(true);

		Host.Frames(29);
		Assert.Equal(3.5f, expand.SpriteObj.transform.localScale.x, 3);
		Assert.Equal(0.5f, expand.SpriteObj.color.a, 3);
		Assert.Equal(0, burst.SpriteObj.color.a);
		Assert.Equal(29 / 120f, score.TextObj.color.a, 3);
		Assert.Equal(0.75f, tutorial.Tap.scale.x, 2);
		Assert.Equal(0.25f, tutorial.Tap.color.a, 2);
		Assert.True(sparkle.gameObject.activeSelf);
		// After 31 more frames, 61 in all, both effects have finished and the sparkle has turned
		// itself off.
		Host.Frames(31);
		Assert.True(expand.IsFinished && burst.IsFinished);
		Assert.False(sparkle.gameObject.activeSelf);
		Host.Frames(60);
		Assert.Equal(1, score.TextObj.color.a, 2);
		// Hiding with true as the second argument is expected to drop alpha to 0 at once, with no
		// fade.
		score.ShowScore(false, true);
		Assert.Equal(0, score.TextObj.color.a);

		GameObject glassPrefab = Scenes.Logic.GemPrefab.GetComponent<GemSlot>().ParticleGlass.gameObject;
		// The copy is made from the inactive prefab under the scene's prefab holder. After 61
		// frames it is expected to be inactive, and the pool hands the same object out again
		// instead of making a new one.
		GameObject glass = ObjectPoolController.Instantiate(glassPrefab, Vector3.zero, Quaternion.identity);
		Host.Frames(61);
		Assert.False(glass.activeSelf);
		Assert.Same(glass, ObjectPoolController.Instantiate(glassPrefab, Vector3.zero, Quaternion.identity));

		// Thirty frames must bring at least one generation 2 collection.
		int collections = System.GC.CollectionCount(2);
		Host.Frames(30);
		Assert.True(System.GC.CollectionCount(2) > collections);

		TriggerScreenCenter center = new GameObject("Center").AddComponent<TriggerScreenCenter>();
		// Both trigger components share one object, so each message reaches both; the
		// out-of-bounds one reports only exits, so "out Gem" follows the exit.
		TriggerOutOfBounds bounds = center.gameObject.AddComponent<TriggerOutOfBounds>();
		center.gameObject.AddComponent<Collider>();
		Collider gem = new GameObject("Gem").AddComponent<Collider>();
		string events = "";
		center.OnTriggerEnterEvent += (trigger, other) => events += "enter " + trigger.name + " " + other.name + ";";
		center.OnTriggerExitEvent += (trigger, other) => events += "exit " + trigger.name + " " + other.name + ";";
		bounds.OnTriggerExitEvent += (trigger, other) => events += "out " + other.name + ";";
		center.gameObject.SendMessage("OnTriggerEnter", gem);
		center.gameObject.SendMessage("OnTriggerExit", gem);
		Assert.Equal("enter Center Gem;exit Center Gem;out Gem;", events);
	}
}
