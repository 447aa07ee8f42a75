/*
 * Tests the map scene. MapScene builds a Map with its buttons and windows, the UI's message
 * window, and a CharacterSelection of six CharacterButtons placed inside that window; Levels adds
 * a LevelManager whose list and level buttons the map reads. The scene root stays off until Begin
 * turns it on, so each test first saves its PlayerPrefs and, for date rules, sets Map.Date. It
 * then runs the clock and checks texts, button states, saved keys and the scene loaded. Tutorials,
 * one-time messages, unlocks and level windows all share one message window, so several tests
 * click its second button repeatedly to step through what it shows in turn.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map, its level buttons and window, one-time messages, character unlocks, the character
/// selection and the tutorial pages, through the map's shared message window.
/// </summary>
public class MapTests : World
{
    Map map;
    MessageWindow window;
    CharacterSelection selection;
    /// <summary>
    /// Filled by MapScene with the index equal to buttonNumber, so buttons[4] is character 4's
    /// button.
    /// </summary>
    CharacterButton[] buttons = new CharacterButton[6];

    /// <summary>
    /// The map with its windows, the UI, and the character selection inside the message window.
    /// </summary>
    void MapScene()
    {
        map = Add<Map>();
        map.nombreDeNiveaux = 25;
        map.starsText = Add<Text>("Stars");
        map.giftText = Add<Text>("GiftText");
        map.gift = Child("Gift");
        map.giftpanel = Child("GiftPanel");
        map.trophyButton = Child("TrophyButton");
        map.diplomeButton = Child("DiplomeButton");
        map.meilleursScoresButton = Child("ScoresButton");
        map.tropheeWindow = Child("Trophees");
        map.tropheeWindowAnim = map.tropheeWindow.AddComponent<Animation>();
        map.meilleursScores = Child("Scores");
        map.meilleursScoresText = Add<Text>("ScoresText", map.meilleursScores);
        window = UI().messageWindow;
        CharacterManager manager = Add<CharacterManager>();
        // Six names by character index; the selection test expects the name at index 3 after
        // choosing character 3.
        manager.characterNameList = new[] { "Caca", "Gus", "Mimi", "Bob", "Lulu", "Zaza" };
        manager.spriteList = Sprites(6);
        manager.bonusSpriteList = Sprites(6);
        selection = Add<CharacterSelection>("Selection", window.gameObject);
        window.characterSelection = selection.gameObject;
        selection.characterSelection = Child("Grid", selection.gameObject);
        selection.characterChoice = Child("Choice", selection.gameObject);
        selection.characterImage = Add<Image>("Portrait", selection.characterChoice);
        selection.bonusImage = Add<Image>("Bonus", selection.characterChoice);
        selection.characterName = Add<Text>("Name", selection.characterChoice);
        selection.bgSprite = new Sprite();
        selection.bgHighlightSprite = new Sprite();
        for (int i = 0; i < 6; i++)
        {
            GameObject button = Child("Character" + i, selection.characterSelection);
            button.AddComponent<Button>();
            buttons[i] = button.AddComponent<CharacterButton>();
            buttons[i].buttonNumber = i;
            buttons[i].backImage = button.AddComponent<Image>();
            buttons[i].characterImage = Add<Image>("Portrait", button);
            buttons[i].highlightImage = Add<Image>("Highlight", button);
            // The listener is added by hand, so a Click on the button object calls
            // SelectCharacter.
            button.GetComponent<Button>().onClick.AddListener(buttons[i].SelectCharacter);
        }
        selection.allButtonList = buttons;
    }

    /// <summary>
    /// The LevelManager's list, with a level button (label, stars, gift) from index first on.
    /// </summary>
    LevelMap[] Levels(int count, int first = 1)
    {
        LevelManager manager = Add<LevelManager>();
        // A size of count + 1 lets level numbers index the list directly, with entry 0 never
        // getting a button. Target scores are 1000 per level number; for example, level 2 gets
        // 2000.
        manager.levelList = new LevelManager.LevelObject[count + 1];
        LevelMap[] levels = new LevelMap[count + 1];
        for (int i = 0; i <= count; i++)
        {
            manager.levelList[i] = new LevelManager.LevelObject { targetScore = 1000 * i };
            // Only levels from first onward get buttons; the level 25 test passes 25 to build just
            // that one.
            if (i >= first)
            {
                GameObject button = ButtonObject("Level" + i);
                levels[i] = button.AddComponent<LevelMap>();
                levels[i].starsObject = Child("Stars", button);
                levels[i].starsImage = Add<Image>("StarsImage", levels[i].starsObject);
                levels[i].giftObject = Child("Gift", button);
                manager.levelList[i].button = button;
            }
        }
        return levels;
    }

    // Map.Awake reads today's date; a date rule's test sets Map.Date before the first frame.
    void Begin(int date = 0, float seconds = 0.1f)
    {
        root.SetActive(true);
        if (date > 0)
        {
            // The date uses the same month-and-day form as LastDay below; for example, 1205 is 5
            // December. It is set after activation but before any frame has run.
            map.Date = date;
        }
        Engine.Run(seconds);
    }

    static void Save(params string[] keys)
    {
        foreach (string key in keys)
        {
            PlayerPrefs.SetString(key, "OK");
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MapCountsStreakAndTotalsAndShowsButtonsByProgress(bool returning)
    {
        if (returning)
        {
            // A LastDay of yesterday continues the streak, so TropheeDate goes from 3 to 4; on a
            // first visit it reads 1.
            PlayerPrefs.SetInt("LastDay", int.Parse(DateTime.Now.AddDays(-1).ToString("MMdd")));
            PlayerPrefs.SetInt("TropheeDate", 3);
            Save("Diplome", "Trophees", "Gift", "2_Open", "4_Gift");
            PlayerPrefs.SetInt("1_Stars", 3);
            PlayerPrefs.SetInt("2_Stars", 2);
        }
        MapScene();
        Begin();

        Assert.Equal(returning ? 4 : 1, PlayerPrefs.GetInt("TropheeDate"));
        // The star text is the saved stars (3 + 2 = 5) over 3 per level: the day's number before
        // 25 December, otherwise all 25. For example, on 10 December the text reads "5/ 30".
        int days = DateTime.Today.Month == 12 && DateTime.Today.Day < 25 ? DateTime.Today.Day : 25;
        Assert.Equal((returning ? 5 : 0) + "/ " + days * 3, map.starsText.text);
        // One saved gift (4_Gift) out of 25 levels gives "1/ 25"; on a first visit the text stays
        // unset.
        Assert.Equal(returning ? "1/ 25" : null, map.giftText.text);
        foreach (GameObject shown in new[] { map.gift, map.giftpanel, map.trophyButton, map.diplomeButton, map.meilleursScoresButton })
        {
            Assert.Equal(returning, shown.activeSelf);
        }
        // Both cases save level 1 as open.
        Assert.Equal("OK", PlayerPrefs.GetString("1_Open"));

        // Opening the trophy window shows it and plays its menuAppears animation.
        map.ShowTropheeWindows();
        Assert.True(map.tropheeWindow.activeSelf);
        Assert.True(map.tropheeWindowAnim.IsPlaying("menuAppears"));
    }

    /// <summary>
    /// Each Map method is called by name through reflection. ReturnHome and ShowDiplome go through
    /// the loading screen with SceneToLoad -2 and 27; DeletePlayerPref goes straight to Accueil,
    /// and SceneToLoad then reads 0 instead of the saved 5.
    /// </summary>
    [Theory]
    [InlineData("ReturnHome", -2, "LoadingScreen")]
    [InlineData("ShowDiplome", 27, "LoadingScreen")]
    [InlineData("DeletePlayerPref", 0, "Accueil")]
    public void MapButtonsLeaveForHomeDiplomaOrANewGame(string button, int sceneToLoad, string scene)
    {
        PlayerPrefs.SetInt("SceneToLoad", 5);
        MapScene();
        Begin();
        typeof(Map).GetMethod(button).Invoke(map, null);
        Engine.Run(2f);
        Assert.Equal(sceneToLoad, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BestScoresSortByLevelOrByScore()
    {
        Save("2_Open", "3_Open", "10_Open");
        PlayerPrefs.SetInt("2_Score", 300);
        PlayerPrefs.SetInt("10_Score", 500);
        MapScene();
        Begin();
        // Lines use two-digit level numbers; level 3 is open but has no saved score and is left
        // out.
        string byLevel = "Niveau02 : 300\nNiveau10 : 500\n";

        map.ShowBestScores();
        Assert.Equal(byLevel, map.meilleursScoresText.text);
        Assert.Equal(340f, map.meilleursScores.GetComponent<RectTransform>().sizeDelta.y);
        // Each TriScores call switches between score order, highest first, and level order.
        map.TriScores();
        Assert.Equal("Niveau10 : 500\nNiveau02 : 300\n", map.meilleursScoresText.text);
        map.TriScores();
        Assert.Equal(byLevel, map.meilleursScoresText.text);
    }

    [Fact]
    public void LevelButtonsShowNumberStarsAndGiftAndRevealANewLevel()
    {
        Save("Tuto01", "Gift", "2_Gift");
        PlayerPrefs.SetInt("2_Stars", 2);
        PlayerPrefs.SetInt("OpenLevel", 3);
        MapScene();
        LevelMap[] levels = Levels(3);
        // Date 1225 opens all three levels. OpenLevel 3 marks level 3 as just revealed, so its
        // button stays off until about a second in, after which OpenLevel is cleared to 0.
        Begin(1225);

        // The label is the two-digit level number. Stars show only for levels with saved stars,
        // using starsSprite at the star count, and the gift icon only where gift mode and that
        // level's gift are saved.
        Assert.Equal("02", Label(levels[2].gameObject));
        Assert.Equal(2000, levels[2].targetScore);
        Assert.Same(window.starsSprite[2], levels[2].starsImage.sprite);
        Assert.True(levels[2].starsObject.activeSelf);
        Assert.False(levels[1].starsObject.activeSelf);
        Assert.True(levels[2].giftObject.activeSelf);
        Assert.False(levels[1].giftObject.activeSelf);

        Button revealed = levels[3].GetComponent<Button>();
        Assert.False(revealed.interactable);
        Engine.Run(1.1f);
        Assert.True(revealed.interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("OpenLevel"));
    }

    /// <summary>
    /// Strings list levels 1 to 6 as 1 for interactable and 0 otherwise. On 5 December in
    /// Calendrier mode, levels 1 to 5 open once Tuto01 is done, and only level 1 before that;
    /// Classique opens level 1 and the saved 3_Open.
    /// </summary>
    [Theory]
    [InlineData("Calendrier", "OK", "111110")]
    [InlineData("Calendrier", "", "100000")]
    [InlineData("Classique", "OK", "101000")]
    public void LevelsOpenByDateTutorialOrSavedOpening(string mode, string tuto01, string open)
    {
        PlayerPrefs.SetString("Mode", mode);
        PlayerPrefs.SetString("Tuto01", tuto01);
        Save("3_Open");
        MapScene();
        LevelMap[] levels = Levels(6);
        Begin(1205);
        Assert.Equal(open, string.Concat(levels.Skip(1).Select(l => l.GetComponent<Button>().interactable ? 1 : 0)));
    }

    /// <summary>
    /// A saved best score replaces the target line. A special-character level shows only its own
    /// character, without the grid or bonus, and saves it as CharacterLevel while Character stays
    /// 2. A level with a character to unlock saves specialCharacterNumber as CharacterToUnlock when
    /// it starts.
    /// </summary>
    [Theory]
    [InlineData(0, false, false, "Score Cible : 2000 points", "Sélection du personnage", 0)]
    [InlineData(500, true, false, "Meilleur Score  : 500 points", "Personnage obligatoire.", 0)]
    [InlineData(0, false, true, "Score Cible : 2000 points", "Débloque ce personnage \nen totalisant au moins 2 étoiles.", 4)]
    public void LevelWindowTellsTheLevelAndItsButtonStartsIt(int score, bool special, bool toUnlock, string phrase, string phrase2, int characterToUnlock)
    {
        Save("Tuto01");
        PlayerPrefs.SetInt("2_Score", score);
        PlayerPrefs.SetInt("Character", 2);
        MapScene();
        LevelMap level = Levels(2)[2];
        level.specialCharacter = special;
        level.characterToUnlock = toUnlock;
        level.specialCharacterNumber = 4;
        Begin(1225);

        level.LevelWindowMessage();
        Assert.True(window.isOpen);
        Assert.Equal("Niveau 02", window.titleText.text);
        Assert.Equal(phrase, window.messageText.text);
        Assert.Equal(phrase2, window.messageText2.text);
        Assert.Equal("Jouer !", Label(window.buttonTwo));
        Assert.False(window.buttonOne.activeSelf);
        // The special character's popup: its choice alone, saved as the level's character only
        Assert.Equal(!special, selection.characterSelection.activeSelf);
        Assert.Equal(!special, selection.bonusImage.gameObject.activeSelf);
        Assert.Equal(special ? 4 : 2, PlayerPrefs.GetInt("CharacterLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("Character"));

        // Play saves the level number, 2, as SceneToLoad and goes through the loading screen.
        Click(window.buttonTwo);
        Engine.Run(0.8f);
        Assert.Equal(2, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal(characterToUnlock, PlayerPrefs.GetInt("CharacterToUnlock"));
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Once ChezPapi01 is saved, level 25's window adds a first button to Papi's that loads scene
    /// 26, and the play button reads Niveau 25; otherwise only Jouer ! is shown, leading to level
    /// 25.
    /// </summary>
    [Theory]
    [InlineData("OK", "Niveau 25", 26)]
    [InlineData("", "Jouer !", 25)]
    public void Level25GoesToPapiOnceHisHouseIsVisited(string chezPapi, string play, int sceneToLoad)
    {
        PlayerPrefs.SetString("ChezPapi01", chezPapi);
        MapScene();
        LevelMap level = Levels(25, 25)[25];
        Begin(1225);

        level.LevelWindowMessage();
        bool papi = chezPapi == "OK";
        Assert.Equal(papi, window.buttonOne.activeSelf);
        if (papi)
        {
            Assert.Equal("Aller voir Papi !", Label(window.buttonOne));
        }
        Assert.Equal(play, Label(window.buttonTwo));
        Click(papi ? window.buttonOne : window.buttonTwo);
        Engine.Run(0.8f);
        Assert.Equal(sceneToLoad, PlayerPrefs.GetInt("SceneToLoad"));
    }

    [Fact]
    public void OneTimeMessagesShowOneAfterTheOther()
    {
        // All 75 stars are saved, so both the 75-star message and AllStars apply. The messages
        // queue and each one opens only after the previous one is confirmed: Bravo, then AllStars,
        // then Gontran.
        for (int i = 1; i <= 25; i++)
        {
            PlayerPrefs.SetInt(i + "_Stars", 3);
        }
        Save("Character11");
        MapScene();
        MapMessage message = Add<MapMessage>();
        message.nameMessage = "Message75";
        message.titreMessage = "Bravo";
        message.unlockType = MapMessage.UnlockType.StarsTotal;
        message.scoreToUnlock = 75;
        AllStars allStars = Add<AllStars>();
        allStars.nameMessage = "AllStars";
        allStars.titreMessage = "Toutes les étoiles";
        Add<CorrecGontran>().titreMessage = "Gontran";
        Begin(seconds: 0.6f);

        foreach (string title in new[] { "Bravo", "Toutes les étoiles", "Gontran" })
        {
            Assert.True(window.isOpen);
            Assert.Equal(title, window.titleText.text);
            Click(window.buttonTwo);
            Engine.Run(0.1f);
        }
        Assert.False(window.isOpen);
        Assert.Equal("OK", PlayerPrefs.GetString("Message75"));
        Assert.Equal("OK", PlayerPrefs.GetString("AllStars"));
        // After the Gontran message, Character11 reads empty even though the test saved it.
        Assert.Equal("", PlayerPrefs.GetString("Character11"));
    }

    /// <summary>
    /// Two levels at 3 stars give 6, so a StarsTotal unlock at 6 succeeds and one at 7 does not,
    /// while a Date unlock at 1205 fires on that day with the gift UI shown. The StarsTotal cases
    /// call TryToUnlockCharacterOnMap themselves.
    /// </summary>
    [Theory]
    [InlineData(CharacterUnlock.UnlockType.StarsTotal, 6, "6 étoiles ! Lulu te rejoint !")]
    [InlineData(CharacterUnlock.UnlockType.StarsTotal, 7, null)]
    [InlineData(CharacterUnlock.UnlockType.Date, 1205, "Surprise ! Lulu sort du calendrier et te rejoint !")]
    public void MapUnlocksACharacterByStarsOrDateInTheSpecialSelection(CharacterUnlock.UnlockType type, int score, string text)
    {
        Save("TutoIntro");
        PlayerPrefs.SetString("Mode", "Calendrier");
        PlayerPrefs.SetInt("1_Stars", 3);
        PlayerPrefs.SetInt("2_Stars", 3);
        PlayerPrefs.SetInt("Character", 2);
        MapScene();
        CharacterUnlock unlock = Add<CharacterUnlock>();
        unlock.characterToUnlock = 4;
        unlock.unlockType = type;
        unlock.scoreToUnlock = score;
        Begin(1205);
        if (type == CharacterUnlock.UnlockType.StarsTotal)
        {
            unlock.TryToUnlockCharacterOnMap();
        }
        Engine.Run(0.7f);

        bool unlocked = text != null;
        Assert.Equal(unlocked ? "OK" : "", PlayerPrefs.GetString("Character4"));
        Assert.Equal(text, window.messageText.text);
        // An unlocked character's button becomes interactable, and the character is saved as
        // CharacterLevel only, with Character kept at 2. The window waits on the unlock until its
        // confirm click clears the wait and hides the gift UI.
        Assert.Equal(unlocked, buttons[4].GetComponent<Button>().interactable);
        Assert.Equal(unlocked ? 4 : 0, PlayerPrefs.GetInt("CharacterLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("Character"));
        Assert.Equal(unlocked, window.isWaitingForUnlockWindow);
        Assert.Equal(type == CharacterUnlock.UnlockType.Date, window.giftUI.activeSelf);
        Click(window.buttonTwo);
        Assert.False(window.isWaitingForUnlockWindow);
        Assert.False(window.giftUI.activeSelf);
    }

    [Fact]
    public void ChoosingAnUnlockedCharacterSavesAndHighlightsIt()
    {
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        Save("Character3");
        MapScene();
        Begin();

        // The saved CharacterName shows until a character is chosen. Clicking 3, which is
        // unlocked, saves it as both Character and CharacterLevel and highlights its back image;
        // the click on locked 5 changes nothing, and 5's back image stays unset.
        selection.SetupCharacterWindow();
        Assert.True(selection.characterSelection.activeSelf);
        Assert.Equal("Bouboule", selection.characterName.text);

        Click(buttons[3].gameObject);
        Click(buttons[5].gameObject);
        Assert.Equal(3, PlayerPrefs.GetInt("Character"));
        Assert.Equal(3, PlayerPrefs.GetInt("CharacterLevel"));
        Assert.Equal("Bob", selection.characterName.text);
        Assert.Same(CharacterManager.Instance.spriteList[3], selection.characterImage.sprite);
        Assert.Same(CharacterManager.Instance.bonusSpriteList[3], selection.bonusImage.sprite);
        Assert.Same(selection.bgHighlightSprite, buttons[3].backImage.sprite);
        Assert.Same(selection.bgSprite, buttons[0].backImage.sprite);
        Assert.Null(buttons[5].backImage.sprite);
    }

    [Fact]
    public void MapTutorialShowsItsPagesOneAfterAnotherThenIsSavedWithADateMessageBetween()
    {
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        MapScene();
        Tuto tuto = map.gameObject.AddComponent<Tuto>();
        tuto.tutoName = "Tuto01";
        tuto.tutoTitre = "CharacterName";
        tuto.tutoPages = new[]
        {
            new Tuto.TutoPage { tutoTexte = "Voici le calendrier de Papi.", tutoBouton = "Suite" },
            new Tuto.TutoPage { tutoTexte = "Touche un niveau.", tutoBouton = "Suite" },
            new Tuto.TutoPage { tutoTexte = "Choisis ton perso.", tutoBouton = "Compris !" },
        };
        MapMessage message = Add<MapMessage>();
        message.nameMessage = "Decembre";
        message.titreMessage = "Décembre !";
        message.textMessage = "Le calendrier s'ouvre.";
        message.unlockType = MapMessage.UnlockType.Date;
        message.scoreToUnlock = 1201;
        // Date 1201 matches the message's unlock date; 0.8 seconds let the first tutorial page
        // open.
        Begin(1201, 0.8f);

        // The message comes after the first page, between pages or after the last, never over one
        string shown = "";
        // Clicks through every window shown, recording title, text and button label for each.
        // Tuto01 must still be empty at every step, so it is saved only after the last page.
        while (window.isOpen)
        {
            Assert.Equal("", PlayerPrefs.GetString("Tuto01"));
            shown += window.titleText.text + " " + window.messageText.text + " " + Label(window.buttonTwo) + "|";
            Click(window.buttonTwo);
            Engine.Run(0.1f);
        }
        // The date message's button reads Super !. Removing that entry from the record must leave
        // the three pages in order, each titled with the saved value of the key named by
        // tutoTitre.
        string dateMessage = "Décembre ! Le calendrier s'ouvre. Super !|";
        Assert.StartsWith("Bouboule : Voici le calendrier de Papi. Suite|", shown);
        Assert.Contains(dateMessage, shown);
        Assert.Equal("Bouboule : Voici le calendrier de Papi. Suite|Bouboule : Touche un niveau. Suite|Bouboule : Choisis ton perso. Compris !|", shown.Replace(dateMessage, ""));
        Assert.False(window.isOpen);
        Assert.Equal("OK", PlayerPrefs.GetString("Tuto01"));
        Assert.Equal("OK", PlayerPrefs.GetString("Decembre"));
    }
}
