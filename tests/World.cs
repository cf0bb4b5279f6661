/*
 * The tests' start: a fresh world and data folder for each test, the tweety CDN of stubs/tweety-cdn
 * (or a missing one) mapped through UNITY_URL_MAP, and the console captured. Tests share static
 * state (RaldaraGameManager.refToThis, Tweety, the ads managers), so they run one at a time.
 */
using System;
using System.IO;
using tweety.Config;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	public static readonly string Cdn = FindCdn(AppContext.BaseDirectory);
	private static StringWriter output = new StringWriter();

	/// <summary>Everything printed since the world was made.</summary>
	public static string Log { get { return output.ToString(); } }

	public static void Fresh(bool cdn = true) {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "raldara-tests", Guid.NewGuid().ToString("N")));
		string target = cdn ? "file://" + Cdn : "file:///nonexistent-cdn";
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://config-cdn.example=" + target + ",https://cdn.tweety.example=" + target);
		// Each Tweety.Initialize adds a handler; a new world starts with none.
		ConfigurationDownloader.OnDownloadConfigCompleted = delegate { };
		Host.Reset();
		output = new StringWriter();
		Console.SetOut(output);
	}

	/// <summary>Starts the game in a fresh world and lets the SDKs answer.</summary>
	public static RaldaraGameManager StartGame(bool cdn = true) {
		Fresh(cdn);
		return Restart();
	}

	/// <summary>Starts the game again on the same data folder, as a second start does.</summary>
	public static RaldaraGameManager Restart() {
		ConfigurationDownloader.OnDownloadConfigCompleted = delegate { };
		Session.Start();
		Session.Wait(0.1f);
		return RaldaraGameManager.refToThis;
	}

	/// <summary>Runs typed commands as the example host does.</summary>
	public static void Play(params string[] commands) {
		foreach (string command in commands) Session.Run(command);
	}

	private static string FindCdn(string folder) {
		string cdn = Path.Combine(folder, "stubs", "tweety-cdn");
		return Directory.Exists(cdn) ? cdn : FindCdn(Path.GetDirectoryName(folder.TrimEnd('/')));
	}
}
