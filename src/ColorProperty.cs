/*
 * Holds the eleven colour values that ReadData.Read copies as raw strings from a level's JSON
 * "color" object, writing the lowercase fields directly. Each field starts as an empty string, so
 * a value never assigned reads as empty rather than null. Each capitalised property only reads or
 * writes its matching field and adds no checks or conversion. The class is marked Serializable so
 * Unity can store and show an instance as a field, as ReadData.color does.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorProperty  {
    public string nav_bar_text = string.Empty;
    public string line_tmp = string.Empty;
    public string hint_circle = string.Empty;
    public string line_act = string.Empty;
    public string btn_circle = string.Empty;
    public string back = string.Empty;
    public string vertex = string.Empty;
    public string hint_color = string.Empty;
    public string nav_bar = string.Empty;
    public string line_def = string.Empty;
    public string hint_text = string.Empty;

    public string Nav_bar_text
    {
        get { return nav_bar_text; }
        set { nav_bar_text = value; }
    }
    public string Line_tmp
    {
        get { return line_tmp; }
        set { line_tmp = value; }
    }
    public string Hint_circle
    {
        get { return hint_circle; }
        set { hint_circle = value; }
    }
    public string Line_act
    {
        get { return line_act; }
        set { line_act = value; }
    }
    public string Btn_circle
    {
        get { return btn_circle; }
        set { btn_circle = value; }
    }
    public string Back
    {
        get { return back; }
        set { back = value; }
    }
    public string Vertex
    {
        get { return vertex; }
        set { vertex = value; }
    }
    public string Hint_color
    {
        get { return hint_color; }
        set { hint_color = value; }
    }
    public string Nav_bar
    {
        get { return nav_bar; }
        set { nav_bar = value; }
    }
    public string Line_def
    {
        get { return line_def; }
        set { line_def = value; }
    }
    public string Hint_text
    {
        get { return hint_text; }
        set { hint_text = value; }
    }
}
