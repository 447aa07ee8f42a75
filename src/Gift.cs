using UnityEngine;

/// <summary>
/// "Gift mode": array randomization tweaks and gift pieces appearance
/// </summary>
public class Gift : MonoBehaviour
{
	/// <summary>
	/// Enable or disable gift mode
	/// </summary>
	public bool giftModeEnabled;
	
	/// <summary>
	/// The gift prefab
	/// </summary>
	public GameObject giftPrefab;
	
	/// <summary>
	/// The gift probability
	/// </summary>
	[Range(0, 1)]
	public float giftProbability;
	
	/// <summary>
	/// Indicates if the player got a gift at the end of the level
	/// </summary>
	public bool getGift;
	
	/// <summary>
	/// Gift UI
	/// </summary>
	private GameObject giftUI;
	
	/// <summary>
	/// The current level number
	/// </summary>
	private int levelNumber;
	
	/// <summary>
	/// The inspector value of giftProbability is always replaced here with 0.012, about 12 draws in
	/// a thousand.
	/// </summary>
	void Start ()
	{
		//Set the gift probability
		giftProbability = 0.012F;
		
		//Grab the current level number if there is a GameManager in the scene
		if (GameManager.Instance != null) {
			// Without a GameManager, levelNumber stays 0, which skips the per-level gift check
			// below.
			levelNumber = GameManager.Instance.levelNumber;
		}
		
		//Connect to the gift UI and deactivate it
		if (UIManager.Instance != null && UIManager.Instance.messageWindow != null) {
			giftUI = UIManager.Instance.messageWindow.giftUI;
			if (giftUI != null) {
				giftUI.SetActive (false);
			}
		}
		
		//Get the "Gift" key-value pair of the local PlayerPrefs file
		//if the value is "OK", giftModeEnabled is set to true
		if (PlayerPrefs.GetString ("Gift") == "OK") {
			giftModeEnabled = true;
		}
		
		//Go if gift mode is enabled and the level number is over zero
		if (giftModeEnabled && levelNumber > 0) {
		
			//Debug in the Unity console
			Debug.Log (PlayerPrefs.GetString (levelNumber + "_Gift"));
			
			//Get the "X_Gift" key-value pair of the local PlayerPrefs file, where "X" is the level number
			//If it equals "OK", de gift mode is disabled
			if (PlayerPrefs.GetString (levelNumber + "_Gift") == "OK") {
				// A level whose gift was already saved gets no further gift chances and shows the
				// gift UI instead.
				giftModeEnabled = false;
				
				//Show the "Gift" animation in the UI
				if (giftUI != null) {
					giftUI.SetActive (true);
				}
			}
		}
	}
	
	/// <summary>
	/// Determines if a gift is available
	/// </summary>
	private bool CanAddGift ()
	{
		// Random.Range with floats can return either bound, so a probability of 0 can still pass.
		return Random.Range (0.0F, 1.0F) <= giftProbability && giftPrefab != null && giftModeEnabled == true;
	}
	
	/// <summary>
	/// Called when the player gets a gift
	/// </summary>
	public void GetGift ()
	{
		getGift = true;
		
		//Show the "Gift" UI
		if (giftUI != null) {
			giftUI.SetActive (true);
			
			//Play the animation if there is one
			Animation giftAnimation = giftUI.GetComponent<Animation> ();
			if (giftAnimation != null) {
				giftAnimation.Play ();
			}
		}
	}
	
	/// <summary>
	/// When the player won, save gift information if the player got the gift
	/// </summary>
	public void WinGift ()
	{
		if (getGift) {
			Debug.Log ("on enregistre le cadeau");
			// Saved only on a win; this key is the one Start reads, so this level stops offering
			// gifts on later loads.
			PlayerPrefs.SetString (levelNumber + "_Gift", "OK");
		}
	}
}
