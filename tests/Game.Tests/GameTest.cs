using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts a fresh engine through the player's own setup, with PlayerPrefs in a new
	/// temp folder and the game's session singletons cleared, as a new launch has them.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Player.Program.Setup(dataFolder);
			foreach (Type t in typeof(GameManager).Assembly.GetTypes())
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(null, null);
			Plugins.Store.Reset();
			Plugins.Ads.rewardReady = false;
		}

		public void Dispose()
		{
			Host.Reset(dataFolder);
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}

		protected static void Load(string scene) { Host.LoadScene(scene); }
		protected static void Run(float seconds) { Host.Run(seconds); }
		protected static void Step(string step) { Player.Program.Step(step); }
		protected static GameObject Find(string name) { return Host.Find(name); }
		protected static void Tap(string name) { Host.Tap(Find(name)); }
		protected static bool Traced(string text) { return Host.TraceLines.Any(l => l.Contains(text)); }
		protected static int CountTraced(string text) { return Host.TraceLines.Count(l => l.Contains(text)); }
		protected static void NoExceptions() { Assert.Empty(Host.Errors); }
	}
}
