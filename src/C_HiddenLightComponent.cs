/*
 * Replaces the hidden light with the prefab for the saved HiddenLight tier, placed at this
 * transform's origin. If the new object has a ShadowCast, its stored height is refreshed.
 */
using UnityEngine;

public class C_HiddenLightComponent : C_Component {


	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}
		
	public override void UpdateComponent()
	{
		base.UpdateComponent();
		
		// Destroy is deferred to the end of the frame. Observed is repointed to the new instance
		// below.
		Destroy(Observed);
		
		int variationIndex = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.HiddenLight);
		var prefab = SceneManager.instance.CarComponentsData.HiddenLights.Prefabs[variationIndex];
		GameObject hl = (GameObject)Instantiate(prefab);
		hl.transform.parent = transform;
		hl.transform.localPosition = Vector3.zero;
		
		ShadowCast shadowcast = hl.GetComponent<ShadowCast>();
		if ((bool)shadowcast)
		{
			shadowcast.UpdateOriginalY();
		}
		
		Observed = hl;
	}
}
