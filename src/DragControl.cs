/*
 * Runs a car through the drag race: it limits top and bottom speed, runs timed boosts with a trail
 * effect, and rights a car that stays still. Awake saves the CarController settings; OnDragStart
 * swaps in the drag values and sets dragRaceStarted, which Update needs before it does anything.
 * OnReachDragEnd restores the skid threshold, sets the jump angular drag, cancels any boost and
 * after one second starts the battle phase. OnImpactWithArena restores the other saved settings
 * and turns the controllers back on.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class DragControl : MonoBehaviour
{	
	// == USER MODIFIABLE PROPERTIES ====
	public float DragMaxSpeed = 100;
	public float DragMinSpeed = 20;
	public float AccelSpeed = 50;
	public float DownForce = 80;
	[Range(0, 1)]
	public float MaxSpeedSteerAngle = 1.0f;
	
	[Range(0, 10)]
	public float AngularDragDuringJump = 5;
	
	public bool overrideSkidThreshold = true;
	[ShowIfBool("overrideSkidThreshold", true)]
	[SerializeField]
	private float overridenSkidThreshold = 0.6f;
	public bool ResetWhenStuck = true;
	
	[SerializeField]
	[ShowIfBool("ResetWhenStuck", true)]
	private float resetTimeout = 3.0f;
	
	// == USER MODIFIABLE PROPERTIES ENDS ====
	
	
	private float timeSinceLastStuck;
	private Vector3 lastPosition;
	public CarSelfRighting Righting {get; private set;}
	
	private bool dragRaceStarted;
	private bool isActive = true;
	
	private CarController car;
	private float originalMaxSpeed;
	private float originalSteerAngle;
	private float originalDownForce;
	private float originalAngularDrag;
	
	private float targetMaxSpeed;
	private float originalSkidThreshold;
	private CarInfo carInfo;
	
	
	// Boosting properties
	private float boostTimer;
	private float boostVelocity = 10.0f;
	private float boostAcceleration = 1.5f;
	private float acceleration;
	/// <summary>
	/// The setter stores -999 as it is and clamps every other value to -1..1, so -999 never
	/// collides with a real steer value.
	/// </summary>
	private float overridenSteer = -999;

	private TrailRenderer_Base boostTrail;
	public float OverridenSteer
	{
		get{ return overridenSteer;}
		set
		{
			if(value == -999)
				overridenSteer = value;
			else
				overridenSteer = Mathf.Clamp(value, -1.0f, 1.0f);
		}
	}
	public float Acceleration
	{
		get
		{
			return acceleration;
		}
		set
		{
			// Writes are ignored while boosting, so the 1.5 set by Boost is not clamped down to 1.
			// Before the race starts, any write stores 0.
			if(isBoosting == false)
			{
				if(dragRaceStarted)
				{
					acceleration = Mathf.Clamp(value, 0.0f, 1.0f);	
					
				}
				else
				{
					acceleration = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Checks if car is boosting. No input for player while boosting
	/// </summary>
	/// <value><c>true</c> if this instance is boosting; otherwise, <c>false</c>.</value>
	public bool isBoosting
	{
		get
		{
			// Boost sets boostTimer and Update counts it down, so this stays true until the timer
			// reaches zero or CancelBoost clears it.
			return boostTimer > 0;
		}
	}
		
	
	void OnValidate()
	{
		DragMaxSpeed = Mathf.Max(DragMaxSpeed, 0);
		DragMinSpeed = Mathf.Max(DragMinSpeed, 0);
		resetTimeout = Mathf.Max(resetTimeout, 0);
		overridenSkidThreshold = Mathf.Clamp01(overridenSkidThreshold);
	}
	
		
	void Awake()
	{
		car = GetComponent<CarController>();
		Righting = GetComponent<CarSelfRighting>();
		carInfo = GetComponent<CarInfo>();
        // These saved values are restored by OnImpactWithArena, and the skid threshold by
        // OnReachDragEnd.
        originalMaxSpeed = car.MaxSpeed;
		originalDownForce = car.DownForce;
		originalSteerAngle = car.MaxSpeedSteerAngle;
		originalAngularDrag = car.rigidbody.angularDrag;
		targetMaxSpeed = DragMaxSpeed;
		originalSkidThreshold = car.AdvancedSettings.skidEmitThreshold;
		
	}
	// Use this for initialization
	void Start ()
	{
		cinematic = SceneManager.instance.CamBehavior;
		
		lastPosition = transform.position;
	}
	
	public System.Collections.IEnumerator Initialize()
	{
		// Yields one frame per pass until carInfo is set.
		while(carInfo == null)
		{
			yield return 1;
		}
		
		
		yield break;
	}
	
	void OnEnable()
	{
		StartCoroutine("Initialize");
		Rigidbody thisBody = rigidbody;
		C_BodyComponent body = GetComponentInChildren<C_BodyComponent>();
		// The trail is sized from the body renderer's bounds. For example, with extents.x 2, start
		// size 1 and end size 0.5, the start becomes 1 × 1.6 = 1.6 and the end becomes 0.5 × 1.6 =
		// 0.8.
		Bounds renderBound = body.Observed.renderer.bounds;
		GameObject boostTrailObj = (GameObject)Instantiate(SceneManager.instance.InGamePrefabsData.Other.BoostTrailTemplate, transform.position, transform.rotation);
		boostTrailObj.transform.parent = transform;
		boostTrailObj.transform.position = renderBound.center;
		boostTrail = boostTrailObj.GetComponent<TrailRenderer_Base>();
		
		boostTrail.TrailData.SimpleSizeOverLifeStart *= renderBound.extents.x * 0.8f;
		boostTrail.TrailData.SimpleSizeOverLifeEnd *= boostTrail.TrailData.SimpleSizeOverLifeStart;
			
		boostTrail.Emit = false;
	}
	
	void OnDisable()
	{
		// Destroy is called only in play mode.
		if(boostTrail && Application.isPlaying)
		{
			Destroy(boostTrail.gameObject);
		}
	}
	
	public void SetLane(int whichLane)
	{
		// Only x changes, to the lane's x; the height and forward position are kept.
		transform.position = new Vector3(SceneManager.instance.DragRoad.IndexToLane(whichLane), transform.position.y, transform.position.z);
	}
	
	
	/// <summary>
	/// Ignored when isActive is false. MaxSpeed is raised above DragMaxSpeed by boostAmount (100 +
	/// 30 = 130), and the acceleration field is set directly, which skips the property's clamp.
	/// </summary>
	public void Boost(float boostAmount, float duration)
	{
		if(isActive)
		{
			boostTimer = duration;
			boostVelocity = boostAmount;
			acceleration = boostAcceleration;
			car.MaxSpeed = DragMaxSpeed + boostAmount;
			OnBoostStart();
		}
	}
	
	/// <summary>
	/// Cancel the boost, useful when a damage is applied to player during boosting
	/// </summary>
	public void CancelBoost()
	{
		if(isBoosting)
		{
			boostTimer = 0;
			// OnBoostEnd puts MaxSpeed back to DragMaxSpeed.
			OnBoostEnd(true);
		}
	}
	
	private PlayerCameraBehavior cinematic;

	
	void Update()
	{
		if(!dragRaceStarted)
		{
			return;	
		}
		
		
		float upVel = car.CurrentSpeed;
		if(isBoosting)
		{
			boostTimer -= Time.deltaTime;
			if(!isBoosting)
			{
				
				OnBoostEnd();
			}
			
			acceleration = boostAcceleration;
		}
		else
		{
			// Acceleration decays by AccelSpeed per second. With AccelSpeed 50 at 60 fps, each
			// step is about 0.83, so 1.5 reaches 0 in two frames.
			acceleration = Mathf.MoveTowards(acceleration, 0, AccelSpeed * Time.deltaTime);
			if(upVel > DragMaxSpeed)
			{
					
				// The velocity is clamped to a limit that eases from the current speed toward
				// DragMaxSpeed. For example, with speed 120, max 100, AccelSpeed 50 and dt 0.02,
				// the limit is 119.
				car.rigidbody.velocity = Vector3.ClampMagnitude(car.rigidbody.velocity, Mathf.MoveTowards(upVel, DragMaxSpeed, AccelSpeed * Time.deltaTime));
			}
			else if(upVel < DragMinSpeed)
			{
				// Below the minimum speed, the car is driven at half throttle with its last
				// steering.
				car.Move(car.LastSteerInput, 0.5f);
			}
		}
		
		if(!isActive)
		{
			return;	
		}
		Vector3 currentPosition = transform.position;
		// Positions are rounded to whole units, so a car that creeps from x 10.2 to 10.4 rounds to
		// 10 both times and still gathers stuck time.
		currentPosition.x = Mathf.Round(currentPosition.x);
		currentPosition.y = Mathf.Round(currentPosition.y);
		currentPosition.z = Mathf.Round(currentPosition.z);
		if(currentPosition == lastPosition)
		{
			timeSinceLastStuck += Time.deltaTime;
			
			// After resetTimeout seconds (3 by default) in the same rounded spot, the car is
			// righted and the count starts over.
			if(timeSinceLastStuck >= resetTimeout)
			{
				Righting.RightCar(true);
				Righting.RightCar(false);
				timeSinceLastStuck = 0;
			}
		}
		else
		{
			timeSinceLastStuck = 0;	
		}
		lastPosition = currentPosition;
	}
	
	/// <summary>
	/// Initializes the car to battle phase
	/// </summary>
	public void OnImpactWithArena()
	{
		// Frees the rigidbody constraints and restores the saved settings; the skid threshold was
		// already restored in OnReachDragEnd.
		GetComponent<CarController>().enabled = true;
		GetComponent<CustomMobileController>().enabled = true;
		
		SceneManager.instance.OnCarImpactWithArena(carInfo);
		rigidbody.constraints = RigidbodyConstraints.None;
		
		car.MaxSpeed = originalMaxSpeed;
		car.DownForce = originalDownForce;
		car.MaxSpeedSteerAngle = originalSteerAngle;
		car.rigidbody.angularDrag = originalAngularDrag;
		carInfo.OnEnterArena();
	}
	
	protected void OnBoostStart()
	{
		
		boostTrail.Emit = true;
		
		// Camera effects apply only to the player car. The shake lasts boostTimer seconds, which
		// Boost set to the full duration before calling here.
		if(!carInfo.IsAICar)
		{
			cinematic.SetBoostEffect(true);
			cinematic.ShakeCamera(boostTimer, false, PlayerCameraBehavior.ShakeMode.Boost);
		}
		
		SceneManager.instance.OnCarTriggerBoost(carInfo);
		
	}
	
	protected void OnBoostEnd(bool isCanceled = false)
	{
		boostTrail.Emit = false;
		
		if(!carInfo.IsAICar)
		{
			cinematic.SetBoostEffect(false);
		}
		
		// An active car goes back to the drag top speed and full throttle.
		if(isActive)
		{
			car.MaxSpeed = DragMaxSpeed;
			acceleration = 1;
			
		}
	}
	
	
	public void OnDragStart()
	{	
		enabled = true;
		car.MaxSpeed = DragMaxSpeed;
		car.MaxSpeedSteerAngle = MaxSpeedSteerAngle;
		car.DownForce = DownForce;
		car.TriggerExhaustFlame = true;
		dragRaceStarted = true;
		Righting.ResetWrongDirection = true;
		
		// The skid threshold is replaced only when overrideSkidThreshold is set.
		if(overrideSkidThreshold)
		{
			car.AdvancedSettings.skidEmitThreshold = overridenSkidThreshold;
		}
		
	}
	
	public void OnReachDragEnd()
	{
		
		// Only the player's car switches the camera.
		if(gameObject == SceneManager.instance.PlayerCar)
		{
			cinematic.SetCamType(PlayerCameraBehavior.CamType.Battle);
		}
		
		Invoke("TurnOnBattleArenaPhase", 1);
		
		SceneManager.instance.OnCarStartJumping(carInfo);
		
		Righting.ResetWrongDirection = false;
		car.rigidbody.angularDrag = AngularDragDuringJump;
		// VERY IMPORTANT! without restoring this setting, the final ranking algorithm will not work properly
		car.AdvancedSettings.skidEmitThreshold = originalSkidThreshold;
		
		CancelBoost();
	}
	
	private void TurnOnBattleArenaPhase()
	{
		SceneManager.instance.SetPlayingPhase(RacePhase.Battle, this.gameObject, true);
	}
}
