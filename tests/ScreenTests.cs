/*
 * Drives the challenge, random and older level screens with taps, clicks and Escape, then checks
 * the MenuScript selections and Engine.SceneName they leave. Each Session gets an empty prefs
 * file, so progress is written after construction. Page and theme statics are set before each
 * Session because a new screen starts from them.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The other level screens: challenge, random and the older level screen.
/// </summary>
public class ScreenTests
{
	[Fact]
	public void ChallengeShowsLocksAndTimesWrapsItsPagesAndStartsAnUnlockedLevel()
	{
		MenuScript.SelPageB = 0;
		var s = new Session("LevelChallenge");
		// Unlocks up to level 2 and gives level 1 a best time of 65 seconds, shown as 01:05.
		PlayerPrefs.SetInt("RunMaxLevelB", 1);
		PlayerPrefs.SetFloat("RecordTimeB_0", 65);
		s.Do("wait 0.3");
		// Levels 1 and 2 of the twenty are open; level 1 shows its time 01:05.
		Assert.Equal(18, s.Find("fr__lock").Count);
		Assert.Single(s.Find("num_colon"));
		s.Do("tap " + s.Find("pblv_left")[0].At, "wait 0.2");
		// Left from page 0 wraps to page 4 and right from 4 wraps back, so there are five pages.
		Assert.Equal(4, MenuScript.SelPageB);
		s.Do("tap " + s.Find("pblv_right")[0].At, "wait 0.2");
		Assert.Equal(0, MenuScript.SelPageB);
		// Level 3, top row, third cell: locked.
		s.Do("tap " + Session.At(0.55f, 2.75f), "wait 0.1");
		Assert.Equal("LevelChallenge", Engine.SceneName);
		// The second cell is level 2, which RunMaxLevelB 1 opens; SelLevelB keeps it zero-based as
		// 1.
		s.Do("tap " + Session.At(-0.55f, 2.75f));
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(1, MenuScript.SelLevelB);

		s = new Session("LevelChallenge");
		s.Do("wait 0.3");
		s.Do("tap " + s.Find("pblv_menu")[0].At, "wait 0.1");
		Assert.Equal("Menu", Engine.SceneName);
		// Escape leaves for Menu just as pblv_menu does.
		new Session("LevelChallenge").Do("wait 0.3", "key Escape", "wait 0.1");
		Assert.Equal("Menu", Engine.SceneName);
	}

	[Fact]
	public void RandomTilesPageWrapsAndATileOrTheRandomButtonStartsTheGame()
	{
		MenuScript.SelThemes = 0;
		MenuScript.SelPageC = 0;
		var s = new Session("LevelRandom");
		s.Do("wait 0.3");
		s.Do("tap " + s.Find("pblv_left")[0].At, "wait 0.1");
		// Left from page 0 wraps to the last page, 5, and right wraps back to 0.
		Assert.Equal(5, MenuScript.SelPageC);
		s.Do("tap " + s.Find("pblv_right")[0].At, "wait 0.1");
		Assert.Equal(0, MenuScript.SelPageC);
		s.Do("tap " + Session.At(0, 2));
		Assert.Equal("MainGame", Engine.SceneName);
		// (0, 2) is the second tile of page 0, level 2, kept zero-based as 1.
		Assert.Equal(1, MenuScript.SelLevelC);

		s = new Session("LevelRandom");
		s.Do("wait 0.3");
		// The trailing parenthesis keeps the prefix from matching other pblv_random names.
		s.Do("tap " + s.Find("pblv_random(")[0].At);
		Assert.Equal("MainGame", Engine.SceneName);
		s = new Session("LevelRandom");
		s.Do("wait 0.3");
		s.Do("tap " + s.Find("pblv_menu")[0].At, "wait 0.1");
		Assert.Equal("Menu", Engine.SceneName);
		new Session("LevelRandom").Do("wait 0.3", "key Escape");
		Assert.Equal("Menu", Engine.SceneName);

		// The theme picked on single play is kept; the tiles are the same.
		MenuScript.SelThemes = 2;
		new Session("LevelRandom").Do("wait 0.3", "tap " + Session.At(0, 2));
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(1, MenuScript.SelLevelC);
	}

	[Fact]
	public void LevelScreenArrowsPageThePreviewAndAClickInItStartsTheLevel()
	{
		MenuScript.SelThemes = 0;
		MenuScript.SelPage = 0;
		var s = new Session("Level");
		s.Do("wait 1");
		// Level 1's preview, seen through L1 Camera, has eight boxes.
		Assert.Equal(8, s.Find("Cube_Box", "L1 Camera").Count);
		// Left wraps to level 70 (two layers of six rows of six), right stops there.
		s.Click(s.Find("pblv_left", "Arrow Camera")[0]);
		s.Do("wait 0.3");
		// Level 70 shows 72 boxes, two layers of six by six; right gives the same count, so it
		// does not wrap.
		Assert.Equal(72, s.Find("Cube_Box", "L1 Camera").Count);
		s.Click(s.Find("pblv_right", "Arrow Camera")[0]);
		s.Do("wait 0.3");
		Assert.Equal(72, s.Find("Cube_Box", "L1 Camera").Count);
		// This is the centre of the 1920 × 1080 screen the Session sets, inside the preview, and
		// it starts level 70, kept as 69.
		s.Do("click 960 540");
		Assert.Equal("MainGame", Engine.SceneName);
		Assert.Equal(69, MenuScript.SelLevel[0]);

		MenuScript.SelPage = 0;
		s = new Session("Level");
		s.Do("wait 1");
		s.Click(s.Find("pblv_menu", "Arrow Camera")[0]);
		s.Do("wait 0.1");
		Assert.Equal("Menu", Engine.SceneName);
		new Session("Level").Do("wait 1", "key Escape");
		Assert.Equal("Menu", Engine.SceneName);
	}
}
