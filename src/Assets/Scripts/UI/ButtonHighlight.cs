/*
 * Creates a hidden copy of OnPrefab under this object and lets other code show or hide it through
 * Enable and Disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHighlight : MonoBehaviour
{
    public GameObject OnPrefab;
    private GameObject OnInstance;
    // Start is called before the first frame update
    void Start()
    {
        OnInstance = Instantiate(OnPrefab, transform);
        OnInstance.SetActive(false);
    }

    /// <summary>
    /// Enable and Disable both rely on Start having already created OnInstance.
    /// </summary>
    public void Disable()
    {
        OnInstance.SetActive(false);
    }

    public void Enable()
    {
        OnInstance.SetActive(true);
    }
}
