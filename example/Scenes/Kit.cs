using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the scene files would hold: objects, components and inspector references, made in code.
/// Every builder in example/Scenes/ makes its objects with these.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    // A UI object: its transform is a RectTransform, as under a Canvas.
    public static GameObject UI(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return UI(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        return Add<Image>(name, parent);
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        Button b = Add<Button>(name, parent);
        Add<Image>("Image", b.transform);
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null, bool isOn = false)
    {
        Toggle t = Add<Toggle>(name, parent);
        t.graphic = Image("Checkmark", t.transform);
        t.isOn = isOn;
        if (onChange != null)
        {
            t.onValueChanged.AddListener(onChange);
        }
        return t;
    }

    // A popup: inactive until the game shows it.
    public static GameObject Popup(string name, Transform parent)
    {
        return UI(name, parent, false);
    }
}
