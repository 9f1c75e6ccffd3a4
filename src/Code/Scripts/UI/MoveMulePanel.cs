/*
 * Clicking the button reparents the UI manager's MuleTransform under destination and keeps its
 * local values. If btn is not assigned, the Button on this object is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveMulePanel : MonoBehaviour {
    public Button btn;
    Transform target;
    public Transform destination;

    // Start is called before the first frame update
    void Start() {
        target = ApplicationManager.instance.gameManager.uiManager.MuleTransform;
        if (btn == null) {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }

    void Clicked() {
        target.SetParent(destination, false); ;
    }
}
