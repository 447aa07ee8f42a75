using UnityEngine;

/// <summary>
/// List of existing levels and their main items
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
	/// <summary>
	/// List of levels in the level selection
	/// </summary>
	public LevelObject[] levelList;
	
	/// <summary>
	/// The Christmas tree
	/// </summary>
	public Sprite sapinNoel;
	
	/// <summary>
	/// List of levels in the level selection
	/// </summary>
	[System.Serializable]
	public class LevelObject
	{
		public GameObject button;
		public LevelType levelType;
		public int targetScore;
	}
	
	/// <summary>
	/// Method called when the script is loaded
	/// </summary>
	public override void Awake ()
	{
		//Loop in the level list
		//level 0 is the main menu, so don't take it into account
		for (int i = 1; i < levelList.Length; i++) {
			// Index 0 is never configured. Each other array index becomes that button's level
			// number, so reordering levelList renumbers levels.
			if (levelList [i].button != null) {
				//Initialize each level properties
				LevelMap selector = levelList [i].button.GetComponent<LevelMap> ();
				// Buttons without a LevelMap component are skipped silently.
				if (selector != null) {
					selector.levelNumber = i;
					selector.levelType = levelList [i].levelType;
					selector.targetScore = levelList [i].targetScore;
				}
			}
		}
	}
}
