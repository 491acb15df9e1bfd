using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player from a scene, with its own saved values and a fixed seed.
/// </summary>
public class Session
{
	public readonly List<string> Lines = new List<string>();
	readonly Player player;

	public Session(string scene = "Start", int seed = 1)
	{
		player = new Player(Lines.Add);
		// What a new run starts with, whatever an earlier one left in the game's static fields.
		Engine.Quitting = false;
		MakeCube.RepTime = 0;
		MakeCube.BusyTime = 0;
		FreeLookCam.RotXVal = 0;
		FreeLookCam.RotYVal = 0;
		Screen.width = 1920;
		Screen.height = 1080;
		Application.systemLanguage = SystemLanguage.English;
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");
		UnityEngine.Random.InitState(seed);
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// A game of that theme and level, as a level screen starts it, played from the first free
	/// moment.
	/// </summary>
	public static Session Game(int theme, int level, int seed = 1)
	{
		MenuScript.SelThemes = theme;
		MenuScript.SelLevel[theme] = level;
		MenuScript.SelPage = level;
		var s = new Session("MainGame", seed);
		s.Do("wait 2.2");
		return s;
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

	/// <summary>
	/// The objects that find lists: name, face and the screen point to click.
	/// </summary>
	public List<Found> Find(string prefix, string camera = null) =>
		Do("find " + prefix + (camera == null ? "" : " \"" + camera + "\"")).Select(l => new Found(l)).ToList();

	public void Click(Found o) => Do("click " + o.At);

	/// <summary>
	/// The screen point of a world point through the main camera, as click and tap take it.
	/// </summary>
	public static string At(float x, float y)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The texts of the GUI labels, in the order drawn: on the board the bar, level, tiles, time and
	/// best time.
	/// </summary>
	public List<string> Hud() => Do("show").Where(l => l.StartsWith("label")).Select(l => l.Split('"')[1]).ToList();

	/// <summary>
	/// The point to click the GUI button that shows that picture.
	/// </summary>
	public string Button(string picture) => Do("show").First(l => l.Contains("[" + picture + "]")).Split(" at ")[1];

	/// <summary>
	/// Removes free pairs of one face until the board is clear.
	/// </summary>
	public void ClearBoard()
	{
		for (int n = 0; n < 100 && Find("MJ:").Count > 0; n++)
		{
			List<Found> free = FreeTiles();
			Found a = free.FirstOrDefault(t => free.Count(u => u.Face == t.Face) > 1);
			if (a == null) { Do("wait 1"); continue; }
			Click(a);
			Do("wait 0.4");
			Click(free.First(t => t.Face == a.Face && t.Name != a.Name));
			Do("wait 0.6");
		}
	}

	public string Label(string prefix) => Do("show").Select(l => l.Split('"')).First(p => p[0].StartsWith(prefix))[1];

	/// <summary>
	/// The board's tiles ("MJ:index:x:y:z") that the game's rule leaves free: not held between two
	/// tiles across the row, nor between two in depth.
	/// </summary>
	public List<Found> FreeTiles()
	{
		List<Found> tiles = Find("MJ:");
		bool Has(int x, int y, int z) => tiles.Any(t => t.Cell == (x, y, z));
		return tiles.Where(t => !(Has(t.Cell.x - 1, t.Cell.y, t.Cell.z) && Has(t.Cell.x + 1, t.Cell.y, t.Cell.z))
			&& !(Has(t.Cell.x, t.Cell.y, t.Cell.z - 1) && Has(t.Cell.x, t.Cell.y, t.Cell.z + 1))).ToList();
	}
}

public class Found
{
	public readonly string Name, Face, Position, At;
	public readonly float X, Y;
	public readonly (int x, int y, int z) Cell;

	public Found(string line)
	{
		string[] p = line.Split(' ');
		Name = p[0];
		Face = p[1];
		Position = line.Substring(line.LastIndexOf('('), line.LastIndexOf(')') - line.LastIndexOf('(') + 1);
		X = float.Parse(p[^2], CultureInfo.InvariantCulture);
		Y = float.Parse(p[^1], CultureInfo.InvariantCulture);
		At = p[^2] + " " + p[^1];
		string[] c = Name.Split(':');
		if (c.Length == 5) Cell = (int.Parse(c[2]), int.Parse(c[3]), int.Parse(c[4]));
	}
}
