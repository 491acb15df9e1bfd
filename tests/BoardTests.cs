/*
 * Drives the board scene through a Session and checks what the engine loop shows: tiles found by
 * name prefix, the HUD fields, the GUI buttons listed by the show command and the lines kept in
 * PlayerPrefs. A test picks a theme and level through static fields or Session.Game, moves time on
 * with wait commands that run frames, then reads objects by name or through the session's finders.
 * Static state is shared between tests: MenuScript's selection, PlayerPrefs and the current
 * directory. A test that changes one of them must set it back or set it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

/// <summary>
/// The game board: building, play, help, view and the end.
/// </summary>
public class BoardTests
{
	[Fact]
	public void BoardIsBuiltFromTheThemesLayoutWithAnIntroAndTheHud()
	{
		// Theme 1 at level index 35. The layout comment below calls it level 36, so the index
		// counts from zero.
		MenuScript.SelThemes = 1;
		MenuScript.SelLevel[1] = 35;
		var s = new Session("MainGame");
		// The record is set after the session is made, yet the HUD shows it as 01:05. So the test
		// expects the HUD to read 65 seconds after the first frames, not when the scene is built.
		PlayerPrefs.SetFloat("RecordTime1_35", 65);
		s.Do("wait 0.6");
		// At 0.6 s MjMastObj is still shrinking from more than four times its size. By 2.2 s it
		// rests at scale 1.
		Assert.True(GameObject.Find("MjMastObj").transform.localScale.x > 4);
		s.Do("wait 1.6");
		Assert.Equal(1, GameObject.Find("MjMastObj").transform.localScale.x, 3);
		// Theme 1's level 36: two layers of two rows of ten.
		List<Found> tiles = s.Find("MJ:");
		Assert.Equal(40, tiles.Count);
		Assert.Equal(2, tiles.Select(t => t.Cell.y).Distinct().Count());
		// The shown level is 106 because theme 1 starts at 71, and 71 + 35 = 106. Next come 40
		// tiles left, the elapsed time and the saved record of 65 s as 01:05.
		Assert.Equal(new[] { "", "106", "40", "00:00", "01:05" }, s.Hud());
	}

	[Fact]
	public void FreeTileIsSelectedASecondOfTheSameFaceRemovesBothAnotherFaceMovesTheSelection()
	{
		var s = Session.Game(0, 0);
		List<Found> free = s.FreeTiles();
		// b is a free tile whose face is on another free tile, c is that partner, and a is a free
		// tile of another face.
		Found b = free.First(t => free.Count(u => u.Face == t.Face) > 1);
		Found c = free.First(t => t.Face == b.Face && t.Name != b.Name), a = free.First(t => t.Face != b.Face);
		// Each click of a free tile moves the MJMask0 selection mask onto it. A second tile of
		// another face moves the mask and does not pair.
		s.Click(a);
		Assert.Equal(a.Position, s.Find("MJMask0")[0].Position);
		s.Do("wait 0.4");
		s.Click(b);
		Assert.Equal(b.Position, s.Find("MJMask0")[0].Position);
		s.Do("wait 0.4");
		// The matching click removes b and c. Level 1 starts with 8 tiles, so 6 remain and the HUD
		// count follows.
		s.Click(c);
		s.Do("wait 0.6");
		Assert.Empty(s.Find("MJMask0"));
		Assert.Equal(6, s.Find("MJ:").Count);
		Assert.DoesNotContain(s.Find("MJ:"), t => t.Name == b.Name || t.Name == c.Name);
		Assert.Equal("6", s.Hud()[2]);

		// A tile missing from the free list is blocked. Clicking it moves it off its place
		// briefly, by two seconds it is back, and no mask appears.
		Found blocked = s.Find("MJ:").First(t => s.FreeTiles().All(f => f.Name != t.Name));
		s.Click(blocked);
		s.Do("wait 0.05");
		Assert.NotEqual(blocked.Position, s.Find(blocked.Name)[0].Position);
		s.Do("wait 2");
		Assert.Equal(blocked.Position, s.Find(blocked.Name)[0].Position);
		Assert.Empty(s.Find("MJMask0"));
	}

	[Fact]
	public void BoardWithNoFreePairReshufflesByItself()
	{
		// With this seed level 3's four free tiles are dealt four faces.
		var s = Session.Game(0, 2, seed: 1);
		// The test expects no free pair at the start, and the board reshuffles itself within two
		// seconds.
		Assert.Equal(0, MakeCube.enPairAmount);
		var before = s.Find("MJ:").ToDictionary(t => t.Cell, t => t.Face);
		s.Do("wait 2");
		var after = s.Find("MJ:").ToDictionary(t => t.Cell, t => t.Face);
		// The same cells stay filled; only which face lies where changes, and afterwards a free
		// pair exists.
		Assert.Equal(before.Keys.OrderBy(k => k), after.Keys.OrderBy(k => k));
		Assert.NotEqual(before, after);
		List<Found> free = s.FreeTiles();
		Assert.Contains(free, t => free.Count(u => u.Face == t.Face) > 1);
		// The automatic reshuffle leaves the player's three reshuffles untouched.
		Assert.Equal(3, PlayScript.ReshuffleCount);
	}

	[Fact]
	public void HintMarksAFreePairAndReshuffleMovesTheTilesEachUsingItsCount()
	{
		var s = Session.Game(0, 0);
		// Button names carry the remaining count, so pbp_hint5 is the hint button with five left.
		s.Do("click " + s.Button("pbp_hint5"), "wait 0.2");
		List<Found> marks = s.Find("MjCubeBox__mask");
		Assert.Equal(2, marks.Count);
		List<Found> free = s.FreeTiles();
		// Each mask sits on a free tile's position, and the two tiles share a face.
		Found[] pair = marks.Select(m => free.Single(t => t.Position == m.Position)).ToArray();
		Assert.Equal(pair[0].Face, pair[1].Face);
		var before = s.Find("MJ:").Select(t => t.Name + t.Face).ToList();
		s.Do("wait 0.5");
		// A second hint takes the count from four to three. A reshuffle takes it from three to two
		// and changes the faces of the tiles.
		s.Do("click " + s.Button("pbp_hint4"), "wait 0.5");
		s.Do("click " + s.Button("pbp_reshuffle3"), "wait 2");
		Assert.Contains("[pbp_hint3]", string.Join(" ", s.Do("show")));
		Assert.Contains("[pbp_reshuffle2]", string.Join(" ", s.Do("show")));
		Assert.NotEqual(before, s.Find("MJ:").Select(t => t.Name + t.Face).ToList());

		// Above shown level 100 there is one of each.
		s = Session.Game(1, 30);
		// Theme 1 starts at shown level 71, so index 30 is 101.
		Assert.Equal("101", s.Hud()[1]);
		Assert.Contains("[pbp_hint1]", string.Join(" ", s.Do("show")));
		Assert.Contains("[pbp_reshuffle1]", string.Join(" ", s.Do("show")));

		// Five tiles leave one without a partner: no pair is known then, and a hint is kept.
		string dir = Directory.CreateTempSubdirectory().FullName;
		// The test relies on StartFile reading mjdef.txt from the current directory, so a one-off
		// layout is written to a temporary directory made current.
		File.WriteAllText(Path.Combine(dir, "mjdef.txt"), "\"#####-/\"\n\"z\"\n");
		Directory.SetCurrentDirectory(dir);
		s = Session.Game(0, 0);
		// The dealt tiles are destroyed first so that only the file's layout is on the board.
		foreach (Found t in s.Find("MJ:")) UnityEngine.Object.Destroy(GameObject.Find(t.Name));
		s.Do("send Scripts StartFile 0", "wait 2.2");
		// Restored at once so that later tests read the mjdef.txt beside the tests.
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		// ClearBoard is expected to leave the odd tile, which has no partner.
		s.ClearBoard();
		Assert.Single(s.Find("MJ:"));
		s.Do("click " + s.Button("pbp_hint5"), "wait 0.2");
		Assert.Empty(s.Find("MjCubeBox__mask"));
		Assert.Contains("[pbp_hint5]", string.Join(" ", s.Do("show")));
	}

	[Fact]
	public void ZoomByButtonsWheelKeypadAndPinchAndDragTurnsTheView()
	{
		var s = Session.Game(0, 0);
		// 17 is the starting camera distance.
		Assert.Equal(17, ProtectCameraFromWallClip.closestDistance1);
		s.Do("click " + s.Button("pbp_zoom_in"), "wait 0.6");
		// 0.1125 a frame for half a second.
		Assert.InRange(ProtectCameraFromWallClip.closestDistance1, 17 - 16 * 0.1125f, 17 - 14 * 0.1125f);
		// The main camera's distance from the origin follows closestDistance1.
		Assert.Equal(ProtectCameraFromWallClip.closestDistance1, Camera.main.transform.position.magnitude, 3);
		s.Do("click " + s.Button("pbp_zoom_out"), "wait 0.6");
		Assert.Equal(17, ProtectCameraFromWallClip.closestDistance1, 3);
		s.Do("scroll 1");
		// One wheel step shortens the distance by 0.225, twice the per-frame button step.
		Assert.Equal(17 - 0.225f, ProtectCameraFromWallClip.closestDistance1, 3);
		s.Do("key KeypadMinus", "key KeypadMinus");
		// Each keypad-minus press adds 0.35: 16.775 + 2 × 0.35 = 17.475.
		Assert.Equal(17 + 0.475f, ProtectCameraFromWallClip.closestDistance1, 3);
		s.Do("pinch 300");
		Assert.True(ProtectCameraFromWallClip.closestDistance1 < 17);
		s.Do("pinch -300");
		Assert.True(ProtectCameraFromWallClip.closestDistance1 > 17);

		Quaternion turn = GameObject.Find("Main Camera Rig").transform.rotation;
		// A sideways drag changes the rig's yaw.
		s.Do("drag 100 100 2 0");
		Assert.NotEqual(turn.eulerAngles.y, GameObject.Find("Main Camera Rig").transform.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void ClearingSavesTheTimeShowsTheFinalDialogAndMenuGoesToTheLevelScreen()
	{
		var s = Session.Game(0, 0);
		// The wait lets the elapsed time pass the five-second check below.
		s.Do("wait 4");
		s.ClearBoard();
		s.Do("wait 2");
		List<string> prefs = s.Do("prefs");
		// Clearing saves a clear count and a best time under keys named by theme and level index.
		Assert.Contains("RecordCount0_0 1", prefs);
		float time = PlayerPrefs.GetFloat("RecordTime0_0");
		Assert.True(time > 5);
		string shown = s.Label("textmesh LevelGroup/FinalGroup/MessText");
		// The dialog shows whole seconds as mm:ss, so 6.4 s shows as 00:06.
		Assert.Equal(string.Format("00:{0:D2}", (int)time), shown);
		s.Click(s.Find("done_menu", "LevelGroup/UICamera")[0]);
		s.Do("wait 0.6");
		Assert.Equal("LevelSingle", Engine.SceneName);
		// The level screen's level-1 message carries the same time.
		Assert.Equal("Level:1 (" + shown + ")", s.Label("text UiPanel/Message"));

		s = Session.Game(0, 0);
		s.ClearBoard();
		s.Do("wait 2");
		// done_again replays the board, and pbp_home then leads back to the level screen.
		s.Click(s.Find("done_again", "LevelGroup/UICamera")[0]);
		Assert.Equal("MainGame", Engine.SceneName);
		s.Do("wait 2.2");
		s.Do("click " + s.Button("pbp_home"));
		Assert.Equal("LevelSingle", Engine.SceneName);
	}
}
