/*
 * Fades a tk2d sprite's alpha toward a target with SmoothDamp each frame. The flash methods swap
 * the sprite and set a flag, which Update turns into full alpha fading to zero. ShowCrackDecal
 * holds a steady alpha, and HideDecal fades the sprite out after a delay.
 */
using UnityEngine; 

public class Decal : MonoBehaviour {

	private tk2dBaseSprite DecalSprite;

	private float currentAlpha;
	private float targetAlpha;
	private float Velocity;

	public float Delay;

	public float smoothtime = 0.5f;
	private float flashSmoothtime;


	[SerializeField] bool shouldShowDecal = false;


	// Use this for initialization
	void Start () {
		DecalSprite = GetComponent<tk2dBaseSprite>();
		flashSmoothtime = smoothtime;
	}
	
	// Update is called once per frame
	void Update () {

		if (shouldShowDecal) {
			currentAlpha = 1;
			targetAlpha = 0;
			// Restores the smoothing time captured in Start, undoing the slow value from HideDecal
			// or the fast one from ShowCrackDecal.
			smoothtime = flashSmoothtime;
			

			shouldShowDecal = false;
		}

		// Alpha stays frozen while Delay is not negative; HideDecal(1) holds it for about a second
		// before the slow fade.
		if (Delay >= 0) {
			Delay -= Time.deltaTime;
		}
		else {


			currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref Velocity, smoothtime);
			DecalSprite.color = new Color(DecalSprite.color.r, DecalSprite.color.g, DecalSprite.color.b, currentAlpha);
		}
	}

	public void ShowDamageDecal() {

		DecalSprite.SetSprite("DamageIndicator");
		shouldShowDecal = true;
	}

	public void ShowCrackDecal() {
		smoothtime = 0.1f;
		DecalSprite.SetSprite("WindowCrack");
		currentAlpha = 0.8f;
		targetAlpha = 0.8f;
	}




	public void ShowGreenDecal() {

		DecalSprite.SetSprite("bonusIndicator");
		shouldShowDecal = true;
	}

	public void HideDecal(float delay = 0) {
		Delay = delay;
		targetAlpha = 0;
		smoothtime = 4.0f;
	}


	public void ShowDecal() {
		currentAlpha = 1f;
	}
}
