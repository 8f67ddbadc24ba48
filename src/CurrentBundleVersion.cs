/*
 * Single version string, read by AdManager.Init when it builds the ad configuration string.
 */
using UnityEngine;

public static class CurrentBundleVersion {
	public static readonly string Version = "1.08";
}
