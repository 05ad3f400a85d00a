/*
 * Pulses the alpha of a tk2d sprite on the same GameObject.
 */
using UnityEngine;

public class SpriteFadeControl : MonoBehaviour {

	tk2dSprite sprite;
	float Alpha;

	void Start () 
	{
		sprite = gameObject.GetComponent<tk2dSprite>();

		Alpha=1f;
		
	}

	void Update () 
	{
		
		
		// Alpha falls 0.5 per second from 1 to 0.5 and then snaps back to 1, so each pulse lasts
		// about one second.
		Alpha-= Time.deltaTime * 0.5f;
		
		if(Alpha <=0.5f)
		{
			
			Alpha=1f;
		}
		
		setMenuTransparency(Alpha);
		
	}
	
	void setMenuTransparency(float alpha)
	{
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		
	}
}
