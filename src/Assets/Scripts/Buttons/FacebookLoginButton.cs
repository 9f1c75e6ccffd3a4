/*
 * Starts a Facebook login asking for the public_profile and email read permissions, then gives the
 * resulting access token to the server manager to authenticate.
 */
using GameSparks.Api.Responses;


using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using Facebook.Unity;



public class FacebookLoginButton : MonoBehaviour

{

    private Button btn;



    void Start()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

    }



    void Clicked()

    {

        var perms = new List<string>() { "public_profile", "email" };

        FB.LogInWithReadPermissions(perms, AuthCallback);

    }



    private void AuthCallback(ILoginResult result)

    {

        // Three outcomes: if logged in, the token is sent on; if error text is present,
        // LoginFailure is raised and logged; with neither, the attempt counts as a cancel and is
        // only logged, with no failure event.
        if (FB.IsLoggedIn)

        {

            ApplicationManager.instance.serverManager.AuthenticateFacebook(AccessToken.CurrentAccessToken.TokenString);

        }

        else if (!string.IsNullOrEmpty(result.Error))

        {

            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure, null);

            Debug.Log("Facebook login failed: " + result.Error);

        }

        else

        {

            Debug.Log("User cancelled login");

        }

    }

}
