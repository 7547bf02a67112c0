using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	// The start: does the engine host's part. Registers the scene builders, loads "Login", runs frames in real time and
	// takes typed commands from standard input.
	public static class Program
	{
		const float FrameTime = 1f / 30f;

		public static int Main(string[] args)
		{
			string web = null;
			string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "boardgame-player");
			// Flags are read in pairs, so a flag given last with no value is ignored.
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--web")
					web = args[++i];
				else if (args[i] == "--data")
					data = args[++i];
			}
			if (web == null)
			{
				Console.Error.WriteLine("usage: Player --web http://127.0.0.1:PORT [--data DIR]");
				return 2;
			}
			Directory.CreateDirectory(data);
			EngineHost.DataFolder = data;
			WebManager.url = web.TrimEnd('/');
			Scenes.RegisterAll();
			SceneManager.LoadScene("Login");

			Stopwatch clock = Stopwatch.StartNew();
			double last = 0;
			// Waiting keeps running frames, so the game goes on in real time while a wait command
			// runs.
			Action<double> runFor = seconds =>
			{
				double end = clock.Elapsed.TotalSeconds + seconds;
				while (clock.Elapsed.TotalSeconds < end)
					Frame(clock, ref last);
			};
			Commands commands = new Commands(runFor);
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string l;
				while ((l = Console.In.ReadLine()) != null)
					lines.Add(l);
				// When standard input ends, a quit command is added so the main loop stops.
				lines.Add("quit");
			});
			reader.IsBackground = true;
			reader.Start();
			while (!commands.Quit && !EngineHost.QuitRequested)
			{
				Frame(clock, ref last);
				string line;
				if (lines.TryTake(out line))
				{
					Console.WriteLine(commands.Run(line));
					// Each reply is flushed at once, so a process reading the output sees it
					// without delay.
					Console.Out.Flush();
				}
			}
			return 0;
		}

		static void Frame(Stopwatch clock, ref double last)
		{
			double now = clock.Elapsed.TotalSeconds;
			// The frame time is never less than 1 ms, so RunFrame never gets a zero or negative
			// delta.
			EngineHost.RunFrame((float)Math.Max(now - last, 0.001));
			last = now;
			// This sleeps for what is left of 1/30 s. A frame that took 0.01 s sleeps about 0.023
			// s.
			double rest = FrameTime - (clock.Elapsed.TotalSeconds - now);
			if (rest > 0)
				Thread.Sleep(TimeSpan.FromSeconds(rest));
		}
	}
}
