/*
 * Turns a ref name into an achievement id through the Android config list and asks
 * GooglePlayManager to unlock that id, reconnecting first when not connected. Init subscribes to
 * achievement_updated, and each success recorded there fills the set that SubmitAchievementUnlock
 * checks, so an id reported unlocked is not sent again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlocks and shows Google Play achievements by a ref name mapped to an id.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
	[System.Serializable]
	public class AchievementConfig
	{
		public string AchievementRef = "achievement_points1k";
		public string AchievementId = "YOUR_ACHIEVEMENT_ID";
	}

	public AchievementConfig[] AchievementsAndroid;

	/// <summary>
	/// Ids that Google Play reported unlocked, so they are not sent again.
	/// </summary>
	private HashSet<string> _unlockedIds = new HashSet<string>();

	AchievementConfig[] GetActiveConfig()
	{
		// Only the Android list is used.
		return AchievementsAndroid;
	}

	public void Init()
	{
		GooglePlayManager.instance.addEventListener("achievement_updated", OnAchievementUpdated);
	}

	void OnDestroy()
	{
		// Reading instance after the manager is gone would create a new one just to remove a
		// listener.
		if(GooglePlayManager.IsDestroyed == false)
		{
			GooglePlayManager.instance.removeEventListener("achievement_updated", OnAchievementUpdated);
		}
	}

	public void ShowAchievements(string analyticFrom)
	{
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + analyticFrom + ":ShowAchievements");

		// Reconnects when not connected before opening the UI.
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.disconnect();
			GooglePlayConnection.instance.connect();
		}

		GooglePlayManager.instance.showAchievementsUI();
	}

	/// <summary>
	/// The first config whose ref matches wins; an unknown ref logs an error and yields null.
	/// </summary>
	AchievementConfig GetAchievementWithRef(string achievementRef)
	{
		foreach(AchievementConfig config in GetActiveConfig())
		{
			if(config.AchievementRef == achievementRef)
			{
				return config;
			}
		}

		Debug.LogError("Unable to find achievement with ref: " + achievementRef);
		return null;
	}

	public void SubmitAchievementUnlock(string achievementRef)
	{
		if(!Singleton<GameManager>.Get.GameServicesActive)
			return;

		AchievementConfig config = GetAchievementWithRef(achievementRef);
		// An unknown ref, or an id already reported unlocked, ends the call with nothing sent.
		if(config == null || _unlockedIds.Contains(config.AchievementId))
			return;

		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.disconnect();
			GooglePlayConnection.instance.connect();
		}

		GooglePlayManager.instance.unlockAchievementById(config.AchievementId);
	}

	void OnAchievementUpdated(CEvent e)
	{
		GooglePlayResult result = e.data as GooglePlayResult;
		// The result's message is taken as the achievement id, the value SubmitAchievementUnlock
		// checks against.
		if(result != null && result.isSuccess)
		{
			_unlockedIds.Add(result.message);
		}
	}
}
