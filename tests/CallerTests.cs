/*
 * Reaches board-scene scripts as their callers would. The session's send command hands an object a
 * method name and one argument, and static fields on PlayHintLevelMess and UI_Script are set
 * before frames run. Each test starts level 1 of theme 0 and checks positions, transparency,
 * scales and texts after waits. Positions read through the session's finders are compared as
 * formatted strings such as (0.00, 0.00, -4.90).
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The board scene's scripts that no other script calls, reached as a caller's SendMessage or
/// static flags reach them.
/// </summary>
public class CallerTests
{
	[Fact]
	public void CameraProcMovesZoomsAndOrbitsTheViewCamera()
	{
		var s = Session.Game(0, 0);
		Transform view = GameObject.Find("View Camera").transform;
		Vector3 start = view.position;
		s.Do("send \"View Camera\" CamMoveX 1");
		// A single CamMoveX 1 is expected to move x left by 0.4/30, one frame's share of 0.4 a
		// second.
		Assert.Equal(start.x - 0.4f / 30, view.position.x, 4);
		s.Do("send \"View Camera\" CamZoom 10");
		// CamZoom 10 is expected to move z forward by 3/30, that is 0.1.
		Assert.Equal(start.z + 3f / 30, view.position.z, 4);
		Vector3 before = view.position;
		s.Do("send \"View Camera\" CamRotX 1", "wait 0.3");
		// Orbiting keeps the distance from the origin while x changes.
		Assert.Equal(before.magnitude, view.position.magnitude, 3);
		Assert.NotEqual(before.x, view.position.x, 3);
		// Tried twice, so that a second tilt still moves y.
		for (int i = 0; i < 2; i++)
		{
			before = view.position;
			s.Do("send \"View Camera\" CamRotY 1", "wait 0.3");
			Assert.Equal(before.magnitude, view.position.magnitude, 3);
			Assert.NotEqual(before.y, view.position.y, 3);
		}
	}

	[Fact]
	public void FinalProcDropsTheGameOverBannerAndSetsOffTheFinalExplosion()
	{
		var s = Session.Game(0, 0);
		s.Do("send FinalProc CreateGameOver x");
		GameObject banner = GameObject.Find("text_gameover(Clone)");
		// The banner starts between heights 6 and 7, half transparent, and has dropped to 0 a
		// second later.
		Assert.InRange(banner.transform.position.y, 6, 7);
		Assert.Equal(0.5f, banner.GetComponent<Renderer>().material.color.a);
		s.Do("wait 1");
		Assert.Equal(0, banner.transform.position.y);
		s.Do("send FinalProc CreateFinalTime x");
		// CreateFinalTime puts the explosion at the origin.
		Assert.Equal("(0.00, 0.00, 0.00)", s.Find("Explosion")[0].Position);
		// The final time turns the next banner; it still drops straight down.
		s.Do("send FinalProc CreateGameOver x", "wait 1");
		Assert.All(s.Find("text_gameover"), b => Assert.Equal("(0.00, 0.00, -4.90)", b.Position));
	}

	[Fact]
	public void TextProcShowsTheNewRecordBannerForAWhileAndTheGameOverBannerUntilDestroyed()
	{
		var s = Session.Game(0, 0);
		s.Do("send TextProc CreateNewRecord x", "send TextProc CreateGameOver x", "wait 1");
		// Five seconds later the new-record banner has gone by itself, while the game-over banner
		// needs DestroyGameOver.
		Assert.Single(s.Find("text_newrecord"));
		Assert.Single(s.Find("text_gameover"));
		s.Do("wait 5", "send TextProc DestroyGameOver x");
		Assert.Empty(s.Find("text_newrecord"));
		Assert.Empty(s.Find("text_gameover"));
		// A new record banner can be made again after the first is gone.
		s.Do("send TextProc CreateNewRecord x", "wait 1");
		Assert.Single(s.Find("text_newrecord"));
	}

	[Fact]
	public void LevelMessageSlidesDownWithItsTextAndBackUp()
	{
		var s = Session.Game(0, 0);
		// The text is set before StartFlag, which sets the message going.
		PlayHintLevelMess.String = "Level 5";
		PlayHintLevelMess.StartFlag = true;
		Transform mess = GameObject.Find("HintLevelMess").transform;
		s.Do("wait 1.5");
		Assert.Equal("Level 5", s.Label("textmesh HintLevelMess/LevelMess"));
		// After 1.5 s it has slid down to y -97, and after 3 s it is back up at -92.
		Assert.Equal(-97, mess.position.y, 3);
		s.Do("wait 1.5");
		Assert.Equal(-92, mess.position.y, 3);
	}

	[Fact]
	public void HudCanvasIsLaidOutByScreenWidthAndShowsItsTextsAndBar()
	{
		var s = Session.Game(0, 0);
		// One short wait is enough for the HUD to show the static values.
		UI_Script.UiTextLevelStr = "7";
		UI_Script.ProgressBarVal = 0.5f;
		s.Do("wait 0.1");
		Assert.Equal("7", s.Label("text Canvas/TextLevel"));
		Assert.Equal(0.5f, GameObject.Find("/Canvas/ProgressBar").transform.localScale.x);
		Vector3 level = GameObject.Find("/Canvas/TextLevel").transform.position;
		// The layout scales by 1920 / 1080 ≈ 1.778. So x 167 becomes about 296.9, and y sits about
		// 106.7 below the top of the 1080-high screen.
		Assert.Equal(167 * 1920 / 1080f, level.x, 3);
		Assert.Equal(1080 - 60 * 1920 / 1080f, level.y, 3);
		Assert.Equal(78, GameObject.Find("/Canvas/TextLevel").GetComponent<UnityEngine.UI.Text>().fontSize);
	}

	[Fact]
	public void StartFilePlaysTheLayoutOfMjdef()
	{
		// The mjdef.txt in the base directory has twelve tiles. Another test moves the current
		// directory, so it is set back first.
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		var s = Session.Game(0, 0);
		s.Do("send Scripts StartFile 0", "wait 2.2");
		Assert.Equal(12, MakeCube.CardAmount);
		Assert.Equal("12", s.Hud()[2]);
	}

	[Fact]
	public void CreateExpFinalPutsTheEndEffectInTheDialogGroup()
	{
		var s = Session.Game(0, 0);
		s.Do("send Play CreateExpFinal x");
		// The effect goes far below the board, at y -1000, under LevelGroup.
		Assert.Equal("(0.00, -1000.00, -3.00)", s.Find("Eff_Heal_1_loop")[0].Position);
		Assert.Equal("LevelGroup", GameObject.Find("Eff_Heal_1_loop(Clone)").transform.parent.gameObject.name);
	}
}
