/*
 * Drives the game's dialogue managers through the engine loop and checks what they show, save and
 * load. It covers the home dialogue, the intro that asks for two names, a first visit to Papi and
 * the later visit whose opening set depends on saved progress. Helpers build each manager with
 * message windows, texts, animations, a tap button, a fader and animators, and they seed
 * PlayerPrefs before any time passes. Each test then advances game time with Play or Engine.Run,
 * clicks buttons, and asserts on texts, active flags, saved keys and the active scene name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using L = DialogueManager.Dialogues;

/// <summary>
/// The home dialogue, the intro and Papi's house.
/// </summary>
public class DialogueTests : World
{
    /// <summary>
    /// Every line built here has delaiMessage 1, tactile true and qui Caca unless the caller
    /// overrides them, and its action stays null when none is given.
    /// </summary>
    static L Line(string texte, string action = null, bool tactile = true, quiParle qui = quiParle.Caca)
    {
        return new L { texte = texte, action = action, tactile = tactile, qui = qui, delaiMessage = 1 };
    }

    /// <summary>
    /// Engine.Reset sets the active scene name to null, so the name stays null until some code
    /// loads a scene; the Win row of the last theory expects exactly that.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    SoundManager s;

    void Sound()
    {
        s = Add<SoundManager>();
        // Six clips of length 1 sit in one array that serves as both playerClips and winClips, so
        // an index such as 2 names the same clip in either.
        s.playerClips = s.winClips = Enumerable.Range(0, 6).Select(i => new AudioClip { length = 1 }).ToArray();
        s.musicSource = s.gameObject.AddComponent<AudioSource>();
        // AudioSource.Play marks the source as playing because a clip is set; the last theory
        // checks that only the Map action leaves it stopped.
        s.musicSource.clip = s.winClips[0];
        s.musicSource.Play();
    }

    T Dialogue<T>() where T : DialogueManager, new()
    {
        T m = Add<T>();
        m.messageWindowCaca = Child("Caca");
        m.messageWindowPapi = Child("Papi");
        m.messagetextCaca = Add<Text>("TextCaca", m.messageWindowCaca);
        m.messagetextPapi = Add<Text>("TextPapi", m.messageWindowPapi);
        m.animationWindowCaca = m.messageWindowCaca.AddComponent<Animation>();
        m.animationWindowPapi = m.messageWindowPapi.AddComponent<Animation>();
        m.tactileButton = ButtonObject("Tap");
        // A click on the tap button calls the manager's DialogueSuivant through this listener.
        m.tactileButton.GetComponent<Button>().onClick.AddListener(m.DialogueSuivant);
        m.enterFader = Fader("Enter");
        m.CacaAnimator = Add<Animator>("CacaAnim");
        // PapiObject carries its own Animator, separate from CacaAnimator, and
        // PapiOutLoadsChezPapi02 reads the Out flag from it.
        m.PapiObject = Child("PapiObject");
        m.PapiObject.AddComponent<Animator>();
        return m;
    }

    DialogueManagerAccueil Home()
    {
        DialogueManagerAccueil m = Dialogue<DialogueManagerAccueil>();
        m.StartButton = Child("Start");
        m.tactile = Child("Tactile");
        // These are two Caca lines; the second carries the ModeClassique action, which the first
        // test expects to save Mode as Classique.
        m.dialoguesAccueil = new[] { Line("Salut !"), Line("Quel mode ?", "ModeClassique") };
        return m;
    }

    [Fact]
    public void HomeDialogueTakesTheBranchOfTodaysDate()
    {
        // ToString("MMdd") gives the month and day as four digits, so the special branch covers
        // the values 1201 to 1225, and the rest of the test runs outside that range.
        int date = int.Parse(System.DateTime.Today.ToString("MMdd"));
        DialogueManagerAccueil m = Home();
        Play(0.5f);

        if (date > 1200 && date < 1226)
        {
            Assert.Equal("Calendrier", PlayerPrefs.GetString("Mode"));
            Assert.True(m.finished);
            Assert.False(m.messageWindowCaca.activeSelf);
            return;
        }
        Assert.Equal("Salut !", m.messagetextCaca.text);
        Assert.False(m.StartButton.activeSelf);
        Click(m.tactileButton);
        // Run(0.6f) runs Math.Round(0.6 / 0.02) = 30 frames after the click before the next text
        // is read.
        Engine.Run(0.6f);
        Assert.Equal("Quel mode ?", m.messagetextCaca.text);
        Assert.False(m.finished);
        Click(m.tactileButton);
        Engine.Run(0.6f);
        Assert.Equal("Classique", PlayerPrefs.GetString("Mode"));
        Assert.True(m.StartButton.activeSelf);
        Assert.True(m.finished);
        Assert.False(m.tactile.activeSelf);
    }

    /// <summary>
    /// A finished tutorial or a saved mode skips the dialogue. Tuto01 at OK leaves Mode as
    /// Calendrier, and a saved Classique stays unchanged; in both cases the start button ends up
    /// shown.
    /// </summary>
    [Theory]
    [InlineData("OK", "", "Calendrier")]
    [InlineData("", "Classique", "Classique")]
    public void FinishedTutoOrSavedModeSkipsHomeDialogue(string tuto, string mode, string expected)
    {
        PlayerPrefs.SetString("Tuto01", tuto);
        PlayerPrefs.SetString("Mode", mode);
        DialogueManagerAccueil m = Home();
        Play(0.5f);
        Assert.Equal(expected, PlayerPrefs.GetString("Mode"));
        Assert.True(m.finished);
        Assert.False(m.messageWindowCaca.activeSelf);
        Assert.True(m.StartButton.activeSelf);
    }

    [Fact]
    public void IntroSavesTheTwoTypedNames()
    {
        Sound();
        Intro intro = Add<Intro>();
        intro.messageWindow = Child("Window");
        intro.messageWindowCaca = Child("WindowCaca");
        intro.messageWindowInput = Child("WindowInput");
        intro.animationWindow = intro.messageWindow.AddComponent<Animation>();
        intro.animationWindowCaca = intro.messageWindowCaca.AddComponent<Animation>();
        intro.animationWindowInput = intro.messageWindowInput.AddComponent<Animation>();
        intro.messagetext = Add<Text>("Text", intro.messageWindow);
        intro.messagetextCaca = Add<Text>("TextCaca", intro.messageWindowCaca);
        intro.messageInputtext = Add<Text>("TextInput", intro.messageWindowInput);
        intro.inputField = Add<InputField>("Input", intro.messageWindowInput);
        GameObject ok = ButtonObject("Ok", intro.messageWindowInput);
        ok.GetComponent<Button>().onClick.AddListener(intro.ValiderNom);
        intro.enterFader = Fader("Enter");
        intro.CacaAnimator = Add<Animator>("Caca");
        intro.CacaAnimator2 = Add<Animator>("Caca2");
        // 35 seconds is 1750 frames, after which the input window must be open and showing its
        // prompt.
        Play(35f);

        Assert.True(intro.messageWindowInput.activeSelf);
        Assert.Equal("Entre ton prénom :", intro.messageInputtext.text);
        // The name is typed straight into the InputField's text before Ok is clicked, and two
        // seconds later it is expected inside a color tag.
        intro.inputField.text = "Lucie";
        Click(ok);
        Engine.Run(2f);
        Assert.Equal("Moi, c'est <color=#AA71B0>Lucie</color> !", intro.messagetext.text);
        Engine.Run(26f);
        Assert.Equal("Comment nommer ce caca...", intro.messageInputtext.text);
        intro.inputField.text = "Bouboule";
        Click(ok);
        Engine.Run(1f);
        Assert.Equal("Bouboule !", intro.messagetext.text);
        Engine.Run(15f);

        // Both names are saved under Heros and CharacterName, and the intro ends by setting
        // SceneToLoad to -2 and switching to LoadingScreen.
        Assert.Equal("Lucie", PlayerPrefs.GetString("Heros"));
        Assert.Equal("Bouboule", PlayerPrefs.GetString("CharacterName"));
        Assert.Equal(-2, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal("LoadingScreen", Scene);
    }

    [Fact]
    public void FirstVisitToPapiRunsToFin()
    {
        PlayerPrefs.SetString("Heros", "Lucie");
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        Sound();
        DialogueManager m = Dialogue<DialogueManager>();
        // Papi starts hidden. The PapiIn action on the first line is expected to show him, set
        // PapiIn on CacaAnimator and play playerClips[2].
        m.PapiObject.SetActive(false);
        // HEROS and CACANAME in the texts are expected to be replaced by the saved Heros and
        // CharacterName values.
        m.dialogues = new[] { Line("Bonjour HEROS !", "PapiIn", qui: quiParle.Papi), Line("Moi, c'est CACANAME.", "CacaTriste", false), Line("Au revoir !", "Fin", qui: quiParle.Papi) };
        Play(0.5f);

        Assert.Equal("Bonjour Lucie !", m.messagetextPapi.text);
        Assert.True(m.messageWindowPapi.activeSelf);
        Assert.False(m.messageWindowCaca.activeSelf);
        Assert.True(m.PapiObject.activeSelf);
        Assert.True(m.CacaAnimator.GetBool("PapiIn"));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip == s.playerClips[2]);
        Assert.True(m.tactileButton.activeSelf);

        // The second line has tactile false, so the tap button is expected to hide. Papi's text
        // still reads the first line a second later, and the third line appears half a second
        // after that without another click.
        Click(m.tactileButton);
        Engine.Run(0.5f);
        Assert.Equal("Moi, c'est Bouboule.", m.messagetextCaca.text);
        Assert.True(m.CacaAnimator.GetBool("triste"));
        Assert.False(m.tactileButton.activeSelf);
        Engine.Run(1f);
        Assert.Equal("Bonjour Lucie !", m.messagetextPapi.text);
        Engine.Run(0.5f);
        Assert.Equal("Au revoir !", m.messagetextPapi.text);
        Engine.Run(4.5f);

        // The Fin action records ChezPapi01 as OK and loads LoadingScreen with SceneToLoad 25.
        Assert.Equal("OK", PlayerPrefs.GetString("ChezPapi01"));
        Assert.Equal(25, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal("LoadingScreen", Scene);
    }

    [Fact]
    public void PapiOutLoadsChezPapi02()
    {
        DialogueManager m = Dialogue<DialogueManager>();
        m.dialogues = new[] { Line("À tout de suite !", "PapiOut") };
        Play(0.6f);
        Assert.True(m.PapiObject.GetComponent<Animator>().GetBool("Out"));
        Engine.Run(3f);
        Assert.Equal("ChezPapi02", Scene);
    }

    /// <summary>
    /// Each dialogue set has one line, the set's name.
    /// </summary>
    DialogueManager02 Later(string niveau25, string okKeys, int count)
    {
        PlayerPrefs.SetString("Niveau25", niveau25);
        // okKeys holds PlayerPrefs keys separated by spaces, and each one is set to OK.
        foreach (string key in okKeys.Split(' '))
        {
            PlayerPrefs.SetString(key, "OK");
        }
        // Each index from 1 to count gets 3 stars, a gift and a trophy. A count of 25 gives 75
        // stars and 24 gives 72, which decides between the two 75etoiles sets in the theory below.
        for (int i = 1; i <= count; i++)
        {
            PlayerPrefs.SetInt(i + "_Stars", 3);
            PlayerPrefs.SetString(i + "_Gift", "OK");
            PlayerPrefs.SetString("Trophee" + i, "OK");
        }
        Sound();
        MessageWindow window = UI().messageWindow;
        DialogueManager02 m = Dialogue<DialogueManager02>();
        m.UnlockMessageWindow = window.gameObject;
        // Reflection finds every public field of type Dialogues[] and gives it one line whose text
        // is the field's own name, so the first text shown names the set that was chosen.
        foreach (var field in typeof(DialogueManager02).GetFields().Where(f => f.FieldType == typeof(L[])))
        {
            field.SetValue(m, new[] { Line(field.Name) });
        }
        return m;
    }

    [Fact]
    public void GiftsUnlockGontranThenTheTrophyDialogue()
    {
        PlayerPrefs.SetString("Heros", "Lucie");
        DialogueManager02 m = Later("OK", "Gift", 25);
        // TOTALGIFTS is expected to become 25, the number of gifts that Later saved.
        m.dialogues25cadeaux = new[] { Line("TOTALGIFTS cadeaux, HEROS !"), Line("Surprise !", "UnlockCadeau") };
        // The Trophees action on the trophy set's line lets the end of the test check that
        // reaching that set saves Trophees.
        m.dialoguestrophees[0].action = "Trophees";
        MessageWindow window = m.UnlockMessageWindow.GetComponent<MessageWindow>();
        Play(0.5f);

        Assert.Equal("25 cadeaux, Lucie !", m.messagetextCaca.text);
        Assert.False(m.UnlockMessageWindow.activeSelf);
        Click(m.tactileButton);
        Engine.Run(1f);
        // The UnlockCadeau line is expected to open the unlock window with its title set, save
        // Character11 and hide the tap button.
        Assert.True(m.UnlockMessageWindow.activeSelf);
        Assert.Equal("Nouveau personnage !", window.titleText.text);
        Assert.Equal("OK", PlayerPrefs.GetString("Character11"));
        Assert.False(m.tactileButton.activeSelf);
        Engine.Run(2f);
        Assert.Equal("Surprise !", m.messagetextCaca.text);

        // Closing the window with buttonTwo lets the dialogue go on into the trophy set, the same
        // set the theory row with a saved Character11 starts with.
        Click(window.buttonTwo);
        Engine.Run(1f);
        Assert.False(window.isOpen);
        Assert.Equal("dialoguestrophees", m.messagetextCaca.text);
        Assert.Equal("OK", PlayerPrefs.GetString("Trophees"));
    }

    /// <summary>
    /// The rows run from no Niveau25 result, through Win and Lose, to the saved-progress checks.
    /// Each pair differs by one count, such as 16 against 15 trophies, to pin down the threshold.
    /// </summary>
    [Theory]
    [InlineData("", "", 0, "dialogues25")]
    [InlineData("Win", "", 0, "dialoguesWin25")]
    [InlineData("Lose", "", 0, "dialoguesLose25")]
    [InlineData("OK", "", 25, "dialogues75etoiles")]
    [InlineData("OK", "", 24, "dialoguesPas75etoiles")]
    [InlineData("OK", "Gift", 25, "dialogues25cadeaux")]
    [InlineData("OK", "Gift", 24, "dialoguesPas25cadeaux")]
    [InlineData("OK", "Gift Character11", 25, "dialoguestrophees")]
    [InlineData("OK", "Trophees", 16, "dialogues16trophees")]
    [InlineData("OK", "Trophees", 15, "dialoguesPas16trophees")]
    [InlineData("OK", "Diplome Trophees Gift", 25, "dialoguesFin")]
    public void LaterVisitChoosesItsDialogueFromTheSave(string niveau25, string okKeys, int count, string first)
    {
        DialogueManager02 m = Later(niveau25, okKeys, count);
        Play(0.5f);
        Assert.Equal(first, m.messagetextCaca.text);
    }

    [Theory]
    [InlineData("Win", "Niveau25", -1)]
    [InlineData("Lose", "Niveau25", 0)]
    [InlineData("FinCadeau", "Gift", 0)]
    [InlineData("Map", null, 0)]
    [InlineData("Diplome", "Diplome", 27)]
    [InlineData("Fin", null, 25)]
    public void LaterVisitActionsSaveAndLeave(string action, string key, int scene)
    {
        DialogueManager02 m = Later("", "", 0);
        // The first line of dialogues25 is replaced by a non-tactile line carrying the action
        // under test, and no click is made before the checks, which run after 5 seconds (250
        // frames).
        m.dialogues25[0] = Line("Alors ?", action, false);
        Play(5f);
        if (key != null)
        {
            Assert.Equal("OK", PlayerPrefs.GetString(key));
        }
        // A negative scene means no scene load is expected, so the name stays null; otherwise
        // LoadingScreen must be active.
        Assert.Equal(scene < 0 ? null : "LoadingScreen", Scene);
        // Max(scene, 0) turns the Win row's -1 into 0, the value GetInt gives for a key that was
        // never set.
        Assert.Equal(System.Math.Max(scene, 0), PlayerPrefs.GetInt("SceneToLoad"));
        // The music is expected to keep playing for every action except Map.
        Assert.Equal(action != "Map", s.musicSource.isPlaying);
    }
}
