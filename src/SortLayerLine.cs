using UnityEngine;

public class SortLayerLine : MonoBehaviour {

    public int order;
    public string layerName = "Default";
    public bool isText;
    /// <summary>
    /// Sorting is applied once, in Awake. Either branch throws if the renderer component is absent.
    /// </summary>
    void Awake()
    {
        if (isText)
        {
            base.GetComponent<MeshRenderer>().sortingLayerName = layerName;
            base.GetComponent<MeshRenderer>().sortingOrder = order;
        }
        else
        {
            base.GetComponent<Renderer>().sortingLayerName = layerName;
            base.GetComponent<Renderer>().sortingOrder = order;
        }
    }
}
