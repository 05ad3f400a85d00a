/*
 * ScriptableObject that holds per-tier car data: body types with their material variations, and
 * prefab arrays for gloves, skids, hidden lights and TCores. Instance loads the asset from
 * Resources on first use and caches it. AddNewTier appends one entry to each list, so index n in
 * each array belongs to tier n.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarComponentsAsset : ScriptableObject {

	private static CarComponentsAsset instance;
	
	public static CarComponentsAsset Instance
	{
		get
		{
			// The Unity object bool test also reloads after the cached asset was destroyed. If the
			// resource is missing, the value stays null and every access retries the load.
			if (!instance)
			{
				instance = Resources.Load<CarComponentsAsset>("CustomAssets/InGameCarData");
			}
			return instance;		
		}
	}
	
	void OnEnable ()
	{

	}
	
	void OnValidate () 
	{

	}
	
	[System.Serializable]
	public class BaseCar
	{
		[System.Serializable]
		public class CarBody
		{
			public GameObject Prefab; // This is the guts of the car body, including wheels and illumination devices....

            public Material[] Variations; // These are the variations for the car body
			[HideInInspector]
            public Material[] WheelMaterials; // corresponds to the variations, these are for the wheels

		}
		
		public CarBody[] Types; 
	}
	
	[System.Serializable]
	public class Glove
	{
		public GameObject[] Prefabs;
	}
	
	[System.Serializable]
	public class Skid
	{
		public GameObject[] Prefabs;
	}
	
	[System.Serializable]
	public class HiddenLight
	{
		public GameObject[] Prefabs;
	}
	
	[System.Serializable]
	public class TCore
	{
		public GameObject[] Prefabs;
	}
	
	public BaseCar Cars;
	public Glove Gloves;
	public Skid Skids;
	public HiddenLight HiddenLights;
	public TCore TCores;
	
	public void AddNewTier(Material[] mats, GameObject glove, GameObject skid, GameObject print)
	{
		if (Cars.Types == null || Cars.Types.Length == 0)
		{
			// With no body types, one empty body is created so the first material has a place to
			// go.
			Cars.Types = new BaseCar.CarBody[] { new BaseCar.CarBody() };
		}
		
		// mats must hold at least one material per body type; mats[i] becomes the new variation of
		// type i.
		for (int i = 0; i < Cars.Types.Length; i++)
		{
			BaseCar.CarBody carBody = Cars.Types[i];
			if (carBody.Variations == null || carBody.Variations.Length == 0)
			{
				carBody.Variations = new Material[] {mats[i]};
			}
			else
			{
				// The array is rebuilt rather than resized, so code holding the old array keeps
				// the old length.
				List<Material> list = new List<Material>(carBody.Variations);		
				list.Add(mats[i]);
				carBody.Variations = list.ToArray();
			}
		}
		
		if (Gloves.Prefabs == null || Gloves.Prefabs.Length == 0)
		{
			Gloves.Prefabs = new GameObject[] {glove};
		}
		else
		{
			List<GameObject> list = new List<GameObject>(Gloves.Prefabs);
			list.Add(glove);
			Gloves.Prefabs = list.ToArray();
		}
		
		if (Skids.Prefabs == null || Skids.Prefabs.Length == 0)
		{
			Skids.Prefabs = new GameObject[] {skid};
		}
		else
		{
			List<GameObject> list = new List<GameObject>(Skids.Prefabs);
			list.Add(skid);
			Skids.Prefabs = list.ToArray();
		}
		
		// The print argument fills the HiddenLights list. TCores is never extended here.
		if (HiddenLights.Prefabs == null || HiddenLights.Prefabs.Length == 0)
		{
			HiddenLights.Prefabs = new GameObject[] {print};
		}
		else
		{
			List<GameObject> list = new List<GameObject>(HiddenLights.Prefabs);
			list.Add(print);
			HiddenLights.Prefabs = list.ToArray();
		}
	}
	
}
