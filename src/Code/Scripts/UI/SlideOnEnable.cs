/*
 * Slides this object in each time it is enabled. Awake records its starting local position as the
 * resting point, and each frame the offset is the curves' value at timer / timeToRun times the
 * object's own width and height. With a curve that goes from 1 to 0, the object starts one width
 * to the left and ends at finalPos.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideOnEnable : MonoBehaviour {
    float timer;
    public float timeToRun;
    public AnimationCurve xMovement;
    public AnimationCurve yMovement;
    public Vector2 finalPos;

    void Awake() {
        finalPos = this.transform.localPosition;
        timer = 0;
        SetPos();
    }

    private void OnEnable() {
        timer = 0;
        SetPos();
    }

    private void OnDisable() {
        timer = 0;
        SetPos();
    }

    void SetPos() {
        this.transform.localPosition = new Vector2(
                    finalPos.x - (xMovement.Evaluate(timer / timeToRun) * this.transform.GetComponent<RectTransform>().rect.width),
                    finalPos.y - (yMovement.Evaluate(timer / timeToRun) * this.transform.GetComponent<RectTransform>().rect.height)
                    );
    }

    // Update is called once per frame
    void Update() {
        if (timer <= timeToRun) {
            timer += Time.deltaTime;
            SetPos();
        }
    }
}
