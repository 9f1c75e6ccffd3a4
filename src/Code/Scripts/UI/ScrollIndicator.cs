using UnityEngine;
using UnityEngine.UI;

public class ScrollIndicator : MonoBehaviour {
    public RectTransform ContentArea;
    public int contentHeight;
    Image img;
   // Start is called before the first frame update
    void Start() {
        img = this.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update() {
         // Height 800 scrolled to y 300 leaves 500; against contentHeight 400 the indicator shows,
         // because more content lies beyond the view.
         if (ContentArea.rect.height - ContentArea.transform.localPosition.y > contentHeight) {
            img.enabled = true;
        }
        else {
            img.enabled = false;
        }
    }
}
