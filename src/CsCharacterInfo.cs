/*
 * Holds one character's inspector-set data (images, name, key code, coming-soon and free flags)
 * behind getters. CsConnectMainAssetBundle reads each one through CsCharacterInfoList and copies
 * it into the character manager.
 */
using UnityEngine;

public class CsCharacterInfo : MonoBehaviour {
	public Texture2D imgCharacter;
	public Texture2D imgShadow;
	/// <summary>
	/// This public field hides the inherited Object.name, so GetName returns this value, not the
	/// GameObject's name.
	/// </summary>
	public string name;
	public string characterKeyCode;
	public bool isComingSoon;
	public bool isFreeCharacter;

	public Texture2D GetImgCharacter()
	{
		return imgCharacter;
	}
	public Texture2D GetImgShadow()
	{
		return imgShadow;
	}
	public string GetName()
	{
		return name;
	}
	public string GetCharacterKeyCode()
	{
		return characterKeyCode;
	}
	public bool IsComingSoon()
	{
		return isComingSoon;
	}
	public bool IsFreeCharacter()
	{
		return isFreeCharacter;
	}
}
