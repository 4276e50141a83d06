/*
 * Static state shared across scenes: play state, level number, and a running-hint flag.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public enum GameState
    {
        START,
        GAMEPLAY,
        WIN,
        PAUSE
    }

    public static GameState gameState;

    public static int NumberLevel = 1;

    public static bool isHelp = false;
}
