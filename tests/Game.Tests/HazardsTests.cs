using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HazardsTests
	{
		readonly System.Text.StringBuilder log = new System.Text.StringBuilder();

		// A race on a map (scene 3 to 6) past the first three races (no tutorial), run to GO.
		void StartRace(GameRun run, int map)
		{
			Player.NewRun(run.PrefsFile);
			EngineHost.Log = line => log.AppendLine(line);
			PlayerPrefs.SetInt("Garage_CompletedRace", 3);
			EngineHost.Boot(map);
			EngineHost.Wait(5.5f);
		}

		void NoException() { Assert.DoesNotContain("Exception:", log.ToString()); }

		static CarInfo PlayerCar() { return SceneManager.instance.PlayerCar.GetComponent<CarInfo>(); }

		// A car jumps at the road's end and lands in the arena (see BattleTests).
		static void JumpAndLand(CarInfo car)
		{
			EngineHost.Contact(Player.Find("DragJump"), car.gameObject);
			EngineHost.Wait(1.1f);
			car.transform.position = new Vector3(car.transform.position.x, 0.5f, Scenes.ArenaZ - 40);
			EngineHost.Contact(Player.Find("ArenaRegion"), car.gameObject);
			EngineHost.Frame();
		}

		static void LandAll()
		{
			foreach (CarInfo car in SceneManager.instance.AllCars.ToArray())
				JumpAndLand(car);
		}

		static T Match<T>(string field)
		{
			return (T)typeof(SceneManager).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SceneManager.instance);
		}

		static T[] All<T>() where T : Component
		{
			return EngineHost.SceneObjects.Select(o => o.GetComponent<T>()).Where(c => c).ToArray();
		}

		// Runs frames until the condition holds (at most that much game time).
		static void Until(System.Func<bool> done, float seconds)
		{
			for (float end = Time.time + seconds; !done() && Time.time < end; )
				EngineHost.Frame();
			Assert.True(done());
		}

		[Fact]
		public void PunchedBarrelExplodesThreeSecondsLaterDamagingByDistance()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				GameObject barrel = Player.Find("Barrel");
				EngineHost.Frame();
				Assert.True(Player.Tap("PunchBTN"));
				NitroGlove glove = All<NitroGlove>().First(g => g.IsLaunched);
				EngineHost.Contact(glove.gameObject, barrel);
				EngineHost.Wait(2.8f);
				Assert.True(barrel);
				// The player's car 2.5 units from it when it goes off: 50 (1 - (2.5² / 5²)³).
				player.transform.position = barrel.transform.position + Vector3.right * 2.5f;
				EngineHost.Wait(0.3f);
				Assert.False(barrel);
				Assert.Equal(50.78f, player.Health, 1);
				Assert.Equal(1, Match<StatsData>("statsData").BarrelsDetonated);
				NoException();
			}
		}

		[Fact]
		public void SwingingAxeDamagesAndSlowsACarOnce()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				Assert.True(Player.Hold("PaddleBTN", 1));
				float speed = player.rigidbody.velocity.magnitude;
				Assert.True(speed > 1);
				// Its damage (20) and a knock that halves the car's speed.
				EngineHost.Contact(Player.Find("Axe"), player.gameObject);
				Assert.Equal(80, player.Health);
				Assert.Equal(speed / 2, player.rigidbody.velocity.magnitude, 3);
				EngineHost.Contact(Player.Find("Axe"), player.gameObject);
				Assert.Equal(80, player.Health);
				NoException();
			}
		}

		[Fact]
		public void GuardianWakesWithAllCarsInAndItsLandingDamagesAndArmsBarrels()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 4);
				TempleGuardian guardian = Player.Find("TempleGuardian").GetComponent<TempleGuardian>();
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				EngineHost.Wait(3);
				Assert.Equal(TempleGuardian.EGuardianState.Asleep, guardian.GuardianState);
				foreach (CarInfo ai in SceneManager.instance.AllCars.Where(c => c.IsAICar).ToArray())
					JumpAndLand(ai);
				Until(() => guardian.GuardianState == TempleGuardian.EGuardianState.Jumping, 5);
				// It lands 2 units from the player and 8 from a barrel.
				player.transform.position = guardian.TargetPoint + new Vector3(2, 0.5f, 0);
				GameObject barrel = Player.Find("Barrel");
				barrel.transform.position = guardian.TargetPoint + new Vector3(-8, 0.5f, 0);
				Until(() => guardian.GuardianState == TempleGuardian.EGuardianState.Idle, 1);
				Assert.Equal(80, player.Health);
				Assert.Equal(20, Match<float>("totalGuardianDamage"));
				Assert.True(barrel.rigidbody.velocity.x < 0);
				EngineHost.Wait(3.1f);
				Assert.False(barrel);
				NoException();
			}
		}

		[Fact]
		public void CupcakeMonsterWakesAtTheFirstLandingAndItsMissilesKnockCarsUp()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 5);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				Until(() => All<CupcakeMissile>().Length > 0, 10);
				CupcakeMissile[] missiles = All<CupcakeMissile>();
				Assert.InRange(missiles.Length, 2, 4);
				EngineHost.Contact(missiles[0].gameObject, player.gameObject);
				Assert.True(player.rigidbody.velocity.y > 0);
				EngineHost.Frame();
				Assert.False(missiles[0]);
				NoException();
			}
		}

		[Fact]
		public void CanyonLedgesFallAndTheAIStopsDrivingToThem()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 6);
				LandAll();
				// The AI drives to the ledges' waypoints too, until they fall.
				System.Collections.Generic.List<Vector3> waypoints = SceneManager.instance.WayPoints.Waypoints;
				Assert.All(All<AIWayPoints>().SelectMany(p => p.Waypoints), p => Assert.Contains(p, waypoints));
				Until(() => Player.Find("Message(Clone)"), 60);
				Assert.Equal("The Canyon is falling down !!!", Player.Find("Message(Clone)").GetComponent<tk2dTextMesh>().text);
				Until(() => All<AIWayPoints>().Any(p => p.rigidbody), 15);
				AIWayPoints fallen = All<AIWayPoints>().Single(p => p.rigidbody);
				Assert.NotEmpty(fallen.Waypoints);
				Assert.DoesNotContain(fallen.Waypoints[0], waypoints);
				// Every AI's steering target (a spawner's child that is no car) is on standing ground.
				foreach (Transform target in Player.Find("PlayerSpawner").transform.Cast<Transform>().Where(t => !t.GetComponent<CarInfo>()))
					Assert.Contains(target.position, waypoints);
				EngineHost.Wait(3.1f);
				Assert.False(fallen);
				NoException();
			}
		}

		[Fact]
		public void FallenCarRespawnsInTheRespawnRegionWithFallDamage()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				player.transform.position = new Vector3(0, -30, Scenes.ArenaZ + 200);
				EngineHost.Contact(Player.Find("ArenaFall"), player.gameObject);
				EngineHost.Wait(1.1f);
				Assert.Equal(75, player.Health);
				Vector3 center = new Vector3(0, 1, Scenes.ArenaZ);
				Assert.Equal(center.y, player.transform.position.y);
				Assert.True((player.transform.position - center).magnitude <= 20);
				NoException();
			}
		}

		[Fact]
		public void CratesDropIntoTheArenaAndThePlayerCollectsThemByType()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// An air drop within 45 s of the first landing: its marker shows where it lands.
				Until(() => All<SupplyDrop>().Any(c => c.transform.position.y > 1), 46);
				SupplyDrop dropped = All<SupplyDrop>().First(c => c.transform.position.y > 1);
				AoEIndicator marker = All<AoEIndicator>().Single();
				EngineHost.Frame();
				Assert.True(marker.gameObject.activeSelf);
				Until(() => dropped.transform.position.y < 1, 5);
				Assert.True(Vector3.Distance(dropped.transform.position, marker.transform.position + Vector3.up * 0.5f) < 0.5f);
				EngineHost.Wait(2.1f);
				Assert.False(marker);

				// Each crate gives what the drop table rolls: here one kind at a time.
				MetaScriptableObject.SupplyDropContainer table = SceneManager.instance.MetaCollectablesData.SupplyDrop;
				SupplyDrop[] crates = All<SupplyDrop>();
				Assert.Equal(3, crates.Length);
				for (int i = 0; i < 3; i++)
				{
					foreach (MetaScriptableObject.SupplyDropContainer.SupplyDrop drop in table.Drops)
						drop.Chance = drop == table.Drops[i] ? 1 : 0;
					EngineHost.Contact(crates[i].gameObject, player.gameObject);
					EngineHost.Frame();
					Assert.False(crates[i]);
				}
				StatsData stats = Match<StatsData>("statsData");
				Assert.Equal(3, stats.CratesPickedUp);
				Assert.Equal(25, Match<int>("coinsCollected"));
				Assert.Equal(1, Match<int>("diamondsCollected"));
				Assert.Equal(130, player.Health);
				Assert.Equal(3, AchievementManager.Instance.GetAchievementProgress(AchievementId.CrateDestroyer));
				NoException();
			}
		}
	}
}
