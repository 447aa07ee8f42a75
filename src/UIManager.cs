using UnityEngine;

/// <summary>
/// The scene's shared interface: the message window, the faders and the player's animation.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    public MessageWindow messageWindow;
    public ScreenFader screenFader;
    public ScreenFader enterFader;
    public PlayerAnim playerAnim;
}
