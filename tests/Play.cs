using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Launches the game through the example's scene building and plays it with the example's
/// commands; what the game prints is kept in Output.
/// </summary>
public static class Play
{
	public static StringWriter Output;
	static string serverUrl;

	/// <summary>A new launch: on a new install, or again on the same device's data.</summary>
	public static void Launch (bool firstLaunch = false, bool again = false)
	{
		Host.Reset ();
		if (!again) {
			Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
			if (!firstLaunch) {
				PlayerPrefs.SetString ("IS_FIRST_PLAY", "false");
			}
		}
		BaseService.isFirstTimePlayGame = false;
		typeof (Purchaser).GetField ("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		Console.SetOut (Output = new StringWriter ());
		Scenes.Start ();
	}

	public static void Do (params string[] commands)
	{
		foreach (string command in commands) {
			Scenes.Command (command);
		}
	}

	/// <summary>From the main menu to a level of a pack, e.g. ("Challenge", "Beginner", 2).</summary>
	public static void Open (string mode, string pack, int level)
	{
		Do ("press " + mode + " Mode Button", "press " + pack + " Button");
		for (int page = 0; page < level / 6; page++) {
			Do ("press Next Button");
		}
		Do ("press Preview" + (level % 6 + 1));
	}

	public static GameState Board {
		get { return LevelManager.instance.selectedGameState; }
	}

	public static BlockData Block (int id)
	{
		return Board.GetBlockData (id).Value;
	}

	public static bool IsOpen (string name)
	{
		return GameObject.Find (name) != null;
	}

	public static string Text (string name)
	{
		return GameObject.Find (name).GetComponent<UnityEngine.UI.Text> ().text;
	}

	public static QueueState? Answer (GameState state, QueueState? previous = null)
	{
		IEnumerator<QueueState?> solve = Solver.Solve (state, previous);
		QueueState? answer = null;
		while (solve.MoveNext ()) {
			answer = solve.Current ?? answer;
		}
		return answer;
	}

	/// <summary>Drags the blocks of a shortest solution of the board as it is now.</summary>
	public static void Solve ()
	{
		foreach (TraceInfo trace in Answer (Board).Value.traces) {
			Move (trace);
		}
	}

	public static void Move (TraceInfo trace)
	{
		int[] dx = { 0, -1, 0, 1 }, dy = { -1, 0, 1, 0 };
		Do ("drag " + trace.blockId + " " + dx [trace.dir] * trace.count + " " + dy [trace.dir] * trace.count);
	}

	/// <summary>Starts the server stand-in once and points the game's requests at it.</summary>
	public static void UseServer ()
	{
		if (serverUrl == null) {
			TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			serverUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop ();
			Thread server = new Thread (() => Assembly.Load ("Server").EntryPoint.Invoke (null, new object[] { new[] { "--urls", serverUrl } })) { IsBackground = true };
			server.Start ();
			for (int tries = 0; tries < 100 && !Listening (); tries++) {
				Thread.Sleep (100);
			}
		}
		HttpClient.DefaultProxy = new WebProxy (serverUrl);
	}

	static bool Listening ()
	{
		try {
			new TcpClient ("127.0.0.1", new Uri (serverUrl).Port).Dispose ();
			return true;
		} catch (SocketException) {
			return false;
		}
	}
}
