using UnityEngine;
using System.Collections.Generic;

// A Touch-tracking class that passes touch information to listening
// objects.
public class TouchObject {
	// The initial touch position.
	public Vector3 StartPosition;
	// The current touch position
	public Vector3 Position;
	// The change in position since last update.
	public Vector3 Delta;
	// The change in position between start and now.
	public Vector3 DeltaSinceStart;
	// Time elapsed since the FIRST touch event.
	public float ElapsedTime;
	// "Began", "Moved", "Ended"
	public string Phase;
	// Index of the touch, -1 for mouse (when using Windows).
	public int ID;
	// Set to true whenever the touch raycasted something in the scene.
	public bool bHit;
	// Raycast hit info. Use when bHit is true.
	public RaycastHit HitInfo;
	// Used internally by the TouchManager to handle touch broadcasting/event bubbling. 
	// Do NOT touch this.
	public GameObject BeganHit;
	
	// Used internally by the TouchManager class to remove touch from queue.
	public bool destroy = false;
}

// A raycasting-based touch processing class.
// YOU MUST NOT TOUCH THE TOUCH PROCESSING SECTION.
// Use TouchListener to receive calls, retrieve Touches 
// dictionary to retrieve touches.
public class TouchManager : MonoBehaviour {
	// Caching references to all TouchManagers.
	private static Dictionary<string, TouchManager> managers;
	
	// Returns a reference to the "Main" touch-manager.
	public static TouchManager instance {
		get {
			return GetTouchManagerByName("Main");
		}
	}
	
	// Finds a TouchManager by name. Note: TouchManagers add 
	// themselves to the manager pool on OnEnable.
	public static TouchManager GetTouchManagerByName(string name) {
		TouchManager manager = null;
		managers.TryGetValue(name, out manager);
		return manager;
	}
	
	// Name of the touch manager. If you intend to have multiple touch managers, at 
	// least one manager must be named "Main".
	public string Name = string.Empty;
	// Camera to use for creating the raycast rays.
	public Camera RaycastingCamera;
	// Touching layer, selects which managers receive touches 
	// first. If two managers have the same touching layer,
	// you must compare the ElapsedTime of the touches when
	// they call delegates.
	public int TouchingLayer;
	// Dictionary of all ongoing touches, retrieve by index
	// ( use -1 for mouse if running windows ).
	public Dictionary<int, TouchObject> Touches = new Dictionary<int, TouchObject>();
	
	private Vector3 mouseLastPosition;
	// Whether a touch has been processed and should be skipped.
	private static bool[] skipTouches;
	
	
	public delegate void TouchEvent(TouchObject touch);
	public TouchEvent TouchListener;
	
	private TouchManager[] layerOrderedManagers;
	
	/// <summary>
	/// Each name may be registered only once. Dictionary.Add throws if two enabled managers share a
	/// Name. OnDisable takes the name out, so a manager enabled again registers anew.
	/// </summary>
	void OnEnable() {
		if(managers == null)
			managers = new Dictionary<string, TouchManager>();
		managers.Add(Name, this);
		
		TouchListener = new TouchEvent(touchEvent);
	}
	
	void OnDisable() {
		managers.Remove(Name);
	}

	// Use this for initialization
	void Start() {
		// Start needs every manager to be enabled first so they can all be included in the order.
		// Managers enabled later are left out.
		List<TouchManager> managersToSort = new List<TouchManager>(managers.Values);
		layerOrderedManagers = new TouchManager[managersToSort.Count];
		
		// Store a layer-order list of all touch managers.
		for(int j = 0; j < layerOrderedManagers.Length; j++) {
			int idx = -999, highestLayer = -999;
			for(int i = 0; i < managersToSort.Count; i++) {
				// The ordering runs from highest TouchingLayer to lowest. When layers are equal,
				// the manager found first wins. A layer of -999 or lower is never picked, which
				// leaves idx at -999.
				if(managersToSort[i].TouchingLayer > highestLayer) {
					highestLayer = managersToSort[i].TouchingLayer;
					idx = i;
				}
			}
			
			layerOrderedManagers[j] = managersToSort[idx];
			managersToSort.RemoveAt(idx);
		}
	}
	
	void OnDestroy() {
		managers.Remove(Name);
		TouchListener = null;
	}
	
	void touchEvent(TouchObject touch) {	
	}

	void BroadCastTouches() {
		TouchHandler[] handlers;
		// Send OnTouch events to the actual touch-handler.
		Dictionary<int, TouchObject>.ValueCollection values = Touches.Values;
		int touchId = -1;
		// skipTouches is indexed by position in the dictionary's enumeration, not by touch ID. It
		// is shared across all managers, so once a touch has been delivered to its object,
		// managers further down skip it.
		foreach(TouchObject t in values) {
			touchId++;
			if(skipTouches[touchId])		// this touch has already been processed.
				continue;
			
			TouchListener(t);	// Let any bubbling events receive this touch.
			// A touch is routed to the object hit when it began, even after the finger has moved
			// off that object.
			if(t.BeganHit != null) {
				skipTouches[touchId] = true;
				
				handlers = t.BeganHit.GetComponents<TouchHandler>();
				
				for(int j = 0; j < handlers.Length; j++) {
					if(handlers[j].OnTouch(Name, t))
						break;
				}
			}
		}
	}
	
	void UpdateFromMouse() {
		TouchObject to = null;
		// I have not verified the accuracy of this.
		if (Input.GetButtonDown("Fire1")) {
			to = new TouchObject();
			to.Phase = "Began";
			to.StartPosition = Input.mousePosition;
			// Resets the last position so the first Moved delta is measured from the press point.
			mouseLastPosition = Input.mousePosition;	// avoid spurious deltamovements.
		}
		else if (Input.GetButtonUp("Fire1")) {
			// The press is expected to have created the Touches[-1] entry. Without it, the
			// dictionary indexer throws KeyNotFoundException.
			to = Touches[-1];
			to.Phase = "Ended";
			to.destroy = true;
		}
		else if (Input.GetButton("Fire1")) {
			to = Touches[-1];
			to.Phase = "Moved";
		}
		
		// If there is a finger, process positions.
		if(to != null) {
			to.ElapsedTime += Time.deltaTime;
			to.ID = -1;
			to.Position = Input.mousePosition;
			to.Delta = to.Position - mouseLastPosition;
			to.DeltaSinceStart = to.Position - to.StartPosition;
			
			// Raycasting!
			RaycastHit hit;
			Ray ray = RaycastingCamera.ScreenPointToRay(to.Position);
			if( RaycastingCamera.gameObject.activeInHierarchy &&
				RaycastingCamera.enabled &&
				Physics.Raycast(ray, out hit, Mathf.Infinity, RaycastingCamera.cullingMask) ) {
				to.HitInfo = hit;
				to.bHit = true;
				
				if(to.Phase == "Began")
					to.BeganHit = hit.collider.gameObject;
			}
			else
			{
				to.bHit = false;
			}
			mouseLastPosition = Input.mousePosition;	// regardless of the current phase, set this.
			
			Touches[-1] = to;
		}
	}

	/// <summary>
	/// Stationary fingers are reported as "Moved", so handlers receive an event every frame while a
	/// finger is down.
	/// </summary>
	void UpdateFromTouch() {
		if (Input.touchCount > 0) {
			foreach(Touch t in Input.touches) {
				TouchObject to;
				
				if (t.phase == TouchPhase.Began ) {
					to = new TouchObject();
					to.Phase = "Began";
					to.StartPosition = t.position;
				}
				else
					to = Touches[t.fingerId];
				
				if( t.phase == TouchPhase.Moved ||
					t.phase == TouchPhase.Stationary )
					to.Phase = "Moved";
				if (t.phase == TouchPhase.Ended ||
					t.phase == TouchPhase.Canceled) {
					to.Phase = "Ended";
					to.destroy = true;
				}
				
				to.ElapsedTime += Time.deltaTime;
				to.ID = t.fingerId;
				to.Position = new Vector3(t.position.x, t.position.y, 0f);
				to.Delta = new Vector3(t.deltaPosition.x, t.deltaPosition.y, 0f);
				to.DeltaSinceStart = to.Position - to.StartPosition;
				
				// Raycasting!
				RaycastHit hit;
				Ray ray = RaycastingCamera.ScreenPointToRay(to.Position);
				if( RaycastingCamera.gameObject.activeInHierarchy &&
					RaycastingCamera.enabled &&
					Physics.Raycast(ray, out hit, Mathf.Infinity, RaycastingCamera.cullingMask) ) {
					to.HitInfo = hit;
					to.bHit = true;
					
					if(to.Phase == "Began")
						to.BeganHit = hit.collider.gameObject;
				}
				else
				{
					to.bHit = false;
				}
				Touches[to.ID] = to;
			}		
		}
	}
		
	/// <summary>
	/// Touches marked as ended are removed one frame after their "Ended" phase, so LateUpdate can
	/// still broadcast that phase.
	/// </summary>
	void Update () {
		// Removing ended/canceled touches.
		TouchObject[] arr = new TouchObject[Touches.Values.Count];
		Touches.Values.CopyTo(arr, 0);
		for(int i = arr.Length - 1; i >= 0; i--) {
			if(arr[i].destroy)
				Touches.Remove(arr[i].ID);
		}
		
		// Touch input takes priority. The mouse is read only when there are no touches.
		if(Input.touchCount > 0)
			UpdateFromTouch();
		else
			UpdateFromMouse();
	}
	
	void LateUpdate() {
		// Only the "Top-most" TouchManager will trigger events.
		if(this == layerOrderedManagers[0]) {
			// reset those skipTouches!
			skipTouches = new bool[Touches.Values.Count];
			ProcessBroadCastTouches(0);
		}
	}
	
	/// <summary>
	/// Recursive broadcasting of touches.
	/// </summary>
	/// <param name="currentManagerIndex">Current manager index.</param>
	void ProcessBroadCastTouches(int currentManagerIndex) {
		// send completed events to objects.
		BroadCastTouches();	// broadcast touches on me.
		
		// if this wasn't the last touch manager, pass on to the next one.
		if(currentManagerIndex != layerOrderedManagers.Length - 1) {
		    layerOrderedManagers[currentManagerIndex + 1].ProcessBroadCastTouches(currentManagerIndex + 1);
		}
	}
}
