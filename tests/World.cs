using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and no saved values, and builds its scene under an inactive
/// root: Play activates it (Awake), then runs frames (Start, Update, coroutines).
/// </summary>
public abstract class World
{
    protected GameObject root;

    protected World()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        root = new GameObject("Scene");
        root.SetActive(false);
    }

    protected GameObject Child(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = (parent ?? root).transform;
        return go;
    }

    protected T Add<T>(string name = null, GameObject parent = null) where T : Component, new()
    {
        return Child(name ?? typeof(T).Name, parent).AddComponent<T>();
    }

    protected void Play(float seconds = Engine.FrameTime)
    {
        root.SetActive(true);
        Engine.Run(seconds);
    }

    protected static void Click(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    protected static string Label(GameObject button)
    {
        return button.GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// A button with its label, as the scene's prefabs have.
    /// </summary>
    protected GameObject ButtonObject(string name, GameObject parent = null)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<Button>();
        Add<Text>(name + "Text", button);
        return button;
    }

    protected ScreenFader Fader(string name)
    {
        ScreenFader fader = Add<ScreenFader>(name);
        fader.gameObject.AddComponent<Image>();
        return fader;
    }

    /// <summary>
    /// The UIManager with the shared message window and its faders.
    /// </summary>
    protected UIManager UI()
    {
        UIManager ui = Add<UIManager>();
        MessageWindow window = Add<MessageWindow>();
        window.gameObject.AddComponent<Animation>();
        window.buttonOne = ButtonObject("ButtonOne", window.gameObject);
        window.buttonTwo = ButtonObject("ButtonTwo", window.gameObject);
        window.buttonClose = ButtonObject("ButtonClose", window.gameObject);
        window.titleText = Add<Text>("Title", window.gameObject);
        window.messageText = Add<Text>("Message", window.gameObject);
        window.messageText2 = Add<Text>("Message2", window.gameObject);
        window.starsImage = Add<Image>("Stars", window.gameObject);
        window.starsSprite = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        window.giftUI = Child("GiftUI", window.gameObject);
        window.giftUI.SetActive(false);
        ui.messageWindow = window;
        ui.screenFader = Fader("ScreenFader");
        ui.enterFader = Fader("EnterFader");
        return ui;
    }

    protected static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = "Sprite" + i };
        }
        return sprites;
    }
}
