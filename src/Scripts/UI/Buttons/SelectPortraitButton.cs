/*
 * Lets the player pick a character class by its portrait. The button shows the class portrait from
 * Start, and a click fills the preview texts and hands the class to the finalize button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectPortraitButton : MonoBehaviour
{
    public Button btn;
    public Sprite sprite;
    public Image TargetDisplayImage;
    public TextMeshProUGUI targetDisplayText;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI AttributeText;
    public TextMeshProUGUI DescriptionText;
    public FinalizeCharacterButton finalizeButton;
    public ClassCharacter classData;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        GetComponent<Image>().sprite = classData.Portrait;
    }

    public void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // Remembers this portrait's position among its siblings in the UI manager.
        ApplicationManager.instance.gameManager.uiManager.lastSelectedPortrait = transform.GetSiblingIndex();
        TargetDisplayImage.sprite = classData.Portrait;
        targetDisplayText.text = classData.Name;
        finalizeButton.classData = classData;
        NameText.text = classData.Name;
        // Shows "+5" followed by the base stat's string form.
        AttributeText.text = string.Format("+5 {0}", classData.BaseStat.ToString ());
        // The description comes from the class's localization key, not from fixed text.
        DescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(classData.descriptionKey);
    }
}
