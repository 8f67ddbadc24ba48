/*
 * Inspector-set data with no logic: a color for disabled parts, the part colors and an array of
 * choice times.
 */
using UnityEngine;

public class Config : MonoBehaviour {
	public Color PartColorDisabled;
	public Color[] PartColors;
	public float[] TimesToChoose;
}
