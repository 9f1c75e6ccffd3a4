/*
 * List row that shows an achievement's name and description. Each frame until the achievement is
 * earned, it checks whether that type is earned, then shows the completed mark.
 */
using UnityEngine;
using TMPro;

public class AchievementListItem : MonoBehaviour
{
    public GameObject completedMark;
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI descriptionText;
    public AchievementEnum type;
    bool isComplete; 


    public void SetAchievementData(AchievementData data)
    {
        labelText.text = data.achievementName;
        descriptionText.text = data.description;
        type = data.type;  
    }

    void Update()
    {
        // Once the mark is shown, the flag stops further lookups; this code never hides the mark
        // again.
        if(!isComplete && ApplicationManager.instance.gameManager.achievementManager.EarnedAchievements.Contains(type))
        {
            isComplete = true;
            completedMark.SetActive(true);
        }
    }
}
