/*
 * Offers prestige and shows its gem reward, which is filled in once, on the first Update.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;

public class PrestigeButton : MonoBehaviour
{
    public Button btn;
    public ResourceValue reward;
    private bool isSet;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Start shows 0 gems until the first Update sets the real reward.
        reward.SetResource(ResourceType.Gem, 0);
    }

    void Update()
    {
        if (isSet)
        {
            return;
        }
        
        btn.interactable = true;
        // Reward is the highest level reached divided by 10; for example, level 40 gives 4 gems.
        reward.SetResource(ResourceType.Gem, ApplicationManager.instance.gameManager.locationManager.highestLevelReached / 10);
        isSet = true;
    }
    
    void Clicked()
    {
        ApplicationManager.instance.serverManager.Prestige();
    }
}
