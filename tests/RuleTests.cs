/*
 * Each test loads a scene through Session, which starts with a fresh prefs file and a fixed seed,
 * acts by clicks, taps, waits and sent messages, and then reads back what find, show and prefs
 * print. Where the outcome is not printed, the tests use reflection to read private fields and
 * call a private method on the game's components. MenuScript statics are set before each Session
 * is built, and DefMaxLevelB is put back in finally so that later tests see its usual value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play, the level screens and the records rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Reads a non-public instance field by name; GetField returns null for a wrong name, so a
	/// misspelt field fails here with a NullReferenceException.
	/// </summary>
	static T Field<T>(object o, string name) =>
		(T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void TileIsBlockedBetweenTwoTilesAcrossOrInDepthAndARemovedTileNoLongerBlocks()
	{
		// Level 8: three rows of ten.
		var s = Session.Game(0, 7);
		List<Found> tiles = s.Find("MJ:");
		// Single finds the one tile at each x and z, ignoring y, and throws if this level has two
		// tiles or none there.
		Found Cell(int x, int z) => tiles.Single(t => t.Cell.x == x && t.Cell.z == z);
		Transform Of(Found t) => GameObject.Find(t.Name).transform;

		Found inDepth = Cell(1, 2), across = Cell(2, 1), free = Cell(1, 1);
		Vector3 depthStart = Of(inDepth).position, acrossStart = Of(across).position;
		// A blocked tile answers a click by moving along the axis it is held on, with x kept for a
		// depth block and z kept for a row block, and no MJMask0 appears.
		s.Click(inDepth);
		s.Do("wait 0.1");
		Assert.Equal(depthStart.x, Of(inDepth).position.x);
		Assert.NotEqual(depthStart.z, Of(inDepth).position.z);
		s.Do("wait 0.3");
		s.Click(across);
		s.Do("wait 0.1");
		Assert.NotEqual(acrossStart.x, Of(across).position.x);
		Assert.Equal(acrossStart.z, Of(across).position.z);
		Assert.Empty(s.Find("MJMask0"));
		s.Do("wait 0.3");
		s.Click(free);
		// Only the free tile gets MJMask0, placed at the tile's own position.
		Assert.Equal(free.Position, s.Find("MJMask0")[0].Position);

		// Level 1: once a row's end pair is gone, the tile beside it is free.
		s = Session.Game(0, 0);
		List<Found> open = s.FreeTiles();
		// a is a free tile whose face is on at least one other free tile, and b is that partner.
		Found a = open.First(t => open.Count(u => u.Face == t.Face) > 1);
		Found b = open.First(t => t.Face == a.Face && t.Name != a.Name);
		// next is a's row neighbour, so a must sit at a row end for Single to hold.
		Found next = s.Find("MJ:").Single(t => t.Cell.z == a.Cell.z && Math.Abs(t.Cell.x - a.Cell.x) == 1);
		s.Click(next);
		s.Do("wait 0.4");
		Assert.Empty(s.Find("MJMask0"));
		s.Click(a);
		s.Do("wait 0.4");
		s.Click(b);
		// Waits one second so the removed pair is gone before next is clicked again.
		s.Do("wait 1");
		s.Click(next);
		Assert.Equal(next.Position, s.Find("MJMask0")[0].Position);
	}

	[Fact]
	public void TilesAreDealtInPairsUpTo136And204And272()
	{
		var s = Session.Game(0, 0);
		GameObject scripts = GameObject.Find("Scripts");
		// Multiples of 68 sit beside values two above them, so both a full and a partial deal are
		// checked.
		foreach (int amount in new[] { 70, 136, 138, 204, 206, 272 })
		{
			scripts.SendMessage("SetLevel0", amount);
			int[] dealt = Field<int[]>(scripts.GetComponent<MakeCube>(), "TabDefBuf").Take(amount).ToArray();
			Assert.DoesNotContain(0, dealt);
			var counts = dealt.GroupBy(t => t).Select(g => g.Count()).ToList();
			Assert.All(counts, c => Assert.Equal(0, c % 2));
			// Counts are taken only over faces that were dealt. For 70 tiles over 34 faces, even
			// counts within 2 of each other give 33 faces at 2 and one at 4.
			Assert.True(counts.Max() - counts.Min() <= 2, amount + ": " + string.Join(",", counts));
			// At 136 = 34 × 4 every one of the 34 faces must appear.
			if (amount % 68 == 0) Assert.Equal(34, counts.Count);
		}
	}

	[Fact]
	public void RecordKeepsOnlyRunsOfFiveSecondsTheBestTimeAndCountsUpTo999999()
	{
		var s = Session.Game(0, 0);
		s.ClearBoard();
		// Hud()[3] is the time label; the ordinal compare holds for zero-padded mm:ss, so the
		// clear took under five seconds and saves no record.
		Assert.True(string.CompareOrdinal(s.Hud()[3], "00:05") < 0);
		s.Do("wait 2");
		Assert.DoesNotContain(s.Do("prefs"), l => l.StartsWith("Record"));

		s = Session.Game(0, 0);
		// These prefs are set after the constructor because it points PlayerPrefs at a new empty
		// file; 2.2 + 4 seconds makes this run longer than the stored 5.5.
		PlayerPrefs.SetFloat("RecordTime0_0", 5.5f);
		PlayerPrefs.SetInt("RecordCount0_0", 999999);
		s.Do("wait 4");
		s.ClearBoard();
		s.Do("wait 2");
		// The slower run leaves the best time at 5.5, and the count stays at 999999 after one more
		// clear.
		Assert.Equal(new[] { "RecordCount0_0 999999", "RecordTime0_0 5.5" }, s.Do("prefs"));
	}

	[Fact]
	public void ChallengeCellsPastTheLastLevelOrLockedDoNothing()
	{
		int saved = MenuScript.DefMaxLevelB;
		try
		{
			// 41 levels make three pages; the last holds level 41 and nineteen empty cells.
			MenuScript.DefMaxLevelB = 41;
			MenuScript.SelPageB = 0;
			var s = new Session("LevelChallenge");
			// With 45 above the 41 levels, no cell on the last page is locked.
			PlayerPrefs.SetInt("RunMaxLevelB", 45);
			s.Do("wait 0.3");
			// Left from page 0 wraps to page 2, the last of three at twenty cells a page.
			s.Do("tap " + s.Find("pblv_left")[0].At, "wait 0.2");
			Assert.Equal(2, MenuScript.SelPageB);
			Assert.Equal(20, s.Find("fr__blue").Count);
			Assert.Empty(s.Find("fr__lock"));
			Assert.Equal(new[] { "num_4", "num_1" }, s.Find("num_").Select(n => n.Face));
			// The top row's cells sit 1.1 apart from x = -1.65, so this is the empty cell where
			// level 42 would be.
			s.Do("tap " + Session.At(-0.55f, 2.75f), "wait 0.1");
			Assert.Equal("LevelChallenge", Engine.SceneName);
			s.Do("tap " + Session.At(-1.65f, 2.75f));
			Assert.Equal("MainGame", Engine.SceneName);
			// Level 41 is kept zero-based as 40.
			Assert.Equal(40, MenuScript.SelLevelB);

			PlayerPrefs.SetInt("RunMaxLevelB", 0);
			s = new Session("LevelChallenge");
			s.Do("wait 0.3", "tap " + Session.At(-0.55f, 2.75f), "wait 0.1");
			Assert.Equal("LevelChallenge", Engine.SceneName);

			// Ten levels fill the top two rows and half the third; the empty cells get nothing.
			MenuScript.DefMaxLevelB = 10;
			MenuScript.SelPageB = 0;
			s = new Session("LevelChallenge");
			s.Do("wait 0.3");
			Assert.Equal(10, s.Find("fr__blue").Count);
			// Level 1 is open and 2 to 10 are locked, while the ten empty cells get no frame.
			Assert.Equal(9, s.Find("fr__lock").Count);
		}
		finally
		{
			MenuScript.DefMaxLevelB = saved;
		}
	}

	[Fact]
	public void RandomScreenHitCodesTilesFirstWithInclusiveEdgesButtonsWithExclusiveOnes()
	{
		MenuScript.SelThemes = 0;
		MenuScript.SelPageC = 0;
		var s = new Session("LevelRandom");
		s.Do("wait 0.3");
		LevelRandScript screen = GameObject.Find("LevelRandom").GetComponent<LevelRandScript>();
		// Calls the private GetTouchObjXY with world x and y. The tests read a result of 0 as a
		// miss, 1 and up as a tile and 10002 and up as a button.
		int Hit(float x, float y) => (int)typeof(LevelRandScript).GetMethod("GetTouchObjXY", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { x, y });
		// (-1.15, 3) still gives tile 1 though (-1, 2) misses, and a button at (-2, -4.7) misses
		// 0.75 to its right.
		Assert.Equal(1, Hit(-2 + 0.85f, 2 + 1));
		Assert.Equal(9, Hit(2, -2.7f));
		Assert.Equal(0, Hit(-1, 2));
		Assert.Equal(10002, Hit(-2, -4.7f));
		Assert.Equal(0, Hit(-2 + 0.75f, -4.7f));
		Assert.Equal(10003, Hit(2, -4.7f));
		Assert.Equal(10004, Hit(0.5f, -4.7f));
		Assert.Equal(10005, Hit(-0.5f, -4.7f));

		// The last page holds levels 46 to 50; its later tiles do nothing.
		MenuScript.SelPageC = 5;
		s = new Session("LevelRandom");
		// With nine tiles a page, page 5 starts at level 46. (0, -0.4) is its fifth tile, level
		// 50, kept as 49, and (2, -0.4) would be level 51.
		s.Do("wait 0.3", "tap " + Session.At(2, -0.4f), "wait 0.1");
		Assert.Equal("LevelRandom", Engine.SceneName);
		s.Do("tap " + Session.At(0, -0.4f));
		Assert.Equal(49, MenuScript.SelLevelC);
	}

	[Fact]
	public void CameraProcStopsMovingAfterThirtyStepsAndZoomingInAtThirty()
	{
		var s = Session.Game(0, 0);
		Transform view = GameObject.Find("View Camera").transform;
		Vector3 start = view.position;
		for (int i = 0; i < 32; i++) s.Do("send \"View Camera\" CamMoveX 1");
		// Thirty-two moves shift x by only thirty steps of 0.4 / 30, which is 0.4 in all; twelve
		// zooms leave z exactly 1 forward.
		Assert.Equal(start.x - 30 * 0.4f / 30, view.position.x, 3);
		for (int i = 0; i < 12; i++) s.Do("send \"View Camera\" CamZoom 10");
		Assert.Equal(start.z + 10 * 3f / 30, view.position.z, 3);
	}

	[Fact]
	public void TouchedTileNameIsReadWithTwoDigitCoordinates()
	{
		var s = Session.Game(0, 0);
		GameObject scripts = GameObject.Find("Scripts");
		// Index 5 is skipped, and each two-digit coordinate must be read whole.
		scripts.SendMessage("GetTouchedIndexXY", "MJ:5:12:3:14");
		MakeCube cube = scripts.GetComponent<MakeCube>();
		Assert.Equal((12, 3, 14), (Field<int>(cube, "TouchLocXR"), Field<int>(cube, "TouchLocYR"), Field<int>(cube, "TouchLocZR")));
	}

	[Fact]
	public void LayoutFileLinesAreTrimmedOfQuotesAndJoinedUpToTheLineThatStartsWithZ()
	{
		var s = Session.Game(0, 0);
		string dir = Directory.CreateTempSubdirectory().FullName;
		// The file holds quotes, a plus, a comma, a blank line, tabs, a line starting with z after
		// trimming, and a later line that must be dropped.
		File.WriteAllText(Path.Combine(dir, "mjdef.txt"), "\"##-\" +\r\n\n\t\"##-/\",\r\n \"z\"\n\"###-/\"\n");
		// LoadData reads mjdef.txt from the working directory, which is process-wide; Session's
		// assembly attribute turns off parallel tests, so no other test sees the change.
		Directory.SetCurrentDirectory(dir);
		GameObject.Find("Scripts").SendMessage("LoadData");
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		Assert.Equal("##-##-/z", MakeCube.FileTabDef0);
	}
}
