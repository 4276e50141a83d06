/*
 * Holds one level edge: its id, the start and end vertex IDs, a one-way lock flag and a repeat
 * count.
 */
using UnityEngine;
using System;

[Serializable]
public struct Edges  {
    public int id;
    public string start;
    public string end;
    public bool _lock;
    public int repeat;

    /// <summary>
    /// Only this constructor defaults repeat to 1; new Edges(), as ReadData.Read uses, leaves
    /// repeat at 0.
    /// </summary>
    public Edges(int _id, string _start, string _end, bool _lock = false, int _repeat = 1) 
    {
        id = _id;
        start = _start;
        end = _end;
        this._lock = _lock;
        this.repeat = _repeat;
    }
}
