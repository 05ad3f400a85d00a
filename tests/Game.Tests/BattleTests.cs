/*
 * Drives race scenes frame by frame through EngineHost to check the battle arena: cars landing in
 * it, punch damage, the player's glove cannon lock and rearm delay, the AI's radar radius, its
 * waypoint roaming and punches, repair pickups and the alpha of animated fades. Each test opens
 * its own GameRun in a using block, so the run is disposed when the test ends. Each then starts a
 * race through StartRace, which passes the glove tier and the store item to Race.Start as key and
 * value pairs. Time passes only through EngineHost.Frame and Wait, and most tests close with
 * NoException.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.Race;

namespace Game.Tests
{
	public class BattleTests
	{
		// A race on map 1 with the player's glove tier and, when bought, the store's power glove.
		static void StartRace(GameRun run, int glove = 0, bool powerGlove = false)
		{
			// The map index 3 and 5.5f go to Race.Start as they stand. Each tuple pairs a key with
			// its value, and the power glove is given as 1 when bought and 0 otherwise.
			Start(run, 3, 5.5f, ("GCC_glove", glove), ("Store_NitroPowerGlove", powerGlove ? 1 : 0));
		}

		// Keeps a car that far before (or behind) the player for 0.3 s, longer than the radar's
		// check interval.
		static void Keep(CarInfo car, float ahead)
		{
			// The position is rewritten every frame, so it holds whatever else moves the car. A
			// negative ahead places the car behind the player, along the player's forward axis.
			for (float end = Time.time + 0.3f; Time.time < end; EngineHost.Frame())
				car.transform.position = PlayerCar().transform.position + PlayerCar().transform.forward * ahead;
		}

		[Fact]
		public void LandingCountsTheCarsInAndStartsTheBattle()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CarInfo player = PlayerCar();
				CarInfo ai = AICars()[0];
				// Landing the player alone counts one car in. It also switches to the battle arena
				// music, hides the road mesh and shows the punch button.
				JumpAndLand(player);
				Assert.Equal(1, SceneManager.instance.CarsReachedArena);
				Assert.StartsWith("Music_BattleArena", SceneManager.instance.BackgroundMusicPlayer.audio.clip.name);
				Assert.False(Player.Find("RoadMesh").renderer.enabled);
				Assert.True(Player.Find("PunchBTN").activeSelf);

				// The AI's landing raises the count to 2, puts its AIControl into the Battle state
				// and gives it a CarAIControl.
				JumpAndLand(ai);
				Assert.Equal(2, SceneManager.instance.CarsReachedArena);
				Assert.Equal(AIControl.AIRaceState.Battle, ai.GetComponent<AIControl>().RaceState);
				Assert.NotNull(ai.GetComponent<CarAIControl>());
				NoException();
			}
		}

		[Fact]
		public void PunchDamagesByTheGloveTierAndDoublesWithThePowerGlove()
		{
			// Tier 2 hits for 20; tier 1 (15) with the power glove for 30.
			foreach ((int tier, bool power, float damage) in new[] { (2, false, 20f), (1, true, 30f) })
				using (GameRun run = new GameRun())
				{
					StartRace(run, tier, power);
					CarInfo ai = AICars()[0];
					JumpAndLand(PlayerCar());
					Punch(ai);
					// Health starts at 100, so 80 is left after a tier 2 hit. The Punisher
					// achievement progress equals the damage dealt.
					Assert.Equal(100 - damage, ai.Health);
					Assert.Equal(damage, AchievementManager.Instance.GetAchievementProgress(AchievementId.Punisher));
					NoException();
				}
		}

		[Fact]
		public void CannonLocksACarInFrontInRangeAndRearmsAfterItsCooldown()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				Cannon cannon = player.GloveCannon;
				CarInfo ai = AICars()[0];
				// All AI cars are parked at the origin first, so only the kept car can come near
				// enough to be locked.
				foreach (CarInfo other in AICars())
					other.transform.position = new Vector3(0, 0.5f, 0);
				// 4 units behind gives no lock. 4 ahead locks the car and shows its TargetLock
				// marker. 10 ahead is out of range and clears both.
				Keep(ai, -4);
				Assert.Null(cannon.Target);
				Keep(ai, 4);
				Assert.Same(ai, cannon.Target);
				Assert.True(ai.TargetLock.activeSelf);
				Keep(ai, 10);
				Assert.Null(cannon.Target);
				Assert.False(ai.TargetLock.activeSelf);

				// The tap fires the glove. ArmedGlove is still null at 1.8 s and back at 2.0 s, so
				// the rearm delay lies between the two.
				Assert.True(Player.Tap("PunchBTN"));
				Assert.Null(cannon.ArmedGlove);
				EngineHost.Wait(1.8f);
				Assert.Null(cannon.ArmedGlove);
				EngineHost.Wait(0.2f);
				Assert.NotNull(cannon.ArmedGlove);
				NoException();
			}
		}

		[Fact]
		public void AIRadarFollowsItsDifficultyAndInTheArenaItRoamsTheWaypointsAndPunches()
		{
			// Radar radius 50 at difficulty 1 up to 175 at 10: 50 + 125 (d - 1) / 9.
			System.Collections.Generic.Dictionary<string, float> radius = new System.Collections.Generic.Dictionary<string, float>
			{
				{ "Rookie", 63.89f }, { "Rusty", 77.78f }, { "Blaze", 105.56f }, { "Viper", 119.44f }, { "Titan", 147.22f }, { "Ghost", 161.11f }
			};
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				foreach (CarInfo car in AICars())
					Assert.Equal(radius[car.PlayerName], car.GetComponent<Radar>().Radius, 2);

				CarInfo ai = AICars()[0], player = PlayerCar();
				// The other AI cars are sent 1000 units back, far from the arena and from the
				// tested car.
				foreach (CarInfo other in AICars().Skip(1))
					other.transform.position = new Vector3(0, 0.5f, -1000);
				JumpAndLand(ai);
				// Its steering target (the spawner's child that is no car) moves from waypoint to
				// waypoint, and the car drives to them, staying in the arena.
				Transform target = Player.Find("PlayerSpawner").transform.Cast<Transform>().Single(t => !t.GetComponent<CarInfo>());
				System.Collections.Generic.HashSet<Vector3> targets = new System.Collections.Generic.HashSet<Vector3>();
				float nearest = float.MaxValue;
				// For 15 s, each frame checks three things: the target is a waypoint, the car
				// stays within ArenaHalfSize of the arena centre on x and z, and it stays within 1
				// of height 0.5. At least 3 different targets and an approach nearer than 6 units
				// show that it roams and reaches them.
				for (float end = Time.time + 15; Time.time < end; EngineHost.Frame())
				{
					Assert.Contains(target.position, SceneManager.instance.WayPoints.Waypoints);
					targets.Add(target.position);
					nearest = Mathf.Min(nearest, (target.position - ai.transform.position).magnitude);
					Vector3 at = ai.transform.position - new Vector3(0, 0.5f, Scenes.ArenaZ);
					Assert.True(Mathf.Max(Mathf.Abs(at.x), Mathf.Abs(at.z)) < Scenes.ArenaHalfSize && Mathf.Abs(at.y) < 1, "in the arena");
				}
				Assert.True(targets.Count >= 3);
				Assert.True(nearest < 6);

				// Holds the player 4 units in front of the AI for at most 600 frames, until the AI
				// launches a glove. Contact then makes that glove hit the player.
				for (int i = 0; i < 600 && !LaunchedGlove(); i++)
				{
					player.transform.position = ai.transform.position + ai.transform.forward * 4;
					EngineHost.Frame();
				}
				EngineHost.Contact(LaunchedGlove().gameObject, player.gameObject);
				EngineHost.Wait(1);
				// The hit takes 10 from 100, and both the health bar and the RepairCount text must
				// show the new 90.
				Assert.Equal(90, player.Health);
				Assert.Equal(90, SceneManager.instance.HealthUI.HealthAmount);
				Assert.Equal("90", Player.Find("RepairCount").GetComponent<tk2dTextMesh>().text);
				NoException();
			}
		}

		[Fact]
		public void RepairShowsTheHealedHealthOnTheHealthBar()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CarInfo player = PlayerCar();
				JumpAndLand(player);
				// After Fall, touching a spawned BonusHealth must leave health above 75, with the
				// health bar showing exactly that value.
				Fall(player);
				GameObject repair = (GameObject)Object.Instantiate(EngineHost.FindAsset("BonusHealth", typeof(GameObject)));
				EngineHost.Contact(repair, player.gameObject);
				Assert.True(player.Health > 75);
				Assert.Equal(player.Health, SceneManager.instance.HealthUI.HealthAmount);
				NoException();
			}
		}

		// Alpha keys of one entry, once the time reaches that key: a floating text and a low
		// health pulse show at full alpha.
		[Fact]
		public void OneAlphaKeyGivesFullAlpha()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				FloatingText text = Scenes.Add<tk2dTextMesh>("Text").gameObject.AddComponent<FloatingText>();
				text.StartFloating(1, new[] { new FloatingText.ValueByTime(0.5f, 0) }, Vector3.zero);

				// The pulse needs several things: a HealthIndicator with its pulseSprite member
				// set by name, one-entry alpha and scale curves, health 40, and the static
				// isDisplayed flag set.
				HealthIndicator health = Scenes.Add<HealthIndicator>("HealthIndicator");
				tk2dSprite pulse = Scenes.Add<tk2dSprite>("Pulse", health.gameObject);
				Scenes.Set(health, "pulseSprite", pulse);
				health.PulseAnimation.Alpha = new[] { new FloatingText.ValueByTime(0.5f, 0) };
				health.PulseAnimation.Scale = new[] { new FloatingText.ValueByTime(1, 0) };
				health.Health = 40;
				HealthIndicator.isDisplayed = true;
				EngineHost.Wait(0.5f);
				// isDisplayed is static, so it is cleared before the asserts to keep it from
				// carrying into later tests in the same process.
				HealthIndicator.isDisplayed = false;
				Assert.Equal(1, text.GetComponent<tk2dTextMesh>().color.a);
				Assert.Equal(1, pulse.color.a);
				NoException();
			}
		}

		// A car turned a quarter right: its idle cannon points where the car does.
		[Fact]
		public void CannonForwardIsTheTurnedCarsForward()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CarInfo player = PlayerCar();
				// A 90° yaw turns forward into (1, 0, 0), and the cannon's forward must match it
				// within 0.01.
				player.transform.rotation = Quaternion.Euler(0, 90, 0);
				Assert.True(Vector3.Distance(player.transform.forward, player.GloveCannon.GetCannonForward()) < 0.01f);
			}
		}
	}
}
