/*
 * One slot in a character's equipment view. It shows an item's icon with a quality-coloured
 * background, or an empty-slot sprite. A click passes the item, this slot and the character to the
 * equipment panel, which handles the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterEquipmentSlotButton : MonoBehaviour
{
    private Button btn;

    public ItemData itemData;

    private Image ItemIcon;
    private RawImage ItemQualityBackground;

    public bool IsAnEquippedSlot = false;

    public ItemSlot equippedSlot;
    public CharacterEquipmentPanel equipmentPanel;
    public Character character;

    private Image SlotImage;
    public Sprite EmptySlotSprite;
    public Sprite GearSlotSprite;
    /// <summary>
    /// Child lookups run in Awake, so SetItemData and ClearItem work even when called before Start.
    /// The children must be named "ItemIcon", "itemQualityBackground" and "SlotBG".
    /// </summary>
    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Selected);
        ItemIcon = transform.Find("ItemIcon").GetComponent<Image>();
        ItemQualityBackground = transform.Find("itemQualityBackground").GetComponent<RawImage>();
        SlotImage = transform.Find("SlotBG").GetComponent<Image>();
    }

    public void SetItemData(ItemData _itemData, Character _character)
    {
        itemData = _itemData;
        ItemIcon.enabled = true;
        ItemQualityBackground.enabled = true;
        ItemIcon.sprite = itemData.icon;
        // Quality is 1-based, so quality 1 takes QualityColors[0].
        ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality - 1];
        character = _character;
        SlotImage.sprite = GearSlotSprite;
    }

    /// <summary>
    /// Clears the item but keeps the stored character.
    /// </summary>
    public void ClearItem()
    {
        ItemIcon.enabled = false;
        ItemIcon.sprite = null;
        ItemQualityBackground.enabled = false;
        itemData = null;
        SlotImage.sprite = EmptySlotSprite;
    }

    /// <summary>
    /// An empty slot still reports itself, passing a null item.
    /// </summary>
    public void Selected()
    {
        equipmentPanel.SetSelectedItem(itemData, this, character);
    }
}
