/*
 * Dialogue scene whose script depends on saved progress. PapiRoutine first plays the level-25
 * start, win or lose list according to "Niveau25". It then adds up stars and starts one more list,
 * chosen from the "Diplome", "Trophees", "Gift" and "Character11" flags and the star, gift and
 * trophy totals. Its DialogueRoutine overload takes the list as a parameter and also fills in
 * TOTALETOILES, TOTALGIFTS and TOTALTROPHEES. It handles its own set of actions, which write
 * progress flags to PlayerPrefs and return to scenes through LoadingScreen. Start matches the base
 * Start but also hides UnlockMessageWindow and runs PapiRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogueManager02 : DialogueManager
{
	/// <summary>
	/// Set by PapiRoutine before the matching list runs, and read when the placeholders are filled
	/// in. totalGifts and totalTrophees are computed only in the branch that needs them, and
	/// otherwise keep their current value.
	/// </summary>
	public int totalStars;
	public int totalGifts;
	public int totalTrophees;

	public GameObject UnlockMessageWindow;
	/// <summary>
	/// Set by the UnlockCadeau action; when a list ends with it set, the trophy-unlock list is
	/// chained.
	/// </summary>
	bool unlockCadeau;

	[Header("Dialogues 75 étoiles")]
	public Dialogues[] dialogues75etoiles;

	[Header("Dialogues pas 75 étoiles")]
	public Dialogues[] dialoguesPas75etoiles;

	[Header("Dialogues 25 cadeaux")]
	public Dialogues[] dialogues25cadeaux;

	[Header("Dialogues pas 25 cadeaux")]
	public Dialogues[] dialoguesPas25cadeaux;

	[Header("Dialogues start niveau 25")]
	public Dialogues[] dialogues25;
	[Header("Dialogues Win niveau 25")]
	public Dialogues[] dialoguesWin25;
	[Header("Dialogues Lose niveau 25")]
	public Dialogues[] dialoguesLose25;

	[Header("Reviens en janvier")]
	public Dialogues[] dialoguesJanvier;

	[Header("Débloque Trophée")]
	public Dialogues[] dialoguestrophees;
	[Header("Dialogues 16 trophées")]
	public Dialogues[] dialogues16trophees;

	[Header("Dialogues pas 16 trophées")]
	public Dialogues[] dialoguesPas16trophees;

	[Header("Dialogues Fin")]
	public Dialogues[] dialoguesFin;

	void Start ()
	{
		messageWindowCaca.SetActive (false);
		messageWindowPapi.SetActive (false);
		tactileButton.SetActive (false);
		UnlockMessageWindow.SetActive (false);
		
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

		StartCoroutine (PapiRoutine ());
	}

	IEnumerator PapiRoutine ()
	{
		// All flags are read once here, so actions in the level-25 lists, such as Win setting
		// "Niveau25" to "OK", do not change the branch chosen later in this same run.
		string niveau25 = PlayerPrefs.GetString ("Niveau25");
		string giftOK = PlayerPrefs.GetString ("Gift");
		string tropheeOK = PlayerPrefs.GetString ("Trophees");
		string diplomeOK = PlayerPrefs.GetString ("Diplome");

		// An empty value plays the start list, "Win" and "Lose" play their lists, and any other
		// value plays nothing here. Each list is awaited, so the progress dialogue begins only
		// after it finishes.
		if (niveau25 != "OK") {
			if (niveau25 == string.Empty) {
				yield return StartCoroutine (DialogueRoutine (dialogues25));
			}
			if (niveau25 == "Win") {
				yield return StartCoroutine (DialogueRoutine (dialoguesWin25));
			}
			if (niveau25 == "Lose") {
				yield return StartCoroutine (DialogueRoutine (dialoguesLose25));
			}
		}

		// Sums the keys "0_Stars" through "25_Stars"; a missing key adds 0.
		totalStars = 0;
		for (int i = 0; i < 26; i++) {
			totalStars += PlayerPrefs.GetInt (i + "_Stars");
		}

		// Order of checks: "Diplome" OK gives the final list; otherwise "Trophees" OK gives the
		// trophy count; otherwise "Gift" OK gives the gift lists; otherwise the star count
		// decides.
		if (diplomeOK != "OK") {
			if (tropheeOK != "OK") {
				if (giftOK != "OK") {
					if (totalStars >= 75) {
						// These lists are started without a yield, so PapiRoutine returns right
						// away while the list plays on.
						StartCoroutine (DialogueRoutine (dialogues75etoiles));
					} else {
						StartCoroutine (DialogueRoutine (dialoguesPas75etoiles));
					}
				} else {
					totalGifts = 0;
					// Counts the keys "0_Gift" through "25_Gift" that equal "OK": 26 keys checked
					// against a threshold of 25.
					for (int i = 0; i < 26; i++) {
						if (PlayerPrefs.GetString (i + "_Gift") == "OK") {
							totalGifts++;
						}
					}

					// Once "Character11" is "OK", the gift count is skipped and the trophy-unlock
					// list plays instead.
					if (PlayerPrefs.GetString ("Character11") != "OK") {
						if (totalGifts >= 25) {
							StartCoroutine (DialogueRoutine (dialogues25cadeaux));
						} else {
							StartCoroutine (DialogueRoutine (dialoguesPas25cadeaux));
						}
					} else {
						StartCoroutine (DialogueRoutine (dialoguestrophees));
					}
				}
			} else {
				totalTrophees = 0;
				// Checks "Trophee1" through "Trophee16", so the count reaches 16 only when every
				// one is "OK".
				for (int i = 1; i < 17; i++) {
					if (PlayerPrefs.GetString ("Trophee" + i) == "OK") {
						totalTrophees++;
					}
				}

				if (totalTrophees >= 16) {
					StartCoroutine (DialogueRoutine (dialogues16trophees));
				} else {
					StartCoroutine (DialogueRoutine (dialoguesPas16trophees));
				}
			}
		} else {
			StartCoroutine (DialogueRoutine (dialoguesFin));
		}
	}

	/// <summary>
	/// Same per-entry flow as the base routine, except that it runs over the given list and handles
	/// the actions below.
	/// </summary>
	IEnumerator DialogueRoutine (Dialogues[] dialogueList)
	{
		yield return new WaitForSeconds (introDelay);

		foreach (Dialogues dialogue in dialogueList) {
			// Only null text skips an entry; an empty string is still shown and its action still
			// runs.
			if (dialogue.texte != null) {
				yield return new WaitForSeconds (dialogue.delaiDebut);
				GameObject messageWindow = messageWindowCaca;
				Text messageText = messagetextCaca;
				Animation animationWindow = animationWindowCaca;
				if (dialogue.qui == quiParle.Papi) {
					messageWindow = messageWindowPapi;
					messageText = messagetextPapi;
					animationWindow = animationWindowPapi;
				}
				dialogue.texte = dialogue.texte.Replace ("HEROS", herosName);
				dialogue.texte = dialogue.texte.Replace ("CACANAME", cacaName);
				// Totals are inserted as plain numbers, e.g. 42 stars turns "TOTALETOILES" into
				// "42".
				dialogue.texte = dialogue.texte.Replace ("TOTALETOILES", totalStars.ToString ());
				dialogue.texte = dialogue.texte.Replace ("TOTALGIFTS", totalGifts.ToString ());
				dialogue.texte = dialogue.texte.Replace ("TOTALTROPHEES", totalTrophees.ToString ());
				messageText.text = dialogue.texte;
				messageWindow.SetActive (true);
				animationWindow.Play ();

				if (dialogue.action != null) {
					// Setting "Niveau25" to "OK" stops PapiRoutine from replaying the level-25
					// lists on later visits.
					if (dialogue.action == "Win") {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayerSound (0, 0.6f);
						}

						PlayerPrefs.SetString ("Niveau25", "OK");
					}
					// Marks the level as done, then after delaiMessage fades out, hides the
					// window, and 2.4 s later loads LoadingScreen with scene index 0, before any
					// tap wait.
					if (dialogue.action == "Lose") {
						PlayerPrefs.SetString ("Niveau25", "OK");
						yield return new WaitForSeconds (dialogue.delaiMessage);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						if (dialogue.qui == quiParle.Caca) {
							animationWindowCaca.Play ("menuDisappears");
						} else if (dialogue.qui == quiParle.Papi) {
							animationWindowPapi.Play ("menuDisappears");
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetInt ("SceneToLoad", 0);
						SceneManager.LoadScene ("LoadingScreen");		
					}

					if (dialogue.action == "PapiHeyyy" && Singleton<SoundManager>.Instance != null) {
						Singleton<SoundManager>.Instance.PlayerSound (2, 0.7f);
					}
					
					if (dialogue.action == "PapiHey" && Singleton<SoundManager>.Instance != null) {
						Singleton<SoundManager>.Instance.PlayerSound (0, 0.6f);
					}

					if (dialogue.action == "Fin") {
						yield return new WaitForSeconds (2);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetInt ("SceneToLoad", 25);
						SceneManager.LoadScene ("LoadingScreen");			
					}

					// The music fade lasts delaiMessage seconds, the same wait used before the
					// screen fades out, so both end together before the exit to scene index 0.
					if (dialogue.action == "Map") {
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.FadeMusic (0, dialogue.delaiMessage, true);
						}
						yield return new WaitForSeconds (dialogue.delaiMessage);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						if (dialogue.qui == quiParle.Caca) {
							animationWindowCaca.Play ("menuDisappears");
						} else if (dialogue.qui == quiParle.Papi) {
							animationWindowPapi.Play ("menuDisappears");
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetInt ("SceneToLoad", 0);
						SceneManager.LoadScene ("LoadingScreen");				
					}
					// Setting "Gift" to "OK" moves the next visit into the gift-count branch of
					// PapiRoutine.
					if (dialogue.action == "FinCadeau") {
						PlayerPrefs.SetString ("Gift", "OK");
						yield return new WaitForSeconds (dialogue.delaiMessage);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						if (dialogue.qui == quiParle.Caca) {
							animationWindowCaca.Play ("menuDisappears");
						} else if (dialogue.qui == quiParle.Papi) {
							animationWindowPapi.Play ("menuDisappears");
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetInt ("SceneToLoad", 0);
						SceneManager.LoadScene ("LoadingScreen");				
					}
					// Stores "Character11", shows the unlock window and plays the win sound. It
					// sets up the character selection for special character 11 and passes that
					// character's name to UnlockGontran.
					if (dialogue.action == "UnlockCadeau") {
						unlockCadeau = true;
						PlayerPrefs.SetString ("Character11", "OK");
						UnlockMessageWindow.SetActive (true);
						if (Singleton<SoundManager>.Instance != null) {
							Singleton<SoundManager>.Instance.PlayWinSound (0, false);
						}
						if (UnlockMessageWindow != null) {
							// Each step of the component chain is checked before use, so a missing
							// MessageWindow or CharacterSelection skips only the selection setup.
							if (UnlockMessageWindow.GetComponent<MessageWindow> () != null && UnlockMessageWindow.GetComponent<MessageWindow> ().characterSelection != null && UnlockMessageWindow.GetComponent<MessageWindow> ().characterSelection.GetComponent<CharacterSelection> () != null) {
								CharacterSelection currentCharacterSelection = UnlockMessageWindow.GetComponent<MessageWindow> ().characterSelection.GetComponent<CharacterSelection> ();
								currentCharacterSelection.specialCharacter = true;
								currentCharacterSelection.specialCharacterNumber = 11;
								currentCharacterSelection.SetupCharacterWindow ();
							}
				
							string characterName = string.Empty;
							if (Singleton<CharacterManager>.Instance != null) {
								// Without a CharacterManager the name passed to UnlockGontran
								// stays empty.
								characterName = Singleton<CharacterManager>.Instance.characterNameList [11];
							}
				
							UnlockMessageWindow.GetComponent<MessageWindow> ().UnlockGontran (characterName, 3, true);
						}
					}

					if (dialogue.action == "Trophees") {
						PlayerPrefs.SetString ("Trophees", "OK");
					}

					// Stores the diploma flag, then leaves the same way as Lose but with scene
					// index 27.
					if (dialogue.action == "Diplome") {
						PlayerPrefs.SetString ("Diplome", "OK");

						yield return new WaitForSeconds (dialogue.delaiMessage);
						if (enterFader != null) {
							enterFader.gameObject.SetActive (true);
							enterFader.FadeExit (2f);
						}
						if (dialogue.qui == quiParle.Caca) {
							animationWindowCaca.Play ("menuDisappears");
						} else if (dialogue.qui == quiParle.Papi) {
							animationWindowPapi.Play ("menuDisappears");
						}
						yield return new WaitForSeconds (2.4f);
						PlayerPrefs.SetInt ("SceneToLoad", 27);
						SceneManager.LoadScene ("LoadingScreen");		

					}

					if (dialogue.action == "...") {
						messageText.text = ".";
						yield return new WaitForSeconds (0.6f);
						messageText.text = ". .";
						yield return new WaitForSeconds (0.6f);
						messageText.text = ". . .";
						yield return new WaitForSeconds (0.6f);
					}
				}

				yield return new WaitForSeconds (0.2f);
				
				if (dialogue.tactile) {
					// For UnlockCadeau the tap button stays hidden, but the routine still waits on
					// isWaiting, so it goes on only when DialogueSuivant is called.
					if (dialogue.action != "UnlockCadeau") {
						tactileButton.SetActive (true);
					}
					isWaiting = true;
					while (isWaiting) {
						yield return null;
					}
				} else {
					yield return new WaitForSeconds (dialogue.delaiMessage);
				}
				tactileButton.SetActive (false);
				
				if (dialogue.qui == quiParle.Caca) {
					animationWindowCaca.Play ("menuDisappears");
				} else if (dialogue.qui == quiParle.Papi) {
					animationWindowPapi.Play ("menuDisappears");
				}
				yield return new WaitForSeconds (0.3f);
			}
		}
		// Runs after the whole list has played, so the trophy-unlock dialogue follows the gift
		// unlock in the same visit.
		if (unlockCadeau) {
			StartCoroutine (DialogueRoutine (dialoguestrophees));
		}
	}
}
