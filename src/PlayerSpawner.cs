/*
 * Places the local player and optional AI cars in drag road lanes when the scene starts, and later
 * respawns cars that call RespawnCar. RespawnCar queues one RespawnDelay per car, and Update
 * counts it down before moving the car to a random point in the respawn region. A respawn of the
 * player's car also starts a sprite fade: in, hold, then out. Each spawner adds itself to a static
 * list in Start and removes itself in OnDestroy, and GetFirstSpawner reads that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerSpawner : MonoBehaviour
{

	[Serializable]
	public class RespawnRegion
	{
		public Vector3 Center;
		public float Radius = 20f;
		public RespawnRegion()
		{
		}
		public Vector3 GetRandomPoint()
		{
			// The point is sampled inside a sphere and then flattened to the centre height. It
			// lands within Radius of the centre on the horizontal plane.
			Vector3 point = (Center + (UnityEngine.Random.insideUnitSphere * Radius));
			point.y = Center.y;
			return point;
		}
	}
	[Serializable]
	public class PlayerRespawnFadeData
	{
		public tk2dSprite Sprite;
		[Range(0f, 3f)]
		public float FadeIn = 0.5f;
		[Range(0f, 3f)]
		public float Delay = 0.5f;
		[Range(0f, 3f)]
		public float FadeOut = 0.25f;
		enum PhaseEnum { FadeIn,Delay,FadeOut,None }
		float currentAlpha;
		PhaseEnum phase = PhaseEnum.None;
		float timer;
		public bool isStarted { get; private set; }
		public void Initialize()
		{

			// currentAlpha is still 0 here, so the sprite starts fully transparent.
			Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, currentAlpha);

		}
		public void StartFade()
		{
			isStarted = true;
			phase = PhaseEnum.FadeIn;
			timer = FadeIn;
		}
		public void Update()
		{
			if (isStarted)
			{
				timer -= Time.deltaTime;
				switch (phase)
				{
					case PhaseEnum.FadeIn:
						// With FadeIn 0.5 and 0.25 s elapsed, the timer is 0.25, t is 0.5 and
						// alpha is 0.5. Mathf.Lerp clamps t, so an overshoot past zero gives 1.
						currentAlpha = Mathf.Lerp(0f, 1f, 1f - timer / FadeIn);
						break;
					case PhaseEnum.Delay:
						currentAlpha = 1f;
						break;
					case PhaseEnum.FadeOut:
						currentAlpha = Mathf.Lerp(1f, 0f, 1f - timer / FadeOut);
						break;
				}
				UpdateAlpha();
				// Any time left over past zero is dropped, because the next phase starts from its
				// full duration.
				if (timer <= 0f)
				{
					if (phase == PhaseEnum.FadeIn)
					{
						timer = Delay;
						phase = PhaseEnum.Delay;
					}
					else if (phase == PhaseEnum.Delay)
					{
						timer = FadeOut;
						phase = PhaseEnum.FadeOut;
					}
					else if (phase == PhaseEnum.FadeOut)
					{
						isStarted = false;
						phase = PhaseEnum.None;
					}
				}
			}
		}
		void UpdateAlpha()
		{
			Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, currentAlpha);
		}
	}

	public int SpawnLaneIndex;

	public bool ShouldSpawnAI;

	[ShowIfBoolAttribute("ShouldSpawnAI",true)]
	public int AICount = 4;
	[Range(0f,10f)]
	public float RespawnTime = 1f;

	[SerializeField]
	bool useCustomSpawnPoint;
	[ShowIfBool("useCustomSpawnPoint", true), SerializeField]
	Vector3 customSpawnPoint;

	public RespawnRegion PlayerRespawnRegion;
	public PlayerRespawnFadeData Fade;

	public class RespawnDelay
	{
		public float RemainingTime;
		public CarInfo Car;
		public RespawnDelay(CarInfo whichCar,float delay)
		{
			Car = whichCar;
			RemainingTime = delay;
		}
		/// <summary>
		/// Tick the Delay by deltatime seconds and return if it's time to respawn the car or not
		/// </summary>
		/// <param name="deltaTime"></param>
		/// <returns></returns>
		public bool Tick(float deltaTime)
		{
			RemainingTime -= deltaTime;
			if (RemainingTime <= 0f)
			{
				return true;
			}
			return false;
		}
		public void CallCarRespawn()
		{
			if (Car != null && Car.isExploded == false)
			{
				Car.OnRespawn();
			}
		}

	}

	List<RespawnDelay> respawnDelays = new List<RespawnDelay>();
	void OnValidate()
	{
		// Keeps AICount between 0 and 10 when edited in the inspector.
		AICount = Mathf.Clamp(AICount, 0, 10);
	}


	void OnDrawGizmosSelected()
	{
		if (useCustomSpawnPoint)
		{
			Vector3 pos = transform.TransformPoint(customSpawnPoint);
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(pos, 2f); 
		}

		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(PlayerRespawnRegion.Center, PlayerRespawnRegion.Radius);
	}

	void Start()
	{

		// Iterates backwards because DestroyImmediate removes each child at once, which shifts the
		// indices of the later children.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}


		//Spawn Player
		CarInfo.currentIndex = 0;
		// The player's car prefab is chosen by the car body tier stored in persistent data, with 0
		// as the default.
		int index = MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Carbody, 0);
		GameObject refCar = SceneManager.instance.CarComponentsData.Cars.Types[index].Prefab;
		GameObject car = SpawnCarAtIndex(refCar, SpawnLaneIndex,true);
		car.GetComponent<CarInfo>().Initialize("Player");

		//Spawn AI
		if (ShouldSpawnAI)
		{
			SpawnAI();
		}

		Fade.Initialize();
		// A spawner is added to the static list only after its cars are spawned.
		spawners.Add(this);

	}


	static List<PlayerSpawner> spawners = new List<PlayerSpawner>();
	public static PlayerSpawner GetFirstSpawner()
	{
		if (spawners.Count == 0)
			return null;
		return spawners[0];
	}
	void OnDestroy()
	{
		spawners.Remove(this);
	}
	GameObject SpawnCarAtIndex(GameObject prefab, int index, bool isLocalPlayer = false)
	{


		GameObject car = (GameObject.Instantiate(prefab) as GameObject);
		car.transform.parent = transform;
		if (useCustomSpawnPoint)
		{
			car.transform.localPosition = customSpawnPoint;
		}
		else
		{
			car.transform.localPosition = Vector3.zero;
		}

		car.transform.localRotation = Quaternion.identity;
		// The local position is only a starting point. The x coordinate is then replaced by the
		// world x of the lane, so the lane sets the sideways position whether or not the custom
		// point is used.
		car.transform.position = new Vector3(SceneManager.instance.DragRoad.IndexToLane(index), car.transform.position.y, car.transform.position.z);
		if (isLocalPlayer)
		{
			SceneManager.instance.SetLocalPlayer(car, false);
		}
		car.GetComponent<CarController>().enabled = true;
		DragControl dragCar = car.GetComponent<DragControl>();
		dragCar.SetLane(index);
		SceneManager.instance.OnSpawnCar(car.GetComponent<CarInfo>());
		return car;
	}

	void SpawnAI()
	{
		List<AIProfile> profilesList = SceneManager.instance.AIProfilesData.GetAIProfilesBasedOnLevel();

		int lane = 0;

		// Every AI car takes the first profile, and that profile is removed afterwards. The loop
		// stops when AICount cars exist, the profiles run out, or the lanes run out.
		for (int i = 0; i < AICount && profilesList.Count > 0; i++)
		{

			GameObject AiPrefab = profilesList[0].AICarPrefab;

			// Skips the player's lane. With SpawnLaneIndex 1 and AICount 3, cars go to lanes 0, 2
			// and 3; spawning stops when the lanes run out.
			if (lane == SpawnLaneIndex)
			{
				lane++;
			}
			if (lane >= SceneManager.instance.DragRoad.NumberOfLanes)
			{
				break;
			}

			GameObject aiCar = SpawnCarAtIndex(AiPrefab, lane, false);
			aiCar.GetComponent<CarInfo>().Initialize(profilesList[0].Name, Color.white);
			aiCar.GetComponent<AIControl>().SetDifficultyLevel(profilesList[0].Difficulty);
			// Remove from profilesList
			profilesList.RemoveAt(0);

			//Add place indicator eye of sauron
			PlaceIndicator indicator = aiCar.AddComponent<PlaceIndicator>();
			indicator.UseCustomColorProperty = true;
			indicator.ColorProperty = "_Color";
			indicator.IndicatorPrefab = SceneManager.instance.InGamePrefabsData.UI.CarsIndicator;

			lane++;
		}

	}
	// Update is called once per frame
	void Update()
	{

		// Iterates backwards so that RemoveAt does not skip the next entry. A car that exploded
		// during its delay is dropped without being respawned.
		for (int i = respawnDelays.Count - 1; i >= 0; i--)
		{
			if (respawnDelays[i].Tick(Time.deltaTime))
			{
				if (respawnDelays[i].Car != null && respawnDelays[i].Car.isExploded == false)
				{
					Respawn(respawnDelays[i].Car);
				}
				respawnDelays.RemoveAt(i);
			}
		}
		Fade.Update();
	}

	void Respawn(CarInfo whichCar)
	{
		Vector3 respawnPoint = PlayerRespawnRegion.GetRandomPoint();
		whichCar.transform.position = respawnPoint;
		// Clearing both velocities keeps the car from carrying its fall motion into the new spot.
		whichCar.rigidbody.velocity = Vector3.zero;
		whichCar.rigidbody.angularVelocity = Vector3.zero;
		// Faces the car in a random direction around the vertical axis.
		whichCar.transform.rotation = Quaternion.LookRotation((Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.forward));

		whichCar.OnRespawn();

	}
	public void RespawnCar(CarInfo whichCar, bool causeFallDamage = true, bool noDelay = false)
	{
		if (whichCar == null)
		{
			return;
		}
		// A car that is already waiting to respawn is ignored, so repeated calls neither add
		// damage nor queue a second delay.
		int index = respawnDelays.FindIndex(x => x.Car == whichCar);
		//Respawn Player 
		if (index < 0) //if not already
		{

			if (causeFallDamage)
			{
				whichCar.ApplyDamage(gameObject, SceneManager.instance.DamageData.Other.FallDamage.Value);
			}
			// noDelay respawns the car immediately and skips the player fade.
			if (noDelay)
			{
				Respawn(whichCar);
			}
			else
			{
				respawnDelays.Add(new RespawnDelay(whichCar, RespawnTime));
				if (!whichCar.IsAICar)
				{
					Fade.StartFade();
				}

			}
		}


	}
}
