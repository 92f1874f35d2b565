using System.Collections.Generic;
using GardatorGames;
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
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null, bool isOn = false)
    {
        Toggle t = Add<Toggle>(name, parent);
        t.isOn = isOn;
        if (onChange != null)
        {
            t.onValueChanged.AddListener(onChange);
        }
        return t;
    }

    // A ToggleGroup: a toggle turned on turns the others under its parent off first.
    public static void Group(Toggle toggle)
    {
        toggle.onValueChanged.AddListener(isOn =>
        {
            foreach (Toggle other in toggle.transform.parent.GetComponentsInChildren<Toggle>())
            {
                if (isOn && other != toggle)
                {
                    other.isOn = false;
                }
            }
        });
    }

    // The lives and the time to the next one; lives come back wherever one is shown.
    public static void Lives(Transform parent)
    {
        LifeTimer lives = Add<LifeTimer>("Lives", parent);
        lives.m_textLives = Text("LivesText", lives.transform);
        lives.m_textTimer = Text("LivesTimer", lives.transform);
    }

    // A one-shot particle effect that removes itself.
    public static GameObject Effect(string name)
    {
        GameObject go = Obj(name);
        ParticleSystem particle = go.AddComponent<ParticleSystem>();
        particle.loop = false;
        particle.duration = 1f;
        AutoDestroy destroy = go.AddComponent<AutoDestroy>();
        destroy.minTime = destroy.maxTime = 1.5f;
        return go;
    }

    // A leaderboard row: rank, name, score and flag, named NAME+"Rank" and so on.
    public static RankList RankRow(string name, Transform parent)
    {
        RankList row = Image(name, parent).gameObject.AddComponent<RankList>();
        row.m_rank = Text(name + "Rank", row.transform);
        row.m_name = Text(name + "Name", row.transform);
        row.m_score = Text(name + "Score", row.transform);
        row.m_flag = Image(name + "Flag", row.transform);
        return row;
    }

    // A button that hides POPUP; it sits in the popup unless PARENT is given.
    public static Button CloseButton(string name, GameObject popup, Transform parent = null)
    {
        return Button(name, parent ?? popup.transform, () => popup.SetActive(false));
    }

    // A popup: inactive until the game shows it.
    public static GameObject Popup(string name, Transform parent)
    {
        return UI(name, parent, false);
    }

    static GameObject s_shopRow;

    // The shop: a row a pack (Amount and Price texts) and the purchase message.
    public static PopShop Shop(Transform canvas)
    {
        if (s_shopRow == null)
        {
            s_shopRow = EngineHost.Prefab<GameObject>(null, () =>
            {
                Button row = Button("ShopRow", null);
                Text("Amount", row.transform);
                Text("Price", row.transform);
                return row.gameObject;
            });
        }
        GameObject pop = Popup("ShopPopup", canvas);
        PopShop shop = pop.AddComponent<PopShop>();
        shop.m_goldList = UI("ShopGoldList", pop.transform).transform;
        shop.m_cubeList = UI("ShopCubeList", pop.transform).transform;
        shop.m_row = s_shopRow;
        shop.m_popMessage = Popup("ShopMessage", pop.transform);
        shop.m_textMessage = Text("ShopMessageText", shop.m_popMessage.transform);
        CloseButton("ShopMessageOkButton", shop.m_popMessage);
        CloseButton("ShopCloseButton", pop);
        return shop;
    }

    // CharacterManager keeps itself across scenes: the first scene that needs it makes it.
    public static CharacterManager Characters()
    {
        CharacterManager manager = Object.FindObjectOfType<CharacterManager>();
        if (manager != null)
        {
            return manager;
        }
        manager = Obj("CharacterManager").AddComponent<CharacterManager>();
        manager.m_modelCount = 3;
        manager.m_path = "Character/";
        manager.m_stickName = "Stick";
        manager.m_headName = "Head";
        manager.m_bodyName = "Body";
        manager.m_bodyPartsName = new List<string> { "Fin" };
        manager.m_indexingName = "{0:00}";
        manager.m_sticks = new List<Mesh>();
        manager.m_heads = new List<Mesh>();
        manager.m_bodies = new List<Mesh>();
        manager.m_headImages = new List<Sprite>();
        for (int i = 0; i < manager.m_modelCount; i++)
        {
            manager.m_headImages.Add(Resources.Load<Sprite>(string.Format("Character/HeadImage_{0:00}", i + 1)));
        }
        return manager;
    }
}
