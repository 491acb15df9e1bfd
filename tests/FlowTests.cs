/*
 * Walks the player's path from start to the menu, the single-play level screen and a game. It
 * presses UI buttons by name and reads texts, scene names and PlayerPrefs lines. Lines the engine
 * prints, such as a scene load or quit, come back from Do and are compared exactly, so any extra
 * printed line breaks those checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Start, the menu and the single-play level screen, as a player goes through them.
/// </summary>
public class FlowTests
{
	[Fact]
	public void StartSetsTheLanguageAndLoadsTheMenu()
	{
		var s = new Session();
		// A language set before the first frame is taken by the start scene, which loads Menu and
		// prints nothing else.
		Assert.Equal(new[] { "scene: Menu" }, s.Do("language Chinese", "wait 0.1"));
		Assert.Equal("Chinese", StartScript.Language);
	}

	[Fact]
	public void MenuStacksLayoutOneInTilesAndSwaysTheCameraRoundIt()
	{
		var s = new Session("Menu");
		s.Do("wait 0.1");
		// Layout 1 of the first table: two rows of six.
		Assert.Equal(12, s.Find("Mjbox_").Count);
		Vector3 before = Camera.main.transform.position;
		s.Do("wait 1");
		// The camera moves by itself within a second.
		Assert.NotEqual(before, Camera.main.transform.position);
	}

	[Fact]
	public void StyleButtonSwitchesToFruitWhichIsSavedWhenAGameStartsAndDealsFruitTiles()
	{
		var s = new Session("Menu");
		// Pressing the style button swaps it for the other style's button.
		s.Do("wait 0.1", "press pb_mahjong", "wait 0.2");
		Assert.Single(s.Find("pb_fruit"));
		Assert.Empty(s.Find("pb_mahjong"));
		s.Do("press pb_play0", "wait 1");
		// The style is in the saved prefs once play starts.
		Assert.Contains("SelStyle 1", s.Do("prefs"));
		// Clicking a preview box starts that level, and the fruit style deals FrCubeBox_ faces.
		s.Click(s.Find("Cube_Box", "L1 Camera")[0]);
		s.Do("wait 2.2");
		Assert.All(s.Find("MJ:"), t => Assert.StartsWith("FrCubeBox_", t.Face));
	}

	[Fact]
	public void HelpShowsTheChinesePictureForAChineseSystemAndAClickClosesIt()
	{
		var s = new Session();
		s.Do("language Chinese", "wait 0.2", "press pb_help", "wait 0.6");
		// The help picture is a full-screen button centred at 960 540 on the 1920 × 1080 screen,
		// and any click closes it.
		Assert.Contains("button \"\" [help_zh] at 960 540", s.Do("show"));
		s.Do("click 100 100", "wait 0.1");
		Assert.DoesNotContain(s.Do("show"), l => l.StartsWith("button"));

		s = new Session();
		s.Do("wait 0.2", "press pb_help", "wait 0.1");
		Assert.Contains("button \"\" [help] at 960 540", s.Do("show"));
	}

	[Fact]
	public void PlayOpensLevelSingleForTheThemeAndEscapeGoesBackThenQuits()
	{
		var s = new Session("Menu");
		s.Do("wait 0.1", "press pb_play2", "wait 0.5");
		Assert.Equal("LevelSingle", Engine.SceneName);
		// Theme 2 starts at shown level 141.
		Assert.Equal("Level:141", s.Label("text UiPanel/Message"));
		// Escape goes back one screen, and a second Escape, from the menu, quits.
		Assert.Equal(new[] { "scene: Menu" }, s.Do("key Escape"));
		Assert.Equal(new[] { "quit" }, s.Do("key Escape"));
	}

	[Fact]
	public void LevelSinglePagesWrapLeftStopRightAndShowTheSavedTime()
	{
		var s = new Session("Menu");
		s.Do("wait 0.1", "press pb_play0", "wait 0.6", "press pb_left", "wait 0.2");
		// Left from the first page wraps to the last, 70, and right from 70 stays there.
		Assert.Equal("Level:70", s.Label("text UiPanel/Message"));
		s.Do("press pb_right", "wait 0.2");
		Assert.Equal("Level:70", s.Label("text UiPanel/Message"));
		s.Do("press pb_fastleft", "wait 0.2");
		// The fast buttons move ten levels.
		Assert.Equal("Level:60", s.Label("text UiPanel/Message"));
		s.Do("press pb_fastright", "wait 0.2");
		Assert.Equal("Level:70", s.Label("text UiPanel/Message"));
		s.Do("press pb_menu", "wait 0.1");
		Assert.Equal("Menu", Engine.SceneName);

		PlayerPrefs.SetFloat("RecordTime0_0", 125.5f);
		s.Do("wait 0.1", "press pb_play0", "wait 0.6");
		// 125.5 s shows as 02:05.
		Assert.Equal("Level:1 (02:05)", s.Label("text UiPanel/Message"));
	}

	[Fact]
	public void PreviewShowsTheLevelsBoxesAndAClickOnOneStartsThatLevel()
	{
		var s = new Session("Menu");
		s.Do("wait 0.1", "press pb_play0", "wait 0.6");
		// Each page previews one level's tiles as boxes: 8 for level 1 and 12 for level 2. A click
		// on any box starts that level.
		Assert.Equal(8, s.Find("Cube_Box", "L1 Camera").Count);
		s.Do("press pb_right", "wait 0.2");
		var boxes = s.Find("Cube_Box", "L1 Camera");
		Assert.Equal(12, boxes.Count);
		s.Click(boxes[3]);
		s.Do("wait 2.2");
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(12, s.Find("MJ:").Count);
		Assert.Equal("2", s.Hud()[1]);
	}
}
