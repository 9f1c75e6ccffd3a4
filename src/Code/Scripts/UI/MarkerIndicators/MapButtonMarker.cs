using UnityEngine;
using UnityEngine.UI;

public class MapButtonMarker : MonoBehaviour {
    Image marker;
 // Start is called before the first frame update
    void Start() {
        marker = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update() {
        bool mark = false;
        // Marks while the route has no key for the level after the current one.
        if (!ApplicationManager.instance.gameManager.routeManager.route.ContainsKey(ApplicationManager.instance.gameManager.locationManager.currentLevel + 1)) {
            mark = true;
        }

        if (mark) {
            marker.color = Color.magenta;
        }
        else {
            marker.color = new Color(0, 0, 0, 0);
        }
    }
}
