/*
 * Unlocks a character from level stars, total map stars or the map's date, and announces the
 * unlock. Start resolves the character index, the saved flag key and whether the character is
 * already unlocked. After a won level, TryToUnlockCharacter reports whether the level's stars
 * reach the threshold; on the map, a delayed routine compares total stars or the date. An unlock
 * saves "OK", refreshes the selection button and opens the message window in special mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterUnlock : MonoBehaviour
{
    public int characterToUnlock;
    public UnlockType unlockType;
    public int scoreToUnlock;
    public bool alreadyUnlocked;

    private string savedCharacterState;
    private string characterName;
    private int scoreStars;

    private MessageWindow messageWindow;
    private CharacterSelection characterSelection;

    bool beforeTutoIntro = true;

    public enum UnlockType
    {
        StarsLevel, StarsTotal, GiftTotal, Date,
    }

    private void Start()
    {
        if (unlockType == UnlockType.StarsLevel)
        {
            // For star-per-level unlocks the character comes from the saved CharacterToUnlock
            // value, overriding the inspector field.
            characterToUnlock = PlayerPrefs.GetInt("CharacterToUnlock");
        }

        if (PlayerPrefs.GetString("TutoIntro") == "OK")
        {
            beforeTutoIntro = false;
        }

        if (UIManager.Instance != null && UIManager.Instance.messageWindow != null)
        {
            messageWindow = UIManager.Instance.messageWindow;

            if (messageWindow.characterSelection != null)
            {
                characterSelection = messageWindow.characterSelection.GetComponent<CharacterSelection>();
            }
        }

        // The name is read only when a selection panel was found and the index is in range;
        // otherwise it stays null for the message.
        if (characterSelection != null && CharacterManager.Instance != null && characterToUnlock < CharacterManager.Instance.characterNameList.Length)
        {
            characterName = CharacterManager.Instance.characterNameList[characterToUnlock];
        }

        savedCharacterState = "Character" + characterToUnlock;

        if (unlockType == UnlockType.StarsLevel)
        {
            // Character 0 counts as unlocked from the start, matching its always-enabled button.
            if (PlayerPrefs.GetString(savedCharacterState) == "OK" || characterToUnlock == 0)
            {
                alreadyUnlocked = true;
            }
        }
        else if (unlockType == UnlockType.StarsTotal || unlockType == UnlockType.Date)
        {
            if (PlayerPrefs.GetString(savedCharacterState) == "OK")
            {
                alreadyUnlocked = true;
            }

            //Voir s'il a bien débloqué
            else if (unlockType == UnlockType.Date && PlayerPrefs.GetString("Mode") == "Calendrier")
            {
                // A date unlock is attempted as soon as this object starts, but only in Calendrier
                // mode. GiftTotal unlocks are never checked in Start.
                TryToUnlockCharacterOnMap();
            }
        }
    }

    public bool TryToUnlockCharacter()
    {
        if (alreadyUnlocked == false)
        {
            // Returns true only when the character is still locked, the level is won and its
            // LevelGoal stars reach scoreToUnlock. Nothing is saved here.
            if (GameManager.Instance != null && GameManager.Instance.IsWinner == true && GameManager.Instance.GetComponent<LevelGoal>() != null)
            {
                if (GameManager.Instance.GetComponent<LevelGoal>().scoreStars >= scoreToUnlock)
                {
                  scoreStars = GameManager.Instance.GetComponent<LevelGoal>().scoreStars;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    public void TryToUnlockCharacterOnMap()
    {
        if (beforeTutoIntro == false)
        {
            StartCoroutine(TryToUnlockCharacterOnMapRoutine());
        }
    }

    private IEnumerator TryToUnlockCharacterOnMapRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        // Continuer le delay pour attendre l'apparition du gros perso. 
        float delay = characterToUnlock / 30f;
        // Each index adds a thirtieth of a second, e.g. character 6 waits 0.5 + 0.2 = 0.7 s, so
        // several unlockers on the map check one after another.
        yield return new WaitForSeconds(delay);

        MessageWindow SmessageWindow = null;

        if (UIManager.Instance != null)
        {
            SmessageWindow = UIManager.Instance.messageWindow;
        }

        if (SmessageWindow != null)
        {
            // Waits frame by frame while another unlock message holds the window, so messages are
            // shown one at a time.
            while (SmessageWindow.isWaitingForUnlockWindow == true)
            {
                yield return null;
            }

            if (alreadyUnlocked == false && Map.Instance != null)
            {
                // For StarsLevel or GiftTotal no value is assigned, so 0 is compared and only a
                // threshold of 0 or less unlocks.
                int numberCompared = 0;
                bool giftSprite = false;

                if (unlockType == UnlockType.StarsTotal)
                {
                    numberCompared = Map.Instance.totalStars;
                }

                if (unlockType == UnlockType.Date)
                {
                    numberCompared = Map.Instance.Date;
                    giftSprite = true;
                }

                if (numberCompared >= scoreToUnlock)
                {
                    PlayerPrefs.SetString(savedCharacterState, "OK");

                    // si la window est affiche et on a debloque le perso, on l'affiche
                    if (CharacterSelection.Instance != null && CharacterSelection.Instance.allButtonList.Length > characterToUnlock)
                    {
                        CharacterButton characterButton = CharacterSelection.Instance.allButtonList[characterToUnlock];
                        characterButton.SetupCharacterLock();
                    }

                    // Claims the window before showing the message, so other waiting unlockers
                    // stay blocked.
                    SmessageWindow.isWaitingForUnlockWindow = true;
                    ShowUnlockMessage(giftSprite);
                }
            }
        }
    }

    public void ShowUnlockMessage(bool cadeau = false)
    {
        // On veut forcer le PlayerPrefs perso à être ok donc à chaque que le joueur va débloqué un nouveau perso, on va l'affirmer à l'est P.prefs, pour que le jeu sauvegarde la progression.
        PlayerPrefs.SetString(savedCharacterState, "OK");

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayWinSound(0);
        }

        if (messageWindow != null)
        {
            // on affichage la windows pour la persoanliter
            if (characterSelection != null)
            {
                // Special mode makes the selection panel show only the new character and save it
                // as CharacterLevel for the next level, leaving the normal choice untouched.
                characterSelection.specialCharacter = true;
                characterSelection.specialCharacterNumber = characterToUnlock;
                characterSelection.SetupCharacterWindow();
            }

            // Map unlocks never set scoreStars, so the message shows the threshold instead, e.g.
            // 30 for a character that needs 30 total stars.
            if (scoreStars == 0)
            {
                scoreStars = scoreToUnlock;
            }

            messageWindow.UnlockCharacterMessage(characterName, scoreStars , cadeau);
        }
    }
}
