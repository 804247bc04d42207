/*
 * Inspector lists of skill sprites: normal ones and ones shown with a pet.
 */
using UnityEngine;

[System.Serializable]
public class RoleSkillSprite
{
    public Sprite[] normalSkillSprites;
    public Sprite[] petWithSkillSprite;
}
