/*
 * Shows one inventory or equipment slot with an item icon and a quality-colored background, and on
 * click routes the item by ItemPanel. Init looks up the child objects named ItemIcon,
 * itemQualityBackground and SlotBG. Every entry point calls Init first, so public methods work
 * even before Awake. While an item swap is pending, the StartedItemSwap and CompletedItemSwap
 * events keep the slot non-interactable.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.Events;

using UnityEngine.UI;

using TMPro;



public class InventoryItemButton : MonoBehaviour

{

	private Button btn;

	public GameObject AffixPrefab;

	public ItemData itemData;

	private Image ItemIcon;

	private RawImage ItemQualityBackground;

	private Image SlotImage;

	public bool IsAnEquippedSlot;

	public ItemSlot equippedSlot;

    public InventoryEquipmentPanel equipmentPanel;

	public InventoryItemPanel ItemPanel;

	public Sprite EmptySlotSprite;

	public Sprite GearSlotSprite;

	/// <summary>
	/// Makes Init run once, so listeners are not added twice even though Awake, OnEnable and the
	/// public methods all reach it.
	/// </summary>
	private bool init = false;



	void Awake()

	{

		if (init == false)

		{

			Init();

		}

	}



	void OnEnable()

	{

		if (init == false)

		{

			Init();

		}

	}



	void Init()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Selected);



		ItemIcon = transform.Find("ItemIcon").GetComponent<Image>();

		ItemQualityBackground = transform.Find("itemQualityBackground").GetComponent<RawImage>();

		SlotImage = transform.Find("SlotBG").GetComponent<Image>();



		//Listeners

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);

		init = true;

	}



	public void SetItemData(ItemData _itemData)

	{

		if (init == false)

		{

			Init();

		}



		itemData = _itemData;

		ItemIcon.enabled = true;

		ItemQualityBackground.enabled = true;



		ItemIcon.sprite = itemData.icon;

		// Quality counts from 1, so Quality 1 takes the first color.
		ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality-1];

		SlotImage.sprite = GearSlotSprite;

	}



	/// <summary>
	/// The item leaves the player's InventoryItems if this is not an equipped slot, or if it is one
	/// in a backpack-sourced panel; other equipped slots only clear their display.
	/// </summary>
	public void ClearItem()

	{

		if (init == false)

		{

			Init();

		}



		// remove the item from the list if it is from inventory

		if (IsAnEquippedSlot == false || ((equipmentPanel != null) && (equipmentPanel.source == InventoryEquipmentPanel.InventorySource.Backpack)))

			ApplicationManager.instance.gameManager.playerManager.InventoryItems.Remove(itemData);

		

		ClearData();

		SlotImage.sprite = EmptySlotSprite;

	}



	public void ClearData()

	{

		if (init == false)

		{

			Init();

		}



		ItemIcon.enabled = false;

		ItemIcon.sprite = null;

		ItemQualityBackground.enabled = false;

		itemData = null;

		SlotImage.sprite = EmptySlotSprite;

	}



	public void Selected()

	{

		if (init == false)

		{

			Init();

		}



		// ModifyItem sends the item to the equipment panel, and CharacterInventory refreshes the
		// character detail and makes this the selected slot; other panel values do nothing.
		if (ItemPanel == InventoryItemPanel.ModifyItem)

		{

			equipmentPanel.SetSelectedItem(itemData, transform);



		} else if (ItemPanel == InventoryItemPanel.CharacterInventory)

		{

			ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();

			ApplicationManager.instance.gameManager.uiManager.SetSelectedItemSlot(this);

		}



	}



	void StartedSwap()

	{

		btn.interactable = false;

	}



	void CompletedSwap()

	{

		btn.interactable = true;

	}

}
