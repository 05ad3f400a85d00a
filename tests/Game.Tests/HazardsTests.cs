/*
 * Checks race hazards by driving scenes through GameRun and the Race helpers: fused barrels, the
 * swinging axe, the temple guardian, the cupcake monster, falling canyon ledges, fall volumes and
 * supply crates. Each test starts a scene, sometimes by number, and lands cars with JumpAndLand.
 * It then moves objects, fakes touches with EngineHost.Contact and advances engine time with Wait
 * or Until. After that it checks health, match stats and whether objects are gone. Health figures
 * assume cars start at 100, since one axe hit of 20 leaves 80. Every game test ends with
 * NoException.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.Race;

namespace Game.Tests
{
	public class HazardsTests
	{
		[Fact]
		public void PunchedBarrelExplodesThreeSecondsLaterDamagingByDistance()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				GameObject barrel = Player.Find("Barrel");
				// One frame runs before the punch so the tap lands on a scene that has finished
				// its first update.
				EngineHost.Frame();
				Assert.True(Player.Tap("PunchBTN"));
				NitroGlove glove = LaunchedGlove();
				EngineHost.Contact(glove.gameObject, barrel);
				// The fuse is three seconds, so at 2.8 s the barrel must still exist; the car is
				// moved in before the remaining 0.3 s runs out.
				EngineHost.Wait(2.8f);
				Assert.True(barrel);
				// The player's car 2.5 units from it when it goes off: 50 (1 - (2.5² / 5²)³).
				player.transform.position = barrel.transform.position + Vector3.right * 2.5f;
				EngineHost.Wait(0.3f);
				Assert.False(barrel);
				// 2.5² / 5² = 0.25, cubed is 0.015625, so the damage is 50 × 0.984375 = 49.22 and
				// 100 − 49.22 leaves 50.78.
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
				Start(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				Assert.True(Player.Hold("PaddleBTN", 1));
				// The speed is read after holding the paddle for a second, so there is real motion
				// to halve.
				float speed = player.rigidbody.velocity.magnitude;
				Assert.True(speed > 1);
				// Its damage (20) and a knock that halves the car's speed.
				EngineHost.Contact(Player.Find("Axe"), player.gameObject);
				Assert.Equal(80, player.Health);
				Assert.Equal(speed / 2, player.rigidbody.velocity.magnitude, 3);
				// A second touch by the same axe leaves health at 80, so each car is hit only
				// once.
				EngineHost.Contact(Player.Find("Axe"), player.gameObject);
				Assert.Equal(80, player.Health);
				NoException();
			}
		}

		[Fact]
		public void SwingKeepsItsTiltOnTheOtherAxes()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				// The axe turned a quarter about the vertical swings about its own Z and stays turned.
				Transform axe = Player.Find("Axe").transform;
				axe.localRotation = Quaternion.Euler(0, 90, 0);
				EngineHost.Wait(1);
				// Y stays at 90 and X at 0 after a second of swinging, so the swing changes only
				// the Z angle.
				Assert.Equal(90, axe.localEulerAngles.y, 1);
				Assert.Equal(0, axe.localEulerAngles.x, 1);
				NoException();
			}
		}

		[Fact]
		public void GuardianWakesWithAllCarsInAndItsLandingDamagesAndArmsBarrels()
		{
			using (GameRun run = new GameRun())
			{
				Start(run, 4);
				TempleGuardian guardian = Player.Find("TempleGuardian").GetComponent<TempleGuardian>();
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// Three seconds after only the player has landed, the guardian is still asleep; it
				// wakes only when every car is in.
				EngineHost.Wait(3);
				Assert.Equal(TempleGuardian.EGuardianState.Asleep, guardian.GuardianState);
				foreach (CarInfo ai in AICars())
					JumpAndLand(ai);
				// All cars are moved onto their spots only once the guardian is jumping, so the
				// landing point is already fixed in TargetPoint.
				Until(() => guardian.GuardianState == TempleGuardian.EGuardianState.Jumping, 5);
				// It lands 2 units from the player and 8 from a barrel, the AI cars and other barrels 40 away.
				player.transform.position = guardian.TargetPoint + new Vector3(2, 0.5f, 0);
				foreach (CarInfo ai in AICars())
					ai.transform.position = guardian.TargetPoint + new Vector3(0, 0.5f, 40);
				// Every barrel is first moved 40 units away, and then one is brought back to 8
				// units, so only that one is near the impact.
				foreach (ExplosiveBarrel other in All<ExplosiveBarrel>())
					other.transform.position = guardian.TargetPoint + new Vector3(0, 0.5f, -40);
				GameObject barrel = Player.Find("Barrel");
				barrel.transform.position = guardian.TargetPoint + new Vector3(-8, 0.5f, 0);
				Until(() => guardian.GuardianState == TempleGuardian.EGuardianState.Idle, 1);
				Assert.Equal(80, player.Health);
				// Only the player took damage, so the total of 20 matches the player's 100 to 80.
				Assert.Equal(20, Match<float>("totalGuardianDamage"));
				// On the floor when the impact fires, and the barrel (mass 20) 8 units off is pushed
				// at 1500 - 1000 x 0.66 (its squared distance over 10²) x 0.02 s = 16.7 a second.
				Assert.True(guardian.transform.position.y < 0.5f);
				// The barrel sits at −8 on X from the landing point, so a negative X velocity
				// means it was pushed away from the impact.
				Assert.True(barrel.rigidbody.velocity.x < 0);
				Assert.InRange(barrel.rigidbody.velocity.magnitude, 10, 20);
				// The landing also lit the barrel's fuse: 3.1 s later it has exploded and is gone.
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
				Start(run, 5);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// The monster spawns missiles some time after the first landing; Until allows up
				// to 10 s for the first one.
				Until(() => All<CupcakeMissile>().Length > 0, 10);
				CupcakeMissile[] missiles = All<CupcakeMissile>();
				Assert.InRange(missiles.Length, 2, 4);
				EngineHost.Contact(missiles[0].gameObject, player.gameObject);
				// A missile hit gives the car upward velocity at once.
				Assert.True(player.rigidbody.velocity.y > 0);
				EngineHost.Frame();
				// The missile is destroyed by the next frame.
				Assert.False(missiles[0]);
				NoException();
			}
		}

		[Fact]
		public void CanyonLedgesFallAndTheAIStopsDrivingToThem()
		{
			using (GameRun run = new GameRun())
			{
				Start(run, 6);
				// The car list is copied with ToArray before landing each car.
				foreach (CarInfo car in SceneManager.instance.AllCars.ToArray())
					JumpAndLand(car);
				// The AI drives to the ledges' waypoints too, until they fall.
				System.Collections.Generic.List<Vector3> waypoints = SceneManager.instance.WayPoints.Waypoints;
				Assert.All(All<AIWayPoints>().SelectMany(p => p.Waypoints), p => Assert.Contains(p, waypoints));
				// The canyon's fall is announced by a spawned message within 60 s of the landings.
				Until(() => Player.Find("Message(Clone)"), 60);
				Assert.Equal("The Canyon is falling down !!!", Player.Find("Message(Clone)").GetComponent<tk2dTextMesh>().text);
				Until(() => All<AIWayPoints>().Any(p => p.rigidbody), 15);
				// Single requires that exactly one ledge has a rigidbody at this point.
				AIWayPoints fallen = All<AIWayPoints>().Single(p => p.rigidbody);
				Assert.NotEmpty(fallen.Waypoints);
				// The fallen ledge keeps its own waypoints, but they are no longer in the scene's
				// shared list.
				Assert.DoesNotContain(fallen.Waypoints[0], waypoints);
				// Every AI's steering target (a spawner's child that is no car) is on standing ground.
				foreach (Transform target in Player.Find("PlayerSpawner").transform.Cast<Transform>().Where(t => !t.GetComponent<CarInfo>()))
					Assert.Contains(target.position, waypoints);
				EngineHost.Wait(3.1f);
				// The fallen ledge is destroyed about three seconds after it starts to fall.
				Assert.False(fallen);
				NoException();
			}
		}

		[Fact]
		public void FallenCarRespawnsInTheRespawnRegionWithFallDamage()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// The car is placed far below and beyond the arena, so the respawn check below
				// proves it was moved back.
				player.transform.position = new Vector3(0, -30, Scenes.ArenaZ + 200);
				EngineHost.Contact(Player.Find("ArenaFall"), player.gameObject);
				EngineHost.Wait(1.1f);
				// A fall costs 25 health: 100 − 25 = 75.
				Assert.Equal(75, player.Health);
				// Put within 20 of the region's centre.
				Vector3 at = player.transform.position;
				Assert.True(new Vector2(at.x, at.z - Scenes.ArenaZ).magnitude <= 20);
				NoException();
			}
		}

		[Fact]
		public void ExplodeVolumeRespawnsACarTheFallDoesNotFinish()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				GameObject fall = Player.Find("ArenaFall");
				// The trigger's private type field is set through reflection so the same volume
				// acts as an Explode volume.
				typeof(FallTrigger).GetField("type", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.SetValue(fall.GetComponent<FallTrigger>(), FallTrigger.TriggerType.Explode);
				player.transform.position = new Vector3(0, -30, Scenes.ArenaZ + 200);
				EngineHost.Contact(fall, player.gameObject);
				EngineHost.Wait(1.1f);
				// The car object still exists after an Explode volume; it is respawned rather than
				// destroyed.
				Assert.True(player);
				Assert.Equal(75, player.Health);
				Vector3 at = player.transform.position;
				Assert.True(new Vector2(at.x, at.z - Scenes.ArenaZ).magnitude <= 20);
				NoException();
			}
		}

		[Fact]
		public void CratesDropIntoTheArenaAndThePlayerCollectsThemByType()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// An air drop within 45 s of the first landing, its marker showing.
				Until(() => All<SupplyDrop>().Any(c => c.transform.position.y > 1), 46);
				EngineHost.Frame();
				Assert.True(All<AoEIndicator>().Single().gameObject.activeSelf);

				// Each crate gives what the drop table rolls: here one kind at a time.
				MetaScriptableObject.SupplyDropContainer table = SceneManager.instance.MetaCollectablesData.SupplyDrop;
				SupplyDrop[] crates = All<SupplyDrop>();
				// One air drop brings three crates.
				Assert.Equal(3, crates.Length);
				for (int i = 0; i < 3; i++)
				{
					// Setting Drops[i] to chance 1 and all others to 0 makes crate i give only
					// that kind.
					foreach (MetaScriptableObject.SupplyDropContainer.SupplyDrop drop in table.Drops)
						drop.Chance = drop == table.Drops[i] ? 1 : 0;
					EngineHost.Contact(crates[i].gameObject, player.gameObject);
					EngineHost.Frame();
					Assert.False(crates[i]);
				}
				StatsData stats = Match<StatsData>("statsData");
				Assert.Equal(3, stats.CratesPickedUp);
				// Across the three crates the player gains 25 coins, 1 diamond and 30 health (100
				// to 130), one reward per crate.
				Assert.Equal(25, Match<int>("coinsCollected"));
				Assert.Equal(1, Match<int>("diamondsCollected"));
				Assert.Equal(130, player.Health);
				Assert.Equal(3, AchievementManager.Instance.GetAchievementProgress(AchievementId.CrateDestroyer));
				NoException();
			}
		}

		// A damage range given its value before any read keeps that value.
		[Fact]
		public void DamageValueSetBeforeItsFirstReadIsKept()
		{
			RangeValue damage = new RangeValue(10, 20);
			damage.Value = 30;
			Assert.Equal(30, damage.Value);
		}
	}
}
