// The player: Unity would load a scene file; this does the host's part and no more. It registers
// the scene builders and prefabs, loads the first scene, runs the steps and prints the trace.
//   dotnet run --project example -- [SCENE] [STEP...]   (steps: wait:S, tap:NAME, type:NAME:TEXT, drag:NAME:X,Y, drag:NAME:OTHER)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>Marks a method that builds the named scene's objects.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneAttribute : Attribute
	{
		public readonly string name;
		public SceneAttribute(string name) { this.name = name; }
	}

	/// <summary>Marks a method that builds the prefab loaded from Resources at this path.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class PrefabAttribute : Attribute
	{
		public readonly string path;
		public PrefabAttribute(string path) { this.path = path; }
	}

	public static class Program
	{
		/// <summary>A fresh engine with every scene builder and prefab of the player registered.</summary>
		public static void Setup(string dataFolder)
		{
			Host.Reset(dataFolder);
			foreach (MethodInfo m in typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			{
				MethodInfo method = m;
				foreach (SceneAttribute s in m.GetCustomAttributes<SceneAttribute>())
					Host.RegisterScene(s.name, () => method.Invoke(null, null));
				foreach (PrefabAttribute p in m.GetCustomAttributes<PrefabAttribute>())
					Host.RegisterPrefab(p.path, () => (GameObject)method.Invoke(null, null));
			}
		}

		/// <summary>Runs one step: wait:S, tap:NAME, type:NAME:TEXT (into an input field), drag:NAME:X,Y (a UI element in screen pixels, a sprite in world units) or drag:NAME:OTHER.</summary>
		public static void Step(string step)
		{
			string[] parts = step.Split(new[] { ':' }, 3);
			switch (parts[0])
			{
				case "wait":
					Host.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					Host.Tap(Need(parts[1]));
					break;
				case "type":
					Need(parts[1]).GetComponent<UnityEngine.UI.InputField>().text = parts[2];
					break;
				case "drag":
					GameObject g = Need(parts[1]);
					Host.Drag(g, Target(g, parts[2]));
					break;
				default:
					throw new ArgumentException("unknown step: " + step);
			}
		}

		static Vector2 Target(GameObject dragged, string to)
		{
			string[] xy = to.Split(',');
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
			{
				var p = new Vector2(x, float.Parse(xy[1], CultureInfo.InvariantCulture));
				return dragged.transform is RectTransform ? p : Host.WorldToScreen(p);
			}
			return Host.ScreenPointOf(Need(to));
		}

		static GameObject Need(string name)
		{
			GameObject g = Host.Find(name);
			if (g == null) throw new ArgumentException("no object named " + name);
			return g;
		}

		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gymstar");
			Setup(data);
			Host.Echo = true;
			string scene = args.Length > 0 && !args[0].Contains(":") ? args[0] : "HomePage";
			string[] steps = args.SkipWhile(a => !a.Contains(":")).ToArray();
			if (steps.Length == 0) steps = new[] { "wait:15" };
			Console.WriteLine("player: data in " + data + ", scene " + scene);
			Host.LoadScene(scene);
			foreach (string step in steps)
			{
				Console.WriteLine("> " + step);
				try { Step(step); }
				catch (ArgumentException e) { Console.WriteLine("player: " + e.Message); return 2; }
				Watch.Print();
			}
			Console.WriteLine(Host.Errors.Count == 0 ? "player: done" : "player: done with " + Host.Errors.Count + " exception(s)");
			return Host.Errors.Count == 0 ? 0 : 1;
		}
	}
}
