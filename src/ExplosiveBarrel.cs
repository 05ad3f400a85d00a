/*
 * Makes a punchable barrel that arms when punched or triggered, then explodes when its countdown
 * runs out or when it hits something in the affected layers while armed. Explode only sets a flag;
 * LateUpdate performs the detonation and reports it with the triggering car.
 */
using System.Linq;
using UnityEngine;

public class ExplosiveBarrel : Punchable
{
	#region Fields
	[SerializeField]
	private float timeToExplode = 3f;

	private bool isActivated = false;
	private bool markedToBeExploded = false;
	private CarInfo lastTriggerer;
	private ExplosiveScript explosive;

	[SerializeField]
	private LayerMask AffectedLayers = 1 << 10;
	#endregion

	#region Properties
	public CarInfo Triggerer
	{
		get
		{
			return lastTriggerer;
		}
	}
	#endregion

	#region Monobehaviour Event Methods
	// Use this for initialization
	void Start()
	{
		Radar.AddDetectable(this);
		explosive = this.GetComponent<ExplosiveScript>();
	}

	void OnValidate()
	{
		timeToExplode = Mathf.Max(timeToExplode, 0);
	}

	// Update is called once per frame
	void Update()
	{
		// timeToExplode is spent in place as the remaining time and is not reset after arming.
		if (isActivated && !markedToBeExploded)
		{
			timeToExplode -= Time.deltaTime;
			if (timeToExplode <= 0)
			{
				Explode();
			}
		}
	}

	void LateUpdate()
	{
		if (markedToBeExploded)
		{
			SceneManager.instance.OnDetonateBarrel(lastTriggerer, this);
			explosive.Detonate(lastTriggerer);
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (isActivated && GameTools.IsInLayerMask(col.gameObject, AffectedLayers))
		{
			Explode();
		}
	}
	#endregion

	public void Explode()
	{
		if (!markedToBeExploded)
		{
			markedToBeExploded = true;
		}
	}

	public override void OnGettingPunched(GameObject other, Vector3 punchPosition, Vector3 punchForce, Vector3 punchDirection)
	{
		base.OnGettingPunched(other, punchPosition, punchForce, punchDirection);

		// The vertical part is removed, so the impulse of 50 times the punch direction pushes the
		// barrel along the ground only.
		Vector3 upwards = punchDirection;
		upwards.y = 0;

		this.rigidbody.AddForce(upwards * 50, ForceMode.Impulse);
		TriggerBarrel(other.GetComponent<CarInfo>());


		SceneManager.instance.OnBarrelReceivePunch(lastTriggerer, this);
	}

	/// <summary>
	/// Triggers the barrel.
	/// </summary>
	public void TriggerBarrel(CarInfo triggerer)
	{
		// Only the first trigger counts: later calls keep the first triggerer and do not restart
		// the countdown.
		if (!isActivated)
		{
			isActivated = true;
			lastTriggerer = triggerer;
		}
	}

	/// <summary>
	/// Triggers the barrel with the specified time.
	/// </summary>
	/// <param name="time">Time.</param>
	public void TriggerBarrel(CarInfo triggerer, float time)
	{
		// The new time is applied only if the barrel is not yet armed.
		if (!isActivated)
		{
			timeToExplode = time;
			TriggerBarrel(triggerer);
		}
	}
}
