/*
 * Plays win sound 2 only while the saved "DisableFX" value is 0.
 */
using UnityEngine;

public class LucyBonus : MonoBehaviour {
	public void PlaySound () {
		if (PlayerPrefs.GetInt ("DisableFX") == 0) {
			if (SoundManager.Instance != null) {
				SoundManager.Instance.PlayWinSound (2);
			}
		}
	}
}
