/*
 * Shows a circular area indicator that scales with a radius, runs an optional rotate or pulse
 * animation, and fades its tk2d child sprites out at the end of a countdown. PlaceAt arms the
 * countdown and resets the animation state. Update runs the animation and the fade every frame.
 * When the countdown reaches zero, IndicationEnded either deactivates the object so PlaceAt can
 * reuse it, or destroys it if a kill was requested.
 */
using UnityEngine;


public class AoEIndicator : MonoBehaviour {

	public enum AnimationType { Rotate, ScaleUpDown, ScaleDownUp, None }



	float alpha = 1.0f;
	


	[SerializeField]
	bool activateAutomatically;
	[SerializeField][Range(0f,200f)]
	float radius = 10f;
	[SerializeField][Range(0f,20f)]
	float lifeTime = 3f;
	[SerializeField][Range(0f,5f)]
	float fadeTime = 0.5f;
	[ShowIfBoolAttribute("activateAutomatically",true),SerializeField]
	AnimationType indicatorAnimation = AnimationType.None;
	[ShowIfBoolAttribute("activateAutomatically",true),SerializeField]
	bool killOnEnd;
	[ShowIfBoolAttribute("activateAutomatically",true),SerializeField]
	float animationSpeed;
	float currentLifeTime = 0;
	bool markedToBeKilled;
	tk2dBaseSprite[] sprites;


	// Use this for initialization
	void Start () {
	
		// The sprites are cached once here and are recoloured every frame by SetSpritesColor.
		sprites = GetComponentsInChildren<tk2dBaseSprite>();

		if(activateAutomatically)
		{
			PlaceAt(transform.position,radius,lifeTime,fadeTime,indicatorAnimation,animationSpeed,killOnEnd);
		}else
		{
			// An indicator that does not start itself stays hidden until PlaceAt activates it.
			gameObject.SetActive(false);
		}

	}

	void OnValidate()
	{
		// Previews the radius in the editor, since the indicator is drawn at a uniform scale equal
		// to its radius.
		transform.localScale = Vector3.one * radius;
	}

	public void PlaceAt(Vector3 position, float radius, float duration, float fadeTime, AnimationType animType,float animSpeed = 0,bool killAfter  = false)
	{
		// Once a kill has been requested, later calls are ignored until the object is destroyed.
		if(!markedToBeKilled)
		{
			gameObject.SetActive(true);
			transform.position = position;
			transform.rotation = Quaternion.identity;
			currentLifeTime = duration;
			this.fadeTime 	= fadeTime;
			this.radius		= radius;
			indicatorAnimation = animType;
			animationSpeed = animSpeed;
			transform.localScale = Vector3.one * radius;
			alpha = 1f;
			sinValue = 0f;
			// The two pulse types share one formula, so only the sign of the speed separates them.
			// A positive speed makes the sine start rising and a negative speed makes it start
			// falling.
			if(animType == AnimationType.ScaleUpDown)
			{
				animationSpeed = Mathf.Abs(animationSpeed);
			}else if(animType == AnimationType.ScaleDownUp)
			{
				animationSpeed = -Mathf.Abs(animationSpeed);
			}
			if(killAfter)
			{
				markedToBeKilled = true;
			}
		}
	}
	void IndicationEnded()
	{
		if(markedToBeKilled)
		{
			Destroy(gameObject);
		}else{
			gameObject.SetActive(false);
		}
	
	}
	void SetSpritesColor(Color col)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			 sprites[i].color = col;
		}
	}

	float sinValue = 0;
	// Update is called once per frame
	void Update () {

		AnimateIndicator();

		if(currentLifeTime > 0)
		{
			currentLifeTime -= Time.deltaTime;
			// The fade covers only the last fadeTime seconds. With fadeTime 0.5 and 0.25 s left,
			// alpha is 0.5. A fadeTime of 0 never meets both conditions, so alpha stays at 1 and
			// there is no division by zero.
			if(currentLifeTime > 0f && currentLifeTime <= fadeTime)
			{
				alpha = Mathf.Clamp((currentLifeTime/fadeTime),0f,1f);
			}
			SetSpritesColor(new Color(1f,1f,1f,alpha));
			if(currentLifeTime <=0f)
			{
				IndicationEnded();
			}
			
		}

	
	}

	void AnimateIndicator()
	{
		switch (indicatorAnimation)
		{
			case AnimationType.Rotate:
				//rotate around y axes
				transform.Rotate(0,animationSpeed,0,Space.Self);
				break;
			case AnimationType.ScaleUpDown:
				sinValue += Time.deltaTime * animationSpeed;
				transform.localScale = (Vector3.one * GameTools.MapValueToRange(Mathf.Sin(sinValue),-1,1,0.8f,1.2f)) * radius;
				break;
			case AnimationType.ScaleDownUp:
				sinValue += Time.deltaTime * animationSpeed;
				transform.localScale = (Vector3.one * GameTools.MapValueToRange(Mathf.Sin(sinValue),-1,1,0.8f,1.2f)) * radius;				
				break;
		}
	}


	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
