using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The shared window: level descriptions, unlocks, bonuses and tutorial pages. It appears and
/// disappears through its Animation, like the map's other windows.
/// </summary>
public class MessageWindow : MonoBehaviour
{
    public GameObject buttonOne;
    public GameObject buttonTwo;
    public GameObject buttonClose;

    public Text titleText;
    public Image titleImage;
    public Text messageText;
    public Text messageText2;
    public Image messageImage;
    public Image starsImage;

    public Sprite[] starsSprite;

    [Header("Titres des types de niveau")]
    public Sprite titreScore;
    public Sprite titreTime;
    public Sprite titreBreak;
    public Sprite titreCollect;
    public Sprite titreMatch;
    public Sprite titreDeneige;
    public Sprite titreSapin;

    public Vector2 windowSize;
    public GameObject giftUI;
    public GameObject characterSelection;

    /// <summary>
    /// Set by whoever shows an unlock window or a tutorial page, cleared when the window closes;
    /// the others wait on it so that only one shows at a time.
    /// </summary>
    public bool isWaitingForUnlockWindow;
    public bool isOpen;

    bool m_showsGift;

    /// <summary>
    /// stars is -1 for none. The listeners of buttons one and two are the caller's.
    /// </summary>
    public void ShowMessage(Vector2 size, string title, Sprite titleSprite, string phrase, string phrase2, string buttonOneName, string buttonTwoName, bool showButtonOne, bool showButtonTwo, bool showButtonClose, bool showImage, int stars, bool showGift, bool showCharacterSelection)
    {
        GetComponent<RectTransform>().sizeDelta = size;

        SetText(titleText, title);
        SetText(messageText, phrase);
        SetText(messageText2, phrase2);
        if (titleImage != null)
        {
            titleImage.sprite = titleSprite;
            titleImage.gameObject.SetActive(titleSprite != null);
        }
        if (messageImage != null)
        {
            messageImage.gameObject.SetActive(showImage);
        }
        if (starsImage != null)
        {
            starsImage.gameObject.SetActive(stars >= 0);
            if (stars >= 0)
            {
                starsImage.sprite = starsSprite[stars];
            }
        }
        // A window without a gift leaves the level's gift sign as it was
        if (giftUI != null && showGift)
        {
            giftUI.SetActive(true);
        }
        m_showsGift = showGift;
        if (characterSelection != null)
        {
            characterSelection.SetActive(showCharacterSelection);
        }

        buttonOne.SetActive(showButtonOne);
        SetText(buttonOne.GetComponentInChildren<Text>(), buttonOneName);
        buttonTwo.SetActive(showButtonTwo);
        SetText(buttonTwo.GetComponentInChildren<Text>(), buttonTwoName);
        buttonClose.SetActive(showButtonClose);
        SetListener(buttonClose, CloseMessage);

        isOpen = true;
        gameObject.SetActive(true);
        PlayAnimation("menuAppears");
    }

    void SetText(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    void SetListener(GameObject button, UnityAction action)
    {
        button.GetComponent<Button>().onClick.RemoveAllListeners();
        button.GetComponent<Button>().onClick.AddListener(action);
    }

    void PlayAnimation(string animationName)
    {
        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play(animationName, PlayMode.StopAll);
        }
    }

    void Fade(bool on)
    {
        if (UIManager.Instance != null && UIManager.Instance.screenFader != null)
        {
            if (on)
            {
                UIManager.Instance.screenFader.FadeOn(0.2f);
            }
            else
            {
                UIManager.Instance.screenFader.FadeOff(0.2f);
            }
        }
    }

    /// <summary>
    /// A window of the window's own: one picture, one text, button two and the close button both
    /// close it.
    /// </summary>
    void ShowWindow(string title, Sprite image, string text, string buttonTwoName, int stars, bool showGift, bool showCharacterSelection)
    {
        ShowMessage(windowSize, title, null, text, string.Empty, string.Empty, buttonTwoName, false, true, true, image != null, stars, showGift, showCharacterSelection);
        if (messageImage != null)
        {
            messageImage.sprite = image;
        }
        SetListener(buttonTwo, CloseMessage);
        Fade(true);
    }

    // Runs when the window closes, by either button
    void AddCloseListener(UnityAction action)
    {
        buttonTwo.GetComponent<Button>().onClick.AddListener(action);
        buttonClose.GetComponent<Button>().onClick.AddListener(action);
    }

    public void CloseMessage()
    {
        isOpen = false;
        isWaitingForUnlockWindow = false;
        if (giftUI != null && m_showsGift)
        {
            giftUI.SetActive(false);
        }
        PlayAnimation("menuDisappears");
        Fade(false);
    }

    public void ShowUnlockMessage(string title, Sprite image, string text, bool showGift = false)
    {
        ShowWindow(title, image, text, "Super !", -1, showGift, false);
    }

    /// <summary>
    /// The new character in the character selection, with the stars it took, or the gift when it
    /// is the calendar's present. A map's star total is more than the stars sprites show: the
    /// text gives it.
    /// </summary>
    public void UnlockCharacterMessage(string characterName, int stars, bool cadeau)
    {
        string text = characterName + " te rejoint !";
        if (cadeau)
        {
            text = "Surprise ! " + characterName + " sort du calendrier et te rejoint !";
            stars = -1;
        }
        else if (stars >= starsSprite.Length)
        {
            text = stars + " étoiles ! " + text;
            stars = -1;
        }
        ShowWindow("Nouveau personnage !", null, text, "Super !", stars, cadeau, true);
    }

    /// <summary>
    /// Closing it also lets the dialogue go on.
    /// </summary>
    public void UnlockGontran(string characterName, int stars, bool cadeau)
    {
        UnlockCharacterMessage(characterName, stars, cadeau);

        DialogueManager dialogueManager = FindObjectOfType<DialogueManager>();
        if (dialogueManager != null)
        {
            AddCloseListener(dialogueManager.DialogueSuivant);
        }
    }

    /// <summary>
    /// Button two gets what CharacterBonus adds to it after this; the listeners of an earlier
    /// showing are dropped.
    /// </summary>
    public void showBonusmessage(Sprite bonusSprite, string bonusText)
    {
        ShowWindow("Bonus", bonusSprite, bonusText, "Utiliser !", -1, false, false);
    }

    /// <summary>
    /// The picture goes in the title's place when it shows a level; the button moves the Tuto to
    /// its next page.
    /// </summary>
    public void ShowTutoPage(string title, Sprite image, string text, string buttonName, bool levelImage)
    {
        ShowWindow(title, levelImage ? null : image, text, buttonName, -1, false, false);
        if (levelImage && titleImage != null)
        {
            titleImage.sprite = image;
            titleImage.gameObject.SetActive(true);
        }

        foreach (Tuto tuto in FindObjectsOfType<Tuto>())
        {
            AddCloseListener(tuto.PageSuivante);
        }
    }
}
