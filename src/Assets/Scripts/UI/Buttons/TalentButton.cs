/*
 * The confirm button that applies a chosen talent to the character currently shown. Talents come
 * in tiers of three consecutive Talent enum values, and tier t unlocks at level (t+1)*10.
 * TalentSelectButton writes talentData before the player confirms. Update enables or disables the
 * button every frame and colours the select buttons. LoadSelected rebuilds the highlights from
 * saved talent levels, and Upgrade makes one talent per tier exclusive. talentSelectButtons is
 * indexed by the Talent value, so its order must match the enum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentButton : MonoBehaviour
{
    private Character character;
    public Button btn;
    public TalentData talentData;
    public AudioData sound;

    /// <summary>
    /// Maps a tier index to the highlight object parented under that tier's chosen select button.
    /// </summary>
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
        
        // Stays disabled until a select button has supplied talentData.
        if(talentData == null)
        {
            btn.interactable = false;
            return;
        }

        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (character != null && talentData != null)
        {
            // The tier is the talent's value divided by three, e.g. Talent 7 is tier 2 and needs
            // level 30.
            int tier = (int)talentData.talent / 3;

            // Disabled if the talent is already learned or the level is too low, e.g. a tier 2
            // talent at level 25.
            if(character.characterData.talents[talentData.talent] >= 1 || character.characterData.Level < (tier + 1) * 10)
            {
                //If this is the selected talent
                if (character.characterData.talents[talentData.talent] >= 1 || selectedTalentHighlights.ContainsKey(tier+1))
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
                // Confirmation is possible, so the talent's select button goes back to the
                // unselected colour.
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
        
        // Old highlights are destroyed before rebuilding so they do not pile up across reloads.
        foreach (GameObject highlight in selectedTalentHighlights.Values)
        {
            Destroy(highlight);
        }

        selectedTalentHighlights.Clear();
        ResetBtns();

        // Integer division means any Talent values beyond a full group of three are never checked.
        int talentCount = System.Enum.GetValues(typeof(Talent)).Length;
        for (int i = 0; i < talentCount / 3; i++)
        {
            int firstIndex = i * 3;
            int secondIndex = firstIndex + 1;
            int thirdIndex = secondIndex + 1;

            GameObject highlight;

            // In this else-if chain only the first talent with a positive level in each tier is
            // highlighted and coloured.
            if (character.characterData.talents[(Talent)firstIndex] > 0)
            {
                highlight = Instantiate(SelectedTalentHighlightPrefab);
                highlight.transform.SetParent(talentSelectButtons[firstIndex].transform, false);
                selectedTalentHighlights.Add(i, highlight);
                TurnOnButton(firstIndex);
            }
            else if (character.characterData.talents[(Talent)secondIndex] > 0)
            {
                highlight = Instantiate(SelectedTalentHighlightPrefab);
                highlight.transform.SetParent(talentSelectButtons[secondIndex].transform, false);
                selectedTalentHighlights.Add(i, highlight);
                TurnOnButton(secondIndex);
            }
            else if (character.characterData.talents[(Talent)thirdIndex] > 0)
            {
                highlight = Instantiate(SelectedTalentHighlightPrefab);
                highlight.transform.SetParent(talentSelectButtons[thirdIndex].transform, false);
                selectedTalentHighlights.Add(i, highlight);
                TurnOnButton(thirdIndex);
            }
        }
    }

    /// <summary>
    /// Changes only the normal colour of the select button at that Talent index.
    /// </summary>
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

        // Finds the three talents of the chosen talent's tier, e.g. Talent 4 is tier 1 and covers
        // talents 3, 4 and 5.
        int tier = (int)talentData.talent / 3;
        int firstIndex = tier * 3;
        int secondIndex = firstIndex + 1;
        int thirdIndex = secondIndex + 1;

        // All three tier talents are zeroed before the chosen one is raised, so switching talents
        // inside a tier clears the previous choice.
        character.characterData.talents[(Talent)firstIndex] = 0;
        character.characterData.talents[(Talent)secondIndex] = 0;
        character.characterData.talents[(Talent)thirdIndex] = 0;

        character.IncreaseTalentLevel(talentData.talent);

        GameObject highlight;
        // A tier's existing highlight is reused and moved to the new talent's button rather than
        // duplicated.
        if (selectedTalentHighlights.ContainsKey(tier))
        {
            highlight = selectedTalentHighlights[tier];
        }
        else
        {
            highlight = Instantiate(SelectedTalentHighlightPrefab);
            selectedTalentHighlights.Add(tier, highlight);
        }

        highlight.transform.SetParent(talentSelectButtons[(int)talentData.talent].transform, false);

        // All select buttons turn unselected here, and Update recolours the learned one on later
        // frames.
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
