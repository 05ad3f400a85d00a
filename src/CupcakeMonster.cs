/*
 * Drives a floating monster that sleeps until a car reaches the arena, then loops between
 * relocating around a pivot and firing missiles. GoToMood sets the mood and starts the matching
 * coroutine. Each coroutine ends by moving to the next mood, giving Awakened, Idle, Relocating,
 * Shooting, Idle and so on. The parent transform is the pivot, and the monster moves by rotating
 * it. Update handles only the wake-up check and the bobbing in Asleep and Idle.
 */
using UnityEngine;
using System.Collections;

public class CupcakeMonster : MonoBehaviour {
	public enum EMonsterMood { Asleep, Awakened, Relocating, Shooting, Idle }
	public EMonsterMood Mood { get; private set; }


	[System.Serializable]
	public class CupcakeProperties {
		[Range(1, 10)] public float RelocateInterval_Min = 3.0f;
		[Range(1, 10)] public float RelocateInterval_Max = 7.0f;

		[Range(1, 10)] public int NumberOfMissiles_Min = 2;
		[Range(1, 10)] public int NumberOfMissiles_Max = 5;

		[Range(1, 1000)] public float LaunchPower_Min = 10;
		[Range(1, 1000)] public float LaunchPower_Max = 100;

		[Range(0, 180)] public int MoveAngle_Min = 30;
		[Range(0, 180)] public int MoveAngle_Max = 180;

		[Range(1, 180)] public int AngleStep = 30;

		[Range(0, 180)] public int ShootingAngle = 45;
		[Range(0.0f, 3.0f)] public float DelayBeforeShoot = 0.5f;
		[Range(0.0f, 2.0f)] public float ShootAnimationTime = 1.0f;

		public float MovementSpeed = 45;

		public float AwakeningTime = 2.0f;
    }


	public CupcakeProperties Properties;
	public GameObject MissileTemplate;

	public Transform Pivot { get; private set; }
	float relocationBufferedAngle = 0;
	bool awakened = false;	

	SoundPlayer soundPlayer;

	#region ------------------------------------------------------ MONOBEHAVIOR
	void Start() {
		Pivot = transform.parent;
		soundPlayer = GetComponent<SoundPlayer>();
		Mood = EMonsterMood.Asleep;
	}

	float sinInput = 0;
	void Update() {
		// Starts once and awakes
		if (Mood == EMonsterMood.Asleep && !awakened) {
			if (SceneManager.instance != null) {
				if (SceneManager.instance.CarsReachedArena > 0) {
					GoToMood(EMonsterMood.Awakened);
				}
			}
		}

		switch (Mood) {
			case EMonsterMood.Asleep:
				// The per-frame vertical offset follows cos(4t), moving the body up and down.
				transform.Translate(0, Mathf.Cos(sinInput * 4) * 0.1f, 0, Space.World);
				sinInput += Time.deltaTime;
				break;
			case EMonsterMood.Awakened:
				break;
			case EMonsterMood.Relocating:
				break;
			case EMonsterMood.Shooting:
				break;
			case EMonsterMood.Idle:
				transform.Translate(0, Mathf.Cos(sinInput * 4) * 0.1f, 0, Space.World);
				sinInput += Time.deltaTime;
				break;
		}
	}
	#endregion MONOBEHAVIOR

	#region ------------------------------------------------------ BEHAVIOR
	IEnumerator Awaken() {
		soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.CupcakeWake;
		soundPlayer.Pitch = 1;
		soundPlayer.Play(true);
		yield return new WaitForSeconds(Properties.AwakeningTime);
		
		// Transition
		Mood = EMonsterMood.Idle;
		// Idle(0) starts directly instead of through GoToMood, so the first relocation follows
		// wake-up without the random wait.
		StartCoroutine(Idle(0));
	}

	IEnumerator Idle(float time) {
		yield return new WaitForSeconds(time);
		NextLocation();
		GoToMood(EMonsterMood.Relocating);
	}

	IEnumerator Relocate() {
		// Integer Random.Range excludes its upper end, giving -1 or 0, and Mathf.Sign turns 0 into
		// 1, so the direction is -1 or 1.
		float direction = Mathf.Sign(Random.Range(-1, 1));
		
		// The last step can overshoot by up to one frame's step; with MovementSpeed 45, a 90
		// degree move takes about two seconds.
		while (relocationBufferedAngle > 0.0f) {
			float step = Properties.MovementSpeed * Time.deltaTime;

			relocationBufferedAngle -= step;
			Pivot.Rotate(0, direction * step, 0, Space.Self);
			yield return 1;
		}
		GoToMood(EMonsterMood.Shooting);
	}

	IEnumerator Shoot() {
		soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.CupcakeAttack;
		soundPlayer.Pitch = Random.Range(0.75f, 1.25f);
		soundPlayer.Play(true);

		// First delay
		yield return new WaitForSeconds(Properties.DelayBeforeShoot);

		// Rotate body for a bit
		iTween.RotateAdd(gameObject,
			iTween.Hash("y", 360, "space", Space.Self, "time", Properties.ShootAnimationTime));

		// Start launching missiles
		int numOfMissiles = Random.Range(Properties.NumberOfMissiles_Min, Properties.NumberOfMissiles_Max + 1);
		// The integer upper bound is exclusive, so the +1 makes the maximum reachable: 2 and 5
		// give 2 to 5 missiles. All of them launch in the frame the spin starts.
		for (int i = 0; i < numOfMissiles; i++) {
			LaunchMissile();
		}

		// The spin is waited out before returning to Idle, which then waits a random relocate
		// interval.
		yield return new WaitForSeconds(Properties.ShootAnimationTime);

		// Back to  normal
		GoToMood(EMonsterMood.Idle);
	}
	#endregion BEHAVIOR

	#region ------------------------------------------------------ INTERNAL
	void GoToMood(EMonsterMood newMood) {
		Mood = newMood;
		switch (newMood) {
			case EMonsterMood.Asleep:
				break;
			case EMonsterMood.Awakened:
				StartCoroutine(Awaken());
				break;
			case EMonsterMood.Relocating:
				StartCoroutine(Relocate());
			    break;
			case EMonsterMood.Shooting:
				StartCoroutine(Shoot());
				break;
			case EMonsterMood.Idle:
				StartCoroutine(Idle(Random.Range(Properties.RelocateInterval_Min, Properties.RelocateInterval_Max)));
				break;
		}
	}

	void NextLocation() {
		// Angles are counted in whole AngleSteps. With 30, 180 and step 30, Random.Range(1, 7)
		// gives 1 to 6 steps, so 30 to 180 degrees.
		int MinAngle = Properties.MoveAngle_Min / Properties.AngleStep;
		int MaxAngle = Properties.MoveAngle_Max / Properties.AngleStep;

		// The division rounds down first, so MoveAngle_Min 45 with step 30 still allows a 30
		// degree move.
		relocationBufferedAngle = Random.Range(MinAngle, MaxAngle + 1) * Properties.AngleStep;
	}
	#endregion INTERNAL

	void LaunchMissile() {
		// Heading spreads the missiles across ShootingAngle around the pivot's backward direction:
		// 45 gives -22.5 to 22.5 degrees.
		if (MissileTemplate) {
			// Choose random direction inside the shooting angle
			float Heading = Properties.ShootingAngle * Random.Range(-0.5f, 0.5f);

			// Start missile
			var _go = Instantiate(MissileTemplate,
				transform.position,
				Quaternion.LookRotation(Quaternion.Euler(0, Heading, 0) * -Pivot.transform.forward, transform.up)) as GameObject;

			Rigidbody rb = _go.GetComponent<Rigidbody>();

			// Choose random power
			float LaunchPower = Random.Range(Properties.LaunchPower_Min, Properties.LaunchPower_Max);

			// Add Force
			if (rb) {
				// The added half of world up lifts the launch; for a level forward the missile
				// leaves about 26.6 degrees above horizontal at roughly 1.12 times LaunchPower.
				rb.velocity = (_go.transform.forward + Vector3.up * 0.5f) * LaunchPower;
			}
		}
	}
}
