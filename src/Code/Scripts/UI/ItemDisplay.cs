/*
 * Renders the selected item: its localized name tinted by quality, an offense / defense line, and
 * one row per implicit and regular affix, built from prefabs under AffixListTransform. Each
 * selection first clears the old rows, so the list is rebuilt rather than updated. Item swap
 * events hide the affix list and implicit line and show a localized loading label while the swap
 * runs. Refresh replays the last selection to redraw it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDisplay : MonoBehaviour {
    public GameObject AffixPrefab;
    public GameObject AffixImplicitPrefab;
    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ImplicitText;
    public Transform AffixListTransform;
    ItemData itemData;

    // Start is called before the first frame update
    void Start() {
        // Start shows the empty state before subscribing, so the panel reads "Select an Item"
        // until something is chosen.
        Clear();

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
    }

    void StartedSwap() {
        ItemNameText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue("loading");
        AffixListTransform.gameObject.SetActive(false);
        ImplicitText.gameObject.SetActive(false);
    }

    /// <summary>
    /// This only restores visibility. The name keeps the loading label until SetSelectedItem or
    /// Refresh writes it again.
    /// </summary>
    void CompletedSwap() {
        AffixListTransform.gameObject.SetActive(true);
        ImplicitText.gameObject.SetActive(true);
    }

    public void Refresh() {
        SetSelectedItem(itemData);
    }

    public void SetSelectedItem(ItemData _itemData) {
        itemData = _itemData;
        Clear();
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        // The first quality colour is applied before the null check, so an empty selection still
        // gets a defined name colour.
        ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];

        if (itemData != null) {
            string[] localizedWords = new string[itemData.itemNameWords.Length];
            int iter = 0;
            foreach (string word in itemData.itemNameWords) {
                localizedWords[iter] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(word), false);
                iter++;
            }
            // itemNameFormat holds composite placeholders that the localized words fill in order;
            // for example, "{0} {1}" with two words gives both words localized and separated by a
            // space.
            ItemNameText.text = string.Format(itemData.itemNameFormat, localizedWords);
            // Quality is used one-based here: Quality 1 picks QualityColors[0].
            ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality - 1];
            ImplicitText.text = itemData.Offense + " / " + itemData.Defense;
            ImplicitText.color = Color.white;
            foreach (AffixData ad in itemData.implicitList) {
                GameObject affixObj = Instantiate(AffixImplicitPrefab);
                CreateAffix(ad, affixObj);
            }
            foreach (AffixData ad in itemData.affixList) {
                GameObject affixObj = Instantiate(AffixPrefab);
                CreateAffix(ad, affixObj);
            }
        }
    }

    private void CreateAffix(AffixData affix, GameObject affixObj) {
        affixObj.transform.SetParent(AffixListTransform, false);
        TextMeshProUGUI text = affixObj.GetComponent<TextMeshProUGUI>();

        string[] localizedWords = new string[affix.statData.words.Length];
        int iter = 0;
        foreach (string word in affix.statData.words) {
            localizedWords[iter] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(word), false);
            iter++;
        }

        // displayFormat receives the rolled max value as {0} and, as {1}, the stat name built from
        // nameFormat and the localized words.
        text.text = string.Format(affix.statData.displayFormat, affix.rolledMaxValue, string.Format(affix.statData.nameFormat, localizedWords));
    }

    public void Clear() {
        // Destroy is deferred to the end of the frame, so childCount stays stable while this loop
        // walks backwards.
        for (int i = AffixListTransform.childCount - 1; i >= 0; i--) {
            Destroy(AffixListTransform.GetChild(i).gameObject);
        }
        ItemNameText.text = "Select an Item";
        ImplicitText.text = " ";
    }

}
