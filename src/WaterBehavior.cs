/*
 * When an object in AllowedLayers enters this trigger, spawns a splash at the object's horizontal
 * position and the water's own height. The splash gets a random rotation about the vertical axis
 * and is destroyed after 2 seconds. Nothing is spawned when WaterSplashTemplate is unset.
 */
using UnityEngine;

public class WaterBehavior : MonoBehaviour 
{
	public GameObject WaterSplashTemplate;
	public LayerMask AllowedLayers;
	void Start()
	{}
	void Update()
	{}

	void OnTriggerEnter(Collider other)
	{

		if(GameTools.IsInLayerMask(other.gameObject,AllowedLayers))
		{
		Vector3 WaterLocation = other.transform.position;
		// Only the height is replaced, so the splash sits on the water surface directly under or
		// over the entering object.
		WaterLocation.y = transform.position.y;
		SplashWater(WaterLocation);
		}
	}
	void SplashWater(Vector3 atLocation)
	{
		if(WaterSplashTemplate != null)
		{
			GameObject splash = Instantiate(WaterSplashTemplate,atLocation,WaterSplashTemplate.transform.rotation) as GameObject;
			splash.transform.localRotation = Quaternion.Euler(splash.transform.localEulerAngles.x,Random.Range(0,360),splash.transform.localEulerAngles.z);
			Destroy(splash,2f);
		}
	}

}
