// Stand-in for the AdColony ads service: a video is ready in each configured zone and is watched to the
// end at once, unless a setting that only tests use makes the next ad be skipped.
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_was_shown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	/// <summary>
	/// Makes the next ad be skipped by the viewer; for tests.
	/// </summary>
	public static bool SkipNextAd;

	static readonly List<string> _zones = new List<string>();

	public static void Configure(string clientOptions, string appId, string[] zoneIds)
	{
		Debug.Log("[ad] configured " + appId + " with " + clientOptions);
		_zones.Clear();
		_zones.AddRange(zoneIds);
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return _zones.Contains(zoneId);
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return _zones.Contains(zoneId);
	}

	/// <summary>
	/// Plays a rewarded video; its reward is reported through OnV4VCResult.
	/// </summary>
	public static void ShowV4VC(bool popup, string zoneId)
	{
		bool watched = Play(zoneId, "rewarded video");
		if(OnV4VCResult != null)
		{
			OnV4VCResult(watched, "reward", watched ? 1 : 0);
		}
	}

	public static void ShowVideoAd(string zoneId)
	{
		Play(zoneId, "video");
	}

	static bool Play(string zoneId, string kind)
	{
		bool watched = !SkipNextAd;
		SkipNextAd = false;
		if(OnVideoStarted != null)
		{
			OnVideoStarted();
		}
		Debug.Log("[ad] " + kind + " in " + zoneId + (watched ? " watched" : " skipped"));
		if(OnVideoFinished != null)
		{
			OnVideoFinished(watched);
		}
		return watched;
	}
}
