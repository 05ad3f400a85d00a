/*
 * Holds localized entries keyed by integer ID, each with English and Arabic text, textures and
 * sprite names. LanguageData is an asset whose lookups scan the array in order and return the
 * first entry whose ID matches in the requested language.
 */
using UnityEngine;

[System.Serializable]
public class Language
{
    public int ID;
    public string EnglishText;
    public string ArabicText;
    public Texture EnglishTexture;
    public Texture ArabicTexture;
    public string EnglishSpriteName;
    public string ArabicSpriteName;
}

public class LanguageData : ScriptableObject {

    public Language[] languages;

    public string GetSpriteNameForID(int id, User.Languages language)
    {
        foreach (Language current in languages)
        {
            if (current.ID == id)
            {
                // If the ID matches but the language is neither Arabic nor English, the scan
                // continues and ends with null.
                if (language == User.Languages.Arabic)
                {
                    return current.ArabicSpriteName;
                }
                else if (language == User.Languages.English)
                {
                    return current.EnglishSpriteName;
                }
            }
        }
        return null;
    }

    public Texture GetTextureForID(int id, User.Languages language)
    {
        foreach (Language current in languages)
        {
            if (current.ID == id)
            {
                if (language == User.Languages.Arabic)
                {
                    return current.ArabicTexture;
                }
                else if (language == User.Languages.English)
                {
                    return current.EnglishTexture;
                }
            }
        }
        return null;
    }

    public string GetTextForID(int id, User.Languages language)
    {
        foreach (Language current in languages)
        {
            if (current.ID == id)
            {
                if (language == User.Languages.Arabic)
                {
                    return current.ArabicText;
                }
                else if (language == User.Languages.English)
                {
                    return current.EnglishText;
                }
            }
        }

        // A missing text returns the four-character string "null" rather than a null reference.
        return "null";
    }
}
