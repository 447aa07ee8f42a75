/*
 * Runs the level map screen as a singleton. Awake turns the date into an MMdd integer that the
 * level buttons read, updates a consecutive-day counter in PlayerPrefs and loads the play mode.
 * Start then uses saved scores, stars and gifts to build the best-score list and the star and gift
 * totals, and shows or hides the menu buttons from saved flags. The other public methods open and
 * close the best-score and trophy windows, wipe saved data, or fade out and pass a scene number to
 * "LoadingScreen" under "SceneToLoad".
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Map : Singleton<Map> {
	/// <summary>
	/// Le nom du jeu 
	/// </summary>
	public string gameName;  

	/// <summary>
	/// Loaded from the "Mode" pref in Awake. LevelMap treats an empty value as "Calendrier".
	/// </summary>
	public string modeJeu; // Calendrier ou pas

	public string numeroVersion; // Numéro de version du jeu 

	/// <summary>
	/// Sets the upper bound of every level loop in Start.
	/// </summary>
	public int nombreDeNiveaux;

	public ParticleManager particleManager; // les particules
	public SoundManager soundManager; // les sons 

	public Text starsText; // Le nombre d'étoiles obtenues
	public int totalStars; // Le nombre d'étoiles obtenues

	public GameObject gift; // Les cadeaux obtenus dans le jeu
	public Text giftText; // Nombre de cadeaux obtenus sur le nombre de cadeaux max
	public int totalGift; // Total de cadeaux obtenus

	public GameObject tropheeWindow; // Fenetre des trophees
	public Animation tropheeWindowAnim;

	public GameObject meilleursScoresButton; // Bouton des meilleurs scores
	public GameObject meilleursScores; // Fenetre des meilleurs scores
	public Text meilleursScoresText;
	public Animation meilleursScoresAnim;

	public int yesterdayDate;
	/// <summary>
	/// Month and day as one integer: 5 December gives 1205.
	/// </summary>
	public int Date;
	private int jour;
	private int mois;
	public bool tutoIntro;

	public GameObject giftpanel;
	public GameObject trophyButton;
	public GameObject diplomeButton;

	[Serializable]
	public struct BestScore 
	{
		public string Level;
		public float Score;
		public BestScore (string level, float score) 
		{
			Level = level;
			Score = score;
		}
	}

	/// <summary>
	/// Rebuilt in Start from opened levels only, and sorted in place each time the window is shown.
	/// </summary>
	public List<BestScore> BestScores;
	public int bestScore;
	/// <summary>
	/// True sorts by score, highest first. False sorts by level name.
	/// </summary>
	public bool tri;

	private static int SortByScore(BestScore B1, BestScore B2) 
	{
		// B2 is compared with B1, so 900 comes before 400.
		return B2.Score.CompareTo(B1.Score);
	}

	private static int SortByNiveau(BestScore B1, BestScore B2)
	{
		// Names are zero-padded ("Niveau09", "Niveau10"), so comparing the strings keeps level
		// order.
		return B1.Level.CompareTo(B2.Level);
	}

	/// <summary>
	/// Initialisation
	/// </summary>
	public override void Awake () {
		yesterdayDate = int.Parse(DateTime.Now.AddDays (-1).ToString ("MMdd"));
		Date = int.Parse(DateTime.Today.ToString ("MMdd"));
		jour = int.Parse (DateTime.Today.ToString ("dd"));
		mois = int.Parse(DateTime.Today.ToString ("MM"));

		int lastDate = PlayerPrefs.GetInt ("LastDay");

		// If the last visit was yesterday, "TropheeDate" grows by one. After any longer gap it
		// resets to 1. A second visit on the same day changes nothing. Example: LastDay 1204 and
		// today 1205 gives an increment.
		if (lastDate != Date) {
			if (lastDate == yesterdayDate) {
				int CurrentTropheeDate = PlayerPrefs.GetInt ("TropheeDate");
				CurrentTropheeDate++;
				PlayerPrefs.SetInt ("TropheeDate", CurrentTropheeDate);
				PlayerPrefs.SetInt ("LastDay", Date);
			} else {
				PlayerPrefs.SetInt ("TropheeDate", 1);
				PlayerPrefs.SetInt ("LastDay", Date);
			}
		} 

		modeJeu = PlayerPrefs.GetString ("Mode");
	}

	// Use this for initialization
	void Start () {
		if (diplomeButton != null) {
			if (PlayerPrefs.GetString ("Diplome") == "OK") {
				diplomeButton.SetActive (true);
			} else {
				diplomeButton.SetActive (false);
			}
		}

		if (meilleursScores != null) {
			meilleursScores.SetActive (false);
		}

		if (tropheeWindow != null) {
			tropheeWindow.SetActive (false);
		}
		BestScores = new List<BestScore> ();

			// Only levels saved as open are listed, and bestScore keeps the highest of their
			// scores.
			for (int i = 1; i <= nombreDeNiveaux; i++) {
				if (PlayerPrefs.GetString (i + "_Open") == "OK") {
					int score = PlayerPrefs.GetInt (i + "_Score");
				
					if (score > bestScore) {
						bestScore = score;
					}

					BestScores.Add (new BestScore("Niveau" + i.ToString ("D2"), score));
				}
			}

		// The best-score button stays hidden until level 2 is open.
		if (PlayerPrefs.GetString ("2_Open") != "OK") {
			if (meilleursScoresButton != null) {
				meilleursScoresButton.SetActive (false);
			}
		}

		// Level 1 is marked open on every start.
		PlayerPrefs.SetString (1 + "_Open", "OK");

		// Tuteur si on ne l'a pas vu
		if (PlayerPrefs.GetString ("TutoIntro") == "OK") {
			tutoIntro = true; // On met le Tuto en route
		}

		if (PlayerPrefs.GetString ("Gift") != "OK" && giftpanel != null) {
			giftpanel.SetActive (false);
		}

		trophyButton.SetActive (false);

		if (PlayerPrefs.GetString ("Trophees") == "OK" && trophyButton != null) {
			trophyButton.SetActive (true);
		}
	
		// Fader
		if (UIManager.Instance != null) {
			if (UIManager.Instance.enterFader != null) {
				UIManager.Instance.enterFader.FadeEnter (1f); // Fade du Menu
			}

			if (UIManager.Instance.screenFader != null) {
				UIManager.Instance.screenFader.FadeOff (0.01f); // Fader
			}

			// Menu message initial
			if (UIManager.Instance.messageWindow != null) {
				if (UIManager.Instance.messageWindow.GetComponent<Animation> () != null) {
					Animation myAnim = UIManager.Instance.messageWindow.GetComponent<Animation> ();
					myAnim.Play ("menuOff");
				}
			}
		}

		// Etoiles obtenues
		totalStars = 0;

		// The loop runs from 0 through nombreDeNiveaux, so a "0_Stars" key is counted too.
		for (int i = 0; i < nombreDeNiveaux + 1; i++) {
			totalStars = totalStars + PlayerPrefs.GetInt (i + "_Stars");
		}

		int maxJour = 0;
		// On 10 December with 25 levels, the maximum is 10 days × 3 = 30. In any other month, or
		// late in December, it is all levels × 3.
		if (mois == 12 && jour < nombreDeNiveaux) {
			maxJour = jour;
		} else {
			maxJour = nombreDeNiveaux;
		}

		if (starsText != null) {
			starsText.text = totalStars + "/ " + maxJour * 3; // Affichage
		}


		// Unlike stars, the gift total is always shown out of the full level count.
		maxJour = nombreDeNiveaux;

		// Les cadeaux
		if (PlayerPrefs.GetString ("Gift") != "OK") {
			if (gift != null) {
				gift.SetActive (false);
			}
		} else {
			totalGift = 0;
			for (int i = 0; i < nombreDeNiveaux + 1; i++) {
				if (PlayerPrefs.GetString (i + "_Gift") == "OK") {
					totalGift++;
				}
			}

			if (giftText != null) {
				giftText.text = totalGift + "/ " + maxJour;
			}
		}


		// Méthode pour le Tuto
		if (GetComponent<Tuto> () != null) {
			GetComponent<Tuto> ().StartTuto ();
		}
	}

	/// <summary>
	/// Erases every saved key, including progress and unlock flags, then loads "Accueil".
	/// </summary>
	public void DeletePlayerPref () {
		PlayerPrefs.DeleteAll ();
		SceneManager.LoadScene ("Accueil");
	}

	public void ReturnHome () {
		StartCoroutine (ReturnHomeRoutine ());
	}

	public void ShowBestScores () {
		if (UIManager.Instance.screenFader != null && meilleursScores != null) {
			meilleursScores.SetActive (true);
			if (meilleursScoresAnim != null) {
				meilleursScoresAnim.Play ("menuAppears", PlayMode.StopAll);
			}
			if (SoundManager.Instance != null) {
				SoundManager.Instance.UISound (1);
			}
				
			string scoresList = null;
			// The window height starts at 220 and grows by 60 for each listed level: three scored
			// levels give 400. The width stays 940.
			int increaseSize = 220;
			int increaseSizeChar = 60;

			if (tri) {
				BestScores.Sort (SortByScore);
			} else {
				BestScores.Sort (SortByNiveau);
			}

			foreach (BestScore B in BestScores) { 
				// Levels with a zero score are left out of both the text and the height.
				if (B.Score > 0) {
					increaseSize = increaseSize + increaseSizeChar;
					scoresList = scoresList + B.Level + " : " + B.Score + "\n";
				}
			}

			if (meilleursScoresText != null) {
				meilleursScoresText.text = scoresList;
			}
			meilleursScores.GetComponent<RectTransform>().sizeDelta = new Vector2 (940, increaseSize);

			UIManager.Instance.screenFader.FadeOn (0.5f);
			meilleursScores.SetActive (true);
		}
	}

	/// <summary>
	/// Ferme la fenetres des meilleurs scores
	/// </summary>
	public void CloseBestScores() {
		if (meilleursScoresAnim != null) {
			meilleursScoresAnim.Play ("menuDisappears");
		}
		if (UIManager.Instance != null) {
			UIManager.Instance.screenFader.FadeOff (0.2f);
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.UISound (0);
		}
	}

	/// <summary>
    /// Tri des scores par : Score ou Niveau
	/// </summary>
	public void TriScores() {
		// Hides the window, flips the sort order, and rebuilds the list through ShowBestScores,
		// which replays the appear animation.
		meilleursScores.SetActive (false);
		tri = !tri;
		ShowBestScores ();
	}

	public void ShowTropheeWindows () {
		if (UIManager.Instance.screenFader != null && tropheeWindow != null) {
			tropheeWindow.SetActive (true);
			if (tropheeWindowAnim != null) {
				tropheeWindowAnim.Play ("menuAppears", PlayMode.StopAll);
			}
			if (SoundManager.Instance != null) {
				SoundManager.Instance.UISound (1);
			}

			UIManager.Instance.screenFader.FadeOn (0.5f);
		}
	}

	public void CloseTropheeWindow () {
		if (tropheeWindowAnim != null) {
			tropheeWindowAnim.Play ("menuDisappears");
		}
		if (UIManager.Instance != null) {
			UIManager.Instance.screenFader.FadeOff (0.2f);
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.UISound (0);
		}

	}

	IEnumerator ReturnHomeRoutine () {

		// On fade la musique
		if (SoundManager.Instance != null) {
			SoundManager.Instance.FadeMusic (0f, 0.7f); // On fade la musique à la fin du niveau
		}

		// Temps pour Fade
		float timeToFade = 0.7f;

		yield return null;

		// On Fade Out les menus et on charge la map
		if (UIManager.Instance != null && UIManager.Instance.enterFader != null) {
			UIManager.Instance.enterFader.FadeExit (timeToFade);
			yield return new WaitForSeconds (timeToFade);
		}

		// -2 is stored as the scene for the loading screen, using the same fade and handoff as
		// starting a level.
		PlayerPrefs.SetInt ("SceneToLoad", -2);
		SceneManager.LoadScene ("LoadingScreen");
	}

	public void ShowDiplome () {
		StartCoroutine (ShowDiplomeRoutine ());
	}

	IEnumerator ShowDiplomeRoutine () {

		// On fade la musique
		if (SoundManager.Instance != null) {
			SoundManager.Instance.FadeMusic (0f, 0.7f); // On fade la musique à la fin du niveau
		}

		// Temps pour Fade
		float timeToFade = 0.7f;

		yield return null;

		// On Fade Out les menus et on charge la map
		if (UIManager.Instance != null && UIManager.Instance.enterFader != null) {
			UIManager.Instance.enterFader.FadeExit (timeToFade);
			yield return new WaitForSeconds (timeToFade);
		}

		// One more second passes after the fade before the handoff with 27.
		yield return new WaitForSeconds (1f);

		PlayerPrefs.SetInt ("SceneToLoad", 27);
		SceneManager.LoadScene ("LoadingScreen");
	}
}
