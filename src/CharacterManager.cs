/*
 * Holds per-character sprites, names, bonus art and descriptions, all shared by index.
 */
using UnityEngine;

public class CharacterManager : Singleton<CharacterManager>
{
    public Sprite[] spriteList;
    public string[] characterNameList;
    public Sprite[] bonusSpriteList;
    public Sprite bonusTime;
    [TextArea(2, 10)]
    public string[] characterDescriptionList;
    [TextArea(2, 10)]
    public string characterDescritpionTime;

    /// <summary>
    /// A saved CharacterName, when not empty, replaces character 0's name in the list.
    /// </summary>
    public override void Awake()
    {
        string characterName = PlayerPrefs.GetString("CharacterName");

        if (characterName != string.Empty)
        {
            characterNameList[0] = characterName;
        }
    }
}
