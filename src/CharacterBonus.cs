/*
 * Shows the selected character's bonus button during a level and runs its power once. Start reads
 * the character index saved under CharacterLevel, takes the board and level type from the
 * LevelGoal on the GameManager, and picks the matching bonus sprite and text. Pressing the button
 * opens the message window and wires the window's second button to a board action chosen by that
 * index, followed by a closing routine. That routine plays the bonus animations and sounds, then
 * hides the button for the rest of the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterBonus : MonoBehaviour
{
    public Image spritePlayer;
    public GameObject bonusAnim;
    public GameObject etoilePrefab;
    private Board board;
    private MessageWindow messageWindow;
    private Image bonusSprite;
    private string bonusText;
    private Button bonusButton;
    private int characterNumber;
    private LevelType level;

    // Use this for initialization
    private void Start()
    {
        // A missing key yields 0, so the first character is the default. The same index picks the
        // player sprite, the bonus sprite and the board action below.
        characterNumber = PlayerPrefs.GetInt("CharacterLevel");

        if (GameManager.Instance != null && GameManager.Instance.GetComponent<LevelGoal>() != null)
        {
            board = GameManager.Instance.GetComponent<LevelGoal>().board;
            level = GameManager.Instance.GetComponent<LevelGoal>().levelType;
        }

        if (UIManager.Instance != null && spritePlayer != null)
        {
            messageWindow = UIManager.Instance.messageWindow;

            if (UIManager.Instance.playerAnim != null)
            {
                spritePlayer.sprite = UIManager.Instance.playerAnim.playerSprite[characterNumber];
            }

        }

        if (bonusAnim != null)
        {
            bonusAnim.SetActive(false);
        }

        bonusSprite = GetComponent<Image>();
        bonusButton = GetComponent<Button>();

        // Without a CharacterManager, or without an Image on this object, the bonus cannot be
        // shown, so the whole button is hidden.
        if (CharacterManager.Instance != null && bonusSprite != null)
        {
            // An index past the end of the bonus sprites leaves the Image's own sprite in place
            // and no bonus text.
            if (characterNumber < CharacterManager.Instance.bonusSpriteList.Length)
            {
                bonusSprite.sprite = CharacterManager.Instance.bonusSpriteList[characterNumber];
                bonusText = CharacterManager.Instance.characterDescriptionList[characterNumber];
            }

            // In a timed level, character 8 gets the time variant. This matches the extra seconds
            // it is given in showBonusMessageRoutine instead of three moves.
            if (level == LevelType.RaceTime && characterNumber == 8 && CharacterManager.Instance != null)
            {
                bonusSprite.sprite = CharacterManager.Instance.bonusTime;
                bonusText = CharacterManager.Instance.characterDescritpionTime;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void CloseAndDestroyButton()
    {
        StartCoroutine(CloseAndDestroyRoutine());
    }

    // Objet détruit avec anim
    private IEnumerator CloseAndDestroyRoutine()
    {
        if (UIManager.Instance != null && UIManager.Instance.playerAnim != null)
        {
            UIManager.Instance.playerAnim.GetComponent<Animator>().SetBool("Bonus", true);
        }

        if (bonusAnim != null)
        {
            bonusAnim.SetActive(true);
        }

        // White tints leave the button's image unchanged when it is disabled one frame later, so
        // it does not grey out during the closing animation.
        ColorBlock color = bonusButton.colors;
        color.highlightedColor = Color.white;
        color.pressedColor = Color.white;
        color.disabledColor = Color.white;
        bonusButton.colors = color;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayWinSound(1);
        }

        yield return null;

        bonusButton.interactable = false;

        Animation theAnimation = GetComponent<Animation>();
        if (theAnimation != null)
        {
            theAnimation.Play();
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayerSound(2);
        }

        // About two seconds in all: the Bonus animator flag stays on for one second, then one more
        // second passes before the effect and the button are hidden.
        yield return new WaitForSeconds(1f);

        if (UIManager.Instance != null && UIManager.Instance.playerAnim != null)
        {
            UIManager.Instance.playerAnim.GetComponent<Animator>().SetBool("Bonus", false);
        }

        yield return new WaitForSeconds(1f);

        if (bonusAnim != null)
        {
            bonusAnim.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public void showBonusMessage()
    {
        // The bonus is offered only while the board accepts player input and the game is still
        // running; otherwise the click does nothing.
        if (board.m_playerInputEnabled == true && GameManager.Instance != null && GameManager.Instance.IsGameOver != true )
        {
            StartCoroutine(showBonusMessageRoutine());
            GameManager.Instance.Bonus();
        }
    }

    private IEnumerator showBonusMessageRoutine()
    {
        if (messageWindow != null)
        {
            messageWindow.showBonusmessage(bonusSprite.sprite, bonusText);
        }

        yield return null;

        // Maps each character index to its board power. Indices with no case get only the closing
        // listener below.
        switch (characterNumber)
        {
            case 0:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveBluePieces);
                break;
            case 1:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveGreenPieces);
                break;
            case 2:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveYellowPieces);
                break;
            case 3:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveOrangePieces);
                break;
            case 4:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFivePurplePieces);
                break;
            case 5:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveRedPieces);
                break;
            case 6:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.AddColorBomb);
                break;
            case 7:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.AddTwoLineBombs);
                break;
            case 8:
                // Timed levels get extra seconds and every other level type gets extra moves, in
                // line with the sprite and text chosen in Start.
                if (level == LevelType.RaceTime)
                {
                    messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.AddFiveSecondes);
                }
                else
                {
                    messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.AddThreeMoves);
                }
                break;
            case 9:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.AddTwoExplosingStars);
                break;
            case 10:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.ShuffleBonus);
                break;
            case 11:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyTenRandomPieces);
                break;
            case 12:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyFiveRedPieces);

                break;
            case 13:
                messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(board.DestroyAllRandomMatchValue);
                break;
               
        }

        // This listener is added after the power, so a click on the window's second button runs
        // the board action first and then starts the closing routine.
        messageWindow.buttonTwo.GetComponent<Button>().onClick.AddListener(CloseAndDestroyButton);
    }
}
