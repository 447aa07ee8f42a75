/*
 * Decides at scene start whether the welcome dialogue plays, then runs it as a coroutine. Start
 * reads the saved "Mode" preference: when none is saved, a finished "Tuto01" or a date in early
 * December stores "Calendrier" and sets finished; otherwise the start button is hidden and the
 * dialogue sequence begins. DialogueRoutine shows each line in the Caca or Papi window, waits for
 * a tap or a timed delay, hides the window, then applies the line's action. Only the
 * "ModeClassique" action stores a mode, shows the start button and sets finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogueManagerAccueil : DialogueManager {

    public GameObject StartButton;
    public GameObject tactile;
    public string mode;
    public bool finished;

    [Header("Dialogues Accueil")]
    public Dialogues[] dialoguesAccueil;
    private int Date;
    private bool Decembre;

    void Start()
    {
        
        messageWindowCaca.SetActive(false);
        tactile.SetActive(false);
        tactileButton.SetActive(false);

        // Today's date is formatted as month then day and parsed as a number, so 10 December gives
        // "1210", which becomes 1210.
        Date = int.Parse(System.DateTime.Today.ToString("MMdd"));

        // The strict bounds cover 1 to 25 December: 1201 passes, but 1200 and 1226 do not.
        if(Date > 1200 && Date < 1226 ){
        Decembre = true;
        }

        mode = PlayerPrefs.GetString("Mode");
        if(mode == string.Empty)
        {
            // No dialogue plays in this branch, and StartButton is left as it is.
            if(PlayerPrefs.GetString("Tuto01") == "OK" || Decembre == true){
                mode = "Calendrier";
                PlayerPrefs.SetString("Mode", "Calendrier");
                finished = true;
            }else{
                if(StartButton != null) StartButton.SetActive(false);
            StartCoroutine(AccueilRoutine());

            }
        }else{
            finished = true;
        }
    }

    IEnumerator AccueilRoutine()
    {
        yield return StartCoroutine(DialogueRoutine(dialoguesAccueil));
    }

    IEnumerator DialogueRoutine(Dialogues[] dialogueList)
    {
        yield return new WaitForSeconds(introDelay);
        tactile.SetActive(true);
        foreach (Dialogues dialogue in dialogueList)
        {
            // Entries with a null texte are skipped entirely, including their action.
            if (dialogue.texte != null)
            {
                // START DIALOGUE
                yield return new WaitForSeconds(dialogue.delaiDebut);

                // INITIALISE
                GameObject messageWindow = messageWindowCaca;
                Text messageText = messagetextCaca;
                Animation animationWindow = animationWindowCaca;

                // Any speaker other than Papi uses the Caca window.
                if (dialogue.qui == quiParle.Papi)
                {
                    messageWindow = messageWindowPapi;
                    messageText = messagetextPapi;
                    animationWindow = animationWindowPapi;
                }

                messageText.text = dialogue.texte;

                // ENABLE
                messageWindow.SetActive(true);
                animationWindow.Play();
                yield return new WaitForSeconds(0.2f);

                // WAIT
                if (dialogue.tactile == true)
                {
                    // For an "UnlockCadeau" entry the tap button stays hidden, but the loop below
                    // still waits until isWaiting becomes false.
                    if (dialogue.action != "UnlockCadeau")
                    {
                        tactileButton.SetActive(true);
                    }
                    isWaiting = true;
                    while (isWaiting == true)
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return new WaitForSeconds(dialogue.delaiMessage);
                }

                // The button is hidden after either kind of wait, and the 0.3 s pause lets the
                // disappear animation play before the action runs.
                tactileButton.SetActive(false);
                if(dialogue.qui == quiParle.Caca){
                    animationWindowCaca.Play("menuDisappears");
                }else if(dialogue.qui == quiParle.Papi)
                {
                    animationWindowPapi.Play("menuDisappears");
                }
                yield return new WaitForSeconds(0.3f);

                // DIALOGUE ACTION 
                if (dialogue.action != null)
                {
                    // SKIP INTRO IS MODE CLASSIC, AKA MINIGAME MODE
                    if (dialogue.action == "ModeClassique")
                    {
                        PlayerPrefs.SetString("Mode", "Classique");
                        
                        StartButton.SetActive(true);
                        finished = true;
                        tactile.SetActive(false);
                    }
                }
            }
        }
    }
}
