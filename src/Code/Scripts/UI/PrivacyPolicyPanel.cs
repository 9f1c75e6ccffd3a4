/*
 * After each LoginSuccess event, it asks the server whether the player has agreed to the privacy
 * policy. A hasAgreed of 0 opens PrivacyPanel; any other value raises AgreedToPrivacyPolicy
 * without showing the panel. The value is read from the script data of the GameSparks
 * LogEventResponse.
 */
using GameSparks.Api.Responses;
using UnityEngine;

public class PrivacyPolicyPanel : MonoBehaviour {
    public GameObject PrivacyPanel;
    bool connected = false;
    // Start is called before the first frame update
    void Start() {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginSuccess, CheckPrivacy);
    }

    void CheckPrivacy() {
        ApplicationManager.instance.serverManager.GetAgreeToPrivacyPolicy(HandleResponse);
    }

    void HandleResponse(LogEventResponse response) {
        int hasAgreed = response.ScriptData.GetInt("hasAgreed").Value;
        if (hasAgreed == 0) {
            PrivacyPanel.SetActive(true);
        }
        else {
            Debug.Log("Has Agreed Already");
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AgreedToPrivacyPolicy, null);
        }
    }
}
