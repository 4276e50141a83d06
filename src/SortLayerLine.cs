/*
 * In Awake, applies the inspector's sorting layer and order to this object's renderer, using
 * MeshRenderer when isText is set and Renderer otherwise.
 */
using UnityEngine;

public class SortLayerLine : MonoBehaviour {

    public int order;
    public string layerName = "Default";
    public bool isText;
    void Awake()
    {
        if (isText)
        {
            GetComponent<MeshRenderer>().sortingLayerName = layerName;
            GetComponent<MeshRenderer>().sortingOrder = order;
        }
        else
        {
            GetComponent<Renderer>().sortingLayerName = layerName;
            GetComponent<Renderer>().sortingOrder = order;
        }
    }
}
