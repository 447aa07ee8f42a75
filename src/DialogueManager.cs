/*
 * Plays a scripted two-speaker dialogue scene. Start hides both speech windows and the tap button,
 * starts the faders, reads the hero and character names from PlayerPrefs, then runs
 * DialogueRoutine. The routine walks the dialogues array in order. For each entry it waits
 * delaiDebut and picks Caca's or Papi's window, text and animation by qui. It fills in the
 * placeholders, shows the line and runs the optional action keyword, which can play a sound, set
 * animator flags or change scene. It then waits for a tap or for delaiMessage, and plays the
 * window's "menuDisappears" clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogueManager : MonoBehaviour
{
	/// <summary>
	/// One scripted line: the speaker, the text with HEROS and CACANAME placeholders, an optional
	/// action keyword, the pause before showing it, and whether it waits for a tap or for
	/// delaiMessage seconds.
	/// </summary>
	[System.Serializable]
	public class Dialogues
	{
		public quiParle qui;
		[TextArea(2,10)]
		public string texte;

		public string action;

		public float delaiDebut;
		public float delaiMessage;
		public bool tactile = true;
	}

	[Header("Dialogues")]
	public Dialogues[] dialogues;

	[Header("Params")]
	public GameObject messageWindowCaca;
	public GameObject messageWindowPapi;
	public Animation animationWindowCaca;
	public Animation animationWindowPapi;
	/// <summary>
	/// Seconds waited once, before the first entry is shown.
	/// </summary>
	public float introDelay;
	public Text messagetextCaca;
	public Text messagetextPapi;
	public ScreenFader backColor;
	public ScreenFader enterFader;
	public Animator CacaAnimator;
	public Animator PapiAnimator;
	public Animator PapiAnimator2;
	public GameObject PapiObject;
	public GameObject tactileButton;

	/// <summary>
	/// Set to true while a tap is awaited. The routine only moves on once the tap button
	/// (DialogueSuivant) sets this back to false.
	/// </summary>
	public bool isWaiting;
	/// <summary>
	/// Filled in Start from PlayerPrefs; an unset key gives an empty name in the text.
	/// </summary>
	public string herosName;
	public string cacaName;

	void Start ()
	{
		messageWindowCaca.SetActive (false);
		messageWindowPapi.SetActive (false);
		tactileButton.SetActive (false);

		// Both faders are optional; each is activated before its fade starts, because a
		// deactivated object would not show the fade.
		if (enterFader != null) {
			enterFader.gameObject.SetActive (true);
			enterFader.FadeEnter (3f);
		}
		if (backColor != null) {
			backColor.gameObject.SetActive (true);
			backColor.FadeEnter (0.01f);
		}

		herosName = PlayerPrefs.GetString ("Heros");
		cacaName = PlayerPrefs.GetString ("CharacterName");

		StartCoroutine (DialogueRoutine ());
	}

	IEnumerator DialogueRoutine ()
	{
		yield return new WaitForSeconds (introDelay);

		// An entry whose text is empty is skipped completely, including its delays and its action.
		foreach (Dialogues dialogue in dialogues) {
			if (dialogue.texte != string.Empty) {
				yield return new WaitForSeconds (dialogue.delaiDebut);
				// Caca's window is the default, so any qui other than Papi uses it.
				GameObject messageWindow = messageWindowCaca;
				Text messageText = messagetextCaca;
				Animation animationWindow = animationWindowCaca;
				if (dialogue.qui == quiParle.Papi) {
					messageWindow = messageWindowPapi;
					messageText = messagetextPapi;
					animationWindow = animationWindowPapi;
				}
				// The substituted text is written back into the entry itself, not into a copy.
				dialogue.texte = dialogue.texte.Replace ("HEROS", herosName);
				dialogue.texte = dialogue.texte.Replace ("CACANAME", cacaName);
				messageText.text = dialogue.texte;
				messageWindow.SetActive (true);
				animationWindow.Play ();

				// Actions are matched by exact string in a series of independent ifs; a keyword
				// that matches none of them does nothing beyond the normal wait.
				if (dialogue.action != null) {
					if (dialogue.action == "SonHey" && Singleton<SoundManager>.Instance != null) {
						Singleton<SoundManager>.Instance.PlayerSound (0, 1);
					}
					if (dialogue.action == "SonHeyyy" && Singleton<SoundManager>.Instance != null) {
						Singleton<SoundManager>.Instance.PlayerSound (2, 1);
					}
					if (dialogue.action == "Hmmm" && Singleton<SoundManager>.Instance != null) {
						Singleton<SoundManager>.Instance.PlayerSound (1, 1);
					}
					// Papi is shown only when both PapiObject and CacaAnimator are assigned; the
					// sound plays either way.
					if (dialogue.action == "PapiIn") {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayerSound (2, 0.7f);
						}
						if (PapiObject != null && CacaAnimator != null) {
							PapiObject.SetActive (true);
							CacaAnimator.SetBool ("PapiIn", true);
						}
					}
					// Sequence: 0.5 s, then Papi's "Out" flag, then 0.4 s, then the fade, then 2.4
					// s before ChezPapi02 loads. That is about 3.3 s after the line appears, so
					// the tap wait below is never reached.
					if (dialogue.action == "PapiOut") {
						yield return new WaitForSeconds (0.5f);
						if (PapiObject != null && CacaAnimator != null) {
							Animator animatorPapi = PapiObject.GetComponent<Animator> ();
							if (animatorPapi != null) {
								animatorPapi.SetBool ("Out", true);
							}
						}
						yield return new WaitForSeconds (0.4f);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						yield return new WaitForSeconds (2.4f);
						SceneManager.LoadScene ("ChezPapi02");
					}
					// The mood flags are cleared first and the new one is set a frame later, so
					// the animator sees the old flags off before the new one turns on.
					if (dialogue.action == "CacaTriste" && CacaAnimator != null) {
						CacaAnimator.SetBool ("heureux", false);
						CacaAnimator.SetBool ("blasé", false);
						yield return null;
						CacaAnimator.SetBool ("triste", true);
					}
					if (dialogue.action == "CacaHeureux" && CacaAnimator != null) {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayerSound (0, 1);
						}
						CacaAnimator.SetBool ("triste", false);
						CacaAnimator.SetBool ("blasé", false);
						yield return null;
						CacaAnimator.SetBool ("heureux", true);
					}
					// Resets all three mood flags like CacaNormal, but also plays a quieter sound.
					if (dialogue.action == "CacaNormalPapi" && CacaAnimator != null) {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayerSound (0, 0.6f);
						}
						CacaAnimator.SetBool ("heureux", false);
						CacaAnimator.SetBool ("triste", false);
						CacaAnimator.SetBool ("blasé", false);
					}
					if (dialogue.action == "CacaBlasé" && CacaAnimator != null) {
						CacaAnimator.SetBool ("heureux", false);
						CacaAnimator.SetBool ("triste", false);
						yield return null;
						CacaAnimator.SetBool ("blasé", true);
					}
					if (dialogue.action == "CacaNormal" && CacaAnimator != null) {
						CacaAnimator.SetBool ("heureux", false);
						CacaAnimator.SetBool ("triste", false);
						CacaAnimator.SetBool ("blasé", false);
					}
					if (dialogue.action == "PapiColere" && PapiAnimator != null) {
						PapiAnimator.SetBool ("colere", true);
						PapiAnimator.SetBool ("colere2", false);
					}
					if (dialogue.action == "PapiColere2" && PapiAnimator != null) {
						PapiAnimator.SetBool ("colere", false);
						PapiAnimator.SetBool ("colere2", true);
					}
					// Papi's "out" flag is set, and 0.15 s later the second Papi animator's object
					// is activated.
					if (dialogue.action == "PapiZoom") {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayerSound (2, 0.7f);
						}
						if (PapiAnimator != null) {
							PapiAnimator.SetBool ("out", true);
						}
						yield return new WaitForSeconds (0.15f);
						if (PapiAnimator2 != null) {
							PapiAnimator2.gameObject.SetActive (true);
						}
					}
					// Marks ChezPapi01 as done and stores scene index 25 for the loading screen
					// before loading it, about 4.4 s after the line appears.
					if (dialogue.action == "Fin") {
						yield return new WaitForSeconds (2);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetString ("ChezPapi01", "OK");
						PlayerPrefs.SetInt ("SceneToLoad", 25);
						SceneManager.LoadScene ("LoadingScreen");			
					}
					// Replaces the shown line with a growing ellipsis over 1.8 s; the window keeps
					// the last ". . ." until the entry ends.
					if (dialogue.action == "...") {
						messageText.text = ".";
						yield return new WaitForSeconds (0.6f);
						messageText.text = ". .";
						yield return new WaitForSeconds (0.6f);
						messageText.text = ". . .";
						yield return new WaitForSeconds (0.6f);
					}
				}

				// Short pause so the tap button does not appear at the same moment as the window.
				yield return new WaitForSeconds (0.2f);
				
				// The loop checks isWaiting once per frame, so the entry ends on the first frame
				// after DialogueSuivant runs.
				if (dialogue.tactile) {
					tactileButton.SetActive (true);
					isWaiting = true;
					while (isWaiting) {
						yield return null;
					}
				} else {
					yield return new WaitForSeconds (dialogue.delaiMessage);
				}
				// The button is hidden in both branches, including the timed one where it was
				// never shown.
				tactileButton.SetActive (false);
				
				// The disappear clip and the 0.3 s pause let the window animate out before the
				// next entry's delaiDebut starts.
				if (dialogue.qui == quiParle.Caca) {
					animationWindowCaca.Play ("menuDisappears");
				} else if (dialogue.qui == quiParle.Papi) {
					animationWindowPapi.Play ("menuDisappears");
				}
				yield return new WaitForSeconds (0.3f);
			}
		}	
	}

	/// <summary>
	/// The tap button: the dialogue goes on.
	/// </summary>
	public void DialogueSuivant ()
	{
		isWaiting = false;
	}
}

/// <summary>
/// Selects which window, text and animation an entry uses.
/// </summary>
public enum quiParle
{
    Caca,
    Papi
}
