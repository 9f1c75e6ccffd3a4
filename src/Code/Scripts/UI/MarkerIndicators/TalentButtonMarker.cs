using UnityEngine;
using UnityEngine.UI;

public class TalentButtonMarker : MonoBehaviour {
    Image marker;
    // Start is called before the first frame update
    void Start() {
        marker = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update() {
        // Marks while any character has unspent talent points.
        bool mark = false;
        foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters()) {
            if (character.characterData.talentPoints > 0) {
                mark = true;
            }
        }

        if (mark) {
            marker.color = Color.magenta;
        }
        else {
            marker.color = new Color(0, 0, 0, 0);
        }
    }
}
