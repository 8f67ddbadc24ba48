// Stand-in for Google Play games services as the Android Native plug-in offers them: a sign-in that
// succeeds unless a setting cancels the next one, and leaderboards and achievements of this one player,
// kept while the game runs. The screens the service would show are printed.
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	CANCELED
}

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
}

public class ISN_Result
{
	public bool IsSucceeded;
}

public class GooglePlayResult
{
	public bool isSuccess;
	public string message;
}

public class GPScore
{
	public int rank;
	public long score;
}

public class GPLeaderBoard
{
	GPScore _playerScore;

	/// <summary>
	/// The player's best score and rank, or null before the first score.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return _playerScore;
	}

	internal void Submit(long score)
	{
		if(_playerScore == null || score > _playerScore.score)
		{
			_playerScore = new GPScore { rank = 1, score = score };
		}
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	/// <summary>
	/// Makes the next sign-in come back canceled, as when the player closes the sign-in screen.
	/// </summary>
	public static bool CancelNextSignIn;

	GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get { return instance._state; }
	}

	public void connect()
	{
		if(_state == GPConnectionState.STATE_CONNECTED)
		{
			return;
		}
		GooglePlayConnectionResult result = new GooglePlayConnectionResult();
		if(CancelNextSignIn)
		{
			CancelNextSignIn = false;
			result.code = GP_ConnectionResultCode.CANCELED;
			Debug.Log("[google play] sign-in canceled");
		}
		else
		{
			result.code = GP_ConnectionResultCode.SUCCESS;
			Debug.Log("[google play] signed in");
			SetState(GPConnectionState.STATE_CONNECTED);
			dispatch("player_connected");
		}
		dispatch("connection_result_received", result);
	}

	public void disconnect()
	{
		if(_state == GPConnectionState.STATE_DISCONNECTED)
		{
			return;
		}
		Debug.Log("[google play] signed out");
		SetState(GPConnectionState.STATE_DISCONNECTED);
		dispatch("player_disconnected");
	}

	void SetState(GPConnectionState newState)
	{
		_state = newState;
		dispatch("connection_state_changed", newState);
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	readonly Dictionary<string, GPLeaderBoard> _leaderboards = new Dictionary<string, GPLeaderBoard>();
	readonly List<string> _achievements = new List<string>();

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		if(!_leaderboards.TryGetValue(leaderboardId, out board))
		{
			board = new GPLeaderBoard();
			_leaderboards[leaderboardId] = board;
		}
		return board;
	}

	public void submitScoreById(string leaderboardId, long score)
	{
		Debug.Log("[google play] score " + score + " submitted to " + leaderboardId);
		GetLeaderBoard(leaderboardId).Submit(score);
	}

	/// <summary>
	/// Answers with score_request_received, a success while the player is signed in.
	/// </summary>
	public void loadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		GooglePlayResult result = new GooglePlayResult { isSuccess = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED };
		dispatch("score_request_received", result);
	}

	public void showLeaderBoardsUI()
	{
		Debug.Log("[google play] leaderboards:");
		foreach(KeyValuePair<string, GPLeaderBoard> pair in _leaderboards)
		{
			GPScore score = pair.Value.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			Debug.Log("  " + pair.Key + ": " + (score == null ? "no score" : score.score + " (rank " + score.rank + ")"));
		}
	}

	/// <summary>
	/// Unlocks the achievement and answers with achievement_updated, its id in the result's message.
	/// </summary>
	public void unlockAchievementById(string achievementId)
	{
		if(_achievements.Contains(achievementId))
		{
			Debug.Log("[google play] achievement already unlocked: " + achievementId);
		}
		else
		{
			_achievements.Add(achievementId);
			Debug.Log("[google play] achievement unlocked: " + achievementId);
		}
		dispatch("achievement_updated", new GooglePlayResult { isSuccess = true, message = achievementId });
	}

	public void showAchievementsUI()
	{
		Debug.Log("[google play] achievements unlocked: " + string.Join(", ", _achievements));
	}
}
