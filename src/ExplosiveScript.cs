/*
 * Resolves an explosion on demand. Detonate collects the rigidbodies in range and chooses the
 * damage from the shared damage asset or the serialized value. It applies that damage either to
 * the triggering car only or to every body found, and reports each car hit to SceneManager by
 * explosive type. It then spawns a short-lived effect, plays the sound and places the ground
 * decal, and can destroy itself. The overloads first overwrite position, radius, damage, force or
 * type, and then run the same path.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosiveScript : MonoBehaviour {

	public enum ExplosiveType{
		Rocket,
		Barrel,
		Mine,
		SeaMine,
		Bomb,
		HalfBomb,
		Other
	}
    [SerializeField]
    ExplosiveType explosiveType = ExplosiveType.Other;

    [SerializeField]
    float explosionRadius = 5;
    [SerializeField]
    LayerMask affectedLayer;
    [SerializeField]
    bool useDamageDistribution = true;
	[SerializeField]
	bool useDamageAsset = true;
	[SerializeField]
	[Tooltip("The full damage of the explosion, it also represents the power of the explosion")]
	[ShowIfBool("useDamageAsset", false)]
    float damage = 20;
    /// <summary>
    /// When set and a triggerer is given, only that car is damaged, even if other bodies are inside
    /// the radius.
    /// </summary>
    [SerializeField]
    bool damageTriggererOnly = false;
    [SerializeField]
    bool explodeDestroysSelf = true;
	[SerializeField]
	bool applyExplosionForce = true;
	[SerializeField]
	[ShowIfBool("applyExplosionForce", true)]
	float explosionForce = 1000;
	
	[SerializeField]
	bool applySpeedReduction = false;
	[ShowIfBool("applySpeedReduction", true)]
	[SerializeField]
	float reductionRate = 0.3f;
	[SerializeField]
    [Tooltip("If null, it will use the default explosion that is assigned in InGamePrefabsData")]
	GameObject ExplosionPrefab;
	
    SoundPlayer soundPlayer;

    /// <summary>
    /// Set only when the object destroys itself, so an explosive that survives can be detonated
    /// again.
    /// </summary>
    bool isDetonated = false;

	GroundDecal explosionDecal = null;

	void OnValidate()
	{
		damage = Mathf.Max(damage, 0);
	}

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }

    void Start()
    {
        soundPlayer = GetComponent<SoundPlayer>();
		explosionDecal = GetComponentInChildren<GroundDecal>();
    }

    void Update()
    {

    }

	/// <summary>
	/// Places the child GroundDecal with a ray cast from 2 units above the explosion down to 100
	/// units. If nothing is hit, the decal stays where it is and does not play.
	/// </summary>
	protected virtual void OnExplode()
	{
		if(explosionDecal)
		{
			RaycastHit hit;
			Vector3 start = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
            Vector3 direction = -Vector3.up;
            float distance = 100.0f;
            // The mask selects layer 12 only.
            int layerMask = 1 << 12;
			if( Physics.Raycast(start, direction, out hit, distance, layerMask))
			{
				explosionDecal.transform.position = new Vector3(hit.point.x, hit.point.y + 0.5f, hit.point.z);
                // The decal faces along the surface normal, with a random spin around world Y so
                // repeated blasts do not look identical.
                explosionDecal.transform.rotation = Quaternion.LookRotation(hit.normal, (Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.right));
				explosionDecal.Play();

			}
			
		}
	}
	
	// Call this to explode
	public void Detonate( CarInfo triggerer )
	{
        if (isDetonated)
            return;
		
		// This sets the field itself, so later detonations stay forceless unless the six-argument
		// overload gives a non-zero force.
		if(!applyExplosionForce)
		{
			explosionForce = 0;
		}

		// Gathered up front even when only the triggerer is damaged.
		List<Rigidbody> rigidbodies = getOverlappingRigidbodies();
		float totalDamageApplied = 0;

        float appliedDamage = damage;
		// Only Barrel, Mine, SeaMine, HalfBomb and Bomb have asset values; Rocket and Other keep
		// the serialized damage.
		if(useDamageAsset)
		{
			switch(explosiveType)
			{
				case ExplosiveType.Barrel:
					appliedDamage = (float)SceneManager.instance.DamageData.Explosives.Barrel;
					break;
				case ExplosiveType.Mine:
					appliedDamage = (float)SceneManager.instance.DamageData.Explosives.Mine;
					break;
				case ExplosiveType.SeaMine:
					appliedDamage = (float)SceneManager.instance.DamageData.Explosives.SeaMine;
					break;
				case ExplosiveType.HalfBomb:
					appliedDamage = (float)SceneManager.instance.DamageData.Explosives.HalfBomb;
					break;
				case ExplosiveType.Bomb:
					appliedDamage = (float)SceneManager.instance.DamageData.Explosives.Bomb;
					break;
			}
		}
        
        // A null triggerer always takes the area branch, even when damageTriggererOnly is set.
        if (triggerer != null && damageTriggererOnly)
        {
            totalDamageApplied = GameTools.ApplyExplosionDamage(triggerer.gameObject, triggerer, transform.position, explosionForce, explosionRadius, appliedDamage, useDamageDistribution);
            switch (explosiveType)
            {
                case ExplosiveType.Rocket:
                    SceneManager.instance.OnCarReceiveRocketDamage(triggerer, GetComponent<Rocket>(), totalDamageApplied);

                    break;
                case ExplosiveType.Mine:
				case ExplosiveType.SeaMine:
				case ExplosiveType.Bomb:
				case ExplosiveType.HalfBomb:
                    SceneManager.instance.OnCarReceiveMineDamage(triggerer, GetComponent<Mine>(), totalDamageApplied);
                    break;
                case ExplosiveType.Barrel:
                    SceneManager.instance.OnCarReceiveBarrelDamage(triggerer, GetComponent<ExplosiveBarrel>(), totalDamageApplied);
                    break;
                case ExplosiveType.Other:
                    break;
                default:
                    break;
            }
			
			if(applySpeedReduction)
			{
				CarController carController = triggerer.GetComponent<CarController>();
				if(carController)
				{
					// Caps the car's velocity at CurrentSpeed × (1 − reductionRate): a speed of 30
					// and a rate of 0.3 give a cap of 21. It only slows the car and never speeds
					// it up.
					triggerer.rigidbody.velocity = Vector3.ClampMagnitude(triggerer.rigidbody.velocity, carController.CurrentSpeed - carController.CurrentSpeed * reductionRate);
				}
			}
        }
        else
        {
			
	        // Each rigidbody appears once, so every body is damaged once. totalDamageApplied holds
	        // only the current body's amount when it is reported.
	        for( int i = 0; i < rigidbodies.Count; ++i )
	        {
	            totalDamageApplied = GameTools.ApplyExplosionDamage(rigidbodies[i].gameObject, triggerer, transform.position, explosionForce, explosionRadius, appliedDamage, useDamageDistribution);
	
	            CarInfo carInfo = rigidbodies[i].GetComponent<CarInfo>();
	            if (carInfo != null)
	            {
	                switch (explosiveType)
	                {
	                    case ExplosiveType.Rocket:
	                        SceneManager.instance.OnCarReceiveRocketDamage(carInfo, GetComponent<Rocket>(), totalDamageApplied);
	
	                        break;
	                    case ExplosiveType.Mine:
					    case ExplosiveType.SeaMine:
						case ExplosiveType.Bomb:
						case ExplosiveType.HalfBomb:
	                        SceneManager.instance.OnCarReceiveMineDamage(carInfo, GetComponent<Mine>(), totalDamageApplied);
	                        break;
	                    case ExplosiveType.Barrel:
	                        SceneManager.instance.OnCarReceiveBarrelDamage(carInfo, GetComponent<ExplosiveBarrel>(), totalDamageApplied);
	                        break;
	                    case ExplosiveType.Other:
	                        break;
	                    default:
	                        break;
	                }
					
					if(applySpeedReduction)
					{
						CarController carController = carInfo.GetComponent<CarController>();
						if(carController)
						{
							carInfo.rigidbody.velocity = Vector3.ClampMagnitude(carInfo.rigidbody.velocity, carController.CurrentSpeed - carController.CurrentSpeed * reductionRate);
						}
					}
	            }
	        }
        }

        
		Vector3 explosionPosition = transform.position;
		// A serialized prefab overrides the defaults, and every effect instance is destroyed after
		// 5 seconds.
		if( ExplosionPrefab != null )
		{
			Destroy(Instantiate(ExplosionPrefab, explosionPosition, GameTools.GetRandomRotation(Vector3.up)) as GameObject, 5.0f);
		}
		else
		{
			
			GameObject prefab = null;
			// Only Barrel and Mine have their own effects; SeaMine, Bomb, HalfBomb, Rocket and
			// Other use the default explosion.
			switch(explosiveType)
			{
				case ExplosiveType.Barrel:
					prefab = SceneManager.instance.InGamePrefabsData.Explosives.Barrel;
					break;
				case ExplosiveType.Mine:
					prefab = SceneManager.instance.InGamePrefabsData.Explosives.DirtExplosion;
					break;
				
				default:
					prefab = SceneManager.instance.InGamePrefabsData.Explosives.DefaultExplosion;
					break;
			}
			
			
			Destroy(Instantiate(prefab, explosionPosition, GameTools.GetRandomRotation(Vector3.up)) as GameObject, 5.0f);
		}

        if (soundPlayer != null)
        {
            soundPlayer.Play(true);
        }

        OnExplode();

        // Without self-destruction the guard flag stays false, and the object remains in the
        // scene.
        if (explodeDestroysSelf)
        {
            isDetonated = true;
            Destroy(gameObject);
        }
    }
    
    // Call this if you want to detonate manually, it's useful for missiles that require there own explosive logic to detonate
    public void Detonate(CarInfo triggerer, ExplosiveType type)
    {
        // The type change is kept on the object and applies to any later detonation.
        explosiveType = type;
        Detonate(triggerer);
    }

    public void Detonate(CarInfo triggerer, Vector3 detonationPoint, float detonationRadius, float detonationDamage, ExplosiveType type)
    {
        transform.position = detonationPoint;
        explosionRadius = detonationRadius;
        damage = detonationDamage;
        explosiveType = type;
        Detonate(triggerer);
    }

    /// <summary>
    /// A non-zero force turns force back on, even after an earlier detonation zeroed it. A force of
    /// 0 leaves the current flag as it is.
    /// </summary>
    public void Detonate(CarInfo triggerer, Vector3 detonationPoint, float detonationRadius, float detonationDamage, float detonationForce, ExplosiveType type)
    {
        transform.position = detonationPoint;
        explosionRadius = detonationRadius;
        damage = detonationDamage;
		explosionForce = detonationForce;
		if(explosionForce != 0)
		{
			applyExplosionForce = true;
		}
        explosiveType = type;
        Detonate(triggerer);
    }

    /// <summary>
    /// Maps each collider in the radius to a rigidbody: first its own, then one in its children,
    /// then one in its parents. Colliders without any rigidbody are dropped.
    /// </summary>
    List<Rigidbody> getOverlappingRigidbodies()
    {
        List<Rigidbody> rigidbodyList = new List<Rigidbody>();
        List<Collider> hitColliders = new List<Collider>(Physics.OverlapSphere(transform.position, explosionRadius, affectedLayer));
        // Keeps the explosive's own collider out of the results.
        hitColliders.Remove(this.collider);
        for (int i = hitColliders.Count - 1; i >= 0; i--)
        {
            // Wheel colliders are skipped; the car body is reached through the car's other
            // colliders.
            if (hitColliders[i].GetType() != typeof(WheelCollider))
            {
                var rb = hitColliders[i].rigidbody;
                if (rb == null)
                {
                    rb = hitColliders[i].GetComponentInChildren<Rigidbody>();
                    if (rb == null)
                    {
                        rb = hitColliders[i].GetComponentInParent<Rigidbody>();
                        if (rb != null)
                        {
                            // Several colliders on one car share a rigidbody, and the Contains
                            // checks keep it from being damaged more than once.
                            if (!rigidbodyList.Contains(rb))
                                rigidbodyList.Add(rb);
                        }
                    }
                    else
                    {
                        if (!rigidbodyList.Contains(rb))
                            rigidbodyList.Add(rb);
                    }
                }
                else
                {
                    if (!rigidbodyList.Contains(rb))
                        rigidbodyList.Add(rb);
                }
            }
        }
        return rigidbodyList;
    }
}
