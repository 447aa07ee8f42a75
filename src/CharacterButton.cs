/*
 * One button of the character selection screen. It locks or unlocks itself from saved progress and
 * takes its sprites from CharacterManager and CharacterSelection. When clicked, it asks
 * CharacterSelection to make its character the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterButton : MonoBehaviour
{
    public int buttonNumber;
    public Image backImage;
    public Image characterImage;
    public Image highlightImage;
    private Button m_button;

    private void Start()
    {
        // Stored before SetupCharacterLock runs, because that method reads it; a call from
        // elsewhere before Start would find it unset.
        m_button = GetComponent<Button>();

        SetupCharacterLock();
    }

    //Is player  should have access to this character ?
    public void SetupCharacterLock()
    {
        // The unlock flag is the string "OK" saved under Character plus the number, e.g.
        // Character3 for button 3. Button 0 is always available.
        string characterToCheck = "Character" + buttonNumber;
        if (PlayerPrefs.GetString(characterToCheck) == "OK" || buttonNumber == 0)
        {
            m_button.interactable = true;
        }
        else
        {
            m_button.interactable = false;
        }

        // Locked buttons keep their scene sprites; only unlocked ones get the character portrait
        // and the plain background and highlight sprites.
        if (CharacterSelection.Instance != null && m_button.interactable == true)
        {
            if (CharacterManager.Instance.spriteList[buttonNumber] != null)
            {
                characterImage.sprite = CharacterManager.Instance.spriteList[buttonNumber];
            }

            // on initialise les sprites
            if (CharacterSelection.Instance.bgSprite != null)
            {
                backImage.sprite = CharacterSelection.Instance.bgSprite;
            }

            if (CharacterSelection.Instance.noHighlightSprite != null)
            {
                highlightImage.sprite = CharacterSelection.Instance.noHighlightSprite;
            }
        }
    }

    public void SelectCharacter()
    {
        // Clicking the character already saved under Character, or a locked button, changes
        // nothing and plays no sound.
        if (PlayerPrefs.GetInt("Character") != buttonNumber && CharacterSelection.Instance != null && m_button.interactable == true )
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayWinSound(3);
            }

            CharacterSelection.Instance.SetCharacterChoice(buttonNumber);
        }
    }

    /// <summary>
    /// Swaps both the background and the frame between the highlighted and plain sprites; a sprite
    /// left unset in CharacterSelection keeps the current one.
    /// </summary>
    public void SetHighlight(bool highlight = true)
    {
        if (highlight == true)
        {
            if (CharacterSelection.Instance.bgHighlightSprite != null)
            {
                backImage.sprite = CharacterSelection.Instance.bgHighlightSprite;
            }

            if (CharacterSelection.Instance.highlightSprite != null)
            {
                highlightImage.sprite = CharacterSelection.Instance.highlightSprite;
            }
        }
        else
        {
            if (CharacterSelection.Instance.bgSprite != null)
            {
                backImage.sprite = CharacterSelection.Instance.bgSprite;
            }

            if (CharacterSelection.Instance.noHighlightSprite != null)
            {
                highlightImage.sprite = CharacterSelection.Instance.noHighlightSprite;
            }
        }
    }
}
