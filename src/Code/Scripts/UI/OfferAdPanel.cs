using UnityEngine;
using UnityEngine.UI;

public class OfferAdPanel : MonoBehaviour {
    /// <summary>
    /// Holds an ad button reference; the panel has no behavior of its own.
    /// </summary>
    public UnityAdsButton adBtn;
    public OfferAdPanel() {
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
