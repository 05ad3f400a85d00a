/*
 * Short-lived physics projectile that knocks cars upward. Start sets a spin, and Update counts
 * LifeSpan down and self-explodes when it runs out. A collision with a TargetLayers object that
 * has a parent Rigidbody explodes it against that body.
 */
using UnityEngine;

public class CupcakeMissile : MonoBehaviour {
	Rigidbody rb;

	public LayerMask TargetLayers;

	[Range(0.0f, 10.0f)] public float LifeSpan = 5.0f;
	[Range(0, 10000)] public float KnockPower = 50.0f;

	public GameObject ExplosionTemplate = null;


	public float LifeTimeLeft { get; private set; }
	public bool IsDestroyed { get; private set; }

	#region -------------------------------------------------- MONOBEHAVIOR
	void Start() {
		LifeTimeLeft = LifeSpan;
		rb = GetComponent<Rigidbody>();
		rb.AddTorque(5, 0, 0, ForceMode.VelocityChange);
	}

	void Update () {
		LifeTimeLeft -= Time.deltaTime;		
		if (LifeTimeLeft < 0) {
			Explode(null);
		}
	}


	void OnCollisionEnter(Collision col) {
		// IsDestroyed stops a second collision from exploding the missile again before the
		// deferred Destroy takes effect.
		if (!IsDestroyed && GameTools.IsInLayerMask(col.gameObject, TargetLayers)) {			
			var TargetRb = col.gameObject.GetComponentInParent<Rigidbody>();
			if (TargetRb) {
				Explode(TargetRb);
			}
		}
	}
	#endregion MONOBEHAVIOR

	#region -------------------------------------------------- INTERNAL
	void Explode(Rigidbody target) {

        if(target != null)
        {
            // The force is scaled by the target's mass, so every car gets the same upward push:
            // KnockPower 50 on mass 1200 applies 60000, at the missile's position.
            target.AddForceAtPosition(Vector3.up * KnockPower * target.mass, transform.position);
        }

        if (ExplosionTemplate) {
			var expl = Instantiate(ExplosionTemplate, transform.position, GameTools.GetRandomRotation(Vector3.up)) as GameObject;
			Destroy(expl, 2.5f);
		}

		IsDestroyed = true;
		Destroy(gameObject);
	}


	#endregion INTERNAL
}
