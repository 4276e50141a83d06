/*
 * Serializable size of a level graph, filled from the level JSON.
 */
using UnityEngine;


[System.Serializable]
public struct Graph
{
    public int height;
    public int width;
}
