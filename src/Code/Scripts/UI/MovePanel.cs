/*
 * A general panel mover: a click plays the item-select blip and reparents the inspector-assigned
 * target under destination, keeping its local position, rotation and scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePanel : MonoBehaviour {
    public Button btn;
    public Transform target;
    public Transform destination;

    // Start is called before the first frame update
    void Start() {
        if (btn == null) {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }

    void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        target.SetParent(destination, false); ;
    }
}
