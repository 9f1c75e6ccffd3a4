/*
 * Removes its own object on start and, if no ApplicationManager instance exists yet, loads the
 * preload scene in single mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevEnvironment : MonoBehaviour
{
    public string preloadSceneName = "preload"; 
    void Start()
    {
        Destroy(this.gameObject);

        if (ApplicationManager.instance == null)
            SceneManager.LoadScene(preloadSceneName, LoadSceneMode.Single);
    }
}
