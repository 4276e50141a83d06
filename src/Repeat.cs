/*
 * Stores a repeat count and shows it as text, can show or hide its own object, and lifts the
 * renderer's sorting order to 5 at start.
 */
using UnityEngine;

public class Repeat : MonoBehaviour
{
    public Renderer render;
    public int value = 0;
    public TextMesh txtCount;
    // Start is called before the first frame update
    void Start()
    {
        render.sortingOrder = 5;
    }

    public void SetCountRepeat(int _value)
    {
        value = _value;
        txtCount.text = _value.ToString();
    }

    public void EnableGameObject(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
