using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The arena past the jump: a floor level with the road, centred where the spawner's respawn
		// region and the minimap already put it.
		public const float ArenaZ = RoadLength + 60, ArenaHalfSize = 50;

		// The battle arena: its floor, level with the road and 10 past its end (a car that jumps
		// fast enough flies over the gap), the region whose contact (reported by the player) lands
		// a car, the entrance wall, the AI's waypoints, the supplies spawner that the first landing
		// starts, and the fall trigger under the floor.
		static void RaceBattle(SceneManager scene)
		{
			BattlePrefabs();

			GameObject floor = Obj("ArenaFloor");
			floor.layer = GroundLayer;
			floor.AddComponent<BoxCollider>().size = new Vector3(ArenaHalfSize * 2, 1, ArenaHalfSize * 2);
			floor.transform.position = new Vector3(0, -0.5f, ArenaZ);

			BoxCollider region = Add<BoxCollider>("ArenaRegion");
			region.isTrigger = true;
			region.size = new Vector3(ArenaHalfSize * 2, 20, ArenaHalfSize * 2);
			region.transform.position = new Vector3(0, 5, ArenaZ);
			BattleArenaRegion arena = region.gameObject.AddComponent<BattleArenaRegion>();
			// The player's landing hides the drag road.
			Set(arena, "hideRenderers", new[] { scene.DragRoad.GetComponentInChildren<Renderer>() });

			BoxCollider entrance = Add<BoxCollider>("ArenaEntrance");
			entrance.size = new Vector3(RoadWidth, 10, 1);
			entrance.transform.position = new Vector3(0, 5, ArenaZ - ArenaHalfSize);
			entrance.gameObject.AddComponent<ArenaEntranceCollider>();

			// Eight points on a circle of 30 around the centre (the AI never picks the last one).
			scene.WayPoints = Add<AIWayPoints>("AIWayPoints");
			for (int i = 0; i < 8; i++)
				scene.WayPoints.Waypoints.Add(new Vector3(0, 0, ArenaZ) + Quaternion.Euler(0, i * 45, 0) * new Vector3(0, 0, 30));

			scene.SuppliesSpawner = Add<CollectablesSpawner>("SuppliesSpawner");
			scene.SuppliesSpawner.transform.position = new Vector3(0, 0, ArenaZ);
			EngineHost.Fill(scene.SuppliesSpawner, "{\"arenaShape\": \"Circular\", \"radius\": 40}");
			Set(scene.SuppliesSpawner, "CratePrefab", EngineHost.FindAsset("Crate", typeof(GameObject)));

			BoxCollider fall = Add<BoxCollider>("ArenaFall");
			fall.isTrigger = true;
			fall.size = new Vector3(ArenaHalfSize * 6, 2, ArenaHalfSize * 6);
			fall.transform.position = new Vector3(0, -30, ArenaZ);
			fall.gameObject.AddComponent<FallTrigger>();
		}

		// A supply crate (what the spawner drops) with the ground marker it shows while falling and
		// the burst (and its sound) it leaves behind. Made once a world.
		static void BattlePrefabs()
		{
			if (EngineHost.FindAsset("Crate", typeof(GameObject)) != null)
				return;
			GameObject marker = EngineHost.CreatePrefab("CrateMarker");
			marker.AddComponent<AoEIndicator>();
			GameObject crate = EngineHost.CreatePrefab("Crate");
			crate.layer = PickupLayer;
			crate.AddComponent<Rigidbody>();
			crate.AddComponent<BoxCollider>();
			Set(crate.AddComponent<SupplyDrop>(), "groundIndicator", marker);
			PickupItem pickup = crate.AddComponent<PickupItem>();
			pickup.Type = PickupItem.ItemType.Crate;
			Set(pickup, "whoCanTrigger", (LayerMask)(1 << CarLayer));
			GameObject smash = Obj("CrateBurst", crate);
			smash.AddComponent<ParticleSystem>();
			Sound(smash, SoundData.Catagory_Sound.CatagoryEnum.Derby).DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.CrateSmash;
		}
	}
}
