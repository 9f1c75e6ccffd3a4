/*
 * Runs one tutorial step: it shows a conversation panel or a marker and waits for CompleteTrigger.
 * On completion it hides itself and can mark a server task done and raise ThrowOnComplete. When
 * completed tasks load, the step is skipped if parentTaskKey is already done; otherwise it shows
 * at once or waits for ShowTrigger. The shown flag gates Complete, so the TutorialComplete event
 * only fully closes steps that were shown, and the complete flag prevents repeating the completion
 * actions.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public ListenerName ShowTrigger;
    public ListenerName CompleteTrigger;
    public ListenerName ThrowOnComplete;

    public GameObject marker;

    public ConversationPanel conversationPanel;
    public ConversationData conversationData;

    public bool complete;
    public string parentTaskKey;

    public bool completeTaskOnComplete;
    bool shown;
    public bool ShowOnEnable;

    public bool throwOnParentComplete = true;

    void Awake()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.TutorialComplete, Complete);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedCompletedTasks, doCheckTaskComplete); 
    }

    void doCheckTaskComplete()
    {
        if (!CheckTaskComplete())
        {
            if (ShowTrigger == ListenerName.None)
                Show();
            else
                ApplicationManager.instance.listenerManager.StartListening(ShowTrigger, Show);
        }
    }

    bool CheckTaskComplete()
    {
        // An empty parentTaskKey never counts as done. A done key marks the step as shown so that
        // Complete gets past its shown check.
        if (parentTaskKey.Length > 0 && ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(parentTaskKey))
        {
            shown = true;
            if (throwOnParentComplete)
                Complete();
            else
                gameObject.SetActive(false);
            return true;
        }
        return false; 
    }

    void OnEnable()
    {
        // Enabling re-checks the task first. If the whole tutorial is flagged complete, the step
        // is closed right after any ShowOnEnable display.
        if (CheckTaskComplete())
            return; 

        if (ShowOnEnable)
            Show();

        if (ApplicationManager.instance.gameManager.progressManager.TutorialComplete)
        {
            shown = true;
            Complete();
        }
    }

    void Show()
    {
        if (!complete)
        {
            shown = true;

            if (conversationData != null)
            {
                conversationPanel.gameObject.SetActive(true);
                conversationPanel.SetConversationPanelData(conversationData);
            }
            else if (marker != null)
                marker.SetActive(true);

            // The CompleteTrigger listener is added only once the step is actually shown.
            ApplicationManager.instance.listenerManager.StartListening(CompleteTrigger, Complete);
        }
    }

    void Complete()
    {

        if (marker != null)
            marker.SetActive(false);

        // Unshown steps only lose their marker; the panel and the completion actions are left
        // untouched.
        if (!shown)
            return;

        if (conversationData != null)
            conversationPanel.gameObject.SetActive(false);

        if (complete)
            return;

        if (completeTaskOnComplete)
            ApplicationManager.instance.serverManager.CompleteTask(parentTaskKey);

        complete = true;
        gameObject.SetActive(false);

        if(ThrowOnComplete != ListenerName.None)
            ApplicationManager.instance.listenerManager.TriggerEvent(ThrowOnComplete, null); 
    }
}
