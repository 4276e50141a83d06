using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct Index
{
    public int x;
    public int y;

    /// <summary>
    /// A position in level units: Read passes a vertex's x and its flipped y.
    /// </summary>
    public Index(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
