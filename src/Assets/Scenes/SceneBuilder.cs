using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// What the Unity editor's scenes and prefabs held, built in code: a root is made inactive, its children,
// components and fields set under it, then the root is activated, so that Awake sees a finished object as in Unity.
public static class SceneBuilder
{
    public static GameObject Node(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject go = Node(name, parent);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    // What every scene has: the main camera, the event system, and its canvas (returned inactive, to be filled).
    public static GameObject ScreenCanvas()
    {
        GameObject camera = Node("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.SetActive(true);
        Node("EventSystem", null, typeof(EventSystem)).SetActive(true);
        return Node("Canvas", null, typeof(Canvas));
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        return Engine.NewPrefab(name, components);
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Node(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, string label = null)
    {
        GameObject go = Node(name, parent, typeof(Image));
        Button button = go.AddComponent<Button>();
        button.targetGraphic = go.GetComponent<Image>();
        if (label != null)
        {
            Text("Text", go.transform, label);
        }
        return button;
    }

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }
}
