using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The arena's hazards: explosive barrels on every map, and one map hazard each: the
		// swinging axe (Map1), the temple guardian (Map2), the cupcake monster (Map3) and the
		// crumbling Grand Canyon (Map4); the message board the canyon writes on.
		static void RaceHazards(SceneManager scene)
		{
			HazardPrefabs();
			foreach (Vector3 at in new[] { new Vector3(-15, 0.5f, 15), new Vector3(15, 0.5f, 15), new Vector3(-15, 0.5f, -15), new Vector3(15, 0.5f, -15) })
				((GameObject)Object.Instantiate(EngineHost.FindAsset("Barrel", typeof(GameObject)), at + new Vector3(0, 0, ArenaZ), Quaternion.identity)).name = "Barrel";

			MessageManager board = Add<MessageManager>("Messages", EngineHost.Find("UI"));
			board.transform.localPosition = new Vector3(0, 2, 10);
			Add<tk2dTextMesh>("Message", board.gameObject);

			switch (Application.loadedLevel)
			{
				case 3: Axe(); break;
				case 4: Guardian(); break;
				case 5: Cupcake(); break;
				case 6: Canyon(scene); break;
			}
		}

		// The axe swinging over the arena's middle: its blade is a trigger.
		static void Axe()
		{
			BoxCollider blade = Add<BoxCollider>("Axe");
			blade.isTrigger = true;
			blade.size = new Vector3(2, 8, 6);
			blade.transform.position = new Vector3(0, 4, ArenaZ);
			Swing swing = blade.gameObject.AddComponent<Swing>();
			swing.Speed = 2;
			swing.SpeedReduction = 0.5f;
			Sound(blade.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Drag).DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.AxeSwingHit;
		}

		// The stone guardian in the arena's middle (tagged, so its damage counts as the
		// guardian's); it leaps 10 high, within 45 of its start, and its shockwave pushes bodies
		// away at 10 to 30 a second (a force of 500 to 1500 over a 0.02 s physics step).
		static void Guardian()
		{
			TempleGuardian guardian = Add<TempleGuardian>("TempleGuardian");
			guardian.gameObject.tag = "guardian";
			guardian.transform.position = new Vector3(0, 0, ArenaZ);
			guardian.DamageLayers = guardian.ShockwaveLayers = 1 << CarLayer | 1 << PickupLayer;
			guardian.ArenaRadius = 45;
			guardian.JumpHeight = 10;
			guardian.MaxShockwaveForce = 1500;
			guardian.MinShockwaveForce = 500;
			ParticleSystem dust = Add<ParticleSystem>("JumpDust", guardian.gameObject);
			Set(guardian, "jumpParticles", dust);
			Sound(dust.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Derby);
			Sound(guardian.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Derby);
		}

		// The cupcake monster hovering past the arena's far edge; its pivot in the middle turns it
		// around the arena, and it fires its missiles back across it.
		static void Cupcake()
		{
			GameObject pivot = Obj("CupcakePivot");
			pivot.transform.position = new Vector3(0, 0, ArenaZ);
			CupcakeMonster monster = Add<CupcakeMonster>("CupcakeMonster", pivot);
			monster.transform.localPosition = new Vector3(0, 10, ArenaHalfSize + 5);
			monster.MissileTemplate = (GameObject)EngineHost.FindAsset("CupcakeMissile", typeof(GameObject));
			Sound(monster.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Derby);
		}

		// The Grand Canyon: the floor keeps its middle, and four ledges around it crumble; the AI's
		// waypoints on a ledge go with it.
		static void Canyon(SceneManager scene)
		{
			EngineHost.Find("ArenaFloor").GetComponent<BoxCollider>().size = new Vector3(ArenaHalfSize, 1, ArenaHalfSize);
			GrandCanyon canyon = Add<GrandCanyon>("GrandCanyon");
			GrandCanyon.CrackableLevel ledges = new GrandCanyon.CrackableLevel { Chunks = new List<GameObject>() };
			for (int i = 0; i < 4; i++)
			{
				GameObject ledge = Obj("Ledge" + i, canyon.gameObject);
				ledge.layer = GroundLayer;
				Vector3 outward = Quaternion.Euler(0, 90 * i, 0) * Vector3.forward;
				ledge.transform.position = new Vector3(0, -0.5f, ArenaZ) + outward * (ArenaHalfSize * 0.75f);
				ledge.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
				ledge.AddComponent<BoxCollider>().size = new Vector3(ArenaHalfSize * 2, 1, ArenaHalfSize / 2);
				ledge.AddComponent<Renderer>();
				Sound(ledge, SoundData.Catagory_Sound.CatagoryEnum.Drag).DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.WallDestroy;
				AIWayPoints points = ledge.AddComponent<AIWayPoints>();
				points.Waypoints = scene.WayPoints.Waypoints.FindAll(p => Vector3.Dot(p - new Vector3(0, 0, ArenaZ), outward) >= ArenaHalfSize / 2);
				scene.WayPoints.Waypoints.RemoveAll(points.Waypoints.Contains);
				ledges.Chunks.Add(ledge);
			}
			Set(canyon, "crackableParts", new List<GrandCanyon.CrackableLevel> { ledges });
		}

		// The barrel and the cupcake's missile; the supply crate lands on the ground and is
		// collected on a car's contact, and its marker shows itself where it falls. Made once a
		// world.
		static void HazardPrefabs()
		{
			if (EngineHost.FindAsset("Barrel", typeof(GameObject)) != null)
				return;
			GameObject barrel = EngineHost.CreatePrefab("Barrel");
			barrel.layer = PickupLayer;
			Rigidbody body = barrel.AddComponent<Rigidbody>();
			barrel.AddComponent<Landing>();
			body.mass = 20;
			body.drag = 2;
			barrel.AddComponent<BoxCollider>();
			ExplosiveScript explosive = barrel.AddComponent<ExplosiveScript>();
			Set(explosive, "explosiveType", ExplosiveScript.ExplosiveType.Barrel);
			Set(explosive, "affectedLayer", (LayerMask)(1 << CarLayer | 1 << PickupLayer));
			barrel.AddComponent<ExplosiveBarrel>();
			Sound(barrel, SoundData.Catagory_Sound.CatagoryEnum.Derby).DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.Explosion;

			GameObject missile = EngineHost.CreatePrefab("CupcakeMissile");
			missile.AddComponent<Rigidbody>();
			missile.AddComponent<SphereCollider>();
			missile.AddComponent<CupcakeMissile>().TargetLayers = 1 << CarLayer;

			GameObject crate = (GameObject)EngineHost.FindAsset("Crate", typeof(GameObject));
			Set(crate.GetComponent<PickupItem>(), "useCollisionEvent", true);
			crate.AddComponent<Landing>().Settles = true;
			AoEIndicator marker = ((GameObject)EngineHost.FindAsset("CrateMarker", typeof(GameObject))).GetComponent<AoEIndicator>();
			Set(marker, "activateAutomatically", true);
			Set(marker, "lifeTime", 4.2f);
		}
	}

	// The physics engine's part for a body with gravity (the stand-in moves bodies but stops none):
	// coming down to the ground, it rests on it. A car or barrel keeps its gravity, so it falls
	// again where the ground gives way (the player reports a car's fall); a crate (Settles) stays
	// where it landed, and its contact with the ground is reported.
	public class Landing : MonoBehaviour
	{
		public bool Settles;
		Vector3 last;

		void Start() { last = transform.position; }

		// Runs before the step moves the body: from where it was, down to where the step takes it.
		void FixedUpdate()
		{
			RaycastHit hit;
			Vector3 from = last + Vector3.up, velocity = rigidbody.velocity;
			float fall = (velocity.y + Physics.gravity.y * Time.deltaTime) * Time.deltaTime;
			last = transform.position;
			if (!rigidbody.useGravity || !Physics.Raycast(from, -Vector3.up, out hit, from.y - last.y - fall + 0.5f, 1 << Scenes.GroundLayer))
				return;
			last = transform.position = new Vector3(last.x, hit.point.y + 0.5f, last.z);
			// At rest, the step's gravity is cancelled.
			rigidbody.velocity = Settles ? Vector3.zero : new Vector3(velocity.x, -Physics.gravity.y * Time.deltaTime, velocity.z);
			if (Settles)
			{
				rigidbody.useGravity = false;
				EngineHost.Contact(gameObject, hit.collider.gameObject);
			}
		}
	}
}
