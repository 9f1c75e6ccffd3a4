using UnityEngine;
using UnityEngine.SceneManagement;

// The build settings' scene list: each scene by the name the game loads it with.
public static class Scenes
{
    [RuntimeInitializeOnLoadMethod]
    public static void Register()
    {
        SceneManager.RegisterScene("preload", PreloadScene.Build);
        SceneManager.RegisterScene("Menu", MenuScene.Build);
        SceneManager.RegisterScene("Game", GameScene.Build);
    }
}
