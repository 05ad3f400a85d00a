/*
 * Aims a car-mounted cannon at nearby enemy cars and fires gloves at them. Update drives a
 * three-state machine. While Idle, the cannon swings back to its rest facing and polls the radar
 * every CheckInterval seconds. TryLockNewTarget switches to Locked on the first car inside the
 * radius and the allowed arc. Locked tracks that car until IsTargetInRadarRange fails and
 * LoseTarget drops back to Idle. Start leaves the cannon InActive, so Activate must be called
 * first; after that RearmGlove builds a glove on the barrel whenever the cooldown runs out.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class Cannon : MonoBehaviour {
	#region --------------------------------------------------------------- VARIABLES
	#region --------------------------------------- PUBLIC

	#region VISIBLE
	// Assigned location if found by script
	[SerializeField] bool findOwner = false;
	public CarInfo Owner = null;

	public NitroGlove GloveTemplate = null;
	/// <summary>
	/// Index into the damage asset's glove tiers, read only when useDamageAsset is on.
	/// </summary>
	[HideInInspector] public int GloveTier = 0;
    [SerializeField][Tooltip("Use Yaw-only rotation")] GameObject cannonHandle = null; // Yaw only rotation
	[SerializeField][Tooltip("Use Pitch-only rotation")] GameObject cannonBody = null; // Pitch only rotation
    [SerializeField][Tooltip("Glove's transform location")] Transform GloveLocation = null;

	/// <summary>
	/// One-shot inspector toggle: OnValidate assigns the child objects named "Base" and "Cannon" to
	/// the handle and the body, then clears it.
	/// </summary>
	[SerializeField] bool findCannonParts = false;


	public RadarContents Radar;

	public GizmosDebug Gizmo;


	#endregion VISIBLE

	#region HIDDEN

	[System.Serializable]
	public class RadarContents {
		public LayerMask AllowedLayers = new LayerMask();
		public float Radius = 5.0f;
		/// <summary>
		/// Extra distance a locked target may move past Radius before it is lost; with 5 and 1 the
		/// lock holds out to 6 units.
		/// </summary>
		public float ExitRadiusExtension = 1.0f;
		[Range(0.0f, 3.0f)] public float CheckInterval = 0.1f;
		/// <summary>
		/// Width in degrees of the lockable arc, centred on the cannon's forward; the other 360 -
		/// AllowedAngle degrees behind it are blind.
		/// </summary>
		[Range(0, 360)] public float AllowedAngle = 270;
	}

	[System.Serializable]
	public class GizmosDebug {
		public bool Draw = true;
		public Color _Color = Color.red;
	}

	#endregion HIDDEN

	#endregion PUBLIC

	#region --------------------------------------- PRIVATE


	// Animator
	Animator anim = null;

	/// <summary>
	/// Degrees per second for both handle yaw and body pitch, since each frame turns by this times
	/// deltaTime.
	/// </summary>
	[SerializeField] float cannonTurnSpeed = 2f;
    
	[SerializeField][Tooltip("If true, use damage stored in the DamageData.asset file")] bool useDamageAsset = true;
	[ShowIfBool("useDamageAsset", false)] public float GloveDamage = 15.0f;
	[ShowIfBool("useDamageAsset", false)][Range(0, 10000)] public float KnockbackForce = 100;

	/// <summary>
	/// At 1 the glove flies the full radar radius; Radius 5 with 0.5 gives 2.5.
	/// </summary>
	[Tooltip("The percentage of distance the glove will travel, based on Radar radius")]
	[Range(0.25f, 1.0f)] public float GloveDistanceMultiplier = 1.0f;

	[Range(0.25f, 6.0f)] public float RearmCooldown = 2.0f;
	/// <summary>
	/// Update counts this down. A negative value means the wait is over, and no new glove is due
	/// until LaunchGlove sets it back to RearmCooldown.
	/// </summary>
	public float CurrentCooldown { get; private set; }

	#endregion PRIVATE

	#region --------------------------------------- HIDDEN

	// Active target (automatically found)
	public CarInfo Target { get; private set; }

	// State
	public enum CannonState { InActive, Idle, Locked }
	public CannonState State { get; private set; }

	/// <summary>
	/// Countdown to the next radar sweep; setting it to zero makes the next Idle frame sweep at
	/// once.
	/// </summary>
	float timeSinceLastRadarCheck = 0;

	// Glove to be launched
	public NitroGlove ArmedGlove { get; private set;}


    public bool UseHomingGloves = true;

	#endregion HIDDEN

	#endregion VARIABLES
	#region --------------------------------------------------------------- MONOBEHAVIOR

	// ---------------------------------------Start
	void Start () {
		// targetScale is still 0 here until OnCarStartJumping sets it, so the scale applied next
		// starts the cannon at zero size.
		State = CannonState.InActive;
		
		// Apply initial scale
		transform.localScale = Vector3.one * targetScale;


		// If owner was NOT found, FIND it
		if (!Owner) { Owner = GetComponentInParent<CarInfo>(); }

        // Without a glove location, the barrel's own transform serves as the spawn point.
        if (!GloveLocation)
        {
            GloveLocation = cannonBody.transform;
        }

		anim = GetComponentInChildren<Animator>();

		// The reload sound is set up only for a player-driven owner; AI cannons leave soundPlayer
		// null, which RearmGlove checks.
		if (!Owner.IsAICar) {
			soundPlayer = gameObject.AddComponent<SoundPlayer>();
			soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Derby;
			soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.GloveReload;
		}
	}
	
	// ---------------------------------------Update
	void Update () {
		// Manage states
		switch (State) {
            case CannonState.Idle:
				ProcessIdleState();
				break;
			case CannonState.Locked:
				ProcessLockedState();
				break;
		}

        // Automatically decrement cooldown if there's one
        if (State != CannonState.InActive && CurrentCooldown >= 0)
        {
            // Activate sets the cooldown to 0, so the first active frame drops it below zero and
            // arms the first glove immediately.
            CurrentCooldown -= Time.deltaTime;

            // Cooldown is less than 0? RE-ARM!
            if (CurrentCooldown <= 0)
            {
                // RearmGlove returns false while a glove is still armed, so in that case reaching
                // here only ends the countdown.
                RearmGlove();
            }
        }
	}
	
	// -------------------------------------------OnValidate
	void OnValidate () {
		if (findOwner) {
			Owner = GetComponentInParent<CarInfo>();
			findOwner = false;
		}

		if (findCannonParts) {
			findCannonParts = false;
			Transform[] ts = GetComponentsInChildren<Transform>();

			foreach (var t in ts) {
				// If several children share one of these names, the last one visited wins.
				if (t.gameObject.name == "Base")	{ cannonHandle = t.gameObject;	}
				else if (t.gameObject.name == "Cannon")	{ cannonBody = t.gameObject;	}
			}
		}

        // Keep radar stuff sane
        Radar.Radius = Mathf.Max(Radar.Radius, 0);
        // Negative radar distances and turn speed are clamped to zero.
        Radar.ExitRadiusExtension = Mathf.Max(Radar.ExitRadiusExtension, 0);

        cannonTurnSpeed = Mathf.Max(cannonTurnSpeed, 0);
    }


	// -------------------------------------- OnDrawGizmosSelected 
	void OnDrawGizmosSelected() {
		if (Gizmo.Draw) {
			Gizmos.color = Gizmo._Color;
			Gizmos.DrawWireSphere(transform.position, Radar.Radius);
		}
	}

	#endregion MONOBEHAVIOR

	#region --------------------------------------------------------------- INTERFACE

	public void RemoveAnimator() {
		// Removes the Animator component; the Activate and Attack triggers are then skipped.
		if (anim) { Destroy(anim); }
		anim = null;
	}


	/// <summary>
	/// ForceReset lets an already active cannon restart: the cooldown goes to zero so a glove arms
	/// next frame, and any lock is dropped.
	/// </summary>
	public void Activate(bool ForceReset = false) {
		if (ForceReset || State == CannonState.InActive) {
			State = CannonState.Idle;
			CurrentCooldown = 0.0f;
			// LoseTarget runs after State becomes Idle, so it still clears the old target's lock
			// indicator.
			LoseTarget();

			OnCannonActivated();
		}
	}


	public void Deactivate() {
		// Reset active target
		if (State != CannonState.InActive) {
			OnCannonDeactivated();
		}

		// The target is released before State becomes InActive, because LoseTarget only notifies
		// about the target while the cannon is active.
		LoseTarget();		
		State = CannonState.InActive;

		// Destroy glove if we've one just for sanity
		if (ArmedGlove) {
			// Any unfired glove is destroyed, so the next activation rearms from an empty barrel.
			Destroy(ArmedGlove.gameObject);
		}
		ArmedGlove = null;
	}



	public bool TryLockNewTarget() {
		bool TargetLocked = false;

		// The owner's own car can fall inside the sphere and is removed first.
		var cars = GameTools.OverlapCarsInsideSphere(transform.position, Radar.Radius, Radar.AllowedLayers);
		cars.Remove(Owner);


		if (cars.Count > 0) {

			for (int k = 0; k < cars.Count; k++) {

				// With AllowedAngle 270, Halved is 45 and the blind band runs from 135 to 225
				// degrees of local yaw, 45 degrees either side of straight behind; at 360 both
				// bounds are 180 and every yaw passes.
				float Halved = (360.0f - Radar.AllowedAngle) / 2;
				float LowerAngle = 180.0f - Halved;
				float HigherAngle = 180 + Halved;


				//Get the direction between this and the target
				Vector3 RelativePosition = cars[k].transform.position - transform.position;
				Vector3 RelativeDirection = RelativePosition.normalized;

				//Convert the direction to a rotation, and then to euler angles
				Quaternion targetRotation = Quaternion.LookRotation(transform.InverseTransformDirection(RelativeDirection));
				float eulerY = targetRotation.eulerAngles.y % 360;

				if (eulerY < 0) {
					eulerY = 360 - eulerY;
				}



				// The first car in the overlap list that lies outside the blind band is locked;
				// the loop stops there.
				if (eulerY >= HigherAngle || eulerY <= LowerAngle) {
					TargetLocked = true;

					Target = cars[k];
					State = CannonState.Locked;

					OnAcquireTarget(Target);

					break;
				}
			}
		}

		return TargetLocked;
	}


	public void LoseTarget() {
		if (State != CannonState.InActive) {
			if (Target) {
				OnTargetLost(Target);
			}			
			State = CannonState.Idle;
		}
		Target = null;
	}



	public bool IsTargetInRadarRange() {
		// Distances are compared squared: Radius 5 with extension 1 releases a target beyond 6
		// units, that is when sqrMagnitude exceeds 36. An exploded car is dropped at once.
		if (Target == null || Target.isExploded || (Target.transform.position - transform.position).sqrMagnitude > Mathf.Pow(Radar.Radius + Radar.ExitRadiusExtension, 2)) {
			return false;
		}

		float Halved = (360.0f - Radar.AllowedAngle) / 2;
		float LowerAngle = 180.0f - Halved;
		float HigherAngle = 180 + Halved;

		Vector3 RelativePosition = Target.transform.position - transform.position;
		Vector3 RelativeDirection = RelativePosition.normalized;


		Quaternion targetRotation = Quaternion.LookRotation(transform.InverseTransformDirection(RelativeDirection));

		float eulerY = targetRotation.eulerAngles.y % 360;

		if (eulerY < 0) {
			eulerY = 360 + eulerY;
		}

		// The blind band matches TryLockNewTarget; here the bounds are strict, so a car exactly on
		// 135 or 225 degrees passes both checks.
		if ((eulerY < HigherAngle && eulerY > LowerAngle)) {
			return false;
		}

		return true;
	}

	public Vector3 GetCannonForward() {
		// Returns the zero vector when either part is missing.
		if (cannonHandle == null || cannonBody == null) {
			return Vector3.zero;
		}

		// A temporary child combines the body's world pitch with the handle's world yaw; its
		// forward is read before the object is destroyed.
		var t = new GameObject();
		t.transform.parent = transform;
		t.transform.rotation = Quaternion.Euler(cannonBody.transform.rotation.eulerAngles.x, cannonHandle.transform.rotation.eulerAngles.y, 0);

		var f = t.transform.forward;
		Destroy(t);

		return f;
	}

    public bool LaunchGlove() {
        if (State != CannonState.InActive && ArmedGlove) {

			// Start cooldown before next regeneration
			CurrentCooldown = RearmCooldown;


			// With homing off, or with no current target, the glove is launched without a target.
			if (UseHomingGloves) {
				if (Target != null) {
					ArmedGlove.SetTarget(Target.gameObject);
				}
			}
            



			// Damage and other based on...
			float D = GloveDamage;
			float K = KnockbackForce;

			// Based on player level
            if (useDamageAsset)             {
				// Tier values from the shared damage data replace the inspector values; GloveTier
				// must be a valid index into Tiers.
				D = SceneManager.instance.DamageData.Gloves.Tiers[GloveTier].Damage;
				K = SceneManager.instance.DamageData.Gloves.Tiers[GloveTier].KnockbackForce;
			}

			// Flight distance is the radar radius scaled down, for example Radius 5 and multiplier
			// 0.8 give 4.
			ArmedGlove.Launch(1.0f, Radar.Radius * GloveDistanceMultiplier, D, K);
            // Clearing ArmedGlove after this is what lets RearmGlove create the next glove.
            OnCannonLaunch(ArmedGlove);


            // Reset this cannon
            ArmedGlove = null;

            return true;
        }

        return false;
    }


    public bool RearmGlove() {
		if (ArmedGlove == null) {
            
			if (GloveTemplate) {
				// The glove spawns at GloveLocation's pose and is then parented to the barrel, so
				// it follows the aim until launched.
				var _g = Instantiate(GloveTemplate.gameObject, GloveLocation.position, GloveLocation.rotation) as GameObject;					
				if (_g) {
					ArmedGlove = _g.GetComponent<NitroGlove>();
					ArmedGlove.SetOwner(Owner);
					_g.transform.parent = cannonBody.transform;

					// Play sound
					if (soundPlayer != null) {
						soundPlayer.Play(true);
					}
                    // Returns true only when a new glove was created; an armed barrel, a missing
                    // template or a failed instantiate give false.
                    return true;
				}
				else { return false; }
			}
			else { return false; }
		}
		else { return false; }
	}

	#endregion INTERFACE

	#region --------------------------------------------------------------- INTERNAL

	/// <summary>
	/// Aiming at the cannon's own forward returns an untargeted cannon to its rest pose.
	/// </summary>
	protected void ProcessIdleState() {
		// Idle-rotate towards car
		RotateCannonTowardDirection(transform.forward);

		// Only check for new target every N time
		timeSinceLastRadarCheck -= Time.deltaTime;

		// Sweeps are throttled: with CheckInterval 0.1 the overlap test runs about ten times a
		// second.
		if (timeSinceLastRadarCheck <= 0) {
			timeSinceLastRadarCheck = Radar.CheckInterval;
			TryLockNewTarget();
		}
	}

	protected void ProcessLockedState() {
		if (IsTargetInRadarRange()) {
			// Aims at the target's WorldCustomPoint rather than at its transform origin.
			Vector3 dir = (Target.WorldCustomPoint - transform.position).normalized;
			RotateCannonTowardDirection(dir);
		}
		else {
			LoseTarget();
		}
	}

	private void RotateCannonTowardDirection(Vector3 direction) {
		// Yaw is measured in the cannon's space, while pitch is measured relative to the handle's
		// current yaw.
		var rot = Quaternion.LookRotation(transform.InverseTransformDirection(direction));
		var rot2 = Quaternion.LookRotation(cannonHandle.transform.InverseTransformDirection(direction));

		Quaternion BodyRot = Quaternion.Euler(0, rot.eulerAngles.y, 0);
		Quaternion HandleRot = Quaternion.Euler(rot2.eulerAngles.x, 0, 0);

		// Both axes share this step in degrees: speed 2 at 60 frames per second gives about 0.033
		// degrees per frame.
		float TurnSpeed = cannonTurnSpeed * Time.deltaTime;

		// Rotate
		if (cannonHandle) {
			// Working in EulerAngles because quaternion.rotatetoward didn't work... help
			float CurrentAngle = cannonHandle.transform.localRotation.eulerAngles.y;
			float DestinationAngle = BodyRot.eulerAngles.y % 360;
			if (DestinationAngle < 0) { DestinationAngle = 360 + DestinationAngle; }

			// MoveTowardsAngle takes the shorter way round, so going from 350 to 10 turns through
			// 0.
			CurrentAngle = Mathf.MoveTowardsAngle(CurrentAngle, DestinationAngle, TurnSpeed);
			cannonHandle.transform.localRotation = Quaternion.Euler(0, CurrentAngle, 0);
		}
		if (cannonBody) {
			cannonBody.transform.localRotation = Quaternion.RotateTowards(cannonBody.transform.localRotation, HandleRot, TurnSpeed);
		}
	}

	void OnAcquireTarget(CarInfo target) {
		// Starts the locking process
		timeSinceLastRadarCheck = 0;


		// The lock indicator on the target is shown only for a player-driven owner; OnTargetLost
		// hides it under the same condition.
		if (!Owner.IsAICar) {
			target.TargetLock.SetActive(true);
		}
	}

	void OnTargetLost(CarInfo target) {
		if (!Owner.IsAICar) {
			target.TargetLock.SetActive(false);
		}
	}


	#endregion INTERNAL

	#region CAR_EVENTS

	// Used to animate cannon scale only
	float targetScale;
	float scaleTime = 1.0f;

	public void OnCarStartJumping() {
		// Grows from the current size (0 after Start) to full size with an elastic ease over
		// scaleTime seconds.
		targetScale = 1.0f;
		Hashtable options = iTween.Hash("scale", Vector3.one * targetScale, "time", scaleTime, "easetype", iTween.EaseType.easeOutElastic);
		iTween.ScaleTo(gameObject, options);
	}

	#endregion CAR_EVENTS

	#region --------------------------------------------------------------- CANNON_EVENTS

	void OnCannonActivated() {
		if (anim) { anim.SetTrigger("Activate"); }
	}

	void OnCannonDeactivated() {
	}

	void OnCannonLaunch(NitroGlove whichGlove) {
		if (anim) { anim.SetTrigger("Attack"); }
	}

	SoundPlayer soundPlayer;
	#endregion CANNON_EVENTS
}
