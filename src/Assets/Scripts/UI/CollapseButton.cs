/*
 * Collapses or expands its parent panel. A closed panel is shrunk to collapsedHeight with its
 * "Content" child scaled to zero height. An open panel is restored to the height it had at Start.
 * Open and Close can be called from outside, but only toggle updates isOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CollapseButton : MonoBehaviour
{
    public float collapsedHeight = 35;
    private Button btn;
    private RectTransform parentRect;

    public bool isOpen = false;

    private float contentHeight;

    private RectTransform contentRect;

    // Start is called before the first frame update
    void Start()
    {
        btn = transform.Find("Button").GetComponent<Button>();
        btn.onClick.AddListener(toggle);
        parentRect = transform.parent.GetComponent<RectTransform>();
        // The parent's height at Start becomes the height used for every later Open.
        contentHeight = parentRect.rect.height;
        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();
        if (isOpen)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    private void toggle() 
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if (!isOpen)
        {
            Open();
        }
        else 
        {
            Close();
        }
        // The flag flips after the action, so it describes the new state.
        isOpen = !isOpen;
    }

    public void Open() 
    {
        // References are fetched again so Open and Close work even if they are called before
        // Start.
        parentRect = transform.parent.GetComponent<RectTransform>();
        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();
        // The size fitter is turned off while closed; otherwise it would resize the panel and
        // override the collapsed height.
        ContentSizeFitter sizer = parentRect.gameObject.GetComponent<ContentSizeFitter>();
        if (sizer != null) {
            sizer.enabled = true;
        }
        // The first component of sizeDelta is set to 0, so only the height is driven.
        parentRect.sizeDelta = new Vector2(0, contentHeight);
        contentRect.localScale = new Vector3(1, 1, 1);
    }

    public void Close() 
    {
        parentRect = transform.parent.GetComponent<RectTransform>();
        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();
        ContentSizeFitter sizer = parentRect.gameObject.GetComponent<ContentSizeFitter>();
        if (sizer != null)
        {
            sizer.enabled = false;
        }
        parentRect.sizeDelta = new Vector2(0, collapsedHeight);
        // A y scale of 0 hides the content without deactivating it.
        contentRect.localScale = new Vector3(1, 0, 1);
    }

}
