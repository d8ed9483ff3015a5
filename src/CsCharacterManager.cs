/*
 * Holds the roster of selectable characters in the order they are added. AddList builds an entry
 * from a portrait, a shadow image, a name, a key code and two flags, and GetList returns an entry
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsCharacterManager : MonoBehaviour {

    /// <summary>
    /// Mirrors characterList.Count. Only AddList refreshes it.
    /// </summary>
    int listLength;
    List<Character> characterList = new List<Character>();
    
    public void AddList(Texture2D img, Texture2D imgshadow, string name, string keyCode, bool isComingSoon, bool isFreeCharacter)
    {
        Character _char = new Character(img, imgshadow, name, keyCode, isComingSoon, isFreeCharacter);
        characterList.Add(_char);
        listLength = characterList.Count;
    }

    /// <summary>
    /// The index is zero-based in the order entries were added; an out-of-range value throws from
    /// the List indexer.
    /// </summary>
    public Character GetList(int index)
    {
        return characterList[index];
    }

    public int GetListLength()
    {
        return listLength;
    }

    /// <summary>
    /// A read-only record: the constructor sets its fields and getters expose them.
    /// </summary>
    public class Character
    {
        GameObject model;
        Texture2D img;
        Texture2D imgshadow;
        string name;
        string keyCode;
        bool isComingSoon;
        bool isFreeCharacter;

        public Character(Texture2D img, Texture2D imgshadow, string name, string keyCode, bool isComingSoon, bool isFreeCharacter)
        {
            this.img = img;
            this.imgshadow = imgshadow;
            this.name = name;
            this.keyCode = keyCode;
            this.isComingSoon = isComingSoon;
            this.isFreeCharacter = isFreeCharacter;
        }

        public GameObject GetModel()
        {
            return model;
        }

        public Texture2D GetImg()
        {
            return img;
        }

        public Texture2D GetImgShadow()
        {
            return imgshadow;
        }

        public string GetName()
        {
            return name;
        }

        public string GetKeyCode()
        {
            return keyCode;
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
}
