/*
 * Holds references for a quest row's completion mark, label, description and task type; it writes
 * nothing to them itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItem : MonoBehaviour {
    public GameObject completedMark;
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI descriptionText;
    public TaskType type;
    bool isComplete;

    public QuestListItem() {
    }

    // Update is called once per frame
    void Update() {
        if (!isComplete) {
        }
    }
}
