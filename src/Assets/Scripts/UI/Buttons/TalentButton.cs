using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentButton : MonoBehaviour
{
    private Character character;
    public Button btn;
    public TalentData talentData;
    public AudioData sound;

    public Dictionary<int, GameObject> selectedTalentHighlights = new Dictionary<int, GameObject>();
    public GameObject SelectedTalentHighlightPrefab;

    public List<GameObject> talentSelectButtons = new List<GameObject>();

    public Color SelectedButtonColor;
    public Color unSelectedButtonColor;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Upgrade);
    }

    private void Update()
    {
        if (!ApplicationManager.instance.gameManager.playerManager.GameStarted)
        {
            return;
        }
        
        if(talentData == null)
        {
            btn.interactable = false;
            return;
        }

        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (character != null && talentData != null)
        {
            int i = (int)talentData.talent / 3;

            if(character.characterData.talents[talentData.talent] >= 1 || character.characterData.Level < (i + 1) * 10)
            {
                //If this is the selected talent
                if (character.characterData.talents[talentData.talent] >= 1 || selectedTalentHighlights.ContainsKey(i+1))
                {
                    Button tb = talentSelectButtons[(int)talentData.talent].GetComponent<Button>();
                    ColorBlock tbcb = tb.colors;
                    tbcb.normalColor = SelectedButtonColor;
                    tb.colors = tbcb;
                }

                btn.interactable = false;
            }
            else
            {
                btn.interactable = true;

                Button tb = talentSelectButtons[(int)talentData.talent].GetComponent<Button>();
                ColorBlock tbcb = tb.colors;
                tbcb.normalColor = unSelectedButtonColor;
                tb.colors = tbcb;
            }
        }
    }

    // Loads the selected talents
    public void LoadSelected()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        
        foreach (GameObject highlight in selectedTalentHighlights.Values)
        {
            Destroy(highlight);
        }

        selectedTalentHighlights.Clear();
        ResetBtns();

        int totalValue = System.Enum.GetValues(typeof(Talent)).Length;
        for (int i = 0; i < totalValue / 3; i++)
        {
            int firstIndex = i * 3;
            int secondIndex = firstIndex + 1;
            int thirdIndex = secondIndex + 1;

            GameObject obj;

            if (character.characterData.talents[(Talent)firstIndex] > 0)
            {
                obj = Instantiate(SelectedTalentHighlightPrefab);
                obj.transform.SetParent(talentSelectButtons[firstIndex].transform, false);
                selectedTalentHighlights.Add(i, obj);
                TurnOnButton(firstIndex);
            }
            else if (character.characterData.talents[(Talent)secondIndex] > 0)
            {
                obj = Instantiate(SelectedTalentHighlightPrefab);
                obj.transform.SetParent(talentSelectButtons[secondIndex].transform, false);
                selectedTalentHighlights.Add(i, obj);
                TurnOnButton(secondIndex);
            }
            else if (character.characterData.talents[(Talent)thirdIndex] > 0)
            {
                obj = Instantiate(SelectedTalentHighlightPrefab);
                obj.transform.SetParent(talentSelectButtons[thirdIndex].transform, false);
                selectedTalentHighlights.Add(i, obj);
                TurnOnButton(thirdIndex);
            }
        }
    }

    public void TurnOnButton(int talent)
    {
        Button tb = talentSelectButtons[talent].GetComponent<Button>();
        ColorBlock tbcb = tb.colors;
        tbcb.normalColor = SelectedButtonColor;
        tb.colors = tbcb;
    }

    public void TurnOffButton(int talent)
    {
        Button tb = talentSelectButtons[talent].GetComponent<Button>();
        ColorBlock tbcb = tb.colors;
        tbcb.normalColor = unSelectedButtonColor;
        tb.colors = tbcb;
    }

    private void Upgrade()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        ApplicationManager.instance.audioManager.PlaySound(sound);

        int i = (int)talentData.talent / 3;
        int firstIndex = i * 3;
        int secondIndex = firstIndex + 1;
        int thirdIndex = secondIndex + 1;

        character.characterData.talents[(Talent)firstIndex] = 0;
        character.characterData.talents[(Talent)secondIndex] = 0;
        character.characterData.talents[(Talent)thirdIndex] = 0;

        character.IncreaseTalentLevel(talentData.talent);

        GameObject obj;
        if (selectedTalentHighlights.ContainsKey(i))
        {
            obj = selectedTalentHighlights[i];
        }
        else
        {
            obj = Instantiate(SelectedTalentHighlightPrefab);
            selectedTalentHighlights.Add(i, obj);
        }

        obj.transform.SetParent(talentSelectButtons[(int)talentData.talent].transform, false);

        ResetBtns();
    }

    public void ResetBtns()
    {
        foreach(GameObject obj in talentSelectButtons)
        {
            Button tb = obj.GetComponent<Button>();
            ColorBlock tbcb = tb.colors;
            tbcb.normalColor = unSelectedButtonColor;
            tb.colors = tbcb;
        }
    }
}
