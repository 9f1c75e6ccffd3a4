using UnityEngine;

/// <summary>
/// Stores shake strength, duration and an activation flag.
/// </summary>
public class ScreenShake : MonoBehaviour {
    public float power;
    public float duration;
    float timer;
    bool activated;

    // Update is called once per frame
    void Update() {
        
    }

    public void Activate() {
        activated = true;
    }
}
