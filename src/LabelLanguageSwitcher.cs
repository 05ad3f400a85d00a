/*
 * Fills this object's tk2d text mesh with string textId from the garage language data. When
 * MetaGame's selected language is Arabic, it shapes the string with ArabicFixer and passes it to
 * FlipLines; otherwise it uses English. The same steps run in Start and on every LanguageChanged
 * event.
 */
using UnityEngine;
using ArabicSupport;
using System;

public class LabelLanguageSwitcher : MonoBehaviour {

    public int textId;

    private tk2dTextMesh TextMesh;
	void Start () {

        TextMesh = GetComponent<tk2dTextMesh>();
        GarageManager.instance.LanguageChanged += new EventHandler(instance_LanguageChanged);

        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            TextMesh.text = ArabicFixer.Fix(GarageManager.instance.languageData.GetTextForID(textId, User.Languages.Arabic), false, false);
            // FlipLines runs after the string is fixed and is given the text already on the mesh.
            GameTools.FlipLines(TextMesh, TextMesh.text);
        }
        else
        {
            TextMesh.text = GarageManager.instance.languageData.GetTextForID(textId, User.Languages.English);
        }
        // Commit pushes the new text to the rendered mesh; without it the change would not show.
        TextMesh.Commit();
	}

    void instance_LanguageChanged(object sender, EventArgs e)
    {

        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            TextMesh.text = ArabicFixer.Fix(GarageManager.instance.languageData.GetTextForID(textId, User.Languages.Arabic), false, false);
            GameTools.FlipLines(TextMesh, TextMesh.text);
        }
        else
        {
            TextMesh.text = GarageManager.instance.languageData.GetTextForID(textId, User.Languages.English);
        }

        TextMesh.Commit();
    }
	void Update () {
	
	}
}
