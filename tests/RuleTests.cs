// The rules, branches and error paths that the jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Runs the same scenario once per start component, calling Play.Start on each pass so the
	/// second type begins fresh. The platform is preset to "2x", so reading "1x" afterwards proves
	/// the component itself switched it.
	/// </summary>
	[Fact]
	public void Init_and_preload_pick_1x_for_a_camera_no_taller_than_900_pixels()
	{
		foreach(Type start in new[] { typeof(Init), typeof(Preload) })
		{
			Play.Start();
			Application.Scenes["Short"] = () =>
			{
				// 900 is the boundary height, so this checks that a camera exactly 900 pixels tall
				// still gets 1x.
				new GameObject("Camera").AddComponent<Camera>().pixelHeight = 900;
				new GameObject("Start").AddComponent(start);
			};
			tk2dSystem.CurrentPlatform = "2x";
			Application.Boot("Short");
			// A single frame at Host.Step must be enough for the start component to pick the
			// platform and create a GameManager.
			Application.RunFrame(Host.Step);
			Assert.Equal("1x", tk2dSystem.CurrentPlatform);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GameManager)));
		}
	}

	[Fact]
	public void The_chosen_colour_passing_untapped_costs_a_point_and_is_forced_after_four_changes_below_three_gems()
	{
		Play.Start();
		Play.NewGame("Normal");
		Play.Set();
		string chosen = Play.Current();
		// Only log text written after this offset is scanned, so earlier colour changes are
		// ignored.
		int start = Play.Log.Length;
		Play.Run("wait 40");
		// Maps each colour-change sound to one letter: "C" for the chosen colour and "o" for any
		// other. For example, "oooC" passes. "ooooC" fails, because the chosen colour must come up
		// again before a fourth other change.
		string changes = string.Concat(Regex.Matches(Play.Log.Substring(start), @"\[sound\] ChangeColor(Chosen)?\n").Select(m => m.Groups[1].Success ? "C" : "o"));
		Assert.Contains("C", changes);
		Assert.DoesNotContain("oooo", changes);
		// No gem has been stacked yet, so no score text exists.
		Assert.Null(Play.Text("TextScore"));

		Play.Set(chosen);
		Play.Set(chosen);
		Assert.Equal("30", Play.Text("TextScore"));
		// Bounded at 3000 frames, so a score that never drops fails at the assertion below instead
		// of hanging the test.
		for(int frame = 0; frame < 3000 && Play.Text("TextScore") == "30"; frame++)
		{
			Host.Frames(1);
		}
		Assert.Equal("29", Play.Text("TextScore"));
		Assert.Equal("-1", Play.Text("TextStatus"));
	}

	[Fact]
	public void A_miss_costs_points_by_height_and_explodes_the_gem_and_one_set_gem()
	{
		Play.Start();
		Play.NewGame("Normal");
		Play.Set();
		string chosen = Play.Current();
		// A miss right after the first set gem must give one gem explosion, no set-gem explosion,
		// no penalty text and no crack sprite.
		Play.Miss(chosen);
		Play.Run("wait 3");
		Assert.Equal(1, Play.Count("[sound] GemExplode"));
		Assert.Equal(0, Play.Count("[sound] GemSetExplode"));
		Assert.Null(Play.Text("TextStatus"));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType(typeof(tk2dSprite)), sprite => sprite.name.StartsWith("Crack"));

		// Six more sets make the stack taller, so the next miss must show the larger penalty
		// "-24". The penalty appears by 1.25 s, before the later explosion sounds.
		for(int i = 0; i < 6; i++)
		{
			Play.Set(chosen);
		}
		Play.Miss(chosen);
		Play.Run("wait 1.25");
		Assert.Equal("-24", Play.Text("TextStatus"));
		Play.Run("wait 2");
		Assert.Equal(2, Play.Count("[sound] GemExplode"));
		Assert.Equal(1, Play.Count("[sound] GemSetExplode"));
	}

	[Fact]
	public void Normal_and_simon_says_end_at_the_third_miss_and_hardcore_at_the_first()
	{
		foreach(string mode in new[] { "Normal", "SimonSays", "Hardcore" })
		{
			Play.Start();
			Play.NewGame(mode);
			Play.Run("wait 2");
			// Simon says must be set with the colour it presents. The other modes take whatever
			// Play.Set picks.
			string colour = mode == "SimonSays" ? Play.Text("presented") : null;
			Play.Set(colour);
			colour = Play.Current();
			int misses = 0;
			// Misses are counted until LevelEnd appears. The 4 s wait after each miss gives the
			// screen time to change before the loop checks again.
			while(!Host.Screen().Contains("screen: LevelEnd"))
			{
				Play.Miss(colour);
				misses++;
				Play.Run("wait 4");
			}
			Assert.Equal(mode == "Hardcore" ? 1 : 3, misses);
		}
	}

	[Fact]
	public void A_run_respawns_once_and_the_popup_fits_the_leaderboard_score_or_a_failed_ad()
	{
		Play.Start();
		// The leaderboard score is submitted before the game starts, so the first loss can show
		// 5000 minus the run's score as the points still needed.
		GooglePlayManager.instance.submitScoreById("board-normal", 5000);
		Play.NewGame("Normal");
		string chosen = Play.Stack(7);
		Play.Lose(chosen);
		int score = int.Parse(Play.Text("TextScore"));
		Assert.Equal("^Cffbf40ff" + (5000 - score) + "^Cffaa00ff POINTS NEEDED TO BEAT YOUR HIGH SCORE!", Play.Text("Prompt"));
		Play.Run("click Respawn", "wait 2");
		for(int i = 0; i < 3; i++)
		{
			Play.Set(chosen);
		}
		Play.Lose(chosen);
		Assert.Contains("== screen: LevelEnd ==", Host.Screen());
		// The respawn menu score event is logged once, although the run was lost twice. The second
		// loss went straight to LevelEnd.
		Assert.Equal(1, Play.Count("[analytics] Game:RespawnMenu:Score"));

		ScreenGame game = (ScreenGame)Scenes.Screens[2];
		// With LastScore fixed at 100, the best scores 50, 100 and 150 fall below, on and above
		// it. They must give "beaten by 50", "matched" and "50 needed".
		Singleton<GameManager>.Get.ActiveLevel.LastScore = 100;
		foreach(int best in new[] { 50, 100, 150 })
		{
			// The popup is deactivated before each call, so every case shows it anew rather than
			// reusing the last text.
			game.PopupRespawnNearScore.gameObject.SetActive(false);
			game.ShowRespawnNearScorePopup(new LeaderboardManager.LeaderboardScore { Score = best });
			Assert.Contains(best == 50 ? "YOU'VE BEATEN YOUR OLD SCORE BY ^Cffbf40ff50^Cffaa00ff POINTS!" : best == 100 ? "YOU'VE MATCHED YOUR OLD SCORE EXACTLY!" : "^Cffbf40ff50^Cffaa00ff POINTS NEEDED", game.NearPromptText.text);
		}

		Play.Start();
		Play.NewGame("Normal");
		chosen = Play.Stack(7);
		Play.Lose(chosen);
		// A skipped ad must log AdStopped and end the level instead of respawning. Back from
		// LevelEnd must then lead to PlayTypeMenu.
		AdColony.SkipNextAd = true;
		Play.Run("click Respawn", "wait 1");
		Assert.Contains("[analytics] Ad:RespawnMenu:AdStopped", Play.Log);
		Assert.Contains("== screen: LevelEnd ==", Host.Screen());
		Assert.Contains("== screen: PlayTypeMenu ==", Play.Run("back", "wait 1"));
	}

	[Fact]
	public void The_back_stack_goes_back_skips_a_removed_screen_and_quits_from_the_first_screen()
	{
		Play.Start();
		ScreenManager screens = Singleton<ScreenManager>.Get;
		Play.Run("click Play", "wait 1");
		screens.GoForwardToScreen(Scenes.Screens[3]);
		Play.Run("wait 1");
		Assert.Contains("== screen: PlayTypeMenu ==", Play.Run("back", "wait 1"));

		// Once Screens[1] is removed from the stack, back from Screens[3] must land on MainMenu
		// and not on PlayTypeMenu.
		screens.RemoveScreenFromStack(Scenes.Screens[1]);
		screens.GoForwardToScreen(Scenes.Screens[3]);
		Play.Run("wait 1");
		Assert.Contains("== screen: MainMenu ==", Play.Run("back", "wait 1"));
		Assert.False(Application.HasQuit);
		// MainMenu is the first screen, so one more back must quit the application rather than
		// navigate.
		Play.Run("back");
		Assert.True(Application.HasQuit);
	}

	[Fact]
	public void The_high_score_is_kept_per_mode_across_restarts_and_never_below_the_leaderboard_score()
	{
		Play.Start();
		Play.NewGame("Normal");
		string chosen = Play.Stack(4);
		Play.Lose(chosen);
		string best = Play.Text("TextHighScore");
		Assert.True(int.Parse(best) > 0);
		// A Normal loss must not write the Hardcore key.
		Assert.Equal(0, ObscuredPrefs.GetInt("HighScoreHardcore"));

		// Prefs are kept across this restart, so the Normal best from the first run must survive.
		// A short second run must not lower it.
		Play.Start(keepPrefs: true);
		GooglePlayManager.instance.submitScoreById("board-hardcore", 900);
		Play.NewGame("Normal");
		Play.Set();
		Play.Lose(Play.Current());
		Assert.Equal(best, Play.Text("TextHighScore"));
		Play.Run("click MainMenu", "wait 1");
		Play.NewGame("Hardcore");
		Play.Set();
		Play.Lose(Play.Current());
		// A tiny Hardcore run still shows 900 and stores 900. The high score is raised to the
		// Hardcore leaderboard score, while the Normal key keeps its own value.
		Assert.Equal("900", Play.Text("TextHighScore"));
		Assert.Equal(900, ObscuredPrefs.GetInt("HighScoreHardcore"));
		Assert.Equal(best, ObscuredPrefs.GetInt("HighScore").ToString());
	}

	[Fact]
	public void Simon_says_presents_a_new_colour_after_five_gems_then_every_three_to_seven()
	{
		Play.Start();
		Play.NewGame("SimonSays");
		Play.Run("wait 2");
		string colour = Play.Text("presented");
		// Each entry counts the gems set while one colour was presented. A new entry starts when
		// the presented colour changes. The loop stops once a third entry is opened, after the
		// second change.
		List<int> gemsBetweenPicks = new List<int> { 0 };
		while(gemsBetweenPicks.Count < 3)
		{
			Play.Set(colour);
			gemsBetweenPicks[gemsBetweenPicks.Count - 1]++;
			Play.Run("wait 1");
			string presented = Play.Text("presented");
			if(presented != colour)
			{
				gemsBetweenPicks.Add(0);
				colour = presented;
				string[] gems = Regex.Match(Play.Run("wait 2"), "gems: (.*)").Groups[1].Value.Split(' ');
				// Right after a change, every gem but the newest must already be the new colour.
				Assert.All(gems.Take(gems.Length - 1), gem => Assert.Equal(colour, gem));
			}
		}
		Assert.Equal(5, gemsBetweenPicks[0]);
		Assert.InRange(gemsBetweenPicks[1], 3, 7);
		// Three MatchThis sounds: the first presentation plus the two changes.
		Assert.Equal(3, Play.Count("[sound] MatchThis"));
	}

	[Fact]
	public void Object_arrange_radial_fans_odd_and_even_counts_around_up()
	{
		Play.Start();
		foreach(int count in new[] { 3, 4 })
		{
			ObjectArrangeRadial fan = new GameObject("Fan").AddComponent<ObjectArrangeRadial>();
			fan.Angle = 10;
			fan.Distance = 2;
			fan.ObjectsToArrange = new Transform[count];
			for(int i = 0; i < count; i++)
			{
				fan.ObjectsToArrange[i] = new GameObject("Card").transform;
				fan.ObjectsToArrange[i].localPosition = new Vector3(0, 0, 3);
			}
			Application.RunFrame(Host.Step);
			// The spread is centred on up, with steps of Angle 10°. Three cards sit at -10°, 0°
			// and 10°; four cards at -15°, -5°, 5° and 15°. For the first of four: x =
			// -2·sin(-15°) ≈ 0.5176 and y = 2·cos(-15°) ≈ 1.9319, while z keeps its 3.
			float first = count == 3 ? -10 : -15;
			for(int i = 0; i < count; i++)
			{
				double radians = (first + i * 10) * Math.PI / 180;
				Vector3 position = fan.ObjectsToArrange[i].localPosition;
				Assert.Equal(-2 * Math.Sin(radians), position.x, 4);
				Assert.Equal(2 * Math.Cos(radians), position.y, 4);
				Assert.Equal(3, position.z);
			}
		}
	}

	[Fact]
	public void The_title_shows_after_five_seconds_of_a_proper_start_and_settles_at_a_quarter()
	{
		Play.Start();
		Play.NewGame("Normal");
		GameObject titleObject = new GameObject("Title");
		// The component is added while the object is inactive, so TitleObj is assigned before the
		// component runs.
		titleObject.SetActive(false);
		GameTitle title = titleObject.AddComponent<GameTitle>();
		title.TitleObj = titleObject.AddComponent<tk2dTextMesh>();
		titleObject.SetActive(true);
		Play.Run("wait 6");
		// Six seconds without stacking must leave the title invisible.
		Assert.Equal(0, title.TitleObj.color.a);
		Play.Stack(3);
		float[] expected = { 0, 0.5f, 0.75f, 0.75f, 0.5f, 0.25f, 0.25f };
		// Times are seconds after Stack(3). The alpha is 0 until 5 s, reaches 0.75 by 6 s, holds
		// until 13.9 s, then falls through 0.5 to settle at 0.25. Each step runs the frame count
		// for the gap, for example 4.9 / Host.Step rounded.
		float[] at = { 4.9f, 5.5f, 6, 13.9f, 14.5f, 15.2f, 20 };
		float elapsed = 0;
		for(int i = 0; i < at.Length; i++)
		{
			Host.Frames((int)Math.Round((at[i] - elapsed) / Host.Step));
			elapsed = at[i];
			Assert.Equal(expected[i], title.TitleObj.color.a, 1);
		}
	}

	[Fact]
	public void A_popup_scales_and_fades_in_and_out_and_closing_a_hidden_one_does_nothing()
	{
		Play.Start();
		GameObject popupObject = new GameObject("Popup");
		popupObject.SetActive(false);
		PopupWindow popup = popupObject.AddComponent<PopupWindow>();
		popup.FadeControlTexts = new[] { popupObject.AddComponent<tk2dTextMesh>() };
		popup.FadeControlTexts[0].color = new Color(1, 1, 1, 0.8f);
		popup.FadeControlSprites = new tk2dBaseSprite[] { popupObject.AddComponent<tk2dSprite>() };
		// Closing a popup that was never shown must leave it inactive.
		popup.ClosePopup();
		Host.Frames(10);
		Assert.False(popupObject.activeSelf);

		popup.ShowPopup();
		Assert.Equal(0, popup.FadeControlTexts[0].color.a);
		// Showing starts at scale 0.9 with the text alpha at 0. After 13 frames the scale is 1,
		// the text is back at its own 0.8 and the sprite is at 1.
		Assert.Equal(0.9f, popupObject.transform.localScale.x, 3);
		Host.Frames(13);
		Assert.Equal(1, popupObject.transform.localScale.x, 3);
		Assert.Equal(0.8f, popup.FadeControlTexts[0].color.a, 3);
		Assert.Equal(1, popup.FadeControlSprites[0].color.a, 3);

		popup.ClosePopup();
		Host.Frames(7);
		Assert.False(popupObject.activeSelf);
		// Closing resets the scale to 0.9 and the text alpha to 0, ready for the next show.
		Assert.Equal(0.9f, popupObject.transform.localScale.x, 3);
		Assert.Equal(0, popup.FadeControlTexts[0].color.a, 3);
	}

	[Fact]
	public void Achievements_unlock_once_only_while_signed_in_and_an_unknown_ref_is_logged()
	{
		// Sign-in is cancelled, so the first unlock request must log nothing.
		GooglePlayConnection.CancelNextSignIn = true;
		Play.Start();
		AchievementManager achievements = Singleton<AchievementManager>.Get;
		achievements.SubmitAchievementUnlock("achievement_stack5");
		Assert.DoesNotContain("achievement unlocked", Play.Log);

		Singleton<GameManager>.Get.GameServicesActive = true;
		achievements.SubmitAchievementUnlock("achievement_stack5");
		achievements.SubmitAchievementUnlock("achievement_stack5");
		achievements.SubmitAchievementUnlock("achievement_unknown");
		// One contiguous match proves that the repeated unlock added no second line and that the
		// unknown ref produced the error.
		Assert.Contains("[google play] signed in\n[google play] achievement unlocked: id-stack5\n[error] Unable to find achievement with ref: achievement_unknown", Play.Log);
	}
}
