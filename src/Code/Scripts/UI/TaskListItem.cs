/*
 * Shows one task in a list. SetTaskData writes the task's name and a description that depends on
 * its progress. Any task whose key is in the progress manager's CompletedTasks gets the completed
 * mark and "Task Completed."; SetTaskComplete does the same from a name alone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskListItem : MonoBehaviour {
    public GameObject completedMark;
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI descriptionText;
    public NPCTask task;
    bool isComplete;

    public TaskListItem() {
    }

    public void SetTaskComplete(string name) {
        labelText.text = name;
        SetComplete();
    }

    public void SetTaskData(NPCTask _task) {
        labelText.text = _task.taskName;
        if (!_task.CanComplete()) {
            descriptionText.text = _task.GetDialog().GetStatement().text;
        }
        else if (!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(_task.taskKey)) {
            descriptionText.text = "Task Complete!\r\n\r\nSpeak to the Maester";
        }
        task = _task;
        CheckComplete();
    }

    void CheckComplete() {
        if (ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(task.taskKey)) {
            SetComplete();
        }
    }

    void SetComplete() {
        isComplete = true;
        completedMark.SetActive(true);
        descriptionText.text = "Task Completed.";
    }
}
