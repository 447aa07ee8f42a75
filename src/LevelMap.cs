/*
 * Drives one level button on the map. Start reads saved progress from PlayerPrefs, shows the level
 * number, stars and gift marker, and decides from the map's date and play mode whether the button
 * can be clicked. LevelWindowMessage fills the shared MessageWindow with this level's title, score
 * line and character rule, and points its buttons at StartLevel or StartLevelPlusUn. Both of those
 * save the character to unlock, then StartLevelRoutine fades out, stores the scene number under
 * "SceneToLoad" and loads "LoadingScreen". If this level equals the saved "OpenLevel", an unlock
 * animation plays once and that key is reset to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelMap : MonoBehaviour {
	/// <summary>
	/// Builds the PlayerPrefs keys "&lt;n&gt;_Score", "&lt;n&gt;_Stars", "&lt;n&gt;_Gift" and
	/// "&lt;n&gt;_Open", is shown on the button as two digits, and is the scene number passed on
	/// when the level starts.
	/// </summary>
	public int levelNumber;
	public LevelType levelType;

	public int targetScore;
	public int highestScore;
	public int starsScore;
	public bool getGift;
	public bool specialCharacter;
	/// <summary>
	/// Start clears both this and specialCharacter once "Character&lt;specialCharacterNumber&gt;"
	/// is saved as "OK". While it stays true, starting the level saves specialCharacterNumber under
	/// "CharacterToUnlock".
	/// </summary>
	public bool characterToUnlock;
	public int specialCharacterNumber;
	/// <summary>
	/// Only used in calendar mode, where it keeps the button disabled even for a day that has
	/// already been reached.
	/// </summary>
	public bool isMAJLocked;

	public Text buttonText;

	public GameObject starsObject;
	public Image starsImage;

	public GameObject giftObject;

	private Button m_buttonOne;
	private Button m_buttonTwo;
	private Button m_buttonClose;
	private Button m_button;
	private string modeJeu;

	private MessageWindow messageWindow;

	private Animation m_animation;

	/// <summary>
	/// Copied from Map.Instance.Date, an MMdd integer. It stays 0 when no Map exists.
	/// </summary>
	private int Date;

	// Use this for initialization
	void Start () {

		if (giftObject != null) {
			giftObject.SetActive (false);
		}

		// For level 25, the button sprite switches to LevelManager's sapinNoel once "ChezPapi01"
		// is saved as "OK".
		if (levelNumber == 25) {
			Image image = GetComponent<Image> ();
			if (Map.Instance != null && image != null && LevelManager.Instance != null) {
				if (PlayerPrefs.GetString ("ChezPapi01") == "OK") {
					image.sprite = LevelManager.Instance.sapinNoel;
				}
			}
		}

		// On récupère la messageBox pour l'affichage des descriptifs des niveaux
		if (UIManager.Instance != null && UIManager.Instance.messageWindow != null) {
			messageWindow = UIManager.Instance.messageWindow;
		}

		m_animation = GetComponent<Animation> ();

		// On affiche le numéro du level sur le bouton de lancement
		if (GetComponentInChildren<Text> () != null) {
			GetComponentInChildren<Text> ().text = levelNumber.ToString ("D2");
		}

		// The gift marker needs both this level's gift flag and the global "Gift" flag.
		if (PlayerPrefs.GetString (levelNumber + "_Gift") == "OK" && PlayerPrefs.GetString ("Gift") == "OK") {
			if (giftObject != null) {
				giftObject.SetActive (true);
			}
		}			

		if (characterToUnlock == true) {
			string Unlockcharacter = "Character" + specialCharacterNumber;
			if (PlayerPrefs.GetString(Unlockcharacter) == "OK") {
				characterToUnlock = false;
				specialCharacter = false;
			}
		}

		// These buttons belong to the single shared window and are rewired for each level in
		// LevelWindowMessage.
		m_buttonOne = messageWindow.buttonOne.GetComponent<Button>();
		m_buttonTwo = messageWindow.buttonTwo.GetComponent<Button>();
		m_buttonClose = messageWindow.buttonClose.GetComponent<Button> ();
		m_button = GetComponent<Button>();
	
		//Récupérer les sauvegardes de niveaux débloqués et gift
		int OpenLevel = PlayerPrefs.GetInt("OpenLevel");
		int currentStars = PlayerPrefs.GetInt(levelNumber.ToString() + "_Stars");

		// On récupère les étoiles, dans la window
		if (messageWindow != null && starsImage != null) {
			if (messageWindow.starsSprite != null) {
				// The saved star count indexes starsSprite directly, so the array needs an entry
				// for every star count that can be saved, starting at 0.
				starsImage.sprite = messageWindow.starsSprite [currentStars];
			}
		}

		if (currentStars == 0) {
			starsObject.SetActive (false);
		}

		if (Map.Instance != null) {
			Date = Map.Instance.Date;
			modeJeu = Map.Instance.modeJeu;
		}

		// An empty "Mode" value falls back to calendar mode. A null mode, when no Map exists,
		// matches neither string and takes the "_Open" branch.
		if (modeJeu == string.Empty) {
			modeJeu = "Calendrier";
		}

		// On vérifie que le niveau est débloqué
		if (modeJeu == "Calendrier") {

			// In December, Date - 1200 is the day of the month. For example, 1205 gives 5, so
			// levels 6 and up are disabled and levels 1 to 5 follow isMAJLocked. In any other
			// month Date is below 1200, so every level follows isMAJLocked.
			if (Date >= 1200 && levelNumber > (Date - 1200)) {
				m_button.interactable = false;
			} else {
				m_button.interactable = !isMAJLocked;	
			}

			// Until "Tuto01" is saved, only level 1 can be clicked.
			if (PlayerPrefs.GetString ("Tuto01") != "OK" && levelNumber > 1) {
				m_button.interactable = false;
			}

		} else {
			// Outside calendar mode, each level must have its own "<n>_Open" flag.
			if (PlayerPrefs.GetString (levelNumber + "_Open") != "OK") {
				m_button.interactable = false;
			}
		}

		// On vérifie que le niveau est bien débloqué
		if (m_button.interactable == false) {
			// Disabled buttons get almost transparent text (alpha 0.08).
			GetComponentInChildren<Text> ().color = new Color (0.08f, 0.26f, 0.12f, 0.08f);
		}


		// On démarre l'animation de déblocage du niveau
		if (OpenLevel == levelNumber) {
			StartCoroutine (OpenNewLevel());
		}
			
		// Before the tutorial is done, the window shows the mandatory-character text and the bonus
		// image is hidden.
		if (PlayerPrefs.GetString ("Tuto01") != "OK") {
			specialCharacter = true;
		}
	}

	/// <summary>
	/// Hides the label and blocks clicks, waits 1s, plays a sound, and plays the animation with a
	/// second 1s wait only if one exists. It then restores the button and writes 0 to "OpenLevel",
	/// so the unlock does not replay on the next load.
	/// </summary>
	IEnumerator OpenNewLevel () {
		m_button.interactable = false;
		GameObject label = GetComponentInChildren<Text> ().gameObject;
		label.SetActive (false);
		yield return new WaitForSeconds(1f);
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlayWinSound(5);
		}
		if (m_animation != null) {
			m_animation.Play ("AnimSapin");
			yield return new WaitForSeconds(1f);
		}
		m_button.interactable = true;
		label.SetActive (true);
		PlayerPrefs.SetInt ("OpenLevel", 0);
	}
		
	// La fenêtre décrivant les infos du niveau
	public void LevelWindowMessage () {
		if (messageWindow != null) {
		
			if (levelNumber != 0) {
				// The score is reread each time the window opens so it shows the latest results.
				// Level 0 keeps its inspector values.
				highestScore = PlayerPrefs.GetInt (levelNumber.ToString () + "_Score");		
				starsScore = PlayerPrefs.GetInt (levelNumber.ToString () + "_Stars");
			}

			Sprite titleSprite = null;
            // A LevelType with no case here leaves titleSprite null.
            switch ( levelType ) {
                case LevelType.TargetScore :
                    titleSprite = messageWindow.titreScore;
                    break;
                case LevelType.RaceTime :
                    titleSprite = messageWindow.titreTime;
                    break;
                case LevelType.BreakBarriers :
                    titleSprite = messageWindow.titreBreak;
                    break;
                case LevelType.CollectAccessories :
                    titleSprite = messageWindow.titreCollect;
                    break;
                case LevelType.MatchPieces :
                    titleSprite = messageWindow.titreMatch;
                    break;
				case LevelType.CristalSnow :
					titleSprite = messageWindow.titreDeneige;
					break;
				case LevelType.BouleNeige :
					titleSprite = messageWindow.titreSapin;
					break;
            }
				
			string title = "Niveau " + levelNumber.ToString ("D2");
			string titlePhrase = "Meilleur Score  : " + highestScore + " points";
			// With no best score yet, the line shows the target score instead.
			if (highestScore == 0) {
				titlePhrase = "Score Cible : " + targetScore + " points";
			}
			string titlePhrase2 = "Sélection du personnage";
			if (specialCharacter) {
				titlePhrase2 = "Personnage obligatoire.";
			} 
			// This runs after the specialCharacter check, so the unlock text wins when both are
			// set.
			if (characterToUnlock) {
				titlePhrase2 = "Débloque ce personnage \nen totalisant au moins 2 étoiles.";
			}
			string buttonOneName = " ";
			if (levelNumber == 25) {
				buttonOneName = "Aller voir Papi !";
			}
			string buttonTwoName = "Jouer !";
			if (levelNumber == 25 && PlayerPrefs.GetString ("ChezPapi01") == "OK") {
				buttonTwoName = "Niveau 25";
			}
			int stars = starsScore;
			Vector2 windowSize = messageWindow.windowSize;

			// A zero star count is passed to ShowMessage as -1.
			if (stars == 0) {
				stars = -1;
			}

			// The window is shared, so old handlers must be removed first. Otherwise one click
			// would start every level viewed before.
			m_buttonOne.onClick.RemoveAllListeners();
			m_buttonTwo.onClick.RemoveAllListeners();
			m_buttonClose.onClick.RemoveAllListeners ();
				
			m_buttonTwo.onClick.AddListener(StartLevel);
			// Button one starts the next level. It is only shown for level 25 once "ChezPapi01" is
			// "OK".
			m_buttonOne.onClick.AddListener(StartLevelPlusUn);

			if (CharacterSelection.Instance != null) {
				CharacterSelection.Instance.specialCharacter = specialCharacter;
				CharacterSelection.Instance.specialCharacterNumber = specialCharacterNumber;
				CharacterSelection.Instance.SetupCharacterWindow();			
				CharacterSelection.Instance.bonusImage.gameObject.SetActive(!specialCharacter);
			}

			if (levelNumber == 25) {
				bool buttonOneActive = true;
				if (PlayerPrefs.GetString ("ChezPapi01") != "OK") {
					buttonOneActive = false;
				}
				messageWindow.ShowMessage(windowSize, title, titleSprite, titlePhrase, titlePhrase2, buttonOneName, buttonTwoName, buttonOneActive, true, true, false, stars, false, true); // Ouvrir Window
			} else {
				messageWindow.ShowMessage(windowSize, title, titleSprite, titlePhrase, titlePhrase2, buttonOneName, buttonTwoName, false, true, true, false, stars, false, true); // Ouvrir Window
			}

			if (UIManager.Instance != null && UIManager.Instance.screenFader != null) {
				UIManager.Instance.screenFader.FadeOn (0.2f); // Fader
			}
		
		} 
	}

	/// <summary>
	/// Starts levelNumber + 1, for example 26 from level 25.
	/// </summary>
	public void StartLevelPlusUn () {
		if (characterToUnlock) {
			PlayerPrefs.SetInt ("CharacterToUnlock", specialCharacterNumber);
		} else {
			// Writing 0 stops a value saved on an earlier start from carrying over.
			PlayerPrefs.SetInt ("CharacterToUnlock", 0);
		}
		StartCoroutine (StartLevelRoutine (levelNumber + 1));
	}

	public void StartLevel () {
		if (characterToUnlock) {
			PlayerPrefs.SetInt ("CharacterToUnlock", specialCharacterNumber);
		} else {
			PlayerPrefs.SetInt ("CharacterToUnlock", 0);
		}
			
		StartCoroutine (StartLevelRoutine (levelNumber));
	} 


	/// <summary>
	/// Waits one frame, closes the window, and waits 0.7s while the menus fade. It then stores the
	/// level under "SceneToLoad" and switches scenes. Nothing is loaded when messageWindow is null.
	/// </summary>
	IEnumerator StartLevelRoutine (int sceneToLoad) {

		// On fade la musique
		if (SoundManager.Instance != null) {
			SoundManager.Instance.FadeMusic (0f, 0.7f); // On fade la musique à la fin du niveau
		}

		// Temps pour Fade
		float timeToFade = 0.7f;

		yield return null;

		if (messageWindow != null) {

			// On referme la messageWindow
			messageWindow.CloseMessage();

			// On Fade Out les menus et on charge la map
			if (UIManager.Instance != null && UIManager.Instance.enterFader != null) {
				UIManager.Instance.enterFader.FadeExit(timeToFade);
				yield return new WaitForSeconds(timeToFade);
			}

			PlayerPrefs.SetInt ("SceneToLoad", sceneToLoad);
			SceneManager.LoadScene ("LoadingScreen");
		}
	}
		
}
