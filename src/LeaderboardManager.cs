/*
 * Maps leaderboard refs to Google Play leaderboard IDs from the inspector-set config arrays,
 * submits scores, and fetches the player's own all-time global rank and score. Init must be called
 * to register the score-list listener, and OnDestroy removes it if the Google Play manager still
 * exists. RetrievePlayerScore clears LeaderboardScorePlayer and starts a request.
 * OnAndroidScoreListLoaded later fills it using the ref remembered in _lastLeaderboardRef, so a
 * newer call with another ref changes which board the pending reply is read from.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
	[System.Serializable]
	public class LeaderboardConfig
	{
		public string LeaderboardRef = "leaderboard_normal_mode";
		public string LeaderboardId = "YOUR_LEADERBOARD_ID";
	}

	public class LeaderboardScore
	{
		public int Rank;
		public long Score;
	}

	public LeaderboardConfig[] LeaderboardsAndroid;
	public LeaderboardConfig[] LeaderboardsIOS;
	
	/// <summary>
	/// Stays null until a successful score reply arrives; ScreenGame treats null as no known best
	/// score.
	/// </summary>
	public LeaderboardScore LeaderboardScorePlayer = null;

	/// <summary>
	/// Holds the last ref passed to any lookup or request; the score callback has no ref of its own
	/// and reads this one.
	/// </summary>
	string _lastLeaderboardRef;

	LeaderboardConfig[] GetActiveConfig()
	{
		return LeaderboardsAndroid;
	}

	public void Init()
	{
		GooglePlayManager.instance.addEventListener("score_request_received", OnAndroidScoreListLoaded);
	}

	void OnDestroy()
	{
		if(GooglePlayManager.IsDestroyed == false)
		{
			GooglePlayManager.instance.removeEventListener("score_request_received", OnAndroidScoreListLoaded);
		}
	}
	
	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------
	
	public void ShowLeaderboards(string analyticFrom)
	{
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + analyticFrom + ":ShowLeaderboards");


		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.disconnect();
			GooglePlayConnection.instance.connect();
		}

		GooglePlayManager.instance.showLeaderBoardsUI();
	}

	/// <summary>
	/// Searches in order, so the first match wins when refs repeat. It returns null and logs an
	/// error when nothing matches or the array is empty.
	/// </summary>
	LeaderboardConfig GetLeaderboardWithRef(string leaderboardRef)
	{
		_lastLeaderboardRef = leaderboardRef;

		LeaderboardConfig[] leaderboards = GetActiveConfig();
		LeaderboardConfig found = null;
		foreach(LeaderboardConfig config in leaderboards)
		{
			if(config.LeaderboardRef == leaderboardRef)
			{
				found = config;
				break;
			}
		}

		if(found == null)
		{
			Debug.LogError("Unable to find leaderboard with ref: " + leaderboardRef);
		}

		return found;
	}

	public void SubmitScoreToLeaderboard(ObscuredInt score, string leaderboardRef)
	{
		_lastLeaderboardRef = leaderboardRef;

		// Does nothing when game services are off or the ref is unknown.
		if(!Singleton<GameManager>.Get.GameServicesActive)
			return;

		LeaderboardConfig config = GetLeaderboardWithRef(leaderboardRef);
		if(config == null)
			return;

		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.disconnect();
			GooglePlayConnection.instance.connect();
		}

		GooglePlayManager.instance.submitScoreById(config.LeaderboardId, score);
	}
	
	public void RetrievePlayerScore(string leaderboardRef)
	{
		_lastLeaderboardRef = leaderboardRef;
		LeaderboardScorePlayer = null;

		if(!Singleton<GameManager>.Get.GameServicesActive)
			return;

		LeaderboardConfig config = GetLeaderboardWithRef(leaderboardRef);
		if(config == null)
			return;

		// Requests only when already connected; otherwise LeaderboardScorePlayer stays null.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			// The all-time global span here matches the one read back in OnAndroidScoreListLoaded.
			GooglePlayManager.instance.loadPlayerCenteredScores(config.LeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}
	}

	void OnAndroidScoreListLoaded(CEvent e)
	{
		// Event data that is not a GooglePlayResult, or a failed result, leaves
		// LeaderboardScorePlayer unchanged.
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result == null)
		{
			return;
		}

		if (result.isSuccess == true) 
		{
			LeaderboardConfig config = GetLeaderboardWithRef(_lastLeaderboardRef);
			if(config == null)
				return;

			GPLeaderBoard leaderboard = GooglePlayManager.instance.GetLeaderBoard(config.LeaderboardId);
			if(leaderboard == null)
				return;
			
			// Reads from the board object the manager holds. A null score sets nothing.
			GPScore score = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			if(score != null)
			{
				LeaderboardScorePlayer = new LeaderboardScore()
				{
					Rank = score.rank,
					Score = score.score
				};
			}
		}
	}

	void OnAndroidScoreSubmitted(CEvent e)
	{
	}
}
