/*
 * Builds the menu in code. SceneBuilder.ScreenCanvas returns the canvas inactive, every child and
 * component is added and wired under it, and the last step activates it. Which panel shows is
 * driven by three EnablePanelOnTrigger components stacked on the canvas, one per event-and-panel
 * pair, so one event can switch several panels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The menu scene: sign-in buttons, the privacy policy panel shown after the first sign-in, and the play button
// (shown once the policy is agreed) that fades the screen out and loads the game.
public static class MenuScene
{
    public static void Build()
    {
        GameObject canvas = SceneBuilder.ScreenCanvas();
        GameObject login = SceneBuilder.Node("LoginPanel", canvas.transform);
        SceneBuilder.Button("DeviceLoginButton", login.transform).gameObject.AddComponent<DeviceLoginButton>();
        SceneBuilder.Button("FacebookLoginButton", login.transform).gameObject.AddComponent<FacebookLoginButton>();

        // An empty label, unlike null, still creates a Text child, so StartGameBtn below has a
        // playText to hold.
        Button play = SceneBuilder.Button("PlayButton", canvas.transform, "");
        play.gameObject.SetActive(false);
        StartGameBtn start = play.gameObject.AddComponent<StartGameBtn>();
        // The true argument includes inactive children. The button was just deactivated, so
        // without it no text would be found.
        start.playText = play.GetComponentInChildren<TextMeshProUGUI>(true);

        GameObject privacy = SceneBuilder.Node("PrivacyPolicy", canvas.transform);
        GameObject panel = SceneBuilder.Node("PrivacyPanel", privacy.transform);
        panel.SetActive(false);
        privacy.AddComponent<PrivacyPolicyPanel>().PrivacyPanel = panel;
        Toggle checkbox = SceneBuilder.Node("Checkbox", panel.transform).AddComponent<Toggle>();
        Button agree = SceneBuilder.Button("AgreeButton", panel.transform);
        agree.interactable = false;
        PrivacyAgreeButton agreeButton = agree.gameObject.AddComponent<PrivacyAgreeButton>();
        agreeButton.checkbox = checkbox;
        checkbox.onValueChanged.AddPersistentListener(agreeButton.Toggled);

        // Signing in hides the login panel. Agreeing to the policy hides the policy panel and
        // reveals the play button.
        OnTrigger(canvas, ListenerName.LoginSuccess, login, false);
        OnTrigger(canvas, ListenerName.AgreedToPrivacyPolicy, panel, false);
        OnTrigger(canvas, ListenerName.AgreedToPrivacyPolicy, play.gameObject, true);

        GameObject fade = SceneBuilder.Node("Fade", canvas.transform, typeof(RawImage));
        fade.GetComponent<RawImage>().color = new Color(0f, 0f, 0f, 0f);
        start.fade = fade.AddComponent<FadeOnEvent>();
        // ListenerName.None gives the fade no event of its own here, and StartGameBtn gets a
        // reference to it through start.fade.
        start.fade.trigger = ListenerName.None;
        start.fade.timeToRun = 0.5f;
        // The curve climbs from 0 at time 0 to 1 at 0.5, the same span as timeToRun, and reads 0.5
        // at time 0.25.
        start.fade.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));

        // Activated last, once every field above is set.
        canvas.SetActive(true);
    }

    private static void OnTrigger(GameObject host, ListenerName trigger, GameObject panel, bool enable)
    {
        EnablePanelOnTrigger onTrigger = host.AddComponent<EnablePanelOnTrigger>();
        onTrigger.trigger = trigger;
        onTrigger.panel = panel;
        onTrigger.enablePanel = enable;
    }
}
