/*
 * Keeps one tab in a list highlighted and can parent a border prefab instance to it. Highlighting
 * works in two modes: UseImage tints each button's target graphic and, unless OnlyHighlightImage
 * is set, swaps its sprite; otherwise the matching entry in the parallel TabRawImages list is
 * tinted. Start resets the colours and highlights DefaultTabIndex, and clicks go through
 * TabClicked. AddTab and RemoveTab clear all tabs before highlighting the new tab or the first
 * one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabHighlight : MonoBehaviour {
    public List<GameObject> Tabs;
    public List<RawImage> TabRawImages;
    public Color HighlightColor;
    public Color DefaultColor;

    public bool UseImage;
    public Sprite HighlightSprite;
    public Sprite DefaultSprite;
    public int DefaultTabIndex;

    public bool OnlyHighlightImage;

    public int currentIndex = 0;

    public GameObject BorderHighlightPrefab;
    GameObject borderHighlight;
    // Start is called before the first frame update
    void Start() {
        if (Tabs.Count > 0) {
            if (BorderHighlightPrefab != null && borderHighlight == null) {
                borderHighlight = Instantiate(BorderHighlightPrefab);
                borderHighlight.transform.SetParent(Tabs[DefaultTabIndex].transform, false);
            }
            int i = 0;
            foreach (GameObject tab in Tabs) {
                Button btn = tab.GetComponent<Button>();
                if (UseImage) {
                    btn.targetGraphic.color = DefaultColor;
                }
                else {
                    TabRawImages[i].color = DefaultColor;
                }
                // The "listening" tag marks buttons that already have a click listener, so a tab
                // that was registered once, for example through AddTab, doesn't get a second
                // listener.
                if (btn.gameObject.tag != "listening") {
                    btn.gameObject.tag = "listening";
                    // The index is looked up at click time, so it follows the tab after removals:
                    // removing index 0 from A, B, C makes B report 0.
                    btn.onClick.AddListener(() => TabClicked(btn, Tabs.IndexOf(tab)));
                }
                i++;
            }
            if (!UseImage) {
                TabRawImages[DefaultTabIndex].color = HighlightColor;
            }
            else {
                if (!OnlyHighlightImage) {
                    Tabs[DefaultTabIndex].GetComponent<Button>().targetGraphic.gameObject.GetComponent<Image>().sprite = HighlightSprite;
                }
                Tabs[DefaultTabIndex].GetComponent<Button>().targetGraphic.color = HighlightColor;
            }
            currentIndex = DefaultTabIndex;
        }
    }
    /// <summary>
    /// This only highlights and doesn't reset the other tabs, so callers clear colours first when
    /// the previous highlight must go.
    /// </summary>
    public void SetActiveTab(int index) {
        if (!UseImage) {
            TabRawImages[index].color = HighlightColor;
        }
        else {
            if (!OnlyHighlightImage) {
                Tabs[index].GetComponent<Button>().targetGraphic.gameObject.GetComponent<Image>().sprite = HighlightSprite;
            }
            Tabs[index].GetComponent<Button>().targetGraphic.color = HighlightColor;
        }
        if (borderHighlight != null) {
            borderHighlight.transform.SetParent(Tabs[index].transform, false);
        }
        currentIndex = index;
    }

    public void AddTab(GameObject tab) {
        Button btn = tab.GetComponent<Button>();
        btn.onClick.AddListener(() => TabClicked(btn, Tabs.IndexOf(tab)));
        btn.gameObject.tag = "listening";
        Tabs.Add(tab);
        // In raw-image mode, TabRawImages must already hold an entry for the new tab, because
        // SetActiveTab indexes it at the last position.
        ClearTabColors();
        if (BorderHighlightPrefab != null && borderHighlight == null) {
            // A newly made border has no parent yet; SetActiveTab parents it to the new tab.
            borderHighlight = Instantiate(BorderHighlightPrefab);
        }
        SetActiveTab(Tabs.Count - 1);
    }

    public void RemoveTab(int index) {
        // Out-of-range indices are ignored. When the last tab is removed, nothing is highlighted
        // and currentIndex keeps its old value.
        if (Tabs.Count > index) {
            Tabs.RemoveAt(index);
            if (!UseImage) {
                TabRawImages.RemoveAt(index);
            }
            if (Tabs.Count > 0) {
                ClearTabColors();
                SetActiveTab(0);
            }
        }
    }

    /// <summary>
    /// Works like SetActiveTab, but it also plays the select sound and clears the other tabs first.
    /// </summary>
    void TabClicked(Button clickedBtn, int index) {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ClearTabColors();
        if (!UseImage) {
            TabRawImages[index].color = HighlightColor;
        }
        else {
            if (!OnlyHighlightImage) {
                clickedBtn.targetGraphic.gameObject.GetComponent<Image>().sprite = HighlightSprite;
            }
            clickedBtn.targetGraphic.color = HighlightColor;
        }
        if (borderHighlight != null) {
            borderHighlight.transform.SetParent(clickedBtn.transform, false);
        }
        currentIndex = index;
    }

    void ClearTabColors() {
        int i = 0;
        foreach (GameObject tab in Tabs) {
            if (!UseImage) {
                TabRawImages[i].color = DefaultColor;
            }
            else {
                Image btnImage = tab.GetComponent<Button>().targetGraphic.GetComponent<Image>();
                if (!OnlyHighlightImage) {
                    btnImage.sprite = DefaultSprite;
                }
                btnImage.color = DefaultColor;
            }
            i++;
        }
    }
}
