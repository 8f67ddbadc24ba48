/*
 * Runs a gem-stacking round as a per-frame state machine. Each gem spawns, falls onto the stack,
 * then cycles sprites on a timer until OnTouchDown. A matching tap sets the gem and scores. A miss
 * cracks it, explodes it and possibly one set gem, then costs a life or ends the game. Once the
 * stack reaches ScreenCenterObj, each landing pushes the stack down and explosions push it back
 * up. ChangeState owns the shared _progress timer and runs each state's entry actions. ResetState
 * must run before play, and Update advances only while GameLevel.CanGameStateUpdate is true.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Prime31.GoKitLite;
using UnityEngine;
using Random = UnityEngine.Random;

public class GemStackBase : Singleton<GemStackBase>
{

	public string[] GemSprites;

	public Transform StartContainer;
	public Transform GemContainer;
	public Transform ParticleContainer;
	public tk2dTiledSprite BackgroundGroundStart;

	public GameObject GemPrefab;
	public Transform GemSpawnStart;

	public Transform CameraTransform;

    public ScreenGame GameLevel;

	public float GemFallTime = 0.75f;
	public float CameraShakeTime = 0.4f;
	public float CameraShakeIntensity = 0.4f;

	public float GemPushStackDownTime = 0.3f;
	public float GemPushStackUpTime = 0.2f;

	public GameObject OutOfBounds;

	public Transform ScreenCenterObj;

	/// <summary>
	/// Seconds between sprite changes: starts at _gemMaxTimeStart, eases to _gemMaxTime by four
	/// stacked gems, then drops by _gemLevelChangeTimeAmount per level (see UpdateGemChangeTime).
	/// </summary>
	private ObscuredFloat _gemMaxTime = 0.6f;
	private ObscuredFloat _gemMaxTimeStart = 0.9f;
	private ObscuredFloat _gemLevelChangeTimeAmount = 0.05f;

	private ObscuredFloat _gemChangeTime = 0f;
	
	/// <summary>
	/// Ordered bottom to top: CreateOldGem inserts at index 0 and CreateNewGem appends, so the last
	/// entry is the newest gem.
	/// </summary>
	private List<GemSlot> Gems = new List<GemSlot>(16);
	private GemSlot _currentGem;
	
	private ObscuredInt _gemsPerLevel = 5;
	
	private ObscuredInt _scorePerGems = 10;
	private ObscuredInt _scorePerGemsMissed = 4;

	private ObscuredInt _gemsStacked;
	private ObscuredInt _gemsStackFlawlessRun;
	/// <summary>
	/// Gems counted from the ground up to the next landing spot; the fall tween uses it as the
	/// target height, and each push-down lowers it by one.
	/// </summary>
	private ObscuredInt _screenGemsStacked;
	/// <summary>
	/// Stack count seen on the previous ChangeGem; when it differs, the gem is new and
	/// _gemChangesThisGem restarts.
	/// </summary>
	private ObscuredInt _lastGemsStacked;
	private ObscuredInt _gemChangesThisGem;

	private ObscuredInt _respawnsGiven;

	private float _gemHeight;

	private ObscuredInt _gemSpriteIndex;
	private ObscuredInt _chosenGemSpriteIndex;

	private bool _reachedScreenCenter;
	/// <summary>
	/// _gemsStacked at the moment the stack first reached the center; once explosions bring the
	/// stack below this count plus one, pushing stops.
	/// </summary>
	private ObscuredInt _gemCountTillCenter;

	private float _failSoundTimeout = 0f;

	private ObscuredInt _gemsToExplode;
	private ObscuredFloat _gemsPctToExplode = 0.2f;
	private float _timeTillExplosionDone = 0f;
	private bool _readyForNewExplosion = false;
	private float _crackProgress = 0f;

	private int _gemChangeTutorialCount = 0;
	private bool _tutorialActive = true;

	private ObscuredInt _score = 0;	
	private ObscuredInt _livesMax = 2;
	/// <summary>
	/// The UI shows _lives + 1, so _livesMax 2 displays three lives and Hardcore's 0 displays one.
	/// ResetState overwrites this starting value.
	/// </summary>
	private ObscuredInt _lives = 3;

	private float _sparkleTime;
	private float _sparkleProgress;
 
	public PresentObject SimonSaysPresentObject;
	public tk2dSprite SimonSaySprite;
	private List<GemSparkle> _sparkles = new List<GemSparkle>();
	/// <summary>
	/// Decremented per spawned gem; in SimonSays, when it reaches zero after a set, a new target
	/// gem is shown.
	/// </summary>
	private int _countTillSimonChanges = 5;

	/// <summary>
	/// ShowSimon is never held: its entry action in ChangeState moves straight on to AwaitSimon.
	/// </summary>
	private enum State
	{
		Reset,
		ShowSimon,
		AwaitSimon,
		SpawnGem,
		GemFall,
		PushStackDown,
		WaitForMatch,
		FailMatch,
		ExplodeGem,
		SetGem
	}

	private State _state = GemStackBase.State.Reset;
	/// <summary>
	/// Seconds spent in the current state; ChangeState zeroes it.
	/// </summary>
	private ObscuredFloat _progress;

	public bool GetHasStartedProperly()
	{
		return _gemsStacked >= 3;
	}

	private void Awake()
	{
		ObjectPoolController.Preload(GemPrefab);
	}

	private void OnDestroy()
	{

	}

	public void Enable(bool enable)
	{
		enabled = enable;
	}

	/// <summary>
	/// Returns every pooled gem, zeroes counters, score and lives, hides the UI, then enters Reset,
	/// which spawns the first gem after 0.1 s.
	/// </summary>
	public void ResetState()
	{
		_currentGem = null;
		_gemsStacked = 0;
		_gemsStackFlawlessRun = 0;
		_screenGemsStacked = 0;
		_lastGemsStacked = 0;
		_gemChangesThisGem = 0;
		_gemSpriteIndex = 0;
		_chosenGemSpriteIndex = 0;
		_reachedScreenCenter = false;
		_gemCountTillCenter = 0;
		_respawnsGiven = 0;

		foreach (var g in Gems)
		{
			ObjectPoolController.Destroy(g.gameObject);
		}
		Gems.Clear();
		_gemsToExplode = 0;
		_timeTillExplosionDone = 0;
		_readyForNewExplosion = false;
		_crackProgress = 0;
		_gemChangeTutorialCount = 0;
		_tutorialActive = true;
		SimonSaysPresentObject.Hide();
		_countTillSimonChanges = 5;
		
		_score = 0;
		GameLevel.LastScore = _score;
		if (Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)
		{
			_livesMax = 0;
		}
		else
		{
			_livesMax = 2;	
		}
		_lives = _livesMax;


		ChangeState(GemStackBase.State.Reset);
        UpdateInstructions();
		UpdateScoreUI(true);

        Singleton<UIManager>.Get.UIObj.ScoreContainer.SetActive(false);
		Singleton<UIManager>.Get.UIObj.GemContainer.SetActive(false);
		Singleton<UIManager>.Get.UIObj.TutorialContainer.SetActive(false);
		Singleton<UIManager>.Get.UIObj.LifeContainer.SetActive(false);


		// Lines the start ground up with the parent of the lower trigger and stretches its sprite
		// to 1.3 times the native screen width.
		StartContainer.position = new Vector3(StartContainer.position.x, Singleton<GameManager>.Get.LowerTrigger.transform.parent.position.y, StartContainer.position.z);
		BackgroundGroundStart.dimensions = new Vector2(Singleton<GameManager>.Get.CameraObj.NativeResolution.x * 1.3f, BackgroundGroundStart.dimensions.y);

		ResetSparkle();
		UpdateGemChangeTime();
	}

	private bool GetIsGemInCenter()
	{
		// Compares world heights; true once the landed gem is at or above the center marker.
		return _currentGem.transform.position.y >= ScreenCenterObj.transform.position.y;
	}

    private void UpdateInstructions()
    {
		
        // Text is only rewritten before the first gem is set; later instructions come from
        // OnTouchDown.
        if (_gemsStacked == 0)
        {
            if (Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
            {
				Singleton<UIManager>.Get.UIObj.TextInstructions.text = "Match this Gem";	
            }
            else
            {
				Singleton<UIManager>.Get.UIObj.TextInstructions.text = "Choose Gem";	
            }

        }
    }

	/// <summary>
	/// Refills lives to _livesMax and spawns a fresh gem at once; the status text adds one to match
	/// the lives display.
	/// </summary>
	public void RespawnLives()
	{
		AudioController.Play("Respawn");

        _respawnsGiven++;
		_lives = _livesMax;
        UpdateInstructions();
		UpdateScoreUI(false);
		Singleton<UIManager>.Get.UIObj.TextStatus.Activate("+ " + (_livesMax + 1) + " Lives!", 0.25f);
		ChangeState(GemStackBase.State.SpawnGem);

		Singleton<GameManager>.Get.BeginOrResumeRecordingSession();
	}

	public ObscuredInt GetRespawnsGiven()
	{
		return(_respawnsGiven);
	}

	void Update()
	{
        if (!GameLevel.CanGameStateUpdate)
		{
			return;
		}

		switch(_state)
		{
		case GemStackBase.State.Reset:
		{
			_progress += Time.deltaTime;

			if (_progress >= 0.1f)
			{
				if (Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
				{
					ChangeState(GemStackBase.State.ShowSimon);	
				}
				else
				{
					ChangeState(GemStackBase.State.SpawnGem);
				}
			}

		}
			break;
		case GemStackBase.State.AwaitSimon:
		{
			if (SimonSaysPresentObject.IsInactive())
			{
				ChangeState(GemStackBase.State.SpawnGem);
			}
		}
			break;
		case GemStackBase.State.SpawnGem:
		{
			_progress += Time.deltaTime;
			
			if (_progress >= 0.1f)
			{
				ChangeState(GemStackBase.State.GemFall);
			}
		}
			break;
		case GemStackBase.State.GemFall:
		{

			_progress += Time.deltaTime;

			// The fall tween started in ChangeState lasts GemFallTime, so this fires as the gem
			// lands.
			if (_progress >= GemFallTime)
			{
				AudioController.Play("GemFallStop");
				// The first landing at or above the center records the stack count. From then on,
				// every landing pushes the whole stack down one gem height.
				if (GetIsGemInCenter() && !_reachedScreenCenter)
				{
					_reachedScreenCenter = true;
					_gemCountTillCenter = _gemsStacked;
				}
				if (_reachedScreenCenter)
				{
					ChangeState(GemStackBase.State.PushStackDown);
				}
				else
				{
					ChangeState(GemStackBase.State.WaitForMatch);
				}
			}
		}
			break;
		case GemStackBase.State.PushStackDown:
		{
			_progress += Time.deltaTime;
			
			if (_progress >= GemPushStackDownTime)
			{
				// Gems more than 1.5 units below OutOfBounds are returned to the pool. The loop
				// runs backwards so removals don't shift entries still to be visited.
				ObscuredFloat ypos = OutOfBounds.transform.position.y - 1.5f;
				for (int i = Gems.Count - 1; i >= 0; i--)
				{
					var g = Gems[i];
					if (g.transform.position.y <= ypos)
					{
						Gems.Remove(g);
						ObjectPoolController.Destroy(g.gameObject);
					}
				}
				ChangeState(GemStackBase.State.WaitForMatch);
			}
		}
			break;
		case GemStackBase.State.WaitForMatch:
		{
			UpdateWaitForMatch();
		}
			break;
		case GemStackBase.State.SetGem:
		{
			_progress = _progress + Time.deltaTime;
			
			if (_progress >= 0.75f)
			{

				if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays && _countTillSimonChanges <= 0)
				{
					// The integer overload excludes its upper bound, giving 3 to 7 gems before the
					// next target.
					_countTillSimonChanges = UnityEngine.Random.Range(3,8);
					ChangeState(GemStackBase.State.ShowSimon);
				}
				else
				{
					ChangeState(GemStackBase.State.SpawnGem);
				}

				
			}
		}	
			break;
		case GemStackBase.State.FailMatch:
		{
			_progress += Time.deltaTime;

			_crackProgress += Time.deltaTime;
			// Cracks are spread over 75% of the mismatch sound. For example, a 1.2 s sound and 4
			// stages give a stage every 0.225 s. When CrackNextStage reports no further stage,
			// -10000 stops any more attempts.
			if (_crackProgress > (_failSoundTimeout / _currentGem.GetCrackStages()) * 0.75f)
			{
				_crackProgress = 0f;
				if (!_currentGem.CrackNextStage())
				{
					_crackProgress = -10000f;
				}
			}

			if (_progress >= _failSoundTimeout)
			{
				_gemsToExplode = Mathf.Min(Mathf.Max((int)Mathf.Round(_gemsStacked * _gemsPctToExplode), 2), (int)_gemsStacked);
				// The value kept is the smaller of _gemsStacked and 2. It counts the missed gem,
				// which explodes on entering ExplodeGem, plus at most one set gem.
				_gemsToExplode = Mathf.Min((int)_gemsStacked, 2);

				if (_score > 0)
				{
					int addScore = 0;
					// Penalty for each set gem lost. For example, with 5 stacked and 2 to explode,
					// only i = 1 runs, giving -(5 - 1) * 4 = -16. AddScore never lets the score
					// fall below zero.
					for (int i = 1; i < _gemsToExplode; i++)
					{
						addScore -= (_gemsStacked - i) * _scorePerGemsMissed;
					}

					if (addScore != 0)
					{
						AddScore(addScore);
						Singleton<UIManager>.Get.UIObj.TextStatus.Activate(addScore.ToString(), 1f);
					}
				}
				ChangeState(GemStackBase.State.ExplodeGem);
			}
		}	
			break;
		case GemStackBase.State.ExplodeGem:
		{
			_progress += Time.deltaTime;

			// Alternates two phases. First it waits for the last explosion (a quarter of its
			// duration), then, when centered, pushes the stack up one gem height and waits 0.25 s.
			// After that it explodes the next gem or finishes.
			if (_progress >= _timeTillExplosionDone)
			{
				if (!_readyForNewExplosion)
				{
					if (_reachedScreenCenter)
					{
						// A rebuilt gem one height below the bottom gem fills the gap the upward
						// push would leave, but only while more than one set gem survives.
						if ((_gemsStacked - _gemsToExplode) > 1)
						{
							CreateOldGem(Gems[0].transform.position - new Vector3(0f,_gemHeight,0f));	
						}
						
						foreach (var g in Gems)
						{
							GoKitLite.instance.localPositionTo(g.transform, GemPushStackUpTime, new Vector3(0f, _gemHeight, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Sinusoidal.EaseOut, useLocalCoordinates: true);	
						}
						foreach (Transform g in ParticleContainer)
						{
							GoKitLite.instance.localPositionTo(g.transform, GemPushStackUpTime, new Vector3(0f, _gemHeight, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Sinusoidal.EaseOut, useLocalCoordinates: true);	
						}
						GoKitLite.instance.localPositionTo(StartContainer.transform, GemPushStackUpTime, new Vector3(0f, _gemHeight * 0.5f, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Sinusoidal.EaseOut, useLocalCoordinates: true);
					}
					_progress = 0;
					_timeTillExplosionDone = 0.25f;
					_readyForNewExplosion = true;
				}
				else
				{
					_progress = 0;
					_readyForNewExplosion = false;
					// Once explosions drop the stack below the count at which the center was
					// reached plus one, landings stop pushing the stack down.
					if (_reachedScreenCenter && _gemsStacked < _gemCountTillCenter + 1)
					{
						_reachedScreenCenter = false;
					}

					// ExplodeCurrentGem has already made the topmost remaining gem current, so
					// this explodes a set gem and lowers _gemsStacked.
					if (_gemsToExplode > 0)
					{
						AudioController.Play("GemSetExplode");
						GoKitLite.instance.customAction(CameraTransform, CameraShakeTime, GoKitLiteActions.shakePosition(CameraTransform, CameraShakeIntensity * 4f), easeFunc: GoKitLiteEasing.Linear.EaseNone);
						_timeTillExplosionDone = ExplodeCurrentGem(isSet: true) * 0.25f;
					}
					else
					{
						if (_lives > 0)
						{
							_lives = Mathf.Max(_lives - 1, 0);
                            UpdateInstructions();
							UpdateScoreUI(false);
							ChangeState(GemStackBase.State.SpawnGem);
						}
						else
						{
							// Setting -1 first makes the lives display read 0 before the game-over
							// screen.
							_lives = -1; //To update so text is maxed when game over
							UpdateScoreUI(false);
							_lives = 0;
							GameLevel.EndOfGame();		
						}

					}

				}				
			}
		}
			break;
		}
			
		// Every 3 to 5 seconds, the first sparkle whose parent is active plays and moves to the
		// end, so sparkles take turns. The break right after Remove/Add keeps the loop from
		// stepping on through the changed list.
		_sparkleProgress += Time.deltaTime;
		if (_sparkleProgress >= _sparkleTime)
		{
			ResetSparkle();
			if (_sparkles.Count > 0)
			{
				foreach (var g in _sparkles)
				{
					if (g.transform.parent.gameObject.activeSelf)
					{
						g.Sparkle();
						_sparkles.Remove(g);
						_sparkles.Add(g);
						break;
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// Returns the explosion duration from GemSlot.Explode and consumes one pending explosion. A
	/// set gem also lowers the stack count, which retimes sprite changes. The topmost remaining gem
	/// becomes current.
	/// </summary>
	private float ExplodeCurrentGem(bool isSet)
	{
		ObscuredFloat explosionTime = _currentGem.Explode();

		_gemsToExplode--;
		if (isSet)
		{
			StackGem(-1);
		}
		Gems.Remove(_currentGem);
		ObjectPoolController.Destroy(_currentGem.gameObject);
		if (Gems.Count > 0)
		{
			_currentGem = Gems[Gems.Count - 1];
		}

		// Below the center, losing a gem lowers the next landing height; above it the push logic
		// handles height instead.
		if (!_reachedScreenCenter && _screenGemsStacked > 0)
		{
			_screenGemsStacked--;
		}
		UpdateScoreUI(false);
		return explosionTime;
	}

	/// <summary>
	/// Spawns a gem from the pool at GemSpawnStart and gives it a first sprite. After the first set
	/// gem, that sprite never starts as the chosen one. Records its height, which the fall, push
	/// and rebuild offsets use, and sits GemContainer half a gem above the ground trigger.
	/// </summary>
	private void CreateNewGem()
	{
		var go = ObjectPoolController.Instantiate(GemPrefab, GemSpawnStart.position, GemSpawnStart.rotation);
		go.transform.parent = GemContainer;
		go.name = "GemSlot " + (_gemsStacked + 1);
		_currentGem = go.GetComponent<GemSlot>();

		Gems.Add(_currentGem);

		_currentGem.ParticleContainer = ParticleContainer;

		ChangeGem(playAudio: false, isNewlySpawned: true);
		
		_gemHeight = _currentGem.GetSpriteHeight();

		GemContainer.position = new Vector3(GemContainer.position.x, Singleton<GameManager>.Get.LowerTrigger.transform.parent.position.y + (_gemHeight * 0.5f), GemContainer.position.z);

		_countTillSimonChanges -= 1;

	}

	/// <summary>
	/// Rebuilds a bottom gem already showing the chosen sprite, finished straight to its set look,
	/// for the upward push after an explosion.
	/// </summary>
	private void CreateOldGem(Vector3 position)
	{
		var go = ObjectPoolController.Instantiate(GemPrefab, position, GemSpawnStart.rotation);
		go.transform.parent = GemContainer;
		go.name = "GemSlot " + (_gemsStacked - _screenGemsStacked);
		GemSlot g = go.GetComponent<GemSlot>();
		Gems.Insert(0, g);

		g.ChangeSprite(GemSprites[_chosenGemSpriteIndex]);

		g.ParticleContainer = ParticleContainer;

		g.PerformSet(forceEnd: true);

	}

	/// <summary>
	/// Every transition zeroes _progress and blocks pausing. Pausing returns only in WaitForMatch
	/// and SetGem, so falls, pushes and explosions can't be paused midway.
	/// </summary>
	private void ChangeState(State state)
	{
		_state = state;
		_progress = 0;

        GameLevel.SetCanPause(false);

		if (_state == GemStackBase.State.SpawnGem)
		{
			CreateNewGem();
		}
		if (_state == GemStackBase.State.GemFall)
		{
			AudioController.Play("GemFall");
			// Target height is one gem height per gem already counted on screen. For example, with
			// 3 counted the offset is 3 × _gemHeight, and the count then becomes 4 for the next
			// gem.
			GoKitLite.instance.localPositionTo(_currentGem.transform, GemFallTime, new Vector3(0f, _gemHeight * _screenGemsStacked, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Cubic.EaseIn, useLocalCoordinates: false);
			GoKitLite.instance.customAction(CameraTransform, CameraShakeTime, GoKitLiteActions.shakePosition(CameraTransform, CameraShakeIntensity), GemFallTime, easeFunc: GoKitLiteEasing.Linear.EaseNone);
			_screenGemsStacked++;
		}
		if (_state == State.PushStackDown)
		{
			foreach (var g in Gems)
			{
				GoKitLite.instance.localPositionTo(g.transform, GemPushStackDownTime, new Vector3(0f, -_gemHeight, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Sinusoidal.EaseOut, useLocalCoordinates: true);	
				
			}
			
			GoKitLite.instance.localPositionTo(StartContainer.transform, GemPushStackDownTime, new Vector3(0f, -_gemHeight * 0.5f, 0f), delay: 0f, easeFunc: GoKitLiteEasing.Sinusoidal.EaseOut, useLocalCoordinates: true);
			// After the push the next gem must land at the same height, so the on-screen count
			// drops back.
			_screenGemsStacked--;
		}

		if (_state == State.ExplodeGem)
		{
			AudioController.Play("GemExplode");
			GoKitLite.instance.customAction(CameraTransform, CameraShakeTime, GoKitLiteActions.shakePosition(CameraTransform, CameraShakeIntensity * 4f), easeFunc: GoKitLiteEasing.Linear.EaseNone);

			_timeTillExplosionDone = ExplodeCurrentGem(isSet: false) * 0.25f;
		}

		if (_state == GemStackBase.State.WaitForMatch || _state == GemStackBase.State.SetGem)
		{
            GameLevel.SetCanPause(true);
		}

		if (_state == GemStackBase.State.ShowSimon)
		{
			ObscuredInt previousChosenIndex = _chosenGemSpriteIndex;
			// Rerolls until the target differs from the previous one, which requires at least two
			// entries in GemSprites.
			while (_chosenGemSpriteIndex == previousChosenIndex)
			{
				_chosenGemSpriteIndex = UnityEngine.Random.Range(0, GemSprites.Length);
			}


			SimonSaySprite.SetSprite(GemSprites[_chosenGemSpriteIndex] + "Large");
			SimonSaysPresentObject.Show(Gems, _chosenGemSpriteIndex);
			ChangeState(State.AwaitSimon);
		}
	}

	/// <summary>
	/// Score appears only above zero. Lives appear once one is lost or three gems are stacked.
	/// Instructions stay visible while fewer than two gems are set.
	/// </summary>
	private void UpdateScoreUI(bool force = false)
	{
		bool showScore = (_score > 0);
        Singleton<UIManager>.Get.UIObj.TextScore.TextObj.text = _score.ToString();
        Singleton<UIManager>.Get.UIObj.TextScore.ShowScore(showScore, force);
		Singleton<UIManager>.Get.UIObj.LabelScore.ShowScore(showScore, force);
		Singleton<UIManager>.Get.UIObj.ScoreContainer.SetActive(true);

		bool showLives = (_lives < _livesMax || GetHasStartedProperly()); 
		Singleton<UIManager>.Get.UIObj.TextLives.TextObj.text = (_lives + 1).ToString();
        Singleton<UIManager>.Get.UIObj.TextLives.ShowScore(showLives, force);
		Singleton<UIManager>.Get.UIObj.LabelLives.ShowScore(showLives, force);
		Singleton<UIManager>.Get.UIObj.LifeContainer.SetActive(true);

        Singleton<UIManager>.Get.UIObj.TextInstructions.gameObject.SetActive(_gemsStacked < 2 && GameLevel.CanGameStateUpdate);
	}

	/// <summary>
	/// Clamps at zero, then submits every points achievement whose threshold the new score exceeds,
	/// on each call, and passes the score to GameLevel.
	/// </summary>
	private void AddScore(int amount)
	{
		_score = Mathf.Max(_score + amount, 0);
		
		if (_score > 1000)
		{
			Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_points1k");
		}
		if (_score > 2000)
		{
			Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_points2k");
		}
		if (_score > 3000)
		{
			Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_points3k");
		}
		if (_score > 4000)
		{
			Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_points4k");
		}

		GameLevel.LastScore = _score;

		UpdateScoreUI(false);
	}

	/// <summary>
	/// Taps matter only in WaitForMatch. Outside SimonSays, the first gem accepts any sprite and
	/// fixes it as the chosen one. Every later gem must show the chosen sprite.
	/// </summary>
	public void OnTouchDown()
	{
        SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		if (!GameLevel.CanGameStateUpdate)
		{
			return;
		}

		if (_state == GemStackBase.State.WaitForMatch)
		{
			Singleton<UIManager>.Get.UIObj.TutorialContainer.SetActive(false);

			bool firstGemCheck = (_gemsStacked == 0);

			if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
			{
				firstGemCheck = false;
			}

			if (firstGemCheck || _gemSpriteIndex == _chosenGemSpriteIndex)
			{
				if (_gemsStacked == 0)
				{
					_chosenGemSpriteIndex = _gemSpriteIndex;
					Singleton<UIManager>.Get.UIObj.TextInstructions.text = "Match Gem"; 
				}
				AudioController.Play("CorrectColor");
				_currentGem.PerformSet(forceEnd: false);
				
				if (_gemsStacked > 0)
				{
					// Points grow with stack size before this gem is counted. For example, tapping
					// with 3 set gems adds 30.
					int addScore = _gemsStacked * _scorePerGems;
					
					AddScore(addScore);
					Singleton<UIManager>.Get.UIObj.TextStatus.Activate("+" + addScore, 1f);
				}
				else
				{
					Singleton<UIManager>.Get.UIObj.TextStatus.Activate("GREAT!", 1f);
				}

				StackGem(1);
				_gemsStackFlawlessRun += 1;
				if (_gemsStackFlawlessRun == 5)
				{
					Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_stack5");
				}

				if (_gemsStackFlawlessRun == 10)
				{
					Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_stack10");
				}

				if (_gemsStackFlawlessRun == 15)
				{
					Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_stack15");
				}

				if (_gemsStackFlawlessRun == 20)
				{
					Singleton<AchievementManager>.Get.SubmitAchievementUnlock("achievement_stack20");
				}

				UpdateScoreUI(false);
				ChangeState(GemStackBase.State.SetGem);
			}
			else if (_gemSpriteIndex != _chosenGemSpriteIndex)
			{
				Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:GemMismatch", _gemsStacked);
				Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:GemFlawlessRun", _gemsStackFlawlessRun);
				// The mismatch sound's remaining length becomes the FailMatch duration, so cracks
				// and the explosion follow the sound.
				AudioObject audio = AudioController.Play("GemMismatch");
				_failSoundTimeout = audio.timeUntilEnd;
				_currentGem.CrackNextStage();
				_crackProgress = 0;
				
				_gemsStackFlawlessRun =0;
				
				Singleton<UIManager>.Get.UIObj.TextStatus.Activate("MISS!", 1f);
				
				ChangeState(GemStackBase.State.FailMatch);
			}
		}
	}

	private int GetGemLevel()
	{
		return _gemsStacked / _gemsPerLevel;
	}

	private void UpdateGemChangeTime()
	{
		// Worked values: at 2 stacked, 0.9 - 0.3 × 2/4 = 0.75 s. At 4 stacked it reaches 0.6 s, 5
		// gives 0.55 s and 10 gives 0.5 s. From 60 gems the interval is about zero or less, so the
		// sprite changes every frame.
		_gemChangeTime = _gemMaxTime - (GetGemLevel() * _gemLevelChangeTimeAmount);
		if (_gemsStacked <= 4)
		{
			float distance = _gemMaxTimeStart - _gemMaxTime;
			_gemChangeTime = _gemMaxTimeStart - (distance * ((float)_gemsStacked / 4));
		}

		// Pitch steps 0, 2, 4 … up to 10 per level, capped from level 5.
		int musicPitch = Mathf.Clamp(GetGemLevel() * 2, 0, 10);
		Singleton<GameManager>.Get.AdjustMusicPitch(musicPitch);
	}

	private void StackGem(int amount)
	{
		_gemsStacked += amount;
		UpdateGemChangeTime();
		// The tutorial switches off for good at two stacked gems, until the next ResetState.
		if (_gemsStacked >= 2)
		{
			_tutorialActive = false;
		}
	}

	private void UpdateWaitForMatch()
	{
		_progress = _progress + Time.deltaTime;
		
		if (_progress >= _gemChangeTime)
		{
			// Carrying over the surplus instead of zeroing keeps the change rhythm from drifting
			// with frame length.
			_progress = _progress - _gemChangeTime;

			ChangeGem(playAudio: true, isNewlySpawned: false);

			UpdateTutorial();
			
		}
	}

	/// <summary>
	/// On the first gem, hints after every third sprite change. On the second, shows the hint only
	/// while the chosen sprite is on screen.
	/// </summary>
	private void UpdateTutorial()
	{
		if (_tutorialActive)
		{
			if (_gemsStacked == 0)
			{
				_gemChangeTutorialCount++;
				if (_gemChangeTutorialCount >= 3)
				{
					Vector3 pos = Singleton<UIManager>.Get.UIObj.TutorialContainer.transform.position;
					Singleton<UIManager>.Get.UIObj.TutorialContainer.transform.position = new Vector3(0, 0, pos.z);
					Singleton<UIManager>.Get.UIObj.TutorialContainer.SetActive(true);
					_gemChangeTutorialCount = 0;
				}
			}

			if (_gemsStacked == 1)
			{
				Vector3 pos = Singleton<UIManager>.Get.UIObj.TutorialContainer.transform.position;
				Singleton<UIManager>.Get.UIObj.TutorialContainer.transform.position = new Vector3(0, 0, pos.z);
				Singleton<UIManager>.Get.UIObj.TutorialContainer.SetActive((_gemSpriteIndex == _chosenGemSpriteIndex));
			}
		}
	}

	private void ChangeGem(bool playAudio = true, bool isNewlySpawned = false)
	{
		// Before any gem is set, sprites cycle in order so the player sees each one. Afterwards
		// they are picked at random, never repeating the previous one.
		if (_gemsStacked == 0)
		{
			_gemSpriteIndex++;
			if (_gemSpriteIndex >= GemSprites.Length)
			{
				_gemSpriteIndex = 0;
			}
		}
		else
		{
			// Letting the matching sprite pass without a tap costs a point, but only while cycling
			// the same gem and with a positive score.
			if (!isNewlySpawned && _gemSpriteIndex == _chosenGemSpriteIndex && _lastGemsStacked == _gemsStacked && _score > 0)
			{
				AddScore(-1);
				Singleton<UIManager>.Get.UIObj.TextStatus.Activate("-1", 1f);
			}
			ObscuredInt previousSpriteIndex = _gemSpriteIndex;
			// A newly spawned gem also rerolls away from the chosen sprite, so it never starts out
			// matching.
			while (_gemSpriteIndex == previousSpriteIndex || (isNewlySpawned && _gemSpriteIndex == _chosenGemSpriteIndex))
			{
				_gemSpriteIndex = UnityEngine.Random.Range(0, GemSprites.Length);
			}

			if (_lastGemsStacked == _gemsStacked)
			{
				_gemChangesThisGem++;
			}

			if (_gemsStacked < 3)
			{
				// For the first three gems, four changes without the chosen sprite force it to
				// appear next.
				if (_gemSpriteIndex != _chosenGemSpriteIndex && _chosenGemSpriteIndex != previousSpriteIndex && _gemChangesThisGem >= 4)
				{
					_gemSpriteIndex = _chosenGemSpriteIndex;
					_gemChangesThisGem = 0;
				}
				else if (_chosenGemSpriteIndex == _gemSpriteIndex)
				{
					_gemChangesThisGem = 0;
				}
			}

		}

		if (_lastGemsStacked != _gemsStacked)
		{
			_lastGemsStacked = _gemsStacked;
			_gemChangesThisGem = 0;
		}

		_currentGem.ChangeSprite(GemSprites[_gemSpriteIndex]);

		if (playAudio)
		{
			// A distinct sound marks the chosen sprite once a target exists.
			if (_lastGemsStacked > 0 && _gemSpriteIndex == _chosenGemSpriteIndex)
			{
				AudioController.Play("ChangeColorChosen");
			}
			else
			{
				AudioController.Play("ChangeColor");
			}
		}
	

	}

	public void ResetSparkle()
	{
		_sparkleTime = UnityEngine.Random.Range(3f, 5f);
		_sparkleProgress = 0;
	}

	/// <summary>
	/// Inserts at a random slot from 0 to Count inclusive, so the playing order in Update is
	/// shuffled.
	/// </summary>
	public void RegisterSparkle(GemSparkle sparkle)
	{
		if (_sparkles.Count == 0)
		{
			_sparkles.Add(sparkle);
			return;
		}

		int index = UnityEngine.Random.Range(0, _sparkles.Count + 1);
		_sparkles.Insert(index, sparkle);
	}

	public void UnRegisterSparkle(GemSparkle sparkle)
	{
		_sparkles.Remove(sparkle);
	}

}
