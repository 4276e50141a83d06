/*
 * Static PlayerPrefs helpers for the current level (default 1) and the hint count (default 0),
 * plus the two scene names.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
    public const string SCENE_GAMEPLAY = "GamePlay";
    public const string SCENE_HOME = "Home";
	public static int GetLevel()
	{
        return PlayerPrefs.GetInt("Level", 1);
	}

    public static void SetLevel(int level)
    {
        PlayerPrefs.SetInt("Level", level);
    }
    public static int GetNumberHelp()
    {
        return PlayerPrefs.GetInt("NumberHelp", 0);
    }
    public static void SetNumberHelp(int value)
    {
        // Clamp(value, 0, value) raises negatives to 0: -3 becomes 0, while 5 stays 5.
        value = Mathf.Clamp(value, 0, value);
        PlayerPrefs.SetInt("NumberHelp", value);
    }
}
