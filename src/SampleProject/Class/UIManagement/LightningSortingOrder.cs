/*
 * On start, copies the configured sorting order and layer name onto the ParticleSystemRenderer on
 * the same object.
 */
using UnityEngine;


public class LightningSortingOrder : MonoBehaviour
{
    public int sortingOrder;
    public string layerName;

    void Start()
    {
        ParticleSystemRenderer particleRenderer = GetComponent<ParticleSystemRenderer>();
        particleRenderer.sortingOrder = sortingOrder;
        particleRenderer.sortingLayerName = layerName;
    }
}
