/*
 * Serializable description of one AI opponent: its car prefab, its name, a difficulty from 1 to
 * 10, and a CarStructure of integer indices that choose its car parts.
 */
using UnityEngine;

[System.Serializable]
public class AIProfile {
	
	public GameObject				AICarPrefab;

	public string					Name				= "AI_";
	[Range(1f, 10f)]
	public int						Difficulty			= 5;
	[HideInInspector]
	public CarStructure				Components			= new CarStructure();

	[System.Serializable]
	public class CarStructure {
		public int Car;
		public int Texture;
		public int Glove;
		public int Skid;
		public int Print;
	}

	[HideInInspector]
	public bool						foldout				= true;
	[HideInInspector]
	public bool						componentsFoldOut	= true;

	public AIProfile() {

	}
	
	///<summary> Copy Constructor </summary>
	public AIProfile(AIProfile prof) {
		// Copies field by field into this profile's own CarStructure, so later edits to the copy's
		// Components leave the source alone; the prefab reference is shared.
		Name				= prof.Name;
		Difficulty			= prof.Difficulty;
		AICarPrefab			= prof.AICarPrefab;

		foldout				= prof.foldout;
		componentsFoldOut	= prof.componentsFoldOut;

		Components.Car				= prof.Components.Car;
		Components.Texture			= prof.Components.Texture;
		Components.Glove			= prof.Components.Glove;
		Components.Skid				= prof.Components.Skid;
		Components.Print			= prof.Components.Print;


	}
	
}
