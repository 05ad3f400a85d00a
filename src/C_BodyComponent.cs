/*
 * Applies the saved tier choices for glove, skid smoke, body and texture to a car body, and stops
 * the body's collider from hitting the car's own wheel colliders. Start turns off collision
 * between Observed's collider and every WheelCollider under the parent. UpdateComponent reads each
 * tier from MetaGame, passes the glove tier to the parent PunchControl and swaps skid prefabs on
 * the wheels. It then spawns the attachment for the texture tier and gives the body renderer its
 * own copy of the chosen material.
 */
using UnityEngine;

public class C_BodyComponent : C_Component {


	void Start () 
	{
		WheelCollider[] wheelColliders = transform.parent.GetComponentsInChildren<WheelCollider>();
		
		foreach (WheelCollider wheelCollider in wheelColliders)
		{
			// Both argument orders are called; each pair must be ignored before the body and the
			// wheels touch.
			Physics.IgnoreCollision(Observed.collider, wheelCollider, true);
			Physics.IgnoreCollision(wheelCollider, Observed.collider, true);
		}
	}
	
	void Update () 
	{
	
	}
	
	public override void UpdateComponent()
	{
		base.UpdateComponent();
		
		int gloveVariationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Glove);
		int textureVariationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.CarTexture);
		int skidSmokeVariationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Skid);

		
		PunchControl punchCtrl = GetComponentInParent<PunchControl>();
		
		punchCtrl.SetGlove(gloveVariationIndex);
		
		Wheel[] wheels = transform.parent.GetComponentsInChildren<Wheel>();
		foreach(Wheel wheel in wheels)
		{			
			// Only wheels that already have a skid prefab get the tier's prefab; a wheel with none
			// keeps none.
			if (wheel.skidSmokePrefab != null)
				wheel.skidSmokePrefab = SceneManager.instance.CarComponentsData.Skids.Prefabs[skidSmokeVariationIndex].transform;
		}
		
		// Body
		int bodyVariationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Carbody);
		
		// The texture tier, not the body tier, picks which attachment of the current body type is
		// spawned.
		AddAttachment(textureVariationIndex);
		Renderer r = Observed.GetComponentInChildren<Renderer>();
		// The material comes from Types[body tier].Variations[texture tier]. It is copied so later
		// changes affect only this car, not the shared asset.
		r.material = new Material(SceneManager.instance.CarComponentsData.Cars.Types[bodyVariationIndex].Variations[textureVariationIndex]);
				
		// This search covers this object and its ancestors, unlike Start, which searches all
		// children of the parent.
		WheelCollider[] wheelColliders = GetComponentsInParent<WheelCollider>();
		
		for (int i = 0; i < wheelColliders.Length; i++)
		{
			Physics.IgnoreCollision(Observed.collider, wheelColliders[i], true);
		}
	}
	
	void AddAttachment(int tier)
	{
		int bodyVariationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Carbody);
		
		GameObject[] attachments = GarageCarComponents.Instance.Bodies.Types[bodyVariationIndex].Attachments;
		
		// If the tier is past the end of the array, or its entry is null, no attachment is added.
		if (attachments.Length > tier)
		{
			if (attachments[tier] != null)
			{
				GameObject attachment = (GameObject)Instantiate(attachments[tier]);
				attachment.transform.parent = this.transform;
				attachment.transform.localPosition = Vector3.zero;
				attachment.transform.localRotation = Quaternion.identity;
			}
		}
	
	}
		
}
