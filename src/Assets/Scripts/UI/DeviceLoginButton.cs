using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logs in through the server manager.
/// </summary>
public class DeviceLoginButton : MonoBehaviour
{
    private Button btn;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked() 
    {
        // Always passes the literal string "device".
        ApplicationManager.instance.serverManager.AuthenticateDevice("device");
    }
}
