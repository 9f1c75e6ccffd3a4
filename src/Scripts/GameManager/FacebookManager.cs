using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public bool init = false;

    // Start is called before the first frame update
    void Start()
    {
        FB.Init(OnInitComplete);
    }

    /// <summary>
    /// init becomes true only on a successful initialisation, and only then is the app activation
    /// sent.
    /// </summary>
    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            init = true;
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
}
