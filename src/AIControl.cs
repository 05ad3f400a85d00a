/*
 * Drives an AI car through three phases, a drag, a jump and an arena battle, switched by calls to
 * OnDragStart, OnDragJump and OnImpactWithArena. In the drag, each Radar sweep passes pickups and
 * mines ahead of the car to PostDetect, which moves targetLane, and ProcessDragState steers toward
 * that lane every frame through DragControl. In battle, a CarAIControl added at impact drives to
 * random waypoints by following a hidden target object, and punches fire on a random cooldown set
 * by SetDifficultyLevel. Initialize must run before Start and SetDifficultyLevel, since both use
 * the radar it fetches.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Radar))]
public class AIControl : MonoBehaviour {
	/// <summary>
	/// Heading tolerance for drag steering; beyond it the car corrects its heading rather than
	/// chasing a lane.
	/// </summary>
	static float SafeAngle = 20f;
	
	public enum AIRaceState
	{
		Drag = 0,
		Jumping = 1,
		Battle = 2
	}
	private float mappedDifficulty;
	[HideInInspector]
	public int StoredDifficulty = 5;
	/// <summary>
	/// Min and max punch cooldown in seconds; zero until SetDifficultyLevel runs.
	/// </summary>
	private Vector2 punchCooldownMinMax = new Vector2();

	private PunchControl		punchCTRL;
	private DragControl			dragCTRL;
	private CarInfo				carInfo;
	private Radar				radar;
	private CarAIControl		carAI;
	private CarController		car;

	private bool				dragStarted				= false;
	private float				timeSinceLastSetTarget 	= 0;
	private float				timeSinceLastPunch		= 0;
	/// <summary>
	/// Empty object whose position is the battle destination; it is parented to the car's parent so
	/// it stays put as the car moves, and it is destroyed in OnDestroy.
	/// </summary>
	private GameObject			targetObject;
	private ArrayList			lastDetected;
	private float				leftEdge;
	private float				rightEdge;
	/// <summary>
	/// World x that the drag steering chases, clamped between leftEdge and rightEdge.
	/// </summary>
	private float				targetLane;
	public AIRaceState RaceState {
		get;
		private set;
	}
	
	public int DifficultyLevel {
		get;
		private set;
	}

	public bool CanPunch {
		get { return !punchCTRL.isPunching; }
	}
	
	void Start () {
		radar.GameObjectDelegate	+= DetectingGameObject;
		radar.CarDelegate			+= DetectingCar;
		radar.BarrelDelegate		+= DetectingExplosiveBarrel;
		radar.MineDelegate			+= DetectingMine;
		radar.PickupItemDelegate	+= DetectingPickupItem;
		radar.PreDetectDel			+= PreDetect;
		radar.PostDetectDel			+= PostDetect;
		targetLane	= transform.position.x;

		lastDetected = new ArrayList(50);
	}

	void OnDestroy() {		
		radar.GameObjectDelegate	-= DetectingGameObject;
		radar.CarDelegate			-= DetectingCar;
		radar.BarrelDelegate		-= DetectingExplosiveBarrel;
		radar.MineDelegate			-= DetectingMine;
		radar.PickupItemDelegate	-= DetectingPickupItem;
		radar.PreDetectDel			-= PreDetect;
		radar.PostDetectDel			-= PostDetect;


		Destroy(targetObject);
	}
	
	void Update () {
		ProcessAI();	
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Vector3 linePos = transform.position;
		linePos.x = targetLane;
		Gizmos.DrawWireSphere(linePos, 0.25f);
	}

	void ProcessAI () {
		// Jumping has no case, so the car gets no AI input between the jump and the arena impact.
		switch (RaceState) {
		case AIRaceState.Drag:
			ProcessDragState();
			break;

		case AIRaceState.Battle:
			if (carInfo.IsStunned)
			{
				carAI.SetTarget(null);
				// A new destination is picked on the first frame after the stun.
				timeSinceLastSetTarget = 0;
				break;
			}
			ProcessBattleState();
			break;
		}
	}
	
	/// <summary>
	/// Does nothing until OnDragStart. Within SafeAngle the car chases targetLane, at full throttle
	/// under 10 units of lateral offset and at half throttle beyond that; past SafeAngle it slows
	/// to half throttle and steers by the sign of the heading angle.
	/// </summary>
	void ProcessDragState () {
		if (dragStarted) {	
			float dirAmnt	= targetLane - transform.position.x;
			float astrayFactor	= 0;
			float angle = GameTools.SignedAngle(transform.forward, Vector3.forward);

			if (Mathf.Abs(angle) < SafeAngle)
			{
				if (Mathf.Abs(dirAmnt) < 10)
				{
					astrayFactor	= GameTools.MapValueToRange(Mathf.Abs(dirAmnt), 10, 0, 0.1f, 0);
					Accelerate();
					SteerDrag(Mathf.Sign(dirAmnt) * (Mathf.Clamp01(astrayFactor)));
				}
				else
				{
					astrayFactor	= GameTools.MapValueToRange(Mathf.Abs(dirAmnt), 5, 10, 0, 1);
					LowAccelerate();
					SteerDrag(Mathf.Sign(dirAmnt) * (Mathf.Clamp01(astrayFactor)));
				}
			}
			else
			{
				astrayFactor	= GameTools.MapValueToRange(Mathf.Abs(angle), SafeAngle, SafeAngle * 2, 0.2f, 1);
				LowAccelerate();
				SteerDrag(Mathf.Sign(angle) * (Mathf.Clamp01(astrayFactor)));
			}

			// Pulls targetLane back toward the car's x at a rate proportional to the gap, so a
			// target fades unless the radar sets it again; a 4-unit gap at 0.02 s per frame moves
			// 0.08 units.
			targetLane	= Mathf.Clamp(Mathf.MoveTowards(targetLane, transform.position.x, Mathf.Abs(dirAmnt) * Time.deltaTime), leftEdge, rightEdge);
		}
	}
	
	void ProcessBattleState () {
		timeSinceLastSetTarget -= Time.deltaTime;
		if (gameObject != null
		    && targetObject != null) {
			// A new waypoint is chosen when the timer runs out or when the car is within 4 units
			// of it (16 is the squared distance).
			if (timeSinceLastSetTarget <= 0 || (targetObject.transform.position - transform.position).sqrMagnitude <= 16) {
				AllocateNewDestination();
			}

			if (timeSinceLastPunch > 0)
			{
				timeSinceLastPunch	-= Time.deltaTime;
			}
			else if (CanPunch && punchCTRL.GlovesCannon.Target != null)
			{
				LaunchPunch();
			}
		}
	}

	public void AllocateNewDestination() {
		// Integer overload, so the next pick comes after a whole 3 to 6 seconds.
		timeSinceLastSetTarget = Random.Range(3, 7);
		// Integer Random.Range excludes the max, so any waypoint can be picked; an empty list
		// gives an invalid index.
		int iden = Random.Range(0, SceneManager.instance.WayPoints.Waypoints.Count);
		Vector3 pos = new Vector3(SceneManager.instance.WayPoints.Waypoints[iden].x, 0f, SceneManager.instance.WayPoints.Waypoints[iden].z);
		
		targetObject.transform.position = pos;
		carAI.SetTarget(targetObject.transform);
	}
	
	/// <summary>
	/// carAI is not fetched here; OnImpactWithArena adds it later.
	/// </summary>
	public void Initialize() {
		punchCTRL	= GetComponent<PunchControl>();
		dragCTRL	= GetComponent<DragControl>();
		carInfo		= GetComponent<CarInfo>();
		radar		= GetComponent<Radar>();
		car			= GetComponent<CarController>();
		
		RaceState	= AIRaceState.Drag;
	}

	///<summary>Clamps to [1,10]. 1 is worst difficulty, 10 is best difficulty</summary>
	public void SetDifficultyLevel(int newLevel) {
		DifficultyLevel = Mathf.Clamp(newLevel, 1, 10);
		mappedDifficulty = 1 - GameTools.MapValueToRange(DifficultyLevel, 1, 10, 0, 1);
		// A mappedDifficulty of 0 gives a radius of 175, and 1 gives 50.
		radar.Radius = Mathf.Lerp(175, 50, mappedDifficulty);
		punchCooldownMinMax.x	= GameTools.MapValueToRange(DifficultyLevel, 1, 10, 3, 1.5f);
		punchCooldownMinMax.y	= GameTools.MapValueToRange(DifficultyLevel, 1, 10, 7, 2.5f);
	}
	
	public void OnDragStart() {
		RaceState = AIRaceState.Drag;
		dragStarted = true;

		leftEdge	= SceneManager.instance.DragRoad.IndexToLane(0);
		rightEdge	= SceneManager.instance.DragRoad.IndexToLane(SceneManager.instance.DragRoad.NumberOfLanes - 1);
	}

	public void OnDragJump() {
		// The detection callbacks record only during Drag, so lane picks stop here.
		lastDetected.Clear();
		RaceState = AIRaceState.Jumping;
		dragCTRL.OverridenSteer	= -999f;
	}

	public void OnImpactWithArena() {
		// Each call adds another CarAIControl and another target object.
		carAI = gameObject.AddComponent<CarAIControl>();
		carAI.brakeCondition	= CarAIControl.BrakeCondition.NeverBrake;
		
		RaceState = AIRaceState.Battle;
		targetObject = new GameObject();
		targetObject.transform.parent = transform.parent;
		
		timeSinceLastPunch = Random.Range(punchCooldownMinMax.x, punchCooldownMinMax.y);

	}
		
	public void OnCarDragShift(float newCoreLifeTime) {

	}

	void PreDetect()
	{
		lastDetected.Clear();
	}

	/// <summary>
	/// Picks the nearest item ahead (smallest z) within two lanes and the nearest mine ahead in the
	/// car's own lane. The item wins unless a mine lies at or before it: an item at z 40 with a
	/// mine at z 30 makes the car dodge the mine, while a mine at z 50 lets it go for the item.
	/// </summary>
	void PostDetect(int numberOfDetections)
	{
		if (lastDetected.Count > 0)
		{
			PickupItem				closestItem				= null;
			Mine					closestMine				= null;
			for (int i = 0; i < lastDetected.Count; i++)
			{
				PickupItem				item			= lastDetected[i] as PickupItem;
				if (item)
				{
					if (closestItem == null || item.transform.position.z < closestItem.transform.position.z)
					{
						if (isInCloseLaneWithX(item.transform.position.x, 2))
						{
							closestItem		= item;
						}

					}
				}
				else
				{
					Mine					mine		= lastDetected[i] as Mine;
					if (mine)
					{
						if ((closestMine == null || mine.transform.position.z < closestMine.transform.position.z) && isInSameLaneWithX(mine.transform.position.x))
						{
							closestMine		= mine;
						}
					}
				}


			}

			bool							updatedTarget	= false;
			if (closestItem)
			{
				if (closestMine == null || (closestMine.transform.position.z > closestItem.transform.position.z))
				{
					UpdateTargetLane(closestItem.gameObject);
					updatedTarget	= true;
				}
			}

			if (!updatedTarget && closestMine)
			{
				UpdateTargetLane(closestMine.gameObject, true);
			}



		}


	}

	#region Detection
	void DetectingGameObject(GameObject whichObject)
	{
	}
	void DetectingCar(CarInfo whichCar)
	{
	}
	void DetectingPickupItem(PickupItem whichItem)
	{
		if (RaceState == AIRaceState.Drag)
		{
			float			diffZ	= whichItem.transform.position.z - transform.position.z;

			if (diffZ > 0)
			{
				lastDetected.Add(whichItem);
			}


		}
		
	}
	void DetectingExplosiveBarrel(ExplosiveBarrel whichBarrel)
	{



	}
	void DetectingMine(Mine whichMine)
	{
		if (RaceState == AIRaceState.Drag)
		{
			float			diffZ	= whichMine.transform.position.z - transform.position.z;

			if (diffZ > 0)
			{
				lastDetected.Add(whichMine);
			}
		}
	}


	bool isInSameLaneWithX(float x)
	{
		bool				inside	= SceneManager.instance.DragRoad.GetClosestLaneToX(x) == SceneManager.instance.DragRoad.GetClosestLaneToX(transform.position.x);


		return inside;
	}

	bool isInCloseLaneWithX(float x, int laneRange = 1)
	{
		int					itemLane	= SceneManager.instance.DragRoad.GetClosestLaneToX(x);
		int					myLane		= SceneManager.instance.DragRoad.GetClosestLaneToX(transform.position.x);


		bool				inside		= Mathf.Abs(itemLane - myLane) <= laneRange;


		return inside;
	}

	/// <summary>
	/// Bad objects send the car one lane index higher, or one lower from the last lane: with 3
	/// lanes, a mine in lane 2 gives min(3, 2) = 2, which equals its own lane, so lane 1 is used.
	/// </summary>
	void UpdateTargetLane(GameObject dragObject, bool dragObjectIsBad = false)
	{
		if (dragObject)
		{
			if (!dragObjectIsBad)
			{
				targetLane	= dragObject.transform.position.x;
			}
			else
			{
				int						itemLane	= SceneManager.instance.DragRoad.GetClosestLaneToX(dragObject.transform.position.x);
				int						safeLane	= Mathf.Min(itemLane + 1, SceneManager.instance.DragRoad.NumberOfLanes - 1);
				if (itemLane == safeLane)
				{
					safeLane--;
				}

				targetLane	= SceneManager.instance.DragRoad.IndexToLane(safeLane);
			}
		}
	}

	void UpdateTargetLaneToSelf()
	{
		targetLane	= transform.position.x;
	}




	#endregion

	#region Actions
	
	void Accelerate () {
		dragCTRL.Acceleration = 1f;
	}
	
	void LowAccelerate () {
		dragCTRL.Acceleration = 1 * 0.5f;
	}

	void SteerDrag (float direction) {
		dragCTRL.OverridenSteer = direction;
	}

	/// <summary>
	/// Each punch restarts the cooldown with a new draw between the difficulty bounds.
	/// </summary>
	void LaunchPunch () {
		punchCTRL.LaunchPunch();
		timeSinceLastPunch = Random.Range(punchCooldownMinMax.x, punchCooldownMinMax.y);

	}

	#endregion
}
