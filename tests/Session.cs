using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player from a scene, with its own saved values, a fixed seed and the printed lines.
/// </summary>
public class Session
{
	public readonly List<string> Lines = new List<string>();
	readonly Player player;

	public Session(string scene = "Start", int seed = 1)
	{
		player = new Player(Lines.Add);
		Engine.Quitting = false;
		Screen.width = 1920;
		Screen.height = 1080;
		Application.systemLanguage = SystemLanguage.English;
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");
		UnityEngine.Random.InitState(seed);
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// Runs the commands and gives what they printed, less the scripts' own log lines.
	/// </summary>
	public List<string> Do(params string[] commands)
	{
		int from = Lines.Count;
		foreach (string c in commands) player.Execute(c);
		Assert.DoesNotContain(Lines, l => l.StartsWith("error"));
		return Lines.Skip(from).Where(l => !l.StartsWith("log: ")).ToList();
	}
}
