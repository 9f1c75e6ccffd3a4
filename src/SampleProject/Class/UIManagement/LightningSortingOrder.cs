using UnityEngine;


public class LightningSortingOrder : MonoBehaviour
{
    public int sortingOrder;
    public string layerName;

    void Start()
    {
        ParticleSystemRenderer tr = GetComponent<ParticleSystemRenderer>();
        tr.sortingOrder = sortingOrder;
        tr.sortingLayerName = layerName;
    }
}
