/*
 * Exposes a tk2d sprite on this object and a tk2d text mesh among its children as two string
 * properties, icon name and caption, which read as empty until Start finds them.
 */
using UnityEngine;

public class AchievementImage : MonoBehaviour
{
	#region Fields
	private tk2dBaseSprite sprite;
	private tk2dTextMesh textMesh;
	#endregion
	
	#region Properties
	public string SpriteName
	{
		get
		{
			return sprite ? sprite.CurrentSprite.name : string.Empty;
		}
		set
		{
			// An empty name leaves the current sprite in place.
			if (sprite && value != string.Empty)
			{
				sprite.SetSprite(value);
			}

		}
	}

	public string Text
	{
		get
		{
			return textMesh ? textMesh.text : string.Empty;
		}
		set
		{
			if(textMesh)
			{
				textMesh.text = value;
			}
		}
	}
	#endregion

	#region Monobehaviour Event Methods
	// Use this for initialization
	void Start()
	{
		sprite = GetComponent<tk2dBaseSprite>();
		textMesh = GetComponentInChildren<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	#endregion
}
