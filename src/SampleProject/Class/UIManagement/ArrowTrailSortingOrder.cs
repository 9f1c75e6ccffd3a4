/*
 * On start, applies the configured sorting order and sorting layer name to the TrailRenderer on
 * the same object.
 */
using UnityEngine;

public class ArrowTrailSortingOrder : MonoBehaviour
{
    public int sortingOrder;
    public string layerName;

    void Start()
    {
        TrailRenderer tr = GetComponent<TrailRenderer>();
        tr.sortingOrder = sortingOrder;
        tr.sortingLayerName = layerName;

    }
}
