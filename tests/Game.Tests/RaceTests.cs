using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;
using static Game.Tests.Race;

namespace Game.Tests
{
	// A race as the race, battle, hazards and match-end tests drive it, and what they read of it.
	internal static class Race
	{
		// The race's run, whose log should hold no exception.
		static GameRun current;

		// A race on a map (scene 3 to 6) past the first three races (no tutorial pauses it), on
		// the given saved preferences (e.g. the parts "GCC_glove", or an achievement's progress
		// "achievement_P_0" as a float); it runs that much game time (to GO by default).
		public static void Start(GameRun run, int map = 3, float seconds = 5.5f, params (string Key, object Value)[] prefs)
		{
			current = run;
			run.Open(map, () =>
			{
				PlayerPrefs.SetInt("Garage_CompletedRace", 3);
				foreach ((string key, object value) in prefs)
					if (value is float)
						PlayerPrefs.SetFloat(key, (float)value);
					else
						PlayerPrefs.SetInt(key, (int)value);
			});
			EngineHost.Wait(seconds);
		}

		public static void NoException() { Assert.DoesNotContain("Exception:", Log); }

		public static string Log { get { return current.Log.ToString(); } }

		public static CarInfo PlayerCar() { return SceneManager.instance.PlayerCar.GetComponent<CarInfo>(); }

		public static CarInfo[] AICars() { return SceneManager.instance.AllCars.Where(c => c.IsAICar).ToArray(); }

		public static T[] All<T>() where T : Component
		{
			return EngineHost.SceneObjects.Select(o => o.GetComponent<T>()).Where(c => c).ToArray();
		}

		// A match counter SceneManager keeps private (e.g. "statsData", "coinsCollected").
		public static T Match<T>(string field)
		{
			return (T)typeof(SceneManager).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SceneManager.instance);
		}

		// A car jumps at the road's end and, once the battle phase is on (1 s later), lands in the
		// arena: it is put where its flight ends, and its contact with the arena region reported.
		public static void JumpAndLand(CarInfo car)
		{
			EngineHost.Contact(Player.Find("DragJump"), car.gameObject);
			EngineHost.Wait(1.1f);
			car.transform.position = new Vector3(car.transform.position.x, 0.5f, Scenes.ArenaZ - 40);
			EngineHost.Contact(Player.Find("ArenaRegion"), car.gameObject);
			EngineHost.Frame();
		}

		// A car falls off the arena: below 25 health (the fall damage) it is out, else it is
		// respawned with that damage a second later.
		public static void Fall(CarInfo car)
		{
			EngineHost.Contact(Player.Find("ArenaFall"), car.gameObject);
			EngineHost.Wait(1.1f);
		}

		// Keeps the target 4 units before the shooter until the shooter's cannon has locked it and
		// armed a glove.
		public static void LockOn(CarInfo shooter, CarInfo target)
		{
			Cannon cannon = shooter.GloveCannon;
			for (int i = 0; i < 600 && (cannon.Target != target || !cannon.ArmedGlove); i++)
			{
				target.transform.position = shooter.transform.position + shooter.transform.forward * 4;
				EngineHost.Frame();
			}
		}

		public static NitroGlove LaunchedGlove() { return All<NitroGlove>().FirstOrDefault(g => g.IsLaunched); }

		// The player's punch: a tap on the punch button launches the armed glove at the locked
		// target, and the glove's contact with it is reported.
		public static void Punch(CarInfo target)
		{
			LockOn(PlayerCar(), target);
			Assert.True(Player.Tap("PunchBTN"));
			EngineHost.Contact(LaunchedGlove().gameObject, target.gameObject);
			EngineHost.Frame();
		}

		// Runs frames until the condition holds (at most that much game time).
		public static void Until(System.Func<bool> done, float seconds)
		{
			for (float end = Time.time + seconds; !done() && Time.time < end; )
				EngineHost.Frame();
			Assert.True(done());
		}
	}

	public class RaceTests
	{
		// A race on map 1 with the player's saved parts; the cars are spawned once the first frames
		// have run.
		static void StartRace(GameRun run, int body = 0, int glove = 0)
		{
			Start(run, 3, 0.03f, ("GCC_body", body), ("GCC_texture", 1), ("GCC_glove", glove), ("GCC_skid", 2), ("GCC_hiddenlight", 3));
		}

		static CarInfo[] Cars() { return SceneManager.instance.AllCars.ToArray(); }

		static CarInfo AIInLane(int lane)
		{
			float x = SceneManager.instance.DragRoad.IndexToLane(lane);
			return Cars().Single(c => c.IsAICar && Mathf.Abs(c.transform.position.x - x) < 0.01f);
		}

		static GameObject Spawned<T>(System.Func<T, bool> which) where T : Component
		{
			return All<T>().First(which).gameObject;
		}

		[Fact]
		public void PlayerWearsSavedPartsAndAIDriveInTheOtherLanes()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3, 2);
				CarInfo player = PlayerCar();
				Assert.Equal("Player", player.PlayerName);
				Assert.StartsWith("Car3Paint1", player.GetComponentInChildren<C_BodyComponent>().Observed.renderer.material.name);
				Assert.Equal(2, player.GloveCannon.GloveTier);
				Assert.Equal("InGameGlove2", player.GloveCannon.GloveTemplate.name);
				Assert.Equal("InGameSkid2", player.GetComponentInChildren<Wheel>().skidSmokePrefab.name);
				Assert.Equal("InGameHiddenLight3(Clone)", player.GetComponentInChildren<C_HiddenLightComponent>().Observed.name);
				DragRoad road = SceneManager.instance.DragRoad;
				Assert.Equal(road.IndexToLane(2), player.transform.position.x, 3);
				Assert.Equal(5, Cars().Length);
				foreach (int lane in new[] { 0, 1, 3, 4 })
					Assert.Equal(100, AIInLane(lane).Health);

				// GO after the countdown: the held paddle drives the player's car up the road, and
				// the AI cars speed up at full throttle too (15 a second).
				EngineHost.Wait(5.5f);
				// The drag theme plays from its first track.
				AudioSource music = Player.Find("BackgroundMusic").GetComponent<AudioSource>();
				Assert.Equal("Music_Dragrace1", music.clip.name);
				Assert.True(music.isPlaying);
				Assert.True(Player.Hold("PaddleBTN", 2));
				Assert.True(player.transform.position.z > Scenes.StartZ + 20);
				Assert.All(AICars(), c => Assert.True(c.GetComponent<CarController>().CurrentSpeed > 30));
				NoException();
			}
		}

		// JetPack is one boost short of its first tier (10 boosts): the pad's boost wins it, and its
		// banner slides in to its target, stays 3 s and goes back.
		[Fact]
		public void SpeedPadRaisesTheSpeedCapForItsDuration()
		{
			using (GameRun run = new GameRun())
			{
				Start(run, 3, 5.5f, ("achievement_P_" + AchievementId.JetPack, 9f));
				CarController car = SceneManager.instance.PlayerCar.GetComponent<CarController>();
				Assert.Equal(100, car.MaxSpeed);
				EngineHost.Contact(Player.Find("SpeedPad"), car.gameObject);
				Assert.Equal(120, car.MaxSpeed);
				EngineHost.Wait(1.1f);
				Assert.Equal(100, car.MaxSpeed);
				GameObject banner = Player.Find("AchievementFeedback(Clone)");
				Assert.Equal("JetPack_icon", banner.GetComponent<tk2dSprite>().CurrentSprite.name);
				Assert.Equal(Player.Find("AchievementTarget").transform.position, banner.transform.position);
				EngineHost.Wait(3);
				Assert.Equal(Player.Find("AchievementsViewer").transform.position, banner.transform.position);
				NoException();
			}
		}

		// With the paddle held after GO, a drag on the thumb to the right turns the car right (its
		// heading's x rises), then one to the left turns it left.
		[Fact]
		public void ThumbSteersLeftAndRight()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				Transform player = PlayerCar().transform;
				Assert.True(Player.Hold("PaddleBTN", 1));
				float heading = player.forward.x;
				Assert.True(Player.Drag("Thumb", 300, 0));
				Assert.True(player.forward.x > heading);
				heading = player.forward.x;
				EngineHost.Wait(0.5f);
				Assert.True(Player.Drag("Thumb", -300, 0));
				Assert.True(player.forward.x < heading);
				NoException();
			}
		}

		// Map 1 as its builder lays it, changed by tweak before anything in it wakes.
		static void OpenMap(GameRun run, System.Action tweak)
		{
			run.NewRun(() => PlayerPrefs.SetInt("Garage_CompletedRace", 3));
			System.Action build = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), typeof(Scenes).GetMethod("BuildRace", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
			EngineHost.RegisterScene(3, "Map1", () => { build(); tweak(); });
			EngineHost.Boot(3);
			EngineHost.Frames(2);
		}

		// A map whose player camera starts inactive, whose spawner holds two leftover children,
		// on a four-lane road with the player in lane 1: the camera is the current one and
		// active, the leftovers are gone and the AI cars fill lanes 0, 2 and 3 only.
		[Fact]
		public void SceneSetUpTakesAnInactiveCameraLeftoversAndFewLanes()
		{
			using (GameRun run = new GameRun())
			{
				OpenMap(run, () =>
				{
					Player.Find("PlayerCam").SetActive(false);
					GameObject spawner = Player.Find("PlayerSpawner");
					Scenes.Obj("Leftover", spawner);
					Scenes.Obj("Leftover", spawner);
					spawner.GetComponent<PlayerSpawner>().SpawnLaneIndex = 1;
					Scenes.Set(Player.Find("DragRoad").GetComponent<DragRoad>(), "numberOfLanes", 4);
				});
				Assert.Equal(SceneManager.instance.PlayerCam.gameObject, SceneManager.instance.CurrentCamObject);
				Assert.True(SceneManager.instance.CurrentCamObject.activeSelf);
				Assert.DoesNotContain(Player.Find("PlayerSpawner").transform.Cast<Transform>(), t => t.name == "Leftover");
				foreach (int lane in new[] { 0, 2, 3 })
					Assert.Equal(100, AIInLane(lane).Health);
				Assert.Equal(3, AICars().Length);
				Assert.DoesNotContain("Exception:", run.Log.ToString());
			}
		}

		// A car gone before the minimap tracks the cars (2 s in): every other car keeps its own
		// indicator, and the last one's is where that car is.
		[Fact]
		public void MiniMapTracksTheCarsLeftWhenOneIsGone()
		{
			using (GameRun run = new GameRun())
			{
				Start(run, 3, 1);
				CarInfo last = Cars().Last();
				Object.DestroyImmediate(Cars()[1].gameObject);
				EngineHost.Wait(1.5f);
				MiniMap map = Player.Find("MiniMap").GetComponent<MiniMap>();
				Assert.NotEqual(map.transform.position, map.GetCarLocationInHud(last));
				NoException();
			}
		}

		// The HUD's touch manager switched off and on again in play still takes the thumb.
		[Fact]
		public void HudTouchManagerTakesTouchesAfterItIsEnabledAgain()
		{
			using (GameRun run = new GameRun())
			{
				Start(run);
				Transform player = PlayerCar().transform;
				Player.Find("TouchManagerHud").SetActive(false);
				Player.Find("TouchManagerHud").SetActive(true);
				Assert.True(Player.Hold("PaddleBTN", 1));
				float heading = player.forward.x;
				Assert.True(Player.Drag("Thumb", 300, 0));
				Assert.True(player.forward.x > heading);
				NoException();
			}
		}

		[Fact]
		public void RankIsOnePlusTheAICarsAhead()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				EngineHost.Frame();
				Assert.Equal("1Rank", Player.Find("Rank").GetComponent<tk2dSprite>().CurrentSprite.name);
				float z = PlayerCar().transform.position.z;
				float[] ahead = { 20, -10, 30, -20 };
				int i = 0;
				foreach (int lane in new[] { 0, 1, 3, 4 })
					AIInLane(lane).transform.position += new Vector3(0, 0, ahead[i++]);
				EngineHost.Frame();
				Assert.Equal(3, SceneManager.instance.PlayerRank);
				Assert.Equal("3Rank", Player.Find("Rank").GetComponent<tk2dSprite>().CurrentSprite.name);
				NoException();
			}
		}

		[Fact]
		public void CoinPickupIsCountedOnce()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				GameObject coin = Spawned<PickupItem>(p => p.Type == PickupItem.ItemType.SingleCoin);
				EngineHost.Contact(coin, SceneManager.instance.PlayerCar);
				EngineHost.Frame();
				EngineHost.Contact(coin, SceneManager.instance.PlayerCar);
				EngineHost.Contact(Spawned<PickupItem>(p => p.Type == PickupItem.ItemType.SingleCoin), AIInLane(0).gameObject);
				EngineHost.Wait(3);
				Assert.Equal("1", Text("SilverCount"));
				NoException();
			}
		}

		[Fact]
		public void MineDamagesTheCarsByTheirDistance()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CarInfo player = PlayerCar();
				GameObject mine = Spawned<Mine>(m => true);
				mine.transform.position = player.transform.position + new Vector3(0, 0, 2);
				EngineHost.Contact(mine, player.gameObject);
				EngineHost.Wait(1.1f);
				// 40 × (1 - (d²/5²)³): d = 2 for the player, √(3.17² + 2²) for the next lane's car.
				Assert.Equal(60.16f, player.Health, 2);
				Assert.Equal(67.07f, AIInLane(3).Health, 2);
				Assert.Equal(67.07f, AIInLane(1).Health, 2);
				Assert.Equal(100, AIInLane(0).Health);
				Assert.False(mine);
				EngineHost.Wait(1);
				Assert.Equal("60", Text("RepairCount"));
				NoException();
			}
		}

		// The colour tag a pickup's racing message starts with: one hex digit a channel.
		[Fact]
		public void RacingMessageColourTagHasOneHexDigitAChannel()
		{
			Assert.Equal("^c0f0f", GameTools.Color2TK2dCode(Color.green));
		}

		[Fact]
		public void JumpFreezesTheRankAndPaysItsReward()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				EngineHost.Wait(5.5f);
				CarInfo player = PlayerCar();
				foreach (CarInfo car in Cars().Where(c => c.IsAICar))
					car.transform.position = new Vector3(car.transform.position.x, car.transform.position.y, player.transform.position.z - 30);
				CarInfo leader = AIInLane(3);
				leader.transform.position += new Vector3(0, 0, 50);
				EngineHost.Frame();
				EngineHost.Contact(Player.Find("DragJump"), player.gameObject);
				leader.transform.position -= new Vector3(0, 0, 100);
				EngineHost.Wait(3);
				Assert.Equal(2, SceneManager.instance.PlayerRank);
				Assert.Equal("30", Text("ExtraCoinsText"));
				Assert.Equal("30", Text("SilverCount"));
				Assert.False(Player.Find("Rank").activeSelf);
				Assert.Equal(RacePhase.Battle, SceneManager.instance.PlayingPhase);
				NoException();
			}
		}
	}
}
