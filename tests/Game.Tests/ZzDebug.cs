using System.IO;
using Example;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
	public class ZzDebug
	{
		[Fact]
		public void Dump()
		{
			using (GameRun run = new GameRun())
			{
				StringWriter w = new StringWriter();
				System.Console.SetOut(w);
				Player.NewRun(run.PrefsFile);
				EngineHost.Log = s => w.WriteLine(s);
				EngineHost.Boot(2);
				EngineHost.Frames(3);
				EngineHost.Wait(2.5f);
				w.WriteLine(Player.Show("CarHolder"));
				File.WriteAllText("/tmp/garage.log", w.ToString());
			}
		}
	}
}
