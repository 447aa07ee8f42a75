/*
 * Tests a level's play: the character bonus button and its message, each character's effect on the
 * board, the shuffle, how LevelGoalScored and LevelGoalTimed end a level, gift mode, and trophies
 * both on the map and at a level's end. Level<T> builds a GameManager with its goal, a board with
 * six piece prefabs and four bomb prefabs kept under an inactive parent, and the score and UI
 * managers. The fields ui, board and game hold these for the later asserts. BonusButton and
 * UseBonus drive the bonus through real clicks on the message window. The tests then run the
 * engine clock and read PlayerPrefs, the scene name and the board's pieces.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The character bonus, the shuffle, the level goals and the level's end, gift mode and the
/// trophies.
/// </summary>
public class LevelTests : World
{
    /// <summary>
    /// Set by Level&lt;T&gt;, or by UI() directly in the map trophy test; each test builds its own
    /// scene, so these always point into the current one.
    /// </summary>
    UIManager ui;
    Board board;
    GameManager game;

    /// <summary>
    /// A level: GameManager with its goal, the board with its piece and bomb prefabs, the score.
    /// </summary>
    T Level<T>(int level = 3, int goalValue = 100) where T : LevelGoal, new()
    {
        ui = UI();
        Add<ScoreManager>();
        board = Add<Board>();
        board.gameObject.AddComponent<BoardShuffler>();
        GameObject prefabs = Child("Prefabs");
        // FindObjectsOfType skips inactive objects, so with this parent off the prefab pieces and
        // bombs never count among the 63 board pieces the tests expect.
        prefabs.SetActive(false);
        board.gamePiecePrefabs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GamePiece piece = Add<GamePiece>("Piece" + i, prefabs);
            // Prefab i gets the MatchValue at i + 1, so the six prefabs take the enum values 1
            // through 6.
            piece.matchValue = (MatchValue)(i + 1);
            board.gamePiecePrefabs[i] = piece.gameObject;
        }
        GameObject[] bombs = new GameObject[5];
        // The loop starts at 1 and leaves bombs[0] empty, so bombs[i] holds BombType i; entries 1
        // to 4 then go to the column, row, colour and star prefab fields.
        for (int i = 1; i < 5; i++)
        {
            Bomb bomb = Add<Bomb>("Bomb" + i, prefabs);
            bomb.bombType = (BombType)i;
            bombs[i] = bomb.gameObject;
        }
        board.columnBombPrefab = bombs[1];
        board.rowBombPrefab = bombs[2];
        board.colorBombPrefab = bombs[3];
        board.starBombPrefab = bombs[4];
        game = Add<GameManager>();
        game.levelNumber = level;
        // The goal sits on the GameManager's object, where game.GetComponent<LevelGoal>() finds it
        // later in GiftIsSavedOnAWinOnly.
        T goal = game.gameObject.AddComponent<T>();
        goal.board = board;
        goal.levelGoalValue = goalValue;
        return goal;
    }

    /// <summary>
    /// Saves the character as CharacterLevel and builds a CharacterManager with 14 bonus sprites
    /// and descriptions Bonus0 to Bonus13, plus the time sprite and text that the RaceTime case
    /// expects in their place.
    /// </summary>
    CharacterBonus BonusButton(int character)
    {
        PlayerPrefs.SetInt("CharacterLevel", character);
        CharacterManager characters = Add<CharacterManager>();
        characters.bonusSpriteList = Sprites(14);
        characters.characterDescriptionList = Enumerable.Range(0, 14).Select(i => "Bonus" + i).ToArray();
        characters.bonusTime = new Sprite();
        characters.characterDescritpionTime = "Temps";
        CharacterBonus bonus = Add<CharacterBonus>();
        bonus.gameObject.AddComponent<Image>();
        // The click listener is added here by hand, so a Click on this object reaches
        // showBonusMessage the way a press would.
        bonus.gameObject.AddComponent<Button>().onClick.AddListener(bonus.showBonusMessage);
        bonus.gameObject.AddComponent<Animation>();
        bonus.spritePlayer = Add<Image>("Player");
        return bonus;
    }

    /// <summary>
    /// Presses the bonus twice (the second press, with the message open, must add nothing), then
    /// confirms; returns the pieces that were on the board.
    /// </summary>
    GamePiece[] UseBonus(CharacterBonus bonus)
    {
        // 0.1 seconds lets the board fill before the first press.
        Play(0.1f);
        Click(bonus.gameObject);
        Click(bonus.gameObject);
        // One frame lets the message open before the snapshot. The snapshot is taken before the
        // confirm click, so pieces the bonus destroys read as null in the returned array, while
        // the live objects stay comparable by cell.
        Engine.Frame();
        GamePiece[] before = Object.FindObjectsOfType<GamePiece>();
        Click(ui.messageWindow.buttonTwo);
        return before;
    }

    /// <summary>
    /// Packs a piece's position into one int as x * 10 + y; for example, x 3 and y 5 give 35. Codes
    /// stay distinct only while yIndex is below 10.
    /// </summary>
    static int Cell(GamePiece piece)
    {
        return piece.xIndex * 10 + piece.yIndex;
    }

    [Fact]
    public void BonusButtonOpensMessageRunsBonusThenPlaysOutAndHides()
    {
        // A goal of 10000 keeps the bonus's points from winning the level, so the test can watch
        // the bonus play out to its end.
        Level<LevelGoalScored>(goalValue: 10000);
        PlayerAnim player = ui.playerAnim = Add<PlayerAnim>();
        player.playerSprite = Sprites(14);
        Animator animator = player.gameObject.AddComponent<Animator>();
        CharacterBonus bonus = BonusButton(11);

        GamePiece[] before = UseBonus(bonus);
        Assert.Same(player.playerSprite[11], bonus.spritePlayer.sprite);
        Assert.Equal("Bonus11", ui.messageWindow.messageText.text);
        Assert.False(ui.messageWindow.isOpen);
        Assert.False(board.m_playerInputEnabled);
        // Character 11 clears ten pieces, and the test expects 200 points from them; the window
        // has closed on the confirm click, and board input is still off at this point.
        Assert.Equal(10, before.Count(p => p == null));
        Assert.Equal(200, ScoreManager.Instance.CurrentScore);

        // After 0.1 seconds input is back, the animator's Bonus flag is set, and the button's
        // Animation plays with the button no longer interactable. Two more seconds clear the flag
        // and hide the button.
        Engine.Run(0.1f);
        Assert.True(board.m_playerInputEnabled);
        Assert.True(animator.GetBool("Bonus"));
        Assert.True(bonus.GetComponent<Animation>().IsPlaying(""));
        Assert.False(bonus.GetComponent<Button>().interactable);
        Engine.Run(2f);
        Assert.False(animator.GetBool("Bonus"));
        Assert.False(bonus.gameObject.activeSelf);
    }

    /// <summary>
    /// Columns are: character, pieces expected gone, the colour they must all share (None for any
    /// colour), the bomb types left behind joined by spaces, and the moves left after the bonus. A
    /// count of -1 for character 13 means every piece of whichever colour is cleared.
    /// </summary>
    [Theory]
    [InlineData(0, 5, MatchValue.Blue, "", 30)]
    [InlineData(1, 5, MatchValue.Green, "", 30)]
    [InlineData(2, 5, MatchValue.Yellow, "", 30)]
    [InlineData(3, 5, MatchValue.Orange, "", 30)]
    [InlineData(4, 5, MatchValue.Purple, "", 30)]
    [InlineData(5, 5, MatchValue.Red, "", 30)]
    [InlineData(12, 5, MatchValue.Red, "", 30)]
    [InlineData(11, 10, MatchValue.None, "", 30)]
    [InlineData(13, -1, MatchValue.None, "", 30)] // every piece of one colour
    [InlineData(6, 1, MatchValue.None, "Color", 30)]
    [InlineData(7, 2, MatchValue.None, "Row Column", 30)]
    [InlineData(9, 2, MatchValue.None, "Star Star", 30)]
    [InlineData(8, 0, MatchValue.None, "", 33)]
    public void EachCharacterBonusActsOnTheBoard(int character, int cleared, MatchValue colour, string bombs, int moves)
    {
        LevelGoalScored goal = Level<LevelGoalScored>(goalValue: 10000);
        GamePiece[] before = UseBonus(BonusButton(character));
        GamePiece[] gone = before.Where(p => p == null).ToArray();
        // For -1, the colour is read from the first cleared piece and the count is set to 63, the
        // whole board; the Min below then brings it down to the number of pieces of that colour
        // that were on the board.
        if (cleared < 0)
        {
            colour = gone[0].matchValue;
            cleared = 63;
        }
        if (colour != MatchValue.None)
        {
            // Fewer when the board holds fewer of that colour
            cleared = System.Math.Min(cleared, before.Count(p => p.matchValue == colour));
        }
        Assert.Equal(cleared, gone.Length);
        Assert.All(gone, p => Assert.True(colour == MatchValue.None || p.matchValue == colour));
        Bomb[] added = Object.FindObjectsOfType<Bomb>();
        Assert.Equal(bombs, string.Join(" ", added.Select(b => b.bombType)));
        // Bombs the bonus places must sit exactly in the cleared cells. The sorted cell codes of
        // the gone pieces and of the bombs must match; for example, cleared cells 12 and 47 match
        // bombs at 47 and 12.
        if (added.Length > 0)
        {
            Assert.Equal(gone.Select(Cell).OrderBy(c => c), added.Select(Cell).OrderBy(c => c));
        }
        // Only character 8 changes the moves in this data, from 30 to 33; every other case leaves
        // 30.
        Assert.Equal(moves, goal.movesLeft);

        // 0.3 seconds lets the board refill back to 63 pieces.
        Engine.Run(0.3f);
        Assert.Equal(63, Object.FindObjectsOfType<GamePiece>().Length);
    }

    [Fact]
    public void Character8GivesFiveSecondsInARaceTimeLevel()
    {
        // In a RaceTime level, character 8 shows the time message and time sprite, and the time
        // changes instead of the moves: timeLeft ends at 65 while movesLeft stays 30.
        LevelGoalTimed goal = Level<LevelGoalTimed>(goalValue: 10000);
        goal.levelType = LevelType.RaceTime;
        CharacterBonus bonus = BonusButton(8);
        UseBonus(bonus);
        Assert.Equal("Temps", ui.messageWindow.messageText.text);
        Assert.Same(CharacterManager.Instance.bonusTime, bonus.GetComponent<Image>().sprite);
        Assert.Equal(65, goal.timeLeft);
        Assert.Equal(30, goal.movesLeft);
    }

    [Fact]
    public void ShuffleMovesNormalPiecesAndKeepsBombsInTheirCells()
    {
        Level<LevelGoalScored>(goalValue: 10000);
        CharacterBonus bonus = BonusButton(10);
        Play(0.1f);
        // Two line bombs are placed before the shuffle, so the test can check that bombs keep
        // their cells while normal pieces move.
        board.AddTwoLineBombs();
        GamePiece[] before = UseBonus(bonus);
        int[] cells = before.Select(Cell).ToArray();
        // isFinished reads false right after the shuffle starts and true once 0.6 seconds have
        // run, when every piece is back in place.
        Assert.False(board.isFinished);

        Engine.Run(0.6f);
        Assert.True(board.isFinished);
        Assert.DoesNotContain(before, p => p == null);
        Assert.Equal(63, before.Select(Cell).Distinct().Count());
        // Each piece's x position must equal its xIndex, so the moves have landed. Moved pieces
        // are found by comparing each piece's cell with its cell before, at the same array index.
        Assert.All(before, p => Assert.Equal(p.xIndex, p.transform.position.x));
        GamePiece[] moved = before.Where((p, i) => Cell(p) != cells[i]).ToArray();
        Assert.NotEmpty(moved);
        Assert.Equal(2, before.OfType<Bomb>().Count());
        Assert.DoesNotContain(moved, p => p is Bomb);
        // Completing a shuffle saves TropheeShuffle as OK.
        Assert.Equal("OK", PlayerPrefs.GetString("TropheeShuffle"));
    }

    [Theory]
    [InlineData("", 4)]
    [InlineData("OK", 0)]
    public void WonLevelKeepsTheBestOpensTheNextAndGoesBackToTheMap(string nextOpen, int openLevel)
    {
        // Level 3 starts with a best score of 500 and 1 star; nextOpen decides whether level 4 was
        // already open before this win.
        PlayerPrefs.SetInt("SceneToLoad", 3);
        PlayerPrefs.SetInt("3_Score", 500);
        PlayerPrefs.SetInt("3_Stars", 1);
        PlayerPrefs.SetString("4_Open", nextOpen);
        LevelGoalScored goal = Level<LevelGoalScored>();
        goal.scoreGoals = new[] { 100, 200, 5000 };
        Play(0.1f);
        Assert.True(board.m_playerInputEnabled);
        Assert.Equal(63, Object.FindObjectsOfType<GamePiece>().Length);

        // The ten destroyed pieces bring 200 points, as in LevelEndsWhenItsGoalSays. That reaches
        // the goals 100 and 200 but not 5000, so the level is won with 2 stars, and the saved best
        // stays at 500 because it is higher.
        board.DestroyTenRandomPieces();
        Engine.Run(0.4f);
        Assert.True(game.IsGameOver);
        Assert.True(game.IsWinner);
        Assert.False(board.m_playerInputEnabled);
        Assert.Equal(500, PlayerPrefs.GetInt("3_Score"));
        Assert.Equal(2, PlayerPrefs.GetInt("3_Stars"));
        Assert.Equal("OK", PlayerPrefs.GetString("4_Open"));
        // OpenLevel becomes 4 only when this win opens level 4 for the first time; if it was
        // already open, OpenLevel stays 0. Niveau25 stays empty because this is level 3.
        Assert.Equal(openLevel, PlayerPrefs.GetInt("OpenLevel"));
        Assert.Equal("", PlayerPrefs.GetString("Niveau25"));
        // No scene is loaded yet right after the win; 0.8 seconds more lead to the loading screen
        // with SceneToLoad 0.
        Assert.Null(SceneManager.GetActiveScene().name);

        Engine.Run(0.8f);
        Assert.Equal(0, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Level 25 starts with no moves and a timeLeft of 2. A LevelGoalScored ends at once; a
    /// LevelGoalTimed is still running after 1.5 seconds, with timeLeft at 1. In the scored case,
    /// ten pieces are destroyed early, but the win is only decided when the time runs out.
    /// </summary>
    [Theory]
    [InlineData(false, false, "Lose")] // out of moves
    [InlineData(true, false, "Lose")]  // out of time
    [InlineData(true, true, "Win")]    // the score reached early wins once the time is out
    public void LevelEndsWhenItsGoalSays(bool timed, bool scored, string niveau25)
    {
        LevelGoal goal = timed ? Level<LevelGoalTimed>(25) : (LevelGoal)Level<LevelGoalScored>(25);
        goal.movesLeft = 0;
        goal.timeLeft = 2;
        Play(0.1f);
        if (scored)
        {
            board.DestroyTenRandomPieces();
        }
        Engine.Run(1.5f);
        Assert.Equal(!timed, game.IsGameOver);
        Assert.Equal(timed ? 1 : 2, goal.timeLeft);

        Engine.Run(1f);
        Assert.True(game.IsGameOver);
        Assert.Equal(scored, game.IsWinner);
        // Niveau25 is saved as Win or Lose. A win also saves the score 200, opens level 26, adds
        // one TropheeWin and 10 to Stats_Cacas, while either ending adds one to Stats_Parties.
        Assert.Equal(niveau25, PlayerPrefs.GetString("Niveau25"));
        Assert.Equal(scored ? 200 : 0, PlayerPrefs.GetInt("25_Score"));
        Assert.Equal(scored ? "OK" : "", PlayerPrefs.GetString("26_Open"));
        Assert.Equal(scored ? "1 1 10" : "1 0 0", PlayerPrefs.GetInt("Stats_Parties") + " " + PlayerPrefs.GetInt("TropheeWin") + " " + PlayerPrefs.GetInt("Stats_Cacas"));
    }

    [Fact]
    public void TutorialComesFirstThenAWonLevelUnlocksItsCharacter()
    {
        // Character 4 is waiting to be unlocked, and CharacterUnlock needs a score of 2, so the
        // 2-star win below unlocks it and shows starsSprite[2] in the window.
        PlayerPrefs.SetInt("CharacterToUnlock", 4);
        LevelGoalScored goal = Level<LevelGoalScored>();
        goal.scoreGoals = new[] { 100, 200, 5000 };
        Tuto tuto = game.gameObject.AddComponent<Tuto>();
        tuto.tutoName = "Tuto03";
        tuto.tutoPages = new[] { new Tuto.TutoPage { tutoTexte = "Aligne trois cacas !", tutoBouton = "OK" } };
        Add<CharacterUnlock>().scoreToUnlock = 2;
        MessageWindow window = ui.messageWindow;
        // The tutorial page is open after 0.5 seconds and keeps board input off; confirming it
        // saves Tuto03 and gives input back.
        Play(0.5f);
        Assert.Equal("Aligne trois cacas !", window.messageText.text);
        Assert.False(board.m_playerInputEnabled);

        Click(window.buttonTwo);
        Engine.Run(0.1f);
        Assert.Equal("OK", PlayerPrefs.GetString("Tuto03"));
        Assert.True(board.m_playerInputEnabled);

        board.DestroyTenRandomPieces();
        Engine.Run(0.5f);
        Assert.Equal("OK", PlayerPrefs.GetString("Character4"));
        Assert.Equal("Nouveau personnage !", window.titleText.text);
        Assert.Same(window.starsSprite[2], window.starsImage.sprite);
        // The scene stays unloaded while the unlock window waits; only its confirm click leads to
        // the loading screen.
        Engine.Run(1f);
        Assert.Null(SceneManager.GetActiveScene().name);
        Click(window.buttonTwo);
        Engine.Run(1f);
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Turns gift mode on and saves level 3's gift as given. The Animation on giftUI lets the tests
    /// check whether the gift plays.
    /// </summary>
    Gift GiftLevel(string saved)
    {
        PlayerPrefs.SetString("Gift", "OK");
        PlayerPrefs.SetString("3_Gift", saved);
        Level<LevelGoalScored>();
        ui.messageWindow.giftUI.AddComponent<Animation>();
        return game.gameObject.AddComponent<Gift>();
    }

    [Fact]
    public void SavedGiftShowsAtTheStartAndStaysThroughTheBonusMessageAndNoMoreGiftsCome()
    {
        // With the gift already saved, the gift UI shows from the start and stays through the
        // bonus message, and gift mode is off, so no new gift can come.
        Gift gift = GiftLevel("OK");
        UseBonus(BonusButton(8));
        Assert.True(ui.messageWindow.giftUI.activeSelf);
        Assert.False(ui.messageWindow.isOpen);
        Assert.False(gift.giftModeEnabled);
    }

    [Theory]
    [InlineData(true, "OK")]
    [InlineData(false, "")]
    public void GiftIsSavedOnAWinOnly(bool win, string saved)
    {
        // With no gift saved, gift mode is on and the UI stays hidden until GetGift. The gift is
        // then saved in 3_Gift only on a win; the losing case sets movesLeft to 0 instead of
        // destroying pieces.
        Gift gift = GiftLevel("");
        Play(0.1f);
        GameObject giftUI = ui.messageWindow.giftUI;
        Assert.False(giftUI.activeSelf);
        Assert.True(gift.giftModeEnabled);

        gift.GetGift();
        Assert.True(giftUI.activeSelf);
        Assert.True(giftUI.GetComponent<Animation>().IsPlaying(""));
        if (win)
        {
            board.DestroyTenRandomPieces();
        }
        else
        {
            game.GetComponent<LevelGoal>().movesLeft = 0;
        }
        Engine.Run(0.5f);
        Assert.Equal(win, game.IsWinner);
        Assert.Equal(saved, PlayerPrefs.GetString("3_Gift"));
    }

    /// <summary>
    /// The trophy manager with 16 trophies; on the map, also their buttons.
    /// </summary>
    TropheeManager Trophies(bool map)
    {
        // Builds 17 slots and fills 1 to 16, leaving slot 0 null, so a trophy's number indexes
        // both arrays directly. The CACANAME in each description is expected to be replaced by the
        // saved CharacterName, as the first map case shows.
        PlayerPrefs.SetString("Trophees", "OK");
        TropheeManager trophies = Add<TropheeManager>();
        trophies.tropheeList = new TropheeManager.Trophee[17];
        trophies.tropheeButtonList = new TropheeButton[17];
        trophies.mystereSprite = new Sprite();
        for (int i = 1; i < 17; i++)
        {
            trophies.tropheeList[i] = new TropheeManager.Trophee { tropheeName = "Trophée " + i, tropheeDescription = "CACANAME " + i, tropheeSprite = new Sprite() };
            if (map)
            {
                TropheeButton b = trophies.tropheeButtonList[i] = Add<TropheeButton>("Trophee" + i);
                b.tropheeNumber = i;
                b.gameObject.AddComponent<Button>();
                b.tropheeImage = Add<Image>("Image", b.gameObject);
                b.imageOK = Child("OK", b.gameObject);
                b.tropheeSelect = Child("Select", b.gameObject);
                b.tropheeSelectDescripion = Add<Text>("Description", b.tropheeSelect);
                b.tropheeSelectValeur = Add<Text>("Valeur", b.tropheeSelect);
            }
        }
        return trophies;
    }

    [Theory]
    [InlineData(3, "Bouboule 3", "3 / 5")]
    [InlineData(4, "Trophée Mystère...", null)]
    [InlineData(5, "Termine 15 parties\navec Bouboule.", null)] // Classique's text, unlocked
    public void MapTrophiesUnlockOneWindowAtATimeThenShowTheSelectedDetails(int selected, string description, string valeur)
    {
        // Trophee2 is saved already; trophies 3, 5 and 11 unlock on the map. The test expects 5
        // and 11 to unlock from the saved counts, and 3 to stay locked at 3 of 5.
        PlayerPrefs.SetString("Mode", "Classique");
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        PlayerPrefs.SetString("Trophee2", "OK");
        PlayerPrefs.SetInt("Stats_Parties", 3);
        PlayerPrefs.SetInt("TropheeBenou", 15);
        PlayerPrefs.SetInt("TropheeWin", 4);
        ui = UI();
        Add<Map>().trophyButton = Child("TrophyButton");
        TropheeManager trophies = Trophies(true);
        TropheeManager.Trophee[] list = trophies.tropheeList;
        list[3].mapUnlock = list[5].mapUnlock = list[11].mapUnlock = true;
        list[3].valeurMax = 5;
        list[4].valeurMax = 5;
        list[4].tropheeMystere = true;
        list[11].valeurMax = 4;
        MessageWindow window = ui.messageWindow;

        // Unlock windows come one at a time: Trophee11 is saved only after the first window is
        // confirmed and its own window opens.
        Play(1.5f);
        Assert.Equal("Tu as débloqué le \nTrophée 5 !", window.messageText.text);
        Assert.Equal("", PlayerPrefs.GetString("Trophee11"));
        Click(window.buttonTwo);
        Engine.Run(0.3f);
        Assert.Equal("Tu as débloqué le \nTrophée 11 !", window.messageText.text);
        Assert.Equal("OK", PlayerPrefs.GetString("Trophee11"));
        Click(window.buttonTwo);
        Engine.Run(1f);

        TropheeButton[] buttons = trophies.tropheeButtonList;
        // After both windows, buttons 2, 5 and 11 show OK. Locked trophy 3 is drawn at alpha
        // 150/255, mystery trophy 4 shows the mystery sprite, and button 1 starts out selected.
        Assert.Equal(new[] { 2, 5, 11 }, buttons.Skip(1).Where(b => b.imageOK.activeSelf).Select(b => b.tropheeNumber));
        Assert.Equal(150 / 255f, buttons[3].tropheeImage.color.a, 3);
        Assert.Same(trophies.mystereSprite, buttons[4].tropheeImage.sprite);
        Assert.True(buttons[1].tropheeSelect.activeSelf);

        // Selecting another button clears button 1's selection. The value text is read as null
        // when hidden, which the test expects for both the mystery trophy and the unlocked one.
        Click(buttons[selected].gameObject);
        Assert.False(buttons[1].tropheeSelect.activeSelf);
        Assert.True(buttons[selected].tropheeSelect.activeSelf);
        Assert.Equal(description, buttons[selected].tropheeSelectDescripion.text);
        Text valeurText = buttons[selected].tropheeSelectValeur;
        Assert.Equal(valeur, valeurText.gameObject.activeSelf ? valeurText.text : null);
    }

    [Fact]
    public void LevelEndRecordsTrophyProgressAndWaitsForTheTrophyWindow()
    {
        // With character 0 and trophy 5 needing a value of 1, a won level adds one to
        // TropheeBenou, unlocks trophy 5 and opens its window; the scene change waits for that
        // window's confirm.
        PlayerPrefs.SetInt("CharacterLevel", 0);
        Level<LevelGoalScored>();
        TropheeManager trophies = Trophies(false);
        trophies.tropheeList[5].levelUnlock = true;
        trophies.tropheeList[5].valeurMax = 1;
        Play(0.6f);
        board.DestroyTenRandomPieces();
        Engine.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("TropheeBenou"));
        Assert.Equal("OK", PlayerPrefs.GetString("Trophee5"));
        Assert.Equal("Tu as débloqué le \nTrophée 5 !", ui.messageWindow.messageText.text);

        Engine.Run(1f);
        Assert.Null(SceneManager.GetActiveScene().name);
        Click(ui.messageWindow.buttonTwo);
        Engine.Run(1.2f);
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Columns are: trophy mode, level, character, moves left, and the expected TropheeBenou,
    /// TropheePapi and TropheeGaspard joined by spaces. In this data TropheePapi is set only at
    /// level 25 with character 4 and 7 moves left (6 does not set it), TropheeGaspard only at level
    /// 16 with character 11, TropheeBenou only with character 0, and nothing when the mode is off.
    /// </summary>
    [Theory]
    [InlineData("OK", 25, 4, 7, "0 OK ")]
    [InlineData("OK", 25, 4, 6, "0  ")]
    [InlineData("OK", 16, 11, 30, "0  OK")]
    [InlineData("OK", 16, 0, 30, "1  ")]
    [InlineData("", 16, 11, 30, "0  ")] // trophy mode off
    public void MAJtropheeRecordsTheLevelsProgress(string mode, int level, int character, int moves, string records)
    {
        PlayerPrefs.SetInt("CharacterLevel", character);
        LevelGoal goal = Level<LevelGoalScored>(level);
        goal.movesLeft = moves;
        Trophies(false);
        // Trophies saves Trophees as OK, so the case's mode is written after that call to take
        // effect.
        PlayerPrefs.SetString("Trophees", mode);
        Play(0.1f);
        board.DestroyTenRandomPieces();
        Engine.Run(0.5f);
        Assert.True(game.IsGameOver);
        Assert.Equal(records, PlayerPrefs.GetInt("TropheeBenou") + " " + PlayerPrefs.GetString("TropheePapi") + " " + PlayerPrefs.GetString("TropheeGaspard"));
    }
}
