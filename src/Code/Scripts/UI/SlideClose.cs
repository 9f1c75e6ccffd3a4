/*
 * Slides Panel out of view when this button is clicked, then deactivates it. The offset from the
 * resting point is each curve's value times the panel's width or height, advanced every frame
 * until timeToRun has passed. The resting point is copied from the Panel's SlideOnEnable, and
 * enabling this button again makes it clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideClose : MonoBehaviour {
    float timer;
    public float timeToRun;
    public AnimationCurve xMovement;
    public AnimationCurve yMovement;
    public Vector2 finalPos;
    public Transform Panel;
    Button btn;
    bool idle = true;

    private void Awake() {
        finalPos = Panel.GetComponent<SlideOnEnable>().finalPos;
        // Starting the timer past timeToRun means no slide is in progress until Clicked resets it
        // to zero.
        timer = timeToRun + 1;
    }
    // Start is called before the first frame update
    void Start() {
        btn = this.GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void OnEnable() {
        idle = true;
        btn = this.GetComponent<Button>();
        btn.interactable = true;
    }

    private void Clicked() {
        idle = false;
        timer = 0;
        btn.interactable = false;
        SetPos();
    }

    void SetPos() {
        Panel.localPosition = new Vector2(
                    finalPos.x - (xMovement.Evaluate(timer / timeToRun) * Panel.GetComponent<RectTransform>().rect.width),
                    finalPos.y - (yMovement.Evaluate(timer / timeToRun) * Panel.GetComponent<RectTransform>().rect.height)
                    );
    }

    // Update is called once per frame
    void Update() {
        if (!idle) {
            if (timer <= timeToRun) {
                timer += Time.deltaTime;
                SetPos();
            }
            else {
                Panel.gameObject.SetActive(false);
            }
        }
    }
}
