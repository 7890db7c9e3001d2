/*
 * Sets up one isolated play session per test: the console goes to a buffer, PlayerPrefs use a
 * temporary file unless one is passed in, and the engine host, the dialog list and the random seed
 * are reset before scene 0 loads. Tests drive it with Do, or with ToPicker and Run, which chain Do
 * calls, and they read the printed text back. Console and engine state are static, so the assembly
 * turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Example;
using MideLix.LD43.Managers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A new game on the example's scenes, played with the example's commands; Do returns what it printed.</summary>
	public sealed class Game : IDisposable
	{
		static readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();

		readonly bool ownsPrefs;

		public string PrefsFile { get; }

		public Game(string prefs = "", string endpoint = "", bool playtesting = false, string prefsFile = null)
		{
			Console.SetOut(output);
			PrefsFile = prefsFile ?? Path.GetTempFileName();
			ownsPrefs = prefsFile == null;
			// Spaces become line breaks, so "Two=2 Zero=0" is written as two entries, while a file
			// that is passed in is left as it is.
			if (ownsPrefs) File.WriteAllText(PrefsFile, prefs.Replace(' ', '\n'));
			PlayerPrefs.FilePath = PrefsFile;
			EngineHost.Reset();
			DialogManager.ClearDialogList();
			// A fixed seed makes random picks repeat from run to run.
			UnityEngine.Random.InitState(7);
			Scenes.Register(new Options { Endpoint = endpoint, Playtesting = playtesting });
			EngineHost.LoadScene(0);
		}

		public string Output { get { return output.ToString(); } }

		public string Do(params string[] commands)
		{
			int start = output.GetStringBuilder().Length;
			// Any non-null result from Host.Execute fails the test at that command.
			foreach (string command in commands) Assert.Null(Host.Execute(command));
			return output.ToString().Substring(start);
		}

		/// <summary>From the start through the menu to the sponsor picker.</summary>
		public Game ToPicker()
		{
			Assert.Contains("scene: Game", Do("wait 1", "click Play", "wait 1"));
			return this;
		}

		/// <summary>Takes the sponsors, then plays through the countdown into the run.</summary>
		public Game Run(params string[] sponsors)
		{
			ToPicker();
			Do(sponsors.Select(s => "click " + s).ToArray());
			Do("press Action-Flex", "wait 3.2");
			return this;
		}

		public static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		public static GameObject Template(string name) { return EngineHost.Roots.First(r => r.name == "Templates").transform.Find(name).gameObject; }

		/// <summary>Serves one answer on 127.0.0.1 and returns its address.</summary>
		public static string Serve(string body)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			// Port 0 lets the system choose a free port, and the probe is then stopped so that the
			// HttpListener can bind the same number.
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			listener.Start();
			// Answers only the first request, whatever its path under the prefix, and then stops
			// the listener.
			Task.Run(async () =>
			{
				HttpListenerContext context = await listener.GetContextAsync();
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				await context.Response.OutputStream.WriteAsync(bytes);
				context.Response.Close();
				listener.Stop();
			});
			return $"http://127.0.0.1:{port}/info.json";
		}

		public void Dispose()
		{
			Console.SetOut(console);
			if (ownsPrefs) File.Delete(PrefsFile);
		}
	}
}
