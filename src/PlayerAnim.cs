using UnityEngine;

/// <summary>
/// The player's character in a level; its Animator plays "Bonus" while a bonus runs.
/// </summary>
public class PlayerAnim : MonoBehaviour
{
    // Un sprite par numéro de personnage
    public Sprite[] playerSprite;
}
