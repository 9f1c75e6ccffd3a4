using UnityEngine;

public class ParentResizer : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// Runs on every enable: the parent keeps its anchored width and takes this child's height, so
    /// later height changes are not followed.
    /// </summary>
    private void OnEnable() {
        RectTransform parentRect = this.transform.parent.GetComponent<RectTransform>();
        Rect myRect = this.transform.GetComponent<RectTransform>().rect;

        parentRect.sizeDelta = new Vector2(0, myRect.size.y);
    }
}
