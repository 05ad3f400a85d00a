/*
 * Sets the attached tk2d text mesh once, at start, to the string for textId: Arabic (reshaped,
 * lines flipped) when that language is selected, otherwise English.
 */
using UnityEngine;


public class TextSwitcher : MonoBehaviour {

	public int textId = 0;
	private tk2dTextMesh TextMesh;

	// Use this for initialization
	void Start () {
		TextMesh = this.GetComponent<tk2dTextMesh>();
		if(MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
		{
			TextMesh.text = ArabicSupport.ArabicFixer.Fix(SceneManager.instance.languageData.GetTextForID(textId,User.Languages.Arabic),false,false);
			GameTools.FlipLines(TextMesh,TextMesh.text);
		}
		
		else
			TextMesh.text = SceneManager.instance.languageData.GetTextForID(textId,User.Languages.English);
		// Runs after either branch, so the mesh is rebuilt with the new text.
		TextMesh.Commit();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
