using UnityEngine;
using System.Collections.Generic;

public class Point : MonoBehaviour
{
    public SpriteRenderer render;
    public TextMesh txt;
    /// <summary>
    /// Maps a neighbouring point to the line reaching it. Two-way lines are stored in both points,
    /// one-way lines only in the start point, so a move against the arrow finds no entry.
    /// </summary>
    public Dictionary<Point, LineDirection> listPointConnect = new Dictionary<Point, LineDirection>();
    /// <summary>
    /// Set thuộc tính text của point
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        txt.text = text;
    }
    /// <summary>
    /// Add điểm di chuyển vào Dic
    /// </summary>
    /// <param name="point"></param>
    /// <param name="line"></param>
    public void AddPointDirection(Point point, LineDirection line)
    {
        // The first line registered for a neighbour wins; later ones are ignored.
        if (!listPointConnect.ContainsKey(point))
        {
            listPointConnect.Add(point, line);
        }
    }
    /// <summary>
    /// Set lại điểm đã nối
    /// </summary>
    /// <param name="point"></param>
    public void SetPointDirection(Point point)
    {
        // Does nothing when this point has no line to that neighbour.
        if(listPointConnect.ContainsKey(point))
        {
            LineDirection line = listPointConnect[point];
            line.SetLine();
        }
    }
    /// <summary>
    /// Check đường đi giữa 2 điểm
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public bool CheckDirection(Point point)
    {
        // False both when there is no connection and when the line has no passes left.
        if (listPointConnect.ContainsKey(point))
        {
            LineDirection line = listPointConnect[point];
            if (line.CheckLine())
                return true;
            else
                return false;
        }
        else 
        {
            return false;
        }
    }
    /// <summary>
    /// Lấy về LineDirection
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public LineDirection GetLineDirection(Point point)
    {
        if(listPointConnect.ContainsKey(point))
        {
            return listPointConnect[point];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Set màu sắc điểm
    /// </summary>
    /// <param name="color"></param>
    public void SetColorPoint(Color color)
    {
        render.color = color;
    }
}
