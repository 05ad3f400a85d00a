using System;
using System.IO;
using Example;
using UnityEngine;

// The engine is one world per process, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// A test's own run of the game through the example's player, with its own preferences file.
	public class GameRun : IDisposable
	{
		public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

		// Starts a new run (a new launch of the app) on this test's preferences and boots scene 0.
		public void Launch()
		{
			Player.NewRun(PrefsFile);
			Player.Start();
		}

		public void Dispose()
		{
			File.Delete(PrefsFile);
		}
	}
}
