/*
 * Acts as a tappable stone: each click deals Damage, and when health reaches zero it grants one
 * resource, refills, and the health bar shows Health/TotalHealth.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;




public class MineStoneButton : MonoBehaviour

{

    private Button btn;

    public float Health;

    public HealthBar healthBar;

    public float TotalHealth = 10;

    public float Damage = 1;



    void Start()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

        Health = TotalHealth;

        healthBar.SetHealth(Health/TotalHealth);

    }



    void Clicked()

    {

        Health -= Damage;


        if (Health <= 0)

        {

            // Gives 1% Gem, otherwise Ore. With TotalHealth 10 and Damage 3, the fourth click
            // takes health to -2 and yields the resource.
            if (Random.value < .01)

            {

                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gem, 1);

            } else

            {

                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, 1);

            }

            Health = TotalHealth;

        }

        healthBar.SetHealth(Health/TotalHealth);

    }

}
