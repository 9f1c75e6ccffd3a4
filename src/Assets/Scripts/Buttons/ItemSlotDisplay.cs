/*
 * Shows an item's icon and quality-colored background in a slot, with no inventory logic; its
 * click handler Selected is empty.
 */
using UnityEngine;

using UnityEngine.Events;

using UnityEngine.UI;

using TMPro;



public class ItemSlotDisplay : MonoBehaviour

{

	private Button btn;

	public ItemData itemData;

	public Image ItemIcon;

	public RawImage ItemQualityBackground;



	void Awake()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Selected);

		ItemIcon = transform.Find("ItemIcon").GetComponent<Image>();

		ItemQualityBackground = transform.Find("itemQualityBackground").GetComponent<RawImage>();

	}



	/// <summary>
	/// Reapplies the stored itemData so a changed quality or icon shows.
	/// </summary>
	public void Refresh()

	{

		SetItemData(itemData);

	}



	/// <summary>
	/// itemData is stored before the null check, so null clears the field but leaves the visuals;
	/// ClearItem hides them.
	/// </summary>
	public void SetItemData(ItemData _itemData)

	{

		itemData = _itemData;

		if (_itemData == null){return;}



		ItemIcon.enabled = true;

		ItemQualityBackground.enabled = true;



		ItemIcon.sprite = itemData.icon;

		ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality-1];

	}



	public void ClearItem()

	{

		ItemIcon.enabled = false;

		ItemIcon.sprite = null;

		ItemQualityBackground.enabled = false;

		itemData = null;

	}



	public void Selected()

	{

	}

}
