using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct Index
{
    public int x; // row index
    public int y; // column index

    /// <summary>
    /// Index(2, 5) gives x = 2 as row, y = 5 as column.
    /// </summary>
    public Index(int row, int col)
    {
        this.x = row;
        this.y = col;
    }
}
