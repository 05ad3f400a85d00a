using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stone guardian state machine: sleeps until every car reaches the arena, then repeatedly picks a
/// random car, turns to it, leaps there and on landing pushes and damages what is nearby.
/// </summary>
public class TempleGuardian : MonoBehaviour
{
	/// <summary>
	/// Objects on these layers will receive damage upon jumping
	/// </summary>
	public LayerMask DamageLayers;
	
	/// <summary>
	/// Objects on these layers will be affected by shockwave
	/// </summary>
	public LayerMask ShockwaveLayers;
	
	public GameObject GuardianTargetTemplate;
	[SerializeField]
	private ParticleSystem wakeUpParticles;
	[SerializeField]
	private ParticleSystem jumpParticles;
	
	private Vector3 originalPosition;
	private float timer;

	private GameObject targetIndicator;
	
	private Transform motionParent;
	
	public enum EGuardianState
	{
		/// <summary>
		/// Asleep and waiting for target detection 
		/// </summary>
		Asleep,
		/// <summary>
		/// Coming alive right now
		/// </summary>
		Awakening,
		/// <summary>
		/// Alive and ready for anything
		/// </summary>
		Targeting,
		/// <summary>
		/// Going somewhere
		/// </summary>
		Jumping,
		/// <summary>
		/// Ready for a new target
		/// </summary>
		Idle,
	}
	
	/// <summary>
	/// Is the guardian awakened?
	/// </summary>
	public bool IsAwakened { get; private set; }
	
	/// <summary>
	/// Gets the state of the Guardian
	/// </summary>
	/// <value>The state of the guardian.</value>
	public EGuardianState GuardianState { get; private set; }
	
	/// <summary>
	/// Position where gaurdian intends to jump
	/// </summary>
	public Vector3 TargetPoint { get; private set; }
	
	/// <summary>
	/// Time for awakening
	/// </summary>
	[Range(0, 10.0f)]
	public float AwakeningTime = 2.0f;
	
	/// <summary>
	/// Time to wait before jumping
	/// </summary>
	[Range(0, 10.0f)]
	public float TargetTime = 1.0f;
	
	/// <summary>
	/// Time between jumps
	/// </summary>
	[Range(0, 10.0f)]
	public float JumpInterval = 2.0f;
	
	/// <summary>
	/// Time to stay in air while jumping
	/// </summary>
	[Range(0, 2.0f)]
	public float AirTime = 0.5f;
	
	/// <summary>
	/// How high the guardian will jump
	/// </summary>
	public float JumpHeight = 30.0f;
	
	/// <summary>
	/// Guardian is permitted to jump within this circle on arena floor
	/// </summary>
	public float ArenaRadius = 75.0f;
	
	/// <summary>
	/// Error range of guardian when searching for target. Actual value is a random number between zero and TargetingError
	/// The higher the value, the harder to find a target
	/// </summary>
	public float TargetingError = 10.0f;
	
	/// <summary>
	/// Radius of shockwaves. 
	/// </summary>
	public float ShockwaveRadius = 10.0f;
	
	/// <summary>
	/// Ratio of the shockwave for damage radius. If 0.5, damage will only be applied in half the shockwaveradius
	/// </summary>
	[Range(0, 1.0f)]
	public float DamageRadiusRatio = 0.5f;
	
	/// <summary>
	/// The minimum shockwave force applied to target (at boundaries of the shockwave)
	/// </summary>
	public float MinShockwaveForce = 1000f;
	
	/// <summary>
	/// The maximum shockwave force applied to target (at center of the shockwave)
	/// </summary>
	public float MaxShockwaveForce = 3000f;
	
	/// <summary>
	/// Damage to each car within reach of shockwave upon impact
	/// </summary>
	[Range(0, 100.0f)]
	public float ImpactDamage = 20f;
	
	[SerializeField]
	private bool startNow;
	
	private ProFlare[] eyeFlares;
	
	
	private SoundPlayer soundplayer;
	private SoundPlayer shockwaveSoundPlayer;
	// Use this for initialization
	void Start ()
	{
		originalPosition = transform.position;
		GuardianState = EGuardianState.Asleep;
		
		if(GuardianTargetTemplate)
		{
			targetIndicator = (GameObject)Instantiate(GuardianTargetTemplate);
			targetIndicator.transform.parent = transform.parent;
			targetIndicator.transform.position = transform.position;
			targetIndicator.SetActive(false);
		}
		
		// The guardian is reparented under a new pivot so the horizontal move (on the pivot) and
		// the vertical hop (on the guardian itself) can tween at the same time without overwriting
		// each other.
		GameObject motionParentObj = new GameObject("GuardianAxis");
		motionParentObj.transform.position = transform.position;
		motionParentObj.transform.parent = transform.parent;
		transform.parent = motionParentObj.transform;
		motionParent = motionParentObj.transform;
		
		eyeFlares = GetComponentsInChildren<ProFlare>();
		
		foreach(ProFlare item in eyeFlares)
		{
			item.enabled = false;
		}
		
		soundplayer = GetComponent<SoundPlayer>();
		shockwaveSoundPlayer = jumpParticles.GetComponent<SoundPlayer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(GuardianState)
		{
		case EGuardianState.Asleep:
			// The later states need the SceneManager's cars, so the guardian waits for one to exist;
			// startNow then wakes it without waiting for the cars to reach the arena.
			if(SceneManager.instance != null)
			{
				// Wakes only once the count of cars in the arena equals the total car count.
				if(startNow || (SceneManager.instance.CarsReachedArena == SceneManager.instance.AllCars.Count) )
				{
					GuardianState = EGuardianState.Awakening;
					timer = AwakeningTime;
		            OnGuardianAwakened();
				}
			}
			break;
		case EGuardianState.Awakening:
			// With one car or none left there is nothing to fight over, so the guardian goes back
			// to sleep and must wait for the arrival condition again.
			if(SceneManager.instance.AllCars.Count <= 1)
			{
				GuardianState = EGuardianState.Asleep;
			}
			else
			{
				timer -= Time.deltaTime;
				if(timer < 0  && SceneManager.instance.AllCars.Count > 0)
				{
					timer = TargetTime;
					GuardianState = EGuardianState.Targeting;
					OnSetTarget();
				}
			}
			break;
		case EGuardianState.Targeting:
			if(SceneManager.instance.AllCars.Count <= 1)
			{
				GuardianState = EGuardianState.Asleep;
				if(targetIndicator)
				{
					targetIndicator.SetActive(false);
				}
			}
			else
			{
				timer -= Time.deltaTime;
				if(timer < 0)
				{
					GuardianState = EGuardianState.Jumping;
					OnStartJump();
				}
			}
			break;
		// Nothing is timed here; the state only leaves when the move tween calls OnJumpImpact.
		case EGuardianState.Jumping:
			
			break;
		case EGuardianState.Idle:
			if(SceneManager.instance.AllCars.Count <= 1)
			{
				GuardianState = EGuardianState.Asleep;
			}
			else
			{
				timer -= Time.deltaTime;
				if(timer < 0 && SceneManager.instance.AllCars.Count > 0)
				{
					timer = TargetTime;
					GuardianState = EGuardianState.Targeting;
					OnSetTarget();
				}
			}
			break;
		}
	}
	
	
	private void OnGuardianAwakened()
	{
		foreach(ProFlare item in eyeFlares)
		{
			item.enabled = true;
		}
		
		if(wakeUpParticles)
		{
			wakeUpParticles.Play(true);
		}
		
		if(soundplayer)
		{
			soundplayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.GolemWake;
			soundplayer.Play(true);
		}
	}
	
	private void OnSetTarget()
	{
		foreach(ProFlare item in eyeFlares)
		{
			item.enabled = true;
		}
			
		updateTargetPoint();
		// Turning takes half the targeting time, so the guardian faces the point before it leaps.
		iTween.LookTo (gameObject, TargetPoint, TargetTime * 0.5f);
		
		if(targetIndicator)
		{
			targetIndicator.transform.position = TargetPoint;
			targetIndicator.SetActive(true);
		}
		
	}
	
	private void OnStartJump()
	{
		// Linear horizontal travel over AirTime; its completion is what ends the jump, sent back
		// to this object because the tween runs on the pivot.
		iTween.MoveTo(motionParent.gameObject,  iTween.Hash("position", TargetPoint, "time", AirTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnJumpImpact", "oncompletetarget", this.gameObject));
		// The rise and the fall take half of AirTime each, so the guardian is back on the floor
		// when the horizontal travel ends and the impact fires; with AirTime 0.5 each takes 0.25 s.
		iTween.MoveAdd(gameObject, iTween.Hash("y", JumpHeight, "time", AirTime * 0.5f, "space", Space.World, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "OnFinishJumpingUp"));
		
		if(soundplayer)
		{
			soundplayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.GolemJump;
			soundplayer.Play(true);
		}
	}
	
	private void OnJumpImpact()
	{
		// Shockwave first so bodies are pushed before damage is applied in the smaller inner
		// radius.
		applyShockwave();
		applyAreaDamage();
		
		if(jumpParticles)
		{
			jumpParticles.Play(true);
		}
	
		if(targetIndicator)
		{
			targetIndicator.SetActive(false);
		}
		
		// Landing starts the JumpInterval cooldown before the next target is chosen.
		GuardianState = EGuardianState.Idle;
		timer = JumpInterval;
		
		foreach(ProFlare item in eyeFlares)
		{
			item.enabled = false;
		}
		
		if(shockwaveSoundPlayer)
		{
			shockwaveSoundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.GolemImpact;
			shockwaveSoundPlayer.Play(true);
		}
	}
	
	private void OnFinishJumpingUp()
	{
		// The fall is relative, cancelling exactly the JumpHeight added on the way up.
		iTween.MoveAdd(gameObject, iTween.Hash("y", -JumpHeight, "time", AirTime * 0.5f, "easetype", iTween.EaseType.easeOutBounce));
	}
	
	private void updateTargetPoint()
	{
		// The offset is random in both distance and direction, anywhere from 0 to TargetingError
		// from the car.
		Vector2 tempRand = (Random.insideUnitCircle * TargetingError);
		
		// pick a random car
		int targCarID = Random.Range(0, SceneManager.instance.AllCars.Count);
		
		Vector3 potentialJumpSpot = SceneManager.instance.AllCars[targCarID].transform.position + new Vector3(tempRand.x, 0, tempRand.y);
		// Height is reset to the start height so the guardian always lands on the arena floor
		// level.
		potentialJumpSpot.y = originalPosition.y;
		// Keeps the landing within ArenaRadius of the start point; a car 100 units away with
		// radius 75 gives a point 75 units out in the same direction.
		TargetPoint = originalPosition + Vector3.ClampMagnitude(potentialJumpSpot - originalPosition, ArenaRadius);
	}
	
	private void applyAreaDamage()
	{
		// Damage reaches only ShockwaveRadius x DamageRadiusRatio, e.g. 10 x 0.5 = 5 units.
		List<Rigidbody> overlapping = GameTools.GetOverlappingRigidbodies(transform.position, ShockwaveRadius * DamageRadiusRatio, DamageLayers);
		
		foreach (Rigidbody carRigidbody in overlapping) 
		{
			CarInfo tempCar = carRigidbody.GetComponent<CarInfo>();
			
			if(tempCar != null)
			{
				tempCar.ApplyDamage(gameObject, ImpactDamage, false, Vector3.zero);
				if (!tempCar.IsAICar) 
				{
					// Camera shake is only for cars not driven by AI.
					SceneManager.instance.CamBehavior.ShakeCamera(1.0f, false, PlayerCameraBehavior.ShakeMode.Explode);
				}
			}
			else 
			{
				ExplosiveScript tempBarrel = carRigidbody.GetComponent<ExplosiveScript>();
				
				if(tempBarrel)
				{
					tempBarrel.Detonate(null);
				}
				
			}
		}
	}
	
	private void applyShockwave()
	{
		List<Rigidbody> overlapping = GameTools.GetOverlappingRigidbodies(transform.position, ShockwaveRadius, ShockwaveLayers);
		
		foreach (Rigidbody carRigidbody in overlapping) 
		{
			// Kinematic bodies ignore forces, so they are skipped.
			if(carRigidbody.isKinematic == false)
			{
				Vector3 direction = carRigidbody.transform.position - transform.position;
				// Lifting the direction by one unit gives the push an upward component even for
				// bodies level with the guardian.
				direction.y ++;
				float sqrMaginute = direction.sqrMagnitude;

				// Squared distance is mapped, so force falls from Max at the centre to Min at the
				// edge along distance squared rather than linearly; halfway out is already a
				// quarter of the way toward Min.
				float force = GameTools.MapValueToRange(sqrMaginute, 0, ShockwaveRadius * ShockwaveRadius, MaxShockwaveForce, MinShockwaveForce);
			
				// Scaling by mass gives every body the same velocity change whatever its weight: a
				// force over one physics step, e.g. 1000 x 0.02 s = 20 units/s.
				Vector3 forceVec = direction.normalized * force * carRigidbody.mass;
				carRigidbody.AddForce( forceVec, ForceMode.Force );
			
				CarInfo tempCar = carRigidbody.GetComponent<CarInfo>();
			
				if(tempCar != null)
				{
					SceneManager.instance.OnCarReceiveShockwaveForce(tempCar, forceVec);
				}
				else 
				{
					ExplosiveBarrel tempBarrel = carRigidbody.GetComponent<ExplosiveBarrel>();
				
					if(tempBarrel != null)
					{
						tempBarrel.TriggerBarrel(null);
					}
				
				}
			}
		}
	}
	
	void OnValidate()
	{
		ArenaRadius = Mathf.Max(ArenaRadius, 0);
		TargetingError = Mathf.Max(TargetingError, 0);
		ShockwaveRadius = Mathf.Max(ShockwaveRadius, 0);
		MinShockwaveForce = Mathf.Max(MinShockwaveForce, 0);
		MaxShockwaveForce = Mathf.Max(MaxShockwaveForce, 0);
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		// While playing, the arena circle is drawn around the start point, since the guardian
		// itself moves.
		Gizmos.DrawWireSphere((Application.isPlaying ? originalPosition : transform.position), ArenaRadius);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, ShockwaveRadius);
		
		Gizmos.color = new Color(1,.5f,.1f);
		Gizmos.DrawWireSphere(transform.position, ShockwaveRadius * DamageRadiusRatio);
		
		Gizmos.color = new Color(1,.2f,.2f);
		Gizmos.DrawWireSphere(transform.position, TargetingError);
	}
	
}
