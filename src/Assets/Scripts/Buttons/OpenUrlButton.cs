/*
 * Opens the inspector-set URL with Application.OpenURL when clicked.
 */
using GameSparks.Core;



using UnityEngine;

using UnityEngine.UI;



public class OpenUrlButton : MonoBehaviour

{

    public string URL;

    private Button btn;



    void Start()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

    }



    void Clicked()

    {

        Application.OpenURL(URL);

    }

}
