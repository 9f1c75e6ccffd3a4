/*
 * Lets the player pay gold to finish an incrementor's server timer at once, repricing every frame
 * and enabling the button only while the price is affordable.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Api.Responses;

using GameSparks.Core;




[RequireComponent(typeof(Button))]

public class FinishTimerButton : MonoBehaviour

{

	public Button btn;

	public ResourceValue finishPriceDisplay;

	public Incrementor incrementor;

	/// <summary>
	/// One-entry gold PriceData built at runtime; only Prices[0] is rewritten each frame.
	/// </summary>
	private PriceData price;



	void Start()

	{

		btn = GetComponent<Button>();

		// create the price

		price = ScriptableObject.CreateInstance<PriceData>();

		price.PriceExponents.Add(1);

		price.Resources.Add(ResourceType.Gold);

		price.Prices.Add(0);

		price.PricesPerLevel.Add(0);		



		SetPrice();

		btn.onClick.AddListener(Clicked);

	}



	void Update()

	{

		SetPrice();

	}



	public void SetPrice()

	{

		// Cost is the incrementor's Wood price scaled by timer/totalTime. For example, a price of
		// 200 with timer 30 and totalTime 120 gives 200 * 0.25 = 50 gold, truncated by the int
		// cast.
		int curPrice  = (int)(incrementor.data.GetPrice(ResourceType.Wood) * (incrementor.serverTimer.timer/incrementor.serverTimer.totalTime));

		price.Prices[0] = curPrice;

		finishPriceDisplay.SetResource( ResourceType.Gold, curPrice );



		if( !ApplicationManager.instance.gameManager.resourceManager.CanAfford( price, 0 ) )

		{

			btn.interactable = false;

		}



		else {

			btn.interactable = true;

		}

	}



	void Clicked()

	{

		// Affordability is rechecked on click because it may have changed since the last frame.
		if( ApplicationManager.instance.gameManager.resourceManager.CanAfford( price, 0 ) )

		{

			incrementor.serverTimer.Complete();

			price.ChargePrice(0);

		}

	}

}
