/*
 * Tracks the player's key count and shows it as text and a tinted icon. Receiving a key adds one
 * and using a key resets the count to zero, and both save the new count to the server, while
 * SetNumKeys only sets and displays it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class KeyManager : MonoBehaviour
{
  public int numKeys;

  public TextMeshProUGUI keyCountText;

  public Image keyIconImage;
  public Color hasKeyColor;
  public Color noKeyColor;

  public string format = "x {0}";

  void Awake()
  {
  }

  /// <summary>
  /// The icon starts with noKeyColor whatever numKeys holds, until the first SetIcon call.
  /// </summary>
  private void Start()
  {
    ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedKey, RecieveKey);
    ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedKey, UsedKey);

    keyCountText.text = string.Format(format, numKeys.ToString());
    keyIconImage.color = noKeyColor;
  }

  public void SetNumKeys(int num)
  {
    Debug.Log("SETTING NUMKEYS " + num);
    numKeys = num;
    SetIcon();
  }

  private void RecieveKey()
  {
    numKeys++;
    SetIcon();

    ApplicationManager.instance.serverManager.SaveKeys(numKeys);
  }

  private void UsedKey()
  {
    numKeys = 0;
    SetIcon();

    ApplicationManager.instance.serverManager.SaveKeys(numKeys);
  }

  private void SetIcon()
  {
    keyCountText.text = string.Format(format, numKeys.ToString());
    if (numKeys == 0)
    {
      keyIconImage.color = noKeyColor;
    }
    else
    {
      keyIconImage.color = hasKeyColor;
    }
  }

}
