/*
 * Holds a sorting order and layer name; its Start does nothing with them.
 */
using UnityEngine;


public class ImageSortingOrder : MonoBehaviour
{
    public int sortingOrder;
    public string layerName;

    void Start()
    {

    }
}
