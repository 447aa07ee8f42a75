/*
 * Drives the character panel: it shows a character's portrait, name and bonus image, highlights
 * its button and saves the choice. SetupCharacterWindow opens either the full selection grid with
 * the saved character, or, for a newly unlocked special character, only the choice panel moved to
 * a fixed spot. SetCharacterChoice saves Character and CharacterLevel, the index that
 * CharacterBonus reads in a level.
 */
using UnityEngine;
using UnityEngine.UI;
public class CharacterSelection : Singleton<CharacterSelection>

{
    public bool specialCharacter;
    public int specialCharacterNumber;
    public CharacterButton[] allButtonList;
    public Image characterImage;
    public Image bonusImage;
    public Text characterName;
    public GameObject characterSelection;
    public GameObject characterChoice;
    public Sprite highlightSprite;
    public Sprite noHighlightSprite;
    public Sprite bgSprite;
    public Sprite bgHighlightSprite;
    public Sprite lockedCharacterSprite;
    public Sprite emptySprite;
    private Vector2 choiceWindowPosition;
    
     private void Start()
    {
        // The scene position of the choice panel is kept so the normal window can restore it after
        // the special layout has moved it.
        choiceWindowPosition = characterChoice.GetComponent<RectTransform>().anchoredPosition;
    }

    // Window PUP-UP pour les personnages spéciaux
    public void SetupCharacterWindow()
    {
        if (specialCharacter)
        {
            // Special mode shows only the choice panel, placed at (0, 10) instead of its scene
            // position.
            SetCharacterChoice(specialCharacterNumber);
            characterSelection.SetActive(false);
            characterChoice.SetActive(true);
            characterChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,10f);
        }

        // Window Character Selection
        else
        {
            characterSelection.SetActive(true);
            characterChoice.SetActive(true);

            characterChoice.GetComponent<RectTransform>().anchoredPosition = choiceWindowPosition;

            SetCharacterChoice(PlayerPrefs.GetInt("Character"));
        }
    }

  public void SetCharacterChoice(int characterNumber)
    {

        if (CharacterManager.Instance != null)
        {
            if (characterImage != null && CharacterManager.Instance.spriteList[characterNumber] != null)
            {
                characterImage.sprite = CharacterManager.Instance.spriteList[characterNumber];
            }

            // Sprite bonus 
            if (characterName != null)
            {
                // The name and bonus image are set only when the index is inside the name list;
                // the bonus list is indexed by the same number.
                if (characterNumber < CharacterManager.Instance.characterNameList.Length)
                {
                    characterName.text = CharacterManager.Instance.characterNameList[characterNumber];
                    bonusImage.sprite = CharacterManager.Instance.bonusSpriteList[characterNumber];
                }

                Animation theAnimation = characterName.GetComponent<Animation>();
 
                    if (theAnimation != null)
                    {
                        theAnimation.Play(PlayMode.StopAll);
                    }


                theAnimation = characterImage.GetComponent<Animation>();

                if (theAnimation != null)
                {
                    theAnimation.Play(PlayMode.StopAll);
                }
            }
        }

        if (Map.Instance != null)
        {
            foreach (CharacterButton button in allButtonList)
            {
                // Only unlocked buttons are touched: the one matching the number is highlighted
                // and every other unlocked one goes back to plain.
                if (button != null && button.GetComponent<Button>().interactable == true)
                {
                    // On active la surbrillance sur le bon perso et on l'enlève sur les autres
                    button.SetHighlight(button.buttonNumber == characterNumber);
                }
            }
        }

        // A special character is used for the next level only: CharacterLevel changes while the
        // saved normal choice in Character stays as it was.
        if (specialCharacter)
        {
            PlayerPrefs.SetInt("CharacterLevel", specialCharacterNumber);
        }

        else
        {

            PlayerPrefs.SetInt("Character", characterNumber);
            PlayerPrefs.SetInt("CharacterLevel", characterNumber);
        }
    }
}
