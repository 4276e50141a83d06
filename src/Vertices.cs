using UnityEngine;

/// <summary>
/// One vertex of a level: Read fills ID and position (y already flipped against HEIGHT).
/// </summary>
[System.Serializable]
public struct Vertices
{
    public string ID;
    public Index position;
}
