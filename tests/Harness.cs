using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The program as the start joins it: the engine stand-in with the start's builders, the servers' stand-in in this process.
	public sealed class Harness : IDisposable
	{
		public readonly ServerHost Server;
		public readonly Player.Commands Console;
		readonly string dataDir;

		public Harness(bool loadLogin = true)
		{
			EngineHost.Reset();
			ResetSingletons();
			dataDir = Path.Combine(Path.GetTempPath(), "bg-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			EngineHost.DataFolder = dataDir;
			Server = new ServerHost();
			Server.Start();
			WebManager.url = Server.WebUrl;
			Player.Scenes.RegisterAll();
			Console = new Player.Commands(s => Wait(s));
			if (loadLogin)
			{
				SceneManager.LoadScene("Login");
				Frames(3);
			}
		}

		// The project keeps its singletons in static fields of their own type: a new program run starts without them.
		static void ResetSingletons()
		{
			foreach (Type t in typeof(WebManager).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && f.FieldType == t)
						f.SetValue(null, null);
			}
		}

		public void Frames(int n = 1, float dt = 0.05f)
		{
			for (int i = 0; i < n; i++)
				EngineHost.RunFrame(dt);
		}

		// Runs frames in real time until cond holds.
		public bool Until(Func<bool> cond, double seconds = 10)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (sw.Elapsed.TotalSeconds < seconds)
			{
				EngineHost.RunFrame(0.05f);
				if (cond())
					return true;
				Thread.Sleep(5);
			}
			return cond();
		}

		public void Wait(double seconds)
		{
			Until(() => false, seconds);
		}

		public string Run(string command)
		{
			return Console.Run(command);
		}

		public static GameObject Find(string path)
		{
			return Player.Commands.Find(path);
		}

		public void Dispose()
		{
			EngineHost.Reset();
			Server.Stop();
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
