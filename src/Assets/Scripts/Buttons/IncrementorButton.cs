/*
 * Runs an incrementor's upgrade button, enabling it only when the next level is affordable. On
 * click it either starts timed research or raises the level at once. maxLevel caps the level, and
 * zero means no cap. Affordability is rechecked whenever resources arrive and whenever the object
 * is enabled.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;



public class IncrementorButton : MonoBehaviour

{

    public Button btn;

    public Incrementor incrementor;

    public int maxLevel = 0;

    public TextMeshProUGUI btnText;

    public bool ChargePrice = true;

    string defaultText = string.Empty;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedResources, CheckUpgrade);



		CheckUpgrade();

		CheckMaxLevel();

	}



	void OnEnable()

	{

		CheckUpgrade();

		CheckMaxLevel();

	}



    /// <summary>
    /// resourceType is never read; its default lets Start and OnEnable call this with no argument.
    /// </summary>
    public void CheckUpgrade(string resourceType = "")

    {
        if(incrementor == null || btn == null){return;}


        if (!incrementor.CanAfford())

        {

            btn.interactable = false;

        }
        else

        {

            btn.interactable = true;

        }

    }
	

	void CheckMaxLevel()

	{

		if (incrementor == null || incrementor.data == null){return;}

		if (btnText == null){return;}



		// With maxLevel 3 the cap applies once currentLevel reaches 4: the button locks, the label
		// shows the localized "max", and the label's LocalizedText is switched off.
		if (incrementor.data.currentLevel >= (maxLevel+1) && maxLevel > 0)

		{

			btn.interactable = false;

			btnText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"), false);

            btnText.gameObject.GetComponent<LocalizedText>().enabled = false;

		}

	}



    void Clicked()

    {

		// Locked

		if (incrementor.data.currentLevel >= (maxLevel+1) && maxLevel > 0)

		{

			return;

		}
Debug.Log("Clicked2");
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
		// A positive researchDuration starts timed research; otherwise the level rises now, with
		// the price charged only when ChargePrice is set.
		if (incrementor.researchDuration > 0f)

		{

			incrementor.BeginResearch();
            Debug.Log("Clicked3");

        } else

		{
            Debug.Log("Clicked4");

            Increment();

        }

		// Rechecked after the click so the button locks as soon as the cap is reached.
		CheckMaxLevel();

    }



    void Increment()

    {

        incrementor.IncrementLevel(ChargePrice);

    }

	

}
