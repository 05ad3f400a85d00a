using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
	public class ZzRaceDebug
	{
		[Fact]
		public void DumpRace()
		{
			using (GameRun run = new GameRun())
			{
				StringWriter w = new StringWriter();
				Player.NewRun(run.PrefsFile);
				EngineHost.Log = s => w.WriteLine(s);
				EngineHost.Boot(3);
				EngineHost.Frames(3);
				w.WriteLine(Player.Show("DragRacePage") + " ts " + Time.timeScale);
				EngineHost.Wait(1);
				w.WriteLine("ts " + Time.timeScale);
				Player.Tap("CloseTutorial");
				w.WriteLine("ts " + Time.timeScale);
				EngineHost.Wait(5);
				Player.Hold("PaddleBTN", 3);
				Player.Drag("Thumb", 40, 0);
				var player = SceneManager.instance.PlayerCar;
				w.WriteLine(Player.Show("Player"));
				EngineHost.Contact(Player.Find("SpeedPad"), player);
				w.WriteLine(Player.Show("Player") + " max " + player.GetComponent<CarController>().MaxSpeed);
				Player.Hold("PaddleBTN", 2);
				w.WriteLine(Player.Show("Player") + " max " + player.GetComponent<CarController>().MaxSpeed);
				foreach (var c in SceneManager.instance.AllCars) c.transform.position += new Vector3(0,0,c.IsAICar ? -200 : 0);
				EngineHost.Frame();
				var bonus = EngineHost.SceneObjects.Select(o => o.GetComponent<PickupItem>()).First(p => p && p.Type == PickupItem.ItemType.BonusCoins);
				EngineHost.Contact(bonus.gameObject, player);
				EngineHost.Contact(Player.Find("DragJump"), player);
				foreach (var c in SceneManager.instance.AllCars) if (c.IsAICar) EngineHost.Contact(Player.Find("DragJump"), c.gameObject);
				EngineHost.Wait(4);
				foreach (var n in new[]{"Player","Rank","SilverCount","ExtraCoinsText","PunchBTN","MiniMap","PaddleBTN","BattleArenaPage"}) w.WriteLine(Player.Show(n));
				Player.Tap("pauseButton");
				w.WriteLine("ts " + Time.timeScale);
				Player.Tap("resumeButton");
				EngineHost.Wait(2);
				w.WriteLine("phase " + SceneManager.instance.PlayingPhase + " cannon " + player.GetComponent<CarInfo>().GloveCannon.State + " " + player.GetComponent<CarInfo>().GloveCannon.ArmedGlove);
				File.WriteAllText("/tmp/racedbg/race.log", w.ToString());
			}
		}
	}
}
