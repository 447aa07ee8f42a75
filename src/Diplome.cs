/*
 * Fills a diploma screen from saved preferences and returns to the map through a fade. Start sets
 * the diploma date on the first display and reuses it afterwards. ReturnMap fades the music and
 * the screen, then loads the loading scene with scene 0 requested.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Diplome : MonoBehaviour {

    public Text herosName;
    public Text cacaName;
    public Text date;

    public ScreenFader screenfader;
	// Use this for initialization
	void Start () {
        string dateDiplome = PlayerPrefs.GetString("DiplomeDate");

        // Only the first visit stores today's date, in day/month/year form, so later visits show
        // the same date.
        if(dateDiplome == string.Empty){
            dateDiplome = System.DateTime.Today.ToString("dd/MM/yyyy");
            PlayerPrefs.SetString("DiplomeDate", dateDiplome);
        }

        // The texts are filled only when all three fields are assigned.
        if(date != null && herosName != null && cacaName != null){
            date.text = dateDiplome;
            herosName.text = PlayerPrefs.GetString("Heros");
            cacaName.text = PlayerPrefs.GetString("CharacterName");
        }

        if(screenfader != null){
            screenfader.gameObject.SetActive(true);
            screenfader.FadeEnter(1.5f);
        }
		
	}

        public void ReturnMap()
        {
            StartCoroutine(ReturnMapRoutine());
        }


    IEnumerator ReturnMapRoutine()
    {
        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.FadeMusic(0, 1, true);
        }

        yield return null;

        if (screenfader != null)
        {
            screenfader.gameObject.SetActive(true);
            screenfader.FadeExit(1);
        }

        // This waits the same one second as the fade before the scene change, and SceneToLoad is
        // stored first.
        yield return new WaitForSeconds(1);
        PlayerPrefs.SetInt("SceneToLoad", 0);
        SceneManager.LoadScene("LoadingScreen");
    }
}
