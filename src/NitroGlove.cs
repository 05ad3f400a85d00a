/*
 * A punch projectile that sits inert on its car until Launch: Start makes its rigidbody kinematic
 * and gravity-free and turns its collider and emitter off. Launch sets the speed from power and
 * takes flying distance, damage and knockback from the caller unless the matching Override flag is
 * set. It then unparents the glove and turns physics on. While launched, Update steers toward
 * Target and counts distance; OnTriggerEnter pushes and damages what it hits and sets isHit, which
 * the next Update turns into an immediate DestroyGlove, while reaching FlyingDistance destroys it
 * with a delay.
 */
using UnityEngine;

public class NitroGlove : MonoBehaviour
{
    #region Public properties

    public float MinSpeed = 10f;
    public float MaxSpeed = 50f;

    [ShowIfBool("OverrideFlyingDistance", true)]
    public float FlyingDistance = 10f;

    [ShowIfBool("OverrideDamage", true)]
    public float Damage = 10f;

    [ShowIfBool("OverrideKnockback", true)]
    public float KnockbackForce = 100f;

    public float AttractionSpeed = 10f;

    public bool DestroyAfterReachingDistance = true;

    [SerializeField, ShowIfBool("DestroyAfterReachingDistance", true)]
    private float destroyDelay = 3.0f;

    /// <summary>
    /// If false, use radar distance instead
    /// </summary>
    [Tooltip("If false, use radar distance instead")]
    public bool OverrideFlyingDistance;

    /// <summary>
    /// If false, use cannon damage instead
    /// </summary>
    [Tooltip("If false, use cannon damage instead")]
    public bool OverrideDamage;

    /// <summary>
    /// If false, use cannon knockback instead
    /// </summary>
    [Tooltip("If false, use cannon knockback instead")]
    public bool OverrideKnockback;

    public bool IsLaunched { get; private set; }

    public GameObject Target{get;private set;}
    #endregion

    #region Private properties

    [SerializeField]
    private ParticleSystem emitter;
    [SerializeField]
    private bool findEmitter;
    private CarInfo owner;
    
    private float launchSpeed;
    /// <summary>
    /// Nominal distance, launchSpeed times elapsed time, not the path the rigidbody actually moved.
    /// </summary>
    private float traveledDistance;

    /// <summary>
    /// Set by OnTriggerEnter and read by Update, so a hit ends the flight on the following frame.
    /// </summary>
    private bool isHit;
    private SoundPlayer soundPlayer;
    private GameObject powerGloveEffect;
    #endregion

    #region Unity methods

    private void Start()
    {
        if (rigidbody)
        {
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
        }

        if(collider)
        {
            collider.enabled = false;
        }

        if(emitter)
        {
            emitter.Stop(true);
        }
       // A SoundPlayer must sit on this object, since the launch and impact handlers use it
       // without a null check.
       soundPlayer = GetComponent<SoundPlayer>();
    }

    private void Update()
    {
        if (IsLaunched)
        {
            if (Target != null)
            {
                CarInfo carTarget = Target.GetComponent<CarInfo>();
                Vector3 targetPoint;
                if (carTarget)
                {
                   // Car targets are aimed at their WorldCustomPoint rather than their transform
                   // position.
                   targetPoint = carTarget.WorldCustomPoint;
                }
                else
                {
                    targetPoint = Target.transform.position;
                }

                Vector3 targetDir = (targetPoint - transform.position);
                targetDir = targetDir.normalized;
                // Turns at most AttractionSpeed radians per second toward the target; e.g. 10 at
                // 60 frames per second allows about 0.17 radians (9.5 degrees) per frame.
                Vector3 newDirection = Vector3.RotateTowards
                    (transform.forward, targetDir, AttractionSpeed * Time.deltaTime,
                    1.0f);
                
                if (!rigidbody.isKinematic)
                {
                    rigidbody.velocity = newDirection * launchSpeed;
                }
                
                transform.rotation = Quaternion.LookRotation(newDirection);
            }
            else
            {
                rigidbody.velocity = transform.forward * launchSpeed;
            }
            traveledDistance += launchSpeed * Time.deltaTime;
            // With speed 30 and FlyingDistance 10, emission stops after 8 units (about 0.27 s) and
            // the glove is destroyed at about 0.33 s; particles already emitted are not cleared.
            if (((traveledDistance / FlyingDistance) >= 0.8f) && emitter && emitter.isPlaying)
            {
                emitter.Stop();
            }
            // The hit is checked before distance, so a glove that hits on its last frame is
            // removed immediately and without the miss effect.
            if (isHit)
            {
                DestroyGlove(true);
            }
            else if (traveledDistance >= FlyingDistance)
            {
                DestroyGlove();
            }
        }
    }

    private void OnValidate()
    {
        if(findEmitter)
        {
            // Works as an inspector button: ticking it fills emitter from the children and unticks
            // itself.
            findEmitter = false;
            emitter = GetComponentInChildren<ParticleSystem>();
        }

        // MinSpeed is clamped into 0..MaxSpeed first, then MaxSpeed is raised to MinSpeed if
        // needed.
        MinSpeed = Mathf.Clamp(MinSpeed, 0, MaxSpeed);
        MaxSpeed = Mathf.Max(MaxSpeed, MinSpeed);
        FlyingDistance = Mathf.Max(FlyingDistance, 0);
        destroyDelay = Mathf.Max(destroyDelay, 0);
        AttractionSpeed = Mathf.Max(AttractionSpeed, 0);
    }

    #endregion

    public void SetOwner(CarInfo car)
    {
        owner = car;
    }

    public void SetTarget(GameObject target)
    {
        Target = target;
    }

    public void Launch(float power, float flyingDistance = 10f, float damage = 10f, float knockback = 100f)
    {
        // Mathf.Lerp clamps power to 0..1, so with MinSpeed 10 and MaxSpeed 50 a power of 0.5
        // gives 30 and a power of 1.5 gives 50.
        launchSpeed = Mathf.Lerp(MinSpeed, MaxSpeed, power);
        if (!OverrideFlyingDistance)
        {
            FlyingDistance = flyingDistance;
        }
        if (!OverrideDamage)
        {
            Damage = damage;
        }
        if(!OverrideKnockback)
        {
            KnockbackForce = knockback;
        }
        // Separate the glove from its parent car.
        transform.parent = null;
        // Make sure this game object has a rigidbody script.
        if (!rigidbody)
        {
            gameObject.AddComponent<Rigidbody>();
        }
        // Set up the rigidbody.
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // We also need to have a collider.
        if (collider)
        {
            collider.enabled = true;
        }
        // Mark the glove as launched
        IsLaunched = true;
        // The power punch effect is added only for the player's car in PowerGloveMode, and only
        // when the prefab is set; it is parented at the glove's origin.
        if (owner && owner.gameObject == SceneManager.instance.PlayerCar && SceneManager.instance.PowerGloveMode && SceneManager.instance.InGamePrefabsData.Other.PowerPunchEffect)
        {
            powerGloveEffect = Instantiate(SceneManager.instance.InGamePrefabsData.Other.PowerPunchEffect) as GameObject;
            powerGloveEffect.transform.parent = transform;
            powerGloveEffect.transform.localPosition = Vector3.zero;
            powerGloveEffect.transform.localRotation = Quaternion.identity;
        }
        OnGloveLaunched();
    }

    public void DestroyGlove(bool immediately = false)
    {
        // Clearing IsLaunched stops Update's flight logic and makes later triggers ignored.
        IsLaunched = false;
        OnGloveDestroyed();
        if (!isHit)
        {
            OnGloveDestroyedNoImpact();
        }
        // When DestroyAfterReachingDistance is off, the object stays in the scene and only its
        // collider changes.
        if (DestroyAfterReachingDistance)
        {
            if (!immediately)
            {
                Destroy(gameObject, destroyDelay);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        if (collider)
        {
            if (!immediately)
            {
                // A glove left to linger becomes a solid collider for its remaining time; an
                // immediate destroy just disables the collider.
                collider.isTrigger = false;
            }
            else
            {
                collider.enabled = false;
            }
        }
    }

    #region Protected methods

    protected void OnGloveLaunched()
    {
        if(emitter)
        {
            emitter.Play(true);
        }
        soundPlayer.RootCatagory = SoundData.CatagoryEnum.Sound;
        soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Derby;
        soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.LaunchingPunch;
        soundPlayer.Play(true);
    }

    protected void OnGloveDestroyed()
    {
        if (emitter)
        {
            emitter.Stop(true);
        }
    }

    protected void OnGloveImpact(Collider other)
    {
        GameObject prefab = SceneManager.instance.InGamePrefabsData.Explosives.PunchImpact;;
        // Another NitroGlove on the other collider gives the PunchHitPunch effect, anything else
        // gives PunchImpact; the effect spawns at the glove with a random rotation and is removed
        // after 3 s.
        if(other.GetComponent<NitroGlove>() != null)
        {
            prefab = SceneManager.instance.InGamePrefabsData.Explosives.PunchHitPunch;
        }

        GameObject instance = Instantiate(prefab) as GameObject;
        instance.transform.position = transform.position;
        instance.transform.rotation = Random.rotation;
        Destroy(instance, 3.0f);

        soundPlayer.RootCatagory = SoundData.CatagoryEnum.Sound;
        soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Derby;
        soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.PunchImpact;
        soundPlayer.Play(true);
    }

    protected void OnGloveDestroyedNoImpact()
    {
        GameObject prefab = SceneManager.instance.InGamePrefabsData.Explosives.PunchFail;
        GameObject instance = Instantiate(prefab) as GameObject;
        instance.transform.position = transform.position;
        instance.transform.rotation = Random.rotation;
        Destroy(instance, 3.0f);

        soundPlayer.RootCatagory = SoundData.CatagoryEnum.Sound;
        soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Derby;
        soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.PunchImpact;
        soundPlayer.Play(true);
    }

	#endregion

    private void OnTriggerEnter(Collider other)
    {
        if (IsLaunched)
        {
            Vector3 dir = transform.forward;
            Vector3 force = dir * KnockbackForce;
            float damage = Damage;
            Rigidbody hitRigidBody = other.attachedRigidbody;

            // The player's own glove in PowerGloveMode scales knockback and damage by the
            // GeneralSettings factors, e.g. a factor of 2 turns 100 knockback into 200.
            if (owner && owner.gameObject == SceneManager.instance.PlayerCar && SceneManager.instance.PowerGloveMode)
            {
                force *= GeneralSettings.Instance.Gameplay.PowerGloveKnockFactor;
                damage *= GeneralSettings.Instance.Gameplay.PowerGloveDamageFactor;
            }
            // Colliders with no attached rigidbody are ignored entirely, so the glove flies on
            // through them.
            if (hitRigidBody)
            {
                
                // Makes sure cars do not punch themselves.
                if (owner == null || hitRigidBody != owner.rigidbody)
                {
                    Punchable punchableObject = hitRigidBody.GetComponent<Punchable>();
                    GameObject punchOwner = null;

                    if (owner)
                    {
                        punchOwner = owner.gameObject;
                    }
                    // Punchable objects handle the hit themselves, with the owner's car as the
                    // source, or the glove itself when there is no owner. Other non-kinematic
                    // bodies get the force times their mass, so the push does not depend on their
                    // mass.
                    if (punchableObject != null)
                    {
                      
                        if (punchOwner)
                        {
                            punchableObject.OnGettingPunched(punchOwner,
                                transform.position, force, dir);
                        }
                        else
                        {
                            punchableObject.OnGettingPunched(gameObject,
                                transform.position, force, dir);
                        }
                        
                    }
						else if (!hitRigidBody.isKinematic)
						{
                           hitRigidBody.AddForceAtPosition(force * hitRigidBody.mass, transform.position);
                        }
                    CarInfo info = hitRigidBody.GetComponent<CarInfo>();
                    if (info)
                    {
                       
                        // Cars also get the mass-scaled force here plus the damage, credited to
                        // the owner's car, or to null when there is no owner.
                        hitRigidBody.AddForceAtPosition(force * hitRigidBody.mass, transform.position);
                        info.ApplyDamage(punchOwner, damage, true, transform.position);
                    }
                    
                    isHit = true;
                    OnGloveImpact(other);
                }
            }
        }
    }
}
