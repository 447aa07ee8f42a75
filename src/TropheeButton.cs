/*
 * Plays a sound, then passes this component's tropheeNumber to TropheeManager when TropheeSelect
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TropheeButton : MonoBehaviour {

    /// <summary>
    /// Passed unchanged to TropheeManager.TropheeSelect.
    /// </summary>
    public int tropheeNumber;

    public Image tropheeImage;

    public GameObject imageOK;

    public GameObject tropheeSelect;

    public GameObject tropheeBack;

    public Image tropheeSelectImage;

    public Text tropheeSelectName;

    public Text tropheeSelectDescripion;

    public Text tropheeSelectValeur;

    public GameObject diplomeButton;

    public int valeurMax;

    public int valeurNow;

    public void TropheeSelect(){

        // Each singleton is checked for null separately, so a missing SoundManager still lets the
        // selection reach TropheeManager.
        if (Singleton<SoundManager>.Instance != null)
            Singleton<SoundManager>.Instance.PlayWinSound(3, false);
        if (Singleton<TropheeManager>.Instance != null)
            Singleton<TropheeManager>.Instance.TropheeSelect(tropheeNumber);

    }
	
}
