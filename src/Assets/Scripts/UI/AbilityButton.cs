/*
 * A per-character autocast toggle. Each frame it looks up the player's characters, hides its icon
 * when no character exists at characterIndex, and otherwise shows a highlight copy while that
 * character's AutoCast flag is on. Clicking plays a blip and flips the flag, so the highlight
 * follows on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityButton : MonoBehaviour
{
    private Button btn;
    public GameObject OnPrefab;
    public GameObject WordPrefab;
    private GameObject OnInstance;
    public int characterIndex;
    public Image icon;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // The highlight is a child copy of OnPrefab and starts inactive until Update sees AutoCast
        // set.
        OnInstance = Instantiate(OnPrefab, transform);
        OnInstance.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count <= characterIndex)
        {
            icon.enabled = false;
            return;
        }
        else 
        { 
            icon.enabled = true;
        }
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        if (characters.Count > characterIndex)
        {
            OnInstance.SetActive(characters[characterIndex].characterData.AutoCast);
        }
    }

    private void Clicked() {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        // With characterIndex 3 and only 2 characters, the click plays no sound and toggles
        // nothing.
        if (characters.Count <= characterIndex) {
            return;
        }
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        characters[characterIndex].characterData.ToggleAutoCast();
    }
}
