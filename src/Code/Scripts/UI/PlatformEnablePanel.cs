using UnityEngine;

public class PlatformEnablePanel : MonoBehaviour {
    public GameObject panel;

    public RuntimePlatform platform;

    public bool defaultEnabled = true;
    public bool shouldEnableOnPlatform = true;

    // Start is called before the first frame update
    void Start() {
        // The default is applied first, and only the matching platform overrides it; this acts on
        // this component's own GameObject.
        gameObject.SetActive(defaultEnabled);
        if (Application.platform == platform) {
            gameObject.SetActive(shouldEnableOnPlatform);
        }
    }

    // Update is called once per frame
    void Update() {
        
    }
}
