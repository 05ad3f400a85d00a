/*
 * Periodically scans a static list, shared by every Radar, for registered objects that lie within
 * Radius and in the detectable layers, and reports each one through typed delegates. A sweep calls
 * PreDetectDel, then GameObjectDelegate plus the matching typed delegate for each hit, then
 * PostDetectDel with the hit count, so subscribers can clear, collect and then decide.
 */
using UnityEngine;
using System.Collections;

public class Radar : MonoBehaviour {

	public LayerMask			detectableLayers;
	
	[Range(0f, 200f)]
	public float				Radius = 50;
	[Range(0f, 2f)]
	[SerializeField]
	private float				updateInterval = 0.2f;

	public delegate void		DetectingGameObjectDelegate(GameObject whichObject);
	public delegate void		DetectingCarDelegate (CarInfo whichCar);
	public delegate void		DetectingBarrelDelegate (ExplosiveBarrel whichBarrel);
	public delegate void		DetectingMineDelegate (Mine whichMine);
	public delegate void		DetectingPickupItemDelegate (PickupItem whichItem);
	public delegate void		PostDetectDelegate (int numberOfDetection);
	public delegate void		PreDetectDelegate ();

	public DetectingGameObjectDelegate			GameObjectDelegate;
	public DetectingCarDelegate					CarDelegate;
	public DetectingBarrelDelegate				BarrelDelegate;
	public DetectingMineDelegate				MineDelegate;
	public DetectingPickupItemDelegate			PickupItemDelegate;
	public PreDetectDelegate					PreDetectDel;
	public PostDetectDelegate					PostDetectDel;
	/// <summary>
	/// Filled through AddDetectable and shared by all radars; entries whose object has been
	/// destroyed are dropped during sweeps.
	/// </summary>
	private static ArrayList					allObjects	= new ArrayList();
	
	private float								timeSinceLastUpdate;
	private CarInfo								thisCar;
	
	void OnValidate() {
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, Radius);
	}
	
	/// <summary>
	/// Subscribing the empty handlers keeps every delegate non-null while the component is enabled,
	/// since the sweep invokes them without null checks.
	/// </summary>
	void OnEnable() {
		GameObjectDelegate		+= DetectingGameObject;
		CarDelegate				+= DetectingCar;
		BarrelDelegate			+= DetectingExplosiveBarrel;
		MineDelegate			+= DetectingMine;
		PickupItemDelegate		+= DetectingPickupItem;
		PreDetectDel			+= PreFrameDetect;
		PostDetectDel			+= PostFrameDetect;
	}
	
	void OnDisable() {
		GameObjectDelegate		-= DetectingGameObject;
		CarDelegate				-= DetectingCar;
		BarrelDelegate			-= DetectingExplosiveBarrel;
		MineDelegate			-= DetectingMine;
		PickupItemDelegate		-= DetectingPickupItem;
		PreDetectDel			-= PreFrameDetect;
		PostDetectDel			-= PostFrameDetect;
	}
	
	void Start() {
		thisCar = GetComponent<CarInfo>();
	}
	
	void Update() {
		// timeSinceLastUpdate starts at 0, so the first sweep happens on the first Update and then
		// once every updateInterval seconds.
		timeSinceLastUpdate -= Time.deltaTime;
		
		if ( timeSinceLastUpdate <= 0 ) {
			timeSinceLastUpdate = updateInterval;
			UpdateDetection();
		}
	}
	
	void PreFrameDetect () {
	}
	
	void PostFrameDetect (int numberOfDetections) {
	}
	
	void DetectingGameObject (GameObject whichObject) {
	}
	void DetectingCar (CarInfo whichCar) {
	}
	void DetectingPickupItem (PickupItem whichItem) {
	}
	void DetectingExplosiveBarrel (ExplosiveBarrel whichBarrel) {
	}
	void DetectingMine (Mine whichMine) {
	}
	
	
	void UpdateDetection () {
		PreDetectDel();
		
		int							detections			= 0;
		// Iterates backward so that RemoveAt does not shift entries still to be visited.
		for ( int i = allObjects.Count - 1; i >= 0; i--) {
			// The cast goes through Unity's null check, so destroyed components, and entries that
			// are not MonoBehaviours, count as null and are removed.
			if (allObjects[i] as MonoBehaviour != null) {
				if (((MonoBehaviour)allObjects[i]).gameObject != gameObject && GameTools.IsInLayerMask(((MonoBehaviour)allObjects[i]).gameObject, detectableLayers)) {
					Vector3 diff = ((MonoBehaviour)allObjects[i]).transform.position - transform.position;
					// Comparing squared distances avoids a square root; with a Radius of 50,
					// anything within 2500 squared units counts.
					if ( diff.sqrMagnitude <= Radius * Radius )   {
							
						CarInfo		car			= allObjects[i] as CarInfo;
						ExplosiveBarrel barrel	= allObjects[i] as ExplosiveBarrel;
						Mine		mine		= allObjects[i] as Mine;
						PickupItem	item		= allObjects[i] as PickupItem;
						
						detections++;
						GameObjectDelegate(((MonoBehaviour)allObjects[i]).gameObject);
							
						if (car) {
							CarDelegate(car);
						}
							
						if (barrel) {
							BarrelDelegate(barrel);
						}
							
						if (mine) {
							MineDelegate(mine);
						}
							
						if (item) {
							PickupItemDelegate(item);
						}
					}
				}
			}
			else {
				allObjects.RemoveAt(i);
			}
		}     
		
		PostDetectDel(detections);
		
	}
	
	public static void AddDetectable (object detectableObject) {
		allObjects.Add(detectableObject);
	}
	
	public static void ClearDetectableList () {
		allObjects.Clear();
	}
	
	
}
