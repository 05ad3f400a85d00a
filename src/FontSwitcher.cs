/*
 * Switches fonts when GarageManager reports a language change. Every mesh in
 * tk2dTextMesh.AllTextMeshes gets the Arabic or the English font data unless its
 * DontAutoswitchFont is set, and each change is committed. FontChanged applies the same rule to a
 * single mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontSwitcher : MonoBehaviour {

    public tk2dFontData ArabicFontData;
    public tk2dFontData EnglishFontData;

    List<tk2dTextMesh> allTextMeshes;

    void Start()
    {
        // Only the list reference is stored, so each change walks whatever the list holds at that
        // time.
        allTextMeshes = tk2dTextMesh.AllTextMeshes;
        GarageManager.instance.LanguageChanged += instance_FontChanged;
    }

    void instance_FontChanged(object sender, System.EventArgs e)
    {
        if(MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic){
            ChangeFont(ArabicFontData);
        }
        else
        {
            ChangeFont(EnglishFontData);
        }
    }

    void ChangeFont(tk2dFontData font)
    {
        for (int i = 0; i < allTextMeshes.Count; i++)
        {
            if (!allTextMeshes[i].DontAutoswitchFont)
            {
                allTextMeshes[i].font = font;
                // Commit applies the new font to the mesh.
                allTextMeshes[i].Commit();
            }
        }
    }

    void ChangeFont(tk2dTextMesh text, tk2dFontData font)
    {
        if( !text.DontAutoswitchFont )
        {
            text.font = font;
            text.Commit();
        }
    }

    /// <summary>
    /// Gives one mesh the current language's font, honouring the same DontAutoswitchFont opt-out.
    /// </summary>
    public void FontChanged(tk2dTextMesh text)
    {
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            ChangeFont(text, ArabicFontData);

        }
        else
        {
            ChangeFont(text, EnglishFontData);
        }
    }

    void Update()
    {
    }
}
