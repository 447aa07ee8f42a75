/*
 * Plays the scripted opening scene. Start hides the three message windows and the second creature
 * sprite, fades in, and starts IntroRoutine. That routine runs a timed dialogue by swapping text
 * in the hero's and creature's windows and playing their show and "menuDisappears" animations.
 * Twice it polls isWaiting until ValiderNom, called by the name window's button, stores a typed
 * name: first herosName, then cacaName. At the end it fades out, saves both names, sets
 * "SceneToLoad" to -2 and loads "LoadingScreen".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Intro : Singleton<Intro>
{
    /// <summary>
    /// The hero's speech window, the creature's speech window and the name input window, each
    /// paired with the Animation below.
    /// </summary>
    public GameObject messageWindow;
    public GameObject messageWindowCaca;
    public GameObject messageWindowInput;
    public Animation animationWindow;
    public Animation animationWindowCaca;
    public Animation animationWindowInput;
    public InputField inputField;
    public Text messagetext;
    public Text messagetextCaca;
    public Text messageInputtext;

    public ScreenFader degradeViolet;
    public ScreenFader backColor;
    public ScreenFader enterFader;

    /// <summary>
    /// The first creature version is shown at the start, then swapped for the second, which carries
    /// the later "Hello", "IsLoosing" and "IsWinning" states.
    /// </summary>
    public Animator CacaAnimator;
    public Animator CacaAnimator2;
    /// <summary>
    /// Set by IntroRoutine while it waits for a name and cleared by ValiderNom; clicks while it is
    /// false are ignored.
    /// </summary>
    public bool isWaiting;
    public string herosName;
    public string cacaName;
    /// <summary>
    /// Counts accepted names so ValiderNom knows which field to fill.
    /// </summary>
    int nameCount;

    void Start()
    {
        // All windows start hidden; the routine enables each one only when its first line is due.
        messageWindow.SetActive(false);
        messageWindowCaca.SetActive(false);
        messageWindowInput.SetActive(false);

        CacaAnimator2.gameObject.SetActive(false);

        if (enterFader != null)
        {
            enterFader.gameObject.SetActive(true);
            enterFader.FadeEnter(3.5f);
        }

        if (degradeViolet != null)
        {
            degradeViolet.gameObject.SetActive(true);
            // Near-instant fades bring these two backdrops in right away.
            degradeViolet.FadeEnter(0.01f);
        }
        if (backColor != null)
        {
            backColor.gameObject.SetActive(true);
            backColor.FadeEnter(0.01f);
        }

        StartCoroutine(IntroRoutine());
    }

    IEnumerator IntroRoutine()
    {
        // Six seconds lets the 3.5-second fade-in finish before the first sound.
        yield return new WaitForSeconds(6.0f);

        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.PlayClipAtPoint(Singleton<SoundManager>.Instance.playerClips[4], Vector3.zero, 0.3f, false, true);
        }

        yield return new WaitForSeconds(1f);

        messagetext.text = " ? ";
        messageWindow.SetActive(true);
        // Play() with no name runs the default clip that shows the window; "menuDisappears" hides
        // it, so each line is a show, a wait, then a hide.
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(3f);

        messagetext.text = " ??? ";
        messageWindow.SetActive(true);
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(4.5f);

        messagetext.text = "Salut...";
        animationWindow.Play();

        yield return new WaitForSeconds(1f);

        CacaAnimator.SetBool("Peur", true);
        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.PlayClipAtPoint(Singleton<SoundManager>.Instance.playerClips[5], Vector3.zero, 0.3f, false, true);
        }

        yield return new WaitForSeconds(0.5f);

        animationWindow.Play("menuDisappears");

        messagetext.text = "Non ! N'aie pas peur ...";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(2.5f);

        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.PlayClipAtPoint(Singleton<SoundManager>.Instance.playerClips[1], Vector3.zero, 0.3f, false, true);
        }
        CacaAnimator.gameObject.SetActive(false);
        // The first creature sprite is replaced by the second one here, just after a sound.
        CacaAnimator2.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        messageWindowCaca.SetActive(true);

        messagetextCaca.text = "Qui... ";
        animationWindowCaca.Play();

        yield return new WaitForSeconds(1f);

        // Lines grow by replacing the text with a longer version after a pause, so the words
        // appear in steps.
        messagetextCaca.text = "Qui... Qui es-tu ?";

        yield return new WaitForSeconds(2f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(1f);

        messagetext.text = "Euh ...";
        animationWindow.Play();

        yield return new WaitForSeconds(1.5f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messageWindowInput.SetActive(true);
        messageInputtext.text = "Entre ton prénom :";
        animationWindowInput.Play();

        // Clicks during this 2-second wait are ignored, because isWaiting is still false.
        yield return new WaitForSeconds(2f);

        // Blocks until the name window's button (ValiderNom) fills in herosName and clears isWaiting.
        isWaiting = true;
        while (isWaiting)
        {
            yield return null;
        }

        animationWindowInput.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        // Unity UI rich text colors the hero's name inside the sentence.
        messagetext.text = "Moi, c'est <color=#AA71B0>" + herosName + "</color> !";
        animationWindow.Play();

        yield return new WaitForSeconds(1f);

        CacaAnimator2.SetBool("Hello", true);

        yield return new WaitForSeconds(1f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = "Qu'est-ce que tu fais là ?";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetextCaca.text = "Je...";
        CacaAnimator2.SetBool("IsLoosing", true);
        animationWindowCaca.Play();

        yield return new WaitForSeconds(0.8f);

        messagetextCaca.text = "Je... je... ";

        yield return new WaitForSeconds(0.8f);

        messagetextCaca.text = "Je... je... je suis perdu...";

        yield return new WaitForSeconds(1.5f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = "Comment tu t'appelles ?";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetextCaca.text = "Je ne sais plus...";
        animationWindowCaca.Play();

        yield return new WaitForSeconds(2f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = "Tu te souviens de quelque chose ?";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetextCaca.text = ".";
        animationWindowCaca.Play();

        yield return new WaitForSeconds(1f);

        messagetextCaca.text = ". .";

        yield return new WaitForSeconds(1f);

        messagetextCaca.text = ". . .";

        yield return new WaitForSeconds(1f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = "Allez, viens avec moi !";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        CacaAnimator2.SetBool("IsLoosing", false);
        CacaAnimator2.SetBool("IsWinning", true);
        messagetext.text = "Je vais t'appeler...";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messageInputtext.text = "Comment nommer ce caca...";
        animationWindowInput.Play();

        yield return new WaitForSeconds(2f);

        // Second wait on the same window: nameCount is now 1, so this time ValiderNom stores the
        // typed text in cacaName.
        isWaiting = true;
        while (isWaiting)
        {
            yield return null;
        }

        animationWindowInput.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = cacaName + " !";
        animationWindow.Play();
        CacaAnimator2.SetBool("IsWinning", false);

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(1f);

        messagetextCaca.text = "Euh...";
        animationWindowCaca.Play();

        yield return new WaitForSeconds(1f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetext.text = "ça ne te plaît pas ?";
        animationWindow.Play();

        yield return new WaitForSeconds(2f);

        animationWindow.Play("menuDisappears");

        yield return new WaitForSeconds(0.5f);

        messagetextCaca.text = "Hmmm...";
        animationWindowCaca.Play();

        yield return new WaitForSeconds(1f);

        // A blank line for half a second reads as a pause before the creature answers.
        messagetextCaca.text = string.Empty;

        yield return new WaitForSeconds(0.5f);

        messagetextCaca.text = "Si, Si ... ça ira !";
        CacaAnimator2.SetBool("IsWinning", true);

        yield return new WaitForSeconds(1.5f);

        animationWindowCaca.Play("menuDisappears");

        yield return new WaitForSeconds(1f);

        // The fade runs 3 seconds and the wait is 3.5, so the screen is fully dark before the
        // scene changes.
        enterFader.FadeExit(3f);
        yield return new WaitForSeconds(3.5f);

        // Names are saved only here at the end, so leaving the scene earlier stores nothing. The
        // -2 differs from the -1 and 0 that Accueil writes to "SceneToLoad".
        PlayerPrefs.SetString("Heros", herosName);
        PlayerPrefs.SetString("CharacterName", cacaName);
        PlayerPrefs.SetInt("SceneToLoad", -2);
        SceneManager.LoadScene("LoadingScreen");
    }

    /// <summary>
    /// The name window's button: the first name typed is the hero's, the second the creature's.
    /// </summary>
    public void ValiderNom()
    {
        if (isWaiting)
        {
            // Post-increment compares the old count: the first accepted call sees 0 and fills
            // herosName, and every later one fills cacaName.
            if (nameCount++ == 0)
            {
                herosName = inputField.text;
            }
            else
            {
                cacaName = inputField.text;
            }
            isWaiting = false;
        }
    }
}
