/// <summary>
/// Start replaces any inspector match value with None.
/// </summary>
public class Collectible : GamePiece
{
	public bool clearedByBomb;
	public bool clearedAtBottom = true;
	public bool isGift;
	
	// Use this for initialization
	void Start()
	{
		matchValue = MatchValue.None;
	}
}
