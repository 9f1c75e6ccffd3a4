/*
 * The play button shows "Loading..." until the application reports it is authenticated. After
 * that, Update writes the localized play label every frame. A click runs the fade and loads the
 * game from the fade's callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class StartGameBtn : MonoBehaviour
{
    Button btn;
    public TextMeshProUGUI playText;
    public FadeOnEvent fade;
	void Start ()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        playText.text = "Loading...";
    }

    void Update() {
        if (ApplicationManager.instance.isAuthenticated) {
            playText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("play"), false);
        }
    }

	void Clicked()
    {
        // Loading is deferred until the fade calls back.
        fade.Trigger(StartGame);
    }

    void StartGame()
    {
        ApplicationManager.instance.LoadGame();
    }
}
