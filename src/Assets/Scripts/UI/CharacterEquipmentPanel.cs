/*
 * Shows one party member's equipped items in a row of slot buttons, picking the member by position
 * in the player manager's character list. It refreshes on every EquippedItem event and hides its
 * first child when no character exists at that position. Choosing a slot records the item, shows
 * it in both item displays, makes that character the one the UI manager shows, and moves a shared
 * highlight onto the slot. Any SelectedEquipmentItem event hides the highlight and the select
 * button again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterEquipmentPanel : MonoBehaviour
{
    public Character character;
    public Image portraitImage;
    public ItemData selectedItem;
    public Button SelectItemButton;
    public GameObject slotHighlightPrefab;
    public List<CharacterEquipmentSlotButton> slots;
    private GameObject slotHighlight;
    public TextMeshProUGUI nameText;
    public ItemDisplay itemDisplay;
    public ItemSlotDisplay itemSlotDisplay;
    /// <summary>
    /// Position in the character list; e.g. with 3 characters, index 3 hides the panel.
    /// </summary>
    [Range(0,4)]
    public int characterIndex;
    // Start is called before the first frame update
    void Start()
    {
        SelectItemButton.onClick.AddListener(SelectItem);
        SelectItemButton.gameObject.SetActive(false);

        slotHighlight = Instantiate(slotHighlightPrefab);
        slotHighlight.SetActive(false);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, SomeItemSelected);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.EquippedItem, ItemEquipped);
        // Fills the panel once at start instead of waiting for the first EquippedItem event.
        ItemEquipped();
    }

    void ItemEquipped()
    {
        List<Character> campCharacters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        if (characterIndex < campCharacters.Count)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            SetCharacter(campCharacters[characterIndex]);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void SetCharacter(Character _character)
    {
        character = _character;
        nameText.text = character.characterData.characterName;
        foreach (CharacterEquipmentSlotButton slot in slots)
        {
            // Slots with no entry in the character's equipped items are cleared, so items from a
            // previously shown character do not linger.
            if (character.EquippedItems.ContainsKey(slot.equippedSlot))
                slot.SetItemData(character.EquippedItems[slot.equippedSlot], character);
            else
                slot.ClearItem();
        }
    }

    public void SetSelectedItem(ItemData item, CharacterEquipmentSlotButton slot, Character _character)
    {
        selectedItem = item;
        itemDisplay.SetSelectedItem(item);
        itemSlotDisplay.SetItemData(item);
        ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter = _character;
        // This panel also listens for this event, and its handler hides the button and highlight;
        // the next lines show them again.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem);
        SelectItemButton.gameObject.SetActive(true);
        slotHighlight.SetActive(true);
        // Reparented without keeping its world position, so the highlight follows the slot's local
        // layout.
        slotHighlight.transform.SetParent(slot.transform, false);
    }

    public void SelectItem()
    {
        SelectItemButton.gameObject.SetActive(false);
    }

    void SomeItemSelected()
    {
        slotHighlight.SetActive(false);
        SelectItemButton.gameObject.SetActive(false);
    }
}
