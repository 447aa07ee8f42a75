using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a level: its tutorial first, then the board takes input until the LevelGoal says the
/// level is over; then what the level won is saved and the game goes back to the map.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public int levelNumber;
    public bool startTuto;

    Board m_board;
    LevelGoal m_levelGoal;
    MessageWindow m_messageWindow;

    bool m_isGameOver;
    public bool IsGameOver
    {
        get { return m_isGameOver; }
    }

    bool m_isWinner;
    public bool IsWinner
    {
        get { return m_isWinner; }
    }

    void Start()
    {
        m_levelGoal = GetComponent<LevelGoal>();
        m_board = m_levelGoal.board;

        if (UIManager.Instance != null)
        {
            m_messageWindow = UIManager.Instance.messageWindow;
        }

        StartCoroutine(ExecuteGameLoop());
    }

    IEnumerator ExecuteGameLoop()
    {
        yield return StartCoroutine(StartGameRoutine());
        yield return StartCoroutine(PlayGameRoutine());
        yield return StartCoroutine(EndGameRoutine());
    }

    IEnumerator StartGameRoutine()
    {
        Tuto tuto = GetComponent<Tuto>();
        if (tuto != null)
        {
            // Le Tuto remet startTuto à false après sa dernière page
            startTuto = true;
            tuto.StartTuto();
            while (startTuto)
            {
                yield return null;
            }
        }

        m_board.m_playerInputEnabled = true;
    }

    IEnumerator PlayGameRoutine()
    {
        while (!m_isGameOver)
        {
            yield return null;
            m_isGameOver = m_levelGoal.IsGameOver();
        }
    }

    IEnumerator EndGameRoutine()
    {
        m_isWinner = m_levelGoal.IsWinner();
        m_board.m_playerInputEnabled = false;

        PlayerPrefs.SetInt("Stats_Parties", PlayerPrefs.GetInt("Stats_Parties") + 1);

        if (m_isWinner)
        {
            PlayerPrefs.SetInt("TropheeWin", PlayerPrefs.GetInt("TropheeWin") + 1);
            int score = ScoreManager.Instance != null ? ScoreManager.Instance.CurrentScore : 0;
            m_levelGoal.UpdateScoreStars(score);

            // On garde le meilleur score et le meilleur nombre d'étoiles
            if (score > PlayerPrefs.GetInt(levelNumber + "_Score"))
            {
                PlayerPrefs.SetInt(levelNumber + "_Score", score);
            }
            if (m_levelGoal.scoreStars > PlayerPrefs.GetInt(levelNumber + "_Stars"))
            {
                PlayerPrefs.SetInt(levelNumber + "_Stars", m_levelGoal.scoreStars);
            }

            // Le niveau suivant s'ouvre ; la map joue son apparition s'il était encore fermé
            if (PlayerPrefs.GetString((levelNumber + 1) + "_Open") != "OK")
            {
                PlayerPrefs.SetString((levelNumber + 1) + "_Open", "OK");
                PlayerPrefs.SetInt("OpenLevel", levelNumber + 1);
            }

            if (GetComponent<Gift>() != null)
            {
                GetComponent<Gift>().WinGift();
            }

            foreach (CharacterUnlock characterUnlock in FindObjectsOfType<CharacterUnlock>())
            {
                if (characterUnlock.TryToUnlockCharacter())
                {
                    yield return StartCoroutine(WaitForWindowRoutine());
                    if (m_messageWindow != null)
                    {
                        m_messageWindow.isWaitingForUnlockWindow = true;
                    }
                    characterUnlock.ShowUnlockMessage();
                }
            }
        }

        if (levelNumber == 25)
        {
            PlayerPrefs.SetString("Niveau25", m_isWinner ? "Win" : "Lose");
        }

        if (TropheeManager.Instance != null)
        {
            TropheeManager.Instance.MAJtrophee();
            TropheeManager.Instance.TryToUnlockTrophee();
            while (TropheeManager.Instance.tryingToUnlockAll)
            {
                yield return null;
            }
        }

        yield return StartCoroutine(WaitForWindowRoutine());

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.FadeMusic(0f, 0.7f);
        }
        if (UIManager.Instance != null && UIManager.Instance.enterFader != null)
        {
            UIManager.Instance.enterFader.FadeExit(0.7f);
            yield return new WaitForSeconds(0.7f);
        }

        PlayerPrefs.SetInt("SceneToLoad", 0);
        SceneManager.LoadScene("LoadingScreen");
    }

    // Attend que la fenêtre de déblocage soit refermée
    IEnumerator WaitForWindowRoutine()
    {
        while (m_messageWindow != null && m_messageWindow.isWaitingForUnlockWindow)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The board takes no input while the bonus message is open, so a second press cannot stack a
    /// second bonus.
    /// </summary>
    public void Bonus()
    {
        StartCoroutine(BonusRoutine());
    }

    IEnumerator BonusRoutine()
    {
        m_board.m_playerInputEnabled = false;

        while (m_messageWindow != null && m_messageWindow.isOpen)
        {
            yield return null;
        }

        m_board.m_playerInputEnabled = true;
    }
}
