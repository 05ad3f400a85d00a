/*
 * Tracks one car's health, damage, identity and explosion. Start registers the car with Radar,
 * gathers its non-trigger colliders and caches sibling controllers. It also sets up the rev sound,
 * the body's dent material and size, a hidden target marker for AI cars, and a stopped flame
 * effect. ApplyDamage lowers Health, reports to SceneManager, records the last CarInfo that hit it
 * and raises the dent shader values. LateUpdate explodes the car once Health reaches zero, turning
 * its body and wheel meshes into physics debris.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarInfo : Punchable {

    /// <summary>
    /// Shared by all cars: each Initialize call takes the current value as PlayerIndex and then
    /// increments it, so indices follow call order.
    /// </summary>
    public static int currentIndex = 0;

	public float Health{get; private set;}
	public bool isExploded{get; private set;}
	public string PlayerName{get; private set;}
	public int PlayerIndex{get; private set;}
	public bool isInvulnerable{get; private set;}

	public Vector3 ExplodeFlameLocalLocation = new Vector3(0, 1, 0);	
	public Color PlayerColor{get; private set;}
	
	public DragControl DragCTRL{get; private set;}
	public PunchControl BattleCTRL{get; private set;}
	public CustomMobileController mobileController{get; private set;}
	public CarController carController{get; private set;}
	public GameObject TargetLock{get; private set;}
	
	public bool IsStunned{get; private set;}
	public bool IsAICar;
	
	public RacePhase PlayingPhase 
	{
		get
		{
			// Reads the controller cached in Start, so it cannot be used before Start has run.
			return (mobileController.PlayingPhase);
		}
	}
	
	public Cannon GloveCannon
	{
		get
		{
			// Found on first use and cached. Unity's null test finds a destroyed cannon and
			// searches again.
			if (cannon == null)
			{
				cannon = GetComponentInChildren<Cannon>();
			}
			return (cannon);
		}
	}
		
	[SerializeField] private Vector3 _customPoint;
	
	public Vector3 LocalCustomPoint
	{
		get
		{
			 return(_customPoint);
		}
	}	
	
	public Vector3 WorldCustomPoint
	{
		get
		{
			// _customPoint is in the car's local space and is turned into world space with the
			// car's current transform.
			return (transform.TransformPoint(_customPoint));
		}
	}
	
	public bool IsRendererVisible
	{
		get
		{
			// Returns false until Start has stored the body transform, and after the body object
			// is gone.
			if (bodyObserved != null && bodyObserved.renderer != null)
			{
				return (bodyObserved.renderer.isVisible);
			}
			return (false);
		}
	}
	
	public bool IsDamaged
	{
		get; private set;
	}
	
	public bool IsEliminated
	{
		get; private set;
	}
	
	/// <summary>
	/// Set to the car itself in Start, so a car no other car has damaged reports itself as the
	/// damage source.
	/// </summary>
	private CarInfo lastDamageSource;	 //Car that player did last damage	
	/// <summary>
	/// Filled once in Start with non-trigger colliders only; ToggleCollidersTrigger removes entries
	/// that have since been destroyed.
	/// </summary>
	private List<Collider> allColliders; // All active colliders (used for CarWarper)
	
	private float healthIndicatorY;

	// Use this for initialization
	void Start () 
	{
		Radar.AddDetectable (this);
		cinematic = SceneManager.instance.CamBehavior; 
		Health = 100;
		if (!IsAICar)
		{
			// The player's repair UI starts at the same value as Health.
			SceneManager.instance.BonusUIDisplayer.Repair.UI_Item.AddBonus((int)Health, true);
		}
		
		isInvulnerable = false;
		lastDamageSource = this;
		
		allColliders = new List<Collider>();
		Collider[] colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			if (!colliders[i].isTrigger)
			{
				allColliders.Add(colliders[i]);
			}
		}
		
		if (SceneManager.instance.PlayerCar == gameObject)
		{
			SceneManager.instance.PlayerCam.SetTarget(transform);
		}
		
		DragCTRL = GetComponent<DragControl>();
		BattleCTRL = GetComponent<PunchControl>();
		carController = GetComponent<CarController>();
		mobileController = GetComponent<CustomMobileController>();
		
		var bodyComponent = GetComponentInChildren<C_BodyComponent>();
		
		// The rev sound comes from the body component's object. Start needs a C_BodyComponent
		// child, since the lines below use it without a check.
		revSoundPlayer = bodyComponent.GetComponent<SoundPlayer>();
		if ((bool)revSoundPlayer)
		{
			// The pitch range depends on the sound player found; the rev curve is shared by all
			// cars.
			var revData = SoundData.instance.GetRevData(revSoundPlayer);
			minMaxPitch.x = revData.MinSpeedPitch;
			minMaxPitch.y = revData.MaxSpeedPitch;
			
			RevSoundCurve = SoundData.instance.Sound.Cars.RevvingCurve;
			UpdateRevPitch();
			revSoundPlayer.Play(false);
		}
		
		// Reading renderer.material gives this renderer its own material instance, so dent values
		// set later change only this car.
		dentMaterial = bodyComponent.Observed.renderer.material;
		if (dentMaterial)
		{ 
			if (LevelSettings.Instance.DirtTexture != null)
			{
				dentMaterial.SetTexture("_dirtDiffuse", LevelSettings.Instance.DirtTexture);
			}
			
			if (LevelSettings.Instance.CarCubemap != null)
			{
				dentMaterial.SetTexture("_cubeMap", LevelSettings.Instance.CarCubemap);
			}
		}
		
		// baseExtents.x holds the body's half-width on x and baseExtents.y its half-length on z.
		// ApplyDamage uses them as the box that dent hits are snapped to.
		baseExtents.x = bodyComponent.Observed.renderer.bounds.extents.x;
		baseExtents.y = bodyComponent.Observed.renderer.bounds.extents.z;
		bodyObserved = bodyComponent.Observed.transform;
			
		if (IsAICar)
		{
			// AI cars get a hidden target marker; Explode on the player car hides these markers on
			// all remaining cars.
			TargetLock = (GameObject)Object.Instantiate(SceneManager.instance.InGamePrefabsData.UI.PunchButton);
			TargetLock.transform.parent = gameObject.transform;;
			TargetLock.transform.localPosition = Vector3.zero;
			TargetLock.SetActive(false);
		}
		
		// Two empty child holders named PowerUps and StatusEffects are made at the car's origin.
		GameObject powerUps = new GameObject("PowerUps");
		powerUps.transform.parent = transform;
		powerUps.transform.localPosition = Vector3.zero;
			
		powerUps = new GameObject("StatusEffects");
		powerUps.transform.parent = transform;
		
		powerUps.transform.localPosition = Vector3.zero;
		// The flame is spawned at ExplodeFlameLocalLocation in world space, parented to the car
		// and stopped until Explode plays it.
		GameObject flame = (GameObject)Object.Instantiate(
		SceneManager.instance.InGamePrefabsData.Explosives.CarFlame, 
		transform.TransformPoint(ExplodeFlameLocalLocation), Quaternion.identity);
		if ((bool)flame)
		{
			flame.transform.parent = transform;
			flameParticleSystem = flame.GetComponent<ParticleSystem>();
			if ((bool)flameParticleSystem)
			{
				flameParticleSystem.Stop(true);
			}
		}
	}
	
	// Called when CarInfo is assigned to a player and controller
	public void Initialize(string playerName)
	{
		PlayerName = playerName;
		name = playerName;
		// This overload sets the color to white; the one below takes it as an argument.
		PlayerColor  = Color.white;
		PlayerIndex = currentIndex;
		currentIndex++;
		
		if (IsAICar)
		{
			// AI cars also start their AIControl here.
			GetComponent<AIControl>().Initialize();
		}
	}
	
	// Called when CarInfo is assigned to a player and controller
	public void Initialize(string playerName, Color playerColor)
	{
		PlayerName = playerName;
		name = playerName;
		PlayerColor  = playerColor;
		PlayerIndex = currentIndex;
		currentIndex++;
		
		if (IsAICar)
		{
			GetComponent<AIControl>().Initialize();
		}
	}
	
	//Make the car uncontrollable and reset velocity 
	public void StunControl(bool stun)
	{
		IsStunned = stun;
		if (stun)
		{
			// Stunning zeroes the velocity; unstunning only clears the flag.
			// CustomMobileController skips player input while the car is stunned.
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	public void ExplodeInstantly()
	{
		Explode();
	}
	
	public void EliminateFromRace()
	{
		PlaceIndicator placeIndicator = GetComponent<PlaceIndicator>();
		if (placeIndicator != null)
		{
			Destroy(placeIndicator);
		}
		// Elimination does not explode the car. IsEliminated is later passed to OnExplodeCar, and
		// lastDamageSource is reported as the eliminator.
		IsEliminated = true;
		IsDamaged = true;
		SceneManager.instance.OnCarEliminatedFromRace(this, lastDamageSource);
	}
	
	public void OnEnterArena()
	{
		BattleCTRL.GlovesCannon.RemoveAnimator();
	}
	
	public void OnRespawn()
	{
	
	}
	
	void FinalDent()
	{
		// Sets each of the four side amounts to 1, the same cap ApplyDamage uses, and raises the
		// bulge to 1.5.
		dentMaterial.SetFloat("_bulge", 1.5f);
		dentMaterial.SetFloat("_rightAmount", 1f);
		dentMaterial.SetFloat("_leftAmount", 1f);
		dentMaterial.SetFloat("_frontAmount", 1f);
		dentMaterial.SetFloat("_backAmount", 1f);
	}
	
	// Update is called once per frame
	void Update () 
	{  
		UpdateRevPitch();
	}
	
	void UpdateRevPitch()
	{
		if ((bool)revSoundPlayer)
		{
            float maxSpeed = DragCTRL.DragMaxSpeed;
			float alpha = 0.5f;
            float pitch = 1;
			float curveAmount = 1;
			// In Drag, negative speed is clamped to 0 and shaped by the rev curve. Example: speed
			// 30 with a max of 60 gives alpha 0.5, and curve(0.5) is mapped into the pitch range.
			if (PlayingPhase == RacePhase.Drag)
			{
				alpha = Mathf.Max(carController.CurrentSpeed / maxSpeed, 0);
				curveAmount = RevSoundCurve.Evaluate(alpha);
				pitch = GameTools.MapValueToRange(curveAmount, 0, 1, minMaxPitch.x, minMaxPitch.y);
			}
			else
			{
				alpha = carController.CurrentSpeed / maxSpeed;
				// Reverse speed skips the curve and interpolates pitch linearly by the absolute
				// ratio; Lerp caps it at the range's top.
				if (alpha < 0) // If going in reverse
				{
					pitch = Mathf.Lerp(minMaxPitch.x, minMaxPitch.y, Mathf.Abs(alpha));
				}
				else
				{
					curveAmount = RevSoundCurve.Evaluate(alpha);
					pitch = GameTools.MapValueToRange(curveAmount, 0, 1, minMaxPitch.x, minMaxPitch.y);
				}
			}
			revSoundPlayer.Pitch = pitch;
		}
	}
	
	void LateUpdate()
	{
		// The isExploded flag limits this to one explosion, even if Health stays at zero on later
		// frames.
		if (Health <= 0 && !isExploded)
		{
			Explode();
		}
	}
	
	protected void Explode()
	{
		FinalDent();
		
		C_BodyComponent bodyComponent = GetComponentInChildren<C_BodyComponent>();
		C_WheelComponent[] wheelComponents = GetComponentsInChildren<C_WheelComponent>();

		if (!IsAICar)
		{
			cinematic.ShakeCamera(1f,false, PlayerCameraBehavior.ShakeMode.Explode);
			DragCTRL.CancelBoost();
			SceneManager.instance.BonusUIDisplayer.Repair.UI_Item.SetBonus(0, true);
		}
		
		// The velocities are captured before detaching, so the debris keeps the car's motion.
		Vector3 velocity = rigidbody.velocity;
		Vector3 angular =  rigidbody.angularVelocity;
		
		// The body component's first child becomes the debris. The flame moves onto it, and the
		// debris lives as long as the flame's duration, or 5 seconds with no flame.
		Transform target = bodyComponent.transform.GetChild(0);
		float flameDuration = 5;
		if ((bool)flameParticleSystem)
		{		
			flameParticleSystem.transform.parent = target;
			flameDuration = flameParticleSystem.duration;
			flameParticleSystem.Play();
		}
		
		target.parent = null;
		Rigidbody body = target.gameObject.AddComponent<Rigidbody>();
		
		body.velocity = velocity;
		body.angularVelocity = angular;
		
		// The force is multiplied by the debris mass, so the body gets the same push whatever its
		// mass. It radiates from the car's position with radius 20.
		body.AddExplosionForce(1000 * body.mass, transform.position, 20);
		target.gameObject.AddComponent<DestroyAfterTime>().Destroy(flameDuration);
		target.gameObject.layer = LayerMask.NameToLayer("Default");
		
		for (int i = 0; i < wheelComponents.Length; i++)
		{
			// Each wheel component's first child gets a sphere collider and a rigidbody, a fixed
			// force of 1000 and a 5-second lifetime.
			target = wheelComponents[i].transform.GetChild(0);
			
			target.parent = null;
			target.gameObject.AddComponent<SphereCollider>();
			body = target.gameObject.AddComponent<Rigidbody>();
			
			body.velocity = velocity;
			body.angularVelocity = angular;
		
			body.AddExplosionForce(1000f, transform.position, 20);
		
			Destroy(target.gameObject, 5.0f);
		}
	           
        // destroy this car
        Destroy(gameObject);

		
		// Destroy on the car is deferred to the end of the frame, so this code still runs and
		// transform.position is still valid.
		GameObject smokeExplosion = Instantiate(SceneManager.instance.InGamePrefabsData.Explosives.DefaultExplosion, transform.position, Quaternion.identity) as GameObject;
        Destroy(smokeExplosion, 5.0f);
		
		isExploded = true;
		
		if (!IsAICar)
		{
			// Only the player car's explosion hides the target markers on the other cars still
			// alive.
			foreach (CarInfo carInfo in SceneManager.instance.AllCars)
			{
				if (carInfo && !carInfo.isExploded)
				{
					if (carInfo.TargetLock)
					{
						carInfo.TargetLock.SetActive(false);
					}
				}
			}
		}
		
		SceneManager.instance.OnExplodeCar(this, lastDamageSource, IsEliminated);
	}
	
	public void ApplyDamage(GameObject source, float amount, bool hasDamageLocation = false, Vector3 damageLocation = default(Vector3))
	{	
		// Negative amounts are clamped to 0, so damage can never heal.
		amount = Mathf.Max(amount, 0.0f);
		
		float alteredDamageAmount = 0.0f;
		
		// While invulnerable, Health is unchanged and the reported amount is 0. The events below
		// still fire, and the dents get no increase.
		if (!isInvulnerable)
		{
			alteredDamageAmount = amount;
			Health = Mathf.Max(Health - amount, 0.0f);
			IsDamaged = true;
		}		
		
		if (!IsAICar)
		{
			// The player's UI is refreshed on every call, even when no damage landed.
			SceneManager.instance.HealthUI.HealthAmount = Health;
			SceneManager.instance.BonusUIDisplayer.Repair.UI_Item.SetBonus((int)Health, false);
		}
		
		if (source != null)
		{
			if (source.tag == "guardian")
			{
				SceneManager.instance.OnCarReceiveGuardianDamage(this, alteredDamageAmount);
			}
			else
			{
				// Self-damage, and a source with no CarInfo, keep the previous lastDamageSource.
				// The report below can name an attacker from an earlier hit.
				if (source != gameObject)
				{
					CarInfo sourceCarInfo = source.GetComponent<CarInfo>();
					
					if (sourceCarInfo != null)
					{
						lastDamageSource = sourceCarInfo;
					}
				}
				
				SceneManager.instance.OnCarReceiveCarDamage(this, lastDamageSource, alteredDamageAmount);
			}
		}
		SceneManager.instance.OnCarReceiveDamage(this, source, alteredDamageAmount);
		DragCTRL.CancelBoost();
		
		// shader body extents + damage stuff
		if (source)
		{			
			float prevDent = 0;
			float finalDent = 0;
			
			if (hasDamageLocation)
			{		
				float xMax = baseExtents.x, xMin = -xMax;
				float yMax = baseExtents.y, yMin = -yMax;
				
				// The hit point is moved into the body's local space and clamped into the x/z box
				// from baseExtents.
				Vector3 localDamageLocation = bodyObserved.InverseTransformPoint(damageLocation);
				localDamageLocation.x = Mathf.Clamp(localDamageLocation.x, xMin, xMax);
				localDamageLocation.z = Mathf.Clamp(localDamageLocation.z, yMin, yMax);
				
				// A hit strictly inside the box is snapped to its nearest x edge and nearest z
				// edge. Because x is then on an edge, the chain below picks right or left. Front
				// or back is chosen only when the hit lies beyond the front or back within the x
				// range.
				if (localDamageLocation.x < xMax && localDamageLocation.x > xMin && localDamageLocation.z < yMax && localDamageLocation.z > yMin)
				{							
					if (localDamageLocation.x < xMax && localDamageLocation.x > xMin) // if in x boundaries
					{
						if (Mathf.Abs(localDamageLocation.x - xMax) < Mathf.Abs(localDamageLocation.x - xMin)) // closer to right
						{
							localDamageLocation.x = xMax;
						}
						else // closer to left
						{
							localDamageLocation.x = xMin;
						}
					}
					
					if (localDamageLocation.z < yMax && localDamageLocation.z > yMin) // if in z boundaries
					{
						if (Mathf.Abs(localDamageLocation.z - yMax) < Mathf.Abs(localDamageLocation.z - yMin)) // closer to front
						{
							localDamageLocation.z = yMax;
						}
						else // closer to back
						{
							localDamageLocation.z = yMin;
						}
					}
				}  
				// Example: 20 damage gives 20 * 0.25 / 10 = 0.5 added to one side, capped at 1.
				float dentFactor = 10f;
				float scaledDamage = alteredDamageAmount * 0.25f;
				finalDent = scaledDamage / dentFactor;
				if (localDamageLocation.x == xMax) // right
				{
					prevDent = dentMaterial.GetFloat("_rightAmount");
					dentMaterial.SetFloat("_rightAmount", Mathf.Min(prevDent + finalDent, 1));
				}
				else if (localDamageLocation.x == xMin) // left
				{
					prevDent = dentMaterial.GetFloat("_leftAmount");
					dentMaterial.SetFloat("_leftAmount", Mathf.Min(prevDent + finalDent, 1));
				}
				else if (localDamageLocation.z == yMax) // front
				{
					prevDent = dentMaterial.GetFloat("_frontAmount");
					dentMaterial.SetFloat("_frontAmount", Mathf.Min(prevDent + finalDent, 1));
				}
				else if (localDamageLocation.z == yMin) // back
				{
					prevDent = dentMaterial.GetFloat("_backAmount");
					dentMaterial.SetFloat("_backAmount", Mathf.Min(prevDent + finalDent, 1));
				}
			}
			else
			{
				// With no hit location, all four sides grow. Example: 20 damage gives 20 * 0.2 /
				// 10 = 0.4 each, capped at 1.
				float dentFactor = 10f;
				float scaledDamage = alteredDamageAmount * 0.2f;
				finalDent = scaledDamage / dentFactor;
				prevDent = dentMaterial.GetFloat("_rightAmount");
				dentMaterial.SetFloat("_rightAmount", Mathf.Min(prevDent + finalDent, 1));
				
				prevDent = dentMaterial.GetFloat("_leftAmount");
				dentMaterial.SetFloat("_leftAmount", Mathf.Min(prevDent + finalDent, 1));
				
				prevDent = dentMaterial.GetFloat("_frontAmount");
				dentMaterial.SetFloat("_frontAmount", Mathf.Min(prevDent + finalDent, 1));
				
				prevDent = dentMaterial.GetFloat("_backAmount");
				dentMaterial.SetFloat("_backAmount", Mathf.Min(prevDent + finalDent, 1));
			}
		}
	}
	
	public void ApplyHeal(GameObject source, float amount)
	{	
		amount = Mathf.Max(amount, 0.0f);
		
		GameTools.Print("Received " + amount + " heal from " + source, null);
		// Health has no upper bound here, so healing can raise it above its starting 100.
		Health = Health + amount;
		
		if (!IsAICar)
		{
			SceneManager.instance.HealthUI.HealthAmount = Health;
		}
	}
	
	public override void OnGettingPunched(GameObject other, Vector3 punchPosition, Vector3 punchForce, Vector3 punchDirection)
	{
		base.OnGettingPunched(other, punchPosition, punchForce, punchDirection);
		// The puncher's CarInfo is passed as found; GetComponent gives null when the puncher has
		// none.
		SceneManager.instance.OnCarReceivePunch(this, other.GetComponent<CarInfo>());
	}
	
	public void ToggleCollidersTrigger(bool isTrigger)
	{
        // The loop runs backward so that RemoveAt does not skip entries. It needs Start to have
        // filled allColliders.
        for (int i = allColliders.Count - 1; i >= 0; i--)
        {
            if (allColliders[i] == null)
            {
                allColliders.RemoveAt(i);
                continue;
            }
            allColliders[i].isTrigger = isTrigger;
        }
	}
	
	public void SetCarInvulnerable(bool invulnerable)
	{
		// Only ApplyDamage reads this flag, and only there does it stop Health from dropping.
		isInvulnerable = invulnerable;
	}
	
	void OnDrawGizmosSelected()
	{
		// In the editor, draws a green sphere at the flame spawn point and a white one at the
		// custom point.
		Gizmos.color = Color.green;
		Vector3 localPos = ExplodeFlameLocalLocation;
		Gizmos.DrawWireSphere(transform.TransformPoint(localPos), 0.5f);
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(WorldCustomPoint, 0.5f);
	}
	
	private Cannon cannon;
	private Material dentMaterial;
	private Vector2 baseExtents;
	private Transform bodyObserved;
	
	SoundPlayer	revSoundPlayer;
	/// <summary>
	/// x is the pitch at low speed and y the pitch at full speed.
	/// </summary>
	Vector2 minMaxPitch;
	AnimationCurve RevSoundCurve;
	
	ParticleSystem flameParticleSystem;
	PlayerCameraBehavior cinematic;
}
