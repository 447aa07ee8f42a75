// The engine's part of starting the game's home scene, under the Unity stand-in (stubs/UnityEngine):
// the scene's objects built as Unity would load them, frames run, the dialogue tapped through and
// the start button pressed. Saved values are given as key=value arguments.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Parent of every object Child makes without an explicit parent; Main sets it before the first
    /// Child call, and its active flag switches the whole scene on at once.
    /// </summary>
    static GameObject root;

    /// <summary>
    /// A null parent means root, so each scene object hangs under root's hierarchy and shares its
    /// active state.
    /// </summary>
    static GameObject Child(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = (parent ?? root).transform;
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Child(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The listener is attached at build time, so Invoke on onClick later runs it directly.
    /// </summary>
    static GameObject ButtonObject(string name, UnityAction listener)
    {
        GameObject button = Child(name);
        button.AddComponent<Button>().onClick.AddListener(listener);
        return button;
    }

    /// <summary>
    /// action stays null unless given; of the lines below, only the last carries one.
    /// </summary>
    static DialogueManager.Dialogues Line(quiParle qui, string texte, string action = null)
    {
        return new DialogueManager.Dialogues { qui = qui, texte = texte, action = action };
    }

    static void Main(string[] args)
    {
        Engine.Reset();
        foreach (string arg in args)
        {
            // The count of 2 keeps any later '=' in the value: "Mode=a=b" gives key "Mode" and
            // value "a=b".
            string[] pair = arg.Split('=', 2);
            // An argument without '=' ends the run before any scene is built; pairs read before it
            // are already in PlayerPrefs.
            if (pair.Length < 2)
            {
                Console.WriteLine("Expected key=value: " + arg);
                return;
            }
            // A value that parses as an int goes in with SetInt, anything else with SetString: "7"
            // is stored as the int 7, "abc" as a string.
            if (int.TryParse(pair[1], out int value)) PlayerPrefs.SetInt(pair[0], value);
            else PlayerPrefs.SetString(pair[0], pair[1]);
        }
        Console.WriteLine("Home screen, " + DateTime.Today.ToString("yyyy-MM-dd") + (args.Length == 0 ? ", new player" : ", saved: " + string.Join(" ", args)));

        // The scene, built inactive while its fields are set.
        root = new GameObject("Accueil");
        root.SetActive(false);

        Accueil accueil = Add<Accueil>("Accueil");
        accueil.screenfader = Add<ScreenFader>("Fader");
        // ScreenFader fades only an Image on its own object; without this one its fades do
        // nothing.
        accueil.screenfader.gameObject.AddComponent<Image>();
        // Fourteen portrait slots, 0 to 13, the same range scanned for active portraits after the
        // fade-in.
        accueil.spriteCacaList = new Image[14];
        for (int i = 0; i < 14; i++)
        {
            accueil.spriteCacaList[i] = Add<Image>("Caca" + i);
        }

        DialogueManagerAccueil dialogue = Add<DialogueManagerAccueil>("DialogueManagerAccueil");
        dialogue.messageWindowCaca = Child("MessageWindowCaca");
        dialogue.messageWindowPapi = Child("MessageWindowPapi");
        dialogue.messageWindowPapi.SetActive(false);
        dialogue.messagetextCaca = Add<Text>("MessageTextCaca", dialogue.messageWindowCaca);
        dialogue.messagetextPapi = Add<Text>("MessageTextPapi", dialogue.messageWindowPapi);
        dialogue.animationWindowCaca = dialogue.messageWindowCaca.AddComponent<Animation>();
        dialogue.animationWindowPapi = dialogue.messageWindowPapi.AddComponent<Animation>();
        dialogue.introDelay = 1f;
        dialogue.tactileButton = ButtonObject("TactileButton", dialogue.DialogueSuivant);
        dialogue.tactile = Child("Tactile");
        dialogue.StartButton = ButtonObject("StartButton", accueil.GoToMap);
        dialogue.dialoguesAccueil = new[]
        {
            Line(quiParle.Caca, "Coucou ! Tu viens jouer avec moi ?"),
            Line(quiParle.Papi, "Le calendrier, c'est du 1er au 25 décembre, mon petit."),
            Line(quiParle.Caca, "Oh non... Et on fait quoi, en attendant ?"),
            Line(quiParle.Papi, "Tu peux jouer en mode Classique !", "ModeClassique"),
        };
        accueil.dialogueManager = dialogue;
        // Activating root last means Accueil and DialogueManagerAccueil start with every field
        // above already assigned.
        root.SetActive(true);

        // Frames: each line printed as it shows, tapped whenever the tap button is up.
        string caca = PlayerPrefs.GetString("CharacterName");
        Dictionary<Text, string> shown = new Dictionary<Text, string>();
        // Stops once the dialogue is finished and the start button is up, or when game time
        // reaches 60 seconds, so a dialogue that never ends cannot loop forever.
        while (!(dialogue.finished && dialogue.StartButton.activeInHierarchy) && Time.time < 60)
        {
            Engine.Frame();
            foreach (Text text in new[] { dialogue.messagetextCaca, dialogue.messagetextPapi })
            {
                // shown keeps the last text printed for each Text, so a line staying up for many
                // frames prints once; GetValueOrDefault gives null for a Text not yet seen, so its
                // first non-null text always prints.
                if (text.gameObject.activeInHierarchy && shown.GetValueOrDefault(text) != text.text)
                {
                    shown[text] = text.text;
                    // Papi's lines are labelled Papi; the other window uses the saved
                    // CharacterName, or Caca when that name is empty.
                    string who = text == dialogue.messagetextPapi ? "Papi" : caca == string.Empty ? "Caca" : caca;
                    Console.WriteLine(who + ": " + text.text);
                }
            }
            if (dialogue.tactileButton.activeInHierarchy)
            {
                // Tapping on every frame where the button is active moves the dialogue on as soon
                // as it allows.
                dialogue.tactileButton.GetComponent<Button>().onClick.Invoke();
            }
        }
        if (shown.Count == 0) Console.WriteLine("No dialogue");
        Console.WriteLine("Mode: " + PlayerPrefs.GetString("Mode"));

        // The screen fades in, then the start button.
        Engine.Run(1.5f);
        List<int> portraits = new List<int>();
        for (int i = 0; i < 14; i++)
        {
            // activeSelf reads each portrait's own flag, independent of its parents.
            if (accueil.spriteCacaList[i].gameObject.activeSelf) portraits.Add(i);
        }
        Console.WriteLine("Portraits shown: " + (portraits.Count == 0 ? "none" : string.Join(" ", portraits)));
        Console.WriteLine("Start pressed");
        dialogue.StartButton.GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);
        // Both are read after one more second of frames following the press.
        Console.WriteLine("SceneToLoad: " + PlayerPrefs.GetInt("SceneToLoad"));
        Console.WriteLine("Scene loaded: " + SceneManager.GetActiveScene().name);
    }
}
