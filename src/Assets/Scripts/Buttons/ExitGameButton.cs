/*
 * Quits the application when its Button is clicked; Application.Quit does nothing inside the Unity
 * editor.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Api.Responses;

using GameSparks.Core;




public class ExitGameButton : MonoBehaviour

{

    private Button btn;



    void Start()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

    }



    void Clicked()

    {

        Application.Quit();

    }

}
