using UnityEngine;

/// <summary>
/// Holds the level buttons of one row of the grid.
/// </summary>
public class ListItemLevelSelectRow : MonoBehaviour
{
	public ListItemLevelSelect[] LevelButtons;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
