/*
 * Wraps the AdColony video-ad library for the game. Init hooks the library callbacks and
 * configures it with a version/store string, the app id and two zones: one for interstitial videos
 * and one for rewarded videos. Every query and show call reads its zones from GetActiveConfig, so
 * Init has to run before any of them. Video start and finish pause and resume the music, and
 * finish and reward results are passed on to the public events. TriggerInterstitialPoint counts
 * calls so that an interstitial appears no more often than every second point.
 */
using UnityEngine;

public class AdManager : Singleton<AdManager> {
	[System.Serializable]
	public class AdManagerConfig {
		public enum StoreType { google, apple }

		public StoreType AppStore;
		public string AdZoneNonReward = "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";
		public string AdZoneRewarding = "YOUR_ADCOLONY_REWARDED_ZONE_ID";
		public string AppId = "YOUR_ADCOLONY_APP_ID";
	}
	
	public AdManagerConfig AdZonesAndroid;
	public AdManagerConfig AdZonesIOS;

	public event AdColony.VideoFinishedDelegate VideoAdFinished;
	public event AdColony.V4VCResultDelegate VideoRewardAdFinished; 

	/// <summary>
	/// Returns the Android zones on every platform; nothing in this class reads AdZonesIOS.
	/// </summary>
	private AdManagerConfig GetActiveConfig() {
		return AdZonesAndroid;
	}

	public void Init() {
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.OnVideoStarted = OnVideoStarted;
		
		AdColony.OnV4VCResult = OnV4VCResult;
		
		AdManagerConfig config = GetActiveConfig();
		// The first argument comes out like "version:1.08,store:google", built from
		// CurrentBundleVersion and the enum name. The zone order in the array matches the zones
		// that the later queries use.
		AdColony.Configure(string.Format("version:{0},store:{1}", CurrentBundleVersion.Version, config.AppStore), config.AppId, new string[] { config.AdZoneNonReward, config.AdZoneRewarding });
	}

	public bool AreAnyAdsAvailable() {
		AdManagerConfig config = GetActiveConfig();
		return AdColony.IsV4VCAvailable(config.AdZoneRewarding) || AdColony.IsVideoAvailable(config.AdZoneNonReward);
	}
	
	public bool IsAdForMonetaryExchangeAvailable() {
		AdManagerConfig config = GetActiveConfig();
		return AdColony.IsV4VCAvailable(config.AdZoneRewarding);
	}
	
	public bool IsAdInterstitialAvailable() {
		AdManagerConfig config = GetActiveConfig();
		return AdColony.IsVideoAvailable(config.AdZoneNonReward);
	}
	
	public void ShowAdForMonetaryExchange() {
		AdManagerConfig config = GetActiveConfig();
		AdColony.ShowV4VC(false, config.AdZoneRewarding);
	}
	
	public void ShowAdInterstitial() {
		AdManagerConfig config = GetActiveConfig();
		AdColony.ShowVideoAd(config.AdZoneNonReward);
	}
	
	void OnVideoStarted() {
		AudioController.PauseMusic(0.0f);
	}
	
	/// <summary>
	/// Music resumes before subscribers run, whether or not an ad was actually shown.
	/// </summary>
	void OnVideoFinished(bool ad_was_shown) {
		AudioController.UnpauseMusic(1.0f);
		
		if (VideoAdFinished != null) {
			VideoAdFinished(ad_was_shown);
		}
	}
	
	void OnV4VCResult(bool success, string name, int amount) {
		if (VideoRewardAdFinished != null) {
			VideoRewardAdFinished(success, name, amount);
		}
	}
	
	//Added this as a back-up, in-case a level the player has already beaten isn't cleared before loading the next level
	//So that clearing a level just increments the level count, and you need to beat an X amount of levels between seeing ads
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _interstitialPointCount;
	/// <summary>
	/// Trace: the first call makes the count 1 and nothing happens; the second makes it 2 and, if a
	/// video is available, resets the count and shows one. While no video is available the count
	/// keeps rising, so the next point that finds one shows it at once.
	/// </summary>
	public void TriggerInterstitialPoint() {
		_interstitialPointCount++;
		
		if (_interstitialPointCount >= 2 && IsAdInterstitialAvailable()) {
			_interstitialPointCount = 0;
			ShowAdInterstitial();
		}
	}
}
