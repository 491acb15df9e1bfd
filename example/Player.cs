// Stands in for Unity's player, which cannot be had here: it makes the game's scenes (their objects
// and inspector values), runs the frame loop on the engine stand-in, feeds it clicks, touches and
// keys from commands read one a line, and prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public class Player
{
	readonly Action<string> print;

	public Player(Action<string> print)
	{
		this.print = print;
		// Engine messages, such as SendMessage's missing-receiver error, go to the same output as
		// the player's own lines.
		Engine.Print = print;
		// Each entry builds one scene's objects when that scene loads. The Start scene holds only
		// StartScript, whose Start loads Menu.
		Engine.Scenes["Start"] = () => new GameObject("StartScript").AddComponent<StartScript>();
		Engine.Scenes["Menu"] = Menu;
		Engine.Scenes["LevelSingle"] = LevelSingle;
		Engine.Scenes["LevelChallenge"] = LevelChallenge;
		Engine.Scenes["LevelRandom"] = LevelRandom;
		Engine.Scenes["Level"] = Level;
		Engine.Scenes["MainGame"] = MainGame;
	}

	public static void Main()
	{
		// The relative name is resolved against the working directory once, at start, so the prefs
		// file stays where it is if the directory changes later.
		PlayerPrefs.FilePath = Path.GetFullPath("PlayerPrefs.txt");
		var player = new Player(Console.WriteLine);
		Engine.LoadScene("Start");
		string line;
		// Quitting is checked before each read, so a command that makes the game quit ends the run
		// without reading further lines. End of input also ends it.
		while (!Engine.Quitting && (line = Console.ReadLine()) != null)
			player.Execute(line);
	}

	public void Execute(string line)
	{
		List<string> a = Words(line);
		// Blank lines and lines whose first word starts with # do nothing.
		if (a.Count == 0 || a[0].StartsWith("#")) return;
		// Parses word i with the invariant culture, so decimals take a point. A missing word
		// throws from the list indexer, and a word that is not a number throws FormatException.
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			// Seconds become frames, rounded. With a frame time of 0.02, "wait 0.5" runs 25
			// frames, and a wait under half a frame runs none.
			case "wait": Frames((int)Math.Round(F(1) / Engine.FrameTime)); break;
			// The press lasts one frame and the release comes on the next, so the scripts see the
			// button held and then let go at the same point.
			case "click":
				Input.mousePosition = new Vector3(F(1), F(2));
				Input.MouseHeld = true;
				Frames(1);
				Input.MouseHeld = false;
				Frames(1);
				break;
			case "drag":
				Input.mousePosition = new Vector3(F(1), F(2));
				Input.MouseHeld = true;
				Frames(1);
				// After one frame held at the start point, the axes carry the given deltas on each
				// of 15 frames. The button is released only after those frames.
				for (int i = 0; i < 15; i++)
				{
					Input.Axes["Mouse X"] = F(3);
					Input.Axes["Mouse Y"] = F(4);
					Frames(1);
				}
				Input.MouseHeld = false;
				Frames(1);
				break;
			case "scroll": Input.Axes["Mouse ScrollWheel"] = F(1); Frames(1); break;
			case "tap":
				// One touch at the point: Began on the first frame, Ended on the next.
				foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
				{
					Input.touches = new[] { new Touch { position = new Vector2(F(1), F(2)), phase = phase } };
					Frames(1);
				}
				break;
			case "pinch":
				// Sixteen frames (Began, 14 Moved, Ended) of two touches placed symmetrically
				// about the screen centre. Their distance d from the centre goes from 100 to 100 +
				// amount / 2. For "pinch 300", d goes from 100 to 250, so the gap grows from 200
				// to 500 pixels; a negative amount brings the fingers together.
				for (int i = 0; i <= 15; i++)
				{
					float d = 100 + F(1) * i / 15 / 2;
					TouchPhase phase = i == 0 ? TouchPhase.Began : i == 15 ? TouchPhase.Ended : TouchPhase.Moved;
					Input.touches = new[] {
						new Touch { position = new Vector2(Screen.width / 2f - d, Screen.height / 2f), phase = phase },
						new Touch { position = new Vector2(Screen.width / 2f + d, Screen.height / 2f), phase = phase } };
					Frames(1);
				}
				break;
			// The word must be a KeyCode name or a number; any other name makes Enum.Parse throw
			// ArgumentException.
			case "key": Input.KeysDown.Add(Enum.Parse<KeyCode>(a[1])); Frames(1); break;
			case "press":
				// Find sees only active objects, so a hidden button is reported rather than
				// pressed. The listeners are invoked directly, with no hit test on the button's
				// position.
				Button button = GameObject.Find(a[1])?.GetComponent<Button>();
				if (button == null) { print("no active button " + a[1]); break; }
				button.onClick.Invoke();
				Frames(1);
				break;
			case "send":
				GameObject go = GameObject.Find(a[1]);
				if (go == null) { print("no active object " + a[1]); break; }
				// The optional fourth word is the message value, passed as a string; the stub's
				// SendMessage converts it to the receiving method's parameter type.
				go.SendMessage(a[2], a.Count > 3 ? a[3] : null);
				Frames(1);
				break;
			// Runs no frame itself.
			case "scene": Engine.LoadScene(a[1]); break;
			case "show": Show(); break;
			case "find": Find(a[1], a.Count > 2 ? a[2] : null); break;
			case "prefs": foreach (string e in PlayerPrefs.Entries) print(e); break;
			// Reseeds UnityEngine.Random so that, for a given seed, the random draws that follow
			// come in a fixed order.
			case "seed": UnityEngine.Random.InitState(int.Parse(a[1])); break;
			// Sets the size that cameras project onto and that Show and Find give their points in;
			// no frame runs.
			case "screen": Screen.width = int.Parse(a[1]); Screen.height = int.Parse(a[2]); break;
			case "language": Application.systemLanguage = Enum.Parse<SystemLanguage>(a[1]); break;
			default: print("unknown command " + a[0]); break;
		}
	}

	/// <summary>
	/// Splitting on quotes leaves the quoted text at the odd indices, kept whole; only the unquoted
	/// parts are split on spaces. For example, press "pb play" x gives press, pb play and x, and ""
	/// gives one empty word.
	/// </summary>
	static List<string> Words(string line) =>
		line.Split('"').SelectMany((part, i) => i % 2 == 1 ? new[] { part } : part.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();

	void Frames(int count)
	{
		// Stops early once the engine quits, so later waits and clicks run no frames.
		for (int i = 0; i < count && !Engine.Quitting; i++) Engine.Frame();
	}

	/// <summary>
	/// Rounds half to even, so 2.5 prints as 2 and 3.5 as 4.
	/// </summary>
	static string P(float v) => Math.Round(v).ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// Gives the same slash path from a root that GameObject.Find accepts.
	/// </summary>
	static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

	/// <summary>
	/// The GUI labels and buttons of the last frame with the point to click them, then the active
	/// UI texts and text meshes.
	/// </summary>
	void Show()
	{
		print("[" + Engine.SceneName + "]");
		foreach (GUIDrawn d in Engine.Drawn)
		{
			string background = d.Style?.normal.background?.name;
			// The printed point is the rectangle's centre, with GUI's top-down y turned into a
			// bottom-up y. With Screen.height 768 and a rect at x 200, y 100, 100 wide and 50
			// high, the point is 250 643.
			print(d.Kind + " \"" + d.Text + "\"" + (background == null ? "" : " [" + background + "]")
				+ " at " + P(d.Rect.x + d.Rect.width / 2) + " " + P(Screen.height - d.Rect.y - d.Rect.height / 2));
		}
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			if (o.GetComponent<Text>() is Text text) print("text " + PathOf(o.transform) + " \"" + text.text + "\"");
			if (o.GetComponent<TextMesh>() is TextMesh mesh) print("textmesh " + PathOf(o.transform) + " \"" + mesh.text + "\"");
		}
	}

	/// <summary>
	/// Each active object whose name starts with prefix: its face, world position and screen point.
	/// </summary>
	void Find(string prefix, string cameraName)
	{
		// A named camera must be on an active object; otherwise camera is null and the first
		// matching object throws.
		Camera camera = cameraName == null ? Camera.main : GameObject.Find(cameraName)?.GetComponent<Camera>();
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith(prefix)))
		{
			Vector3 p = o.transform.position, s = camera.WorldToScreenPoint(p);
			// "-" stands for an object without a Renderer. The world position prints with two
			// decimals, through Vector3.ToString.
			print(o.name + " " + (o.GetComponent<Renderer>()?.material.name ?? "-") + " " + p + " at " + P(s.x) + " " + P(s.y));
		}
	}

	// The scenes: the objects that the scripts find and the inspector values that they read.

	static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
	{
		// With no types given, the object gets a plain Transform. Passing RectTransform makes it
		// the object's transform, as the UI objects below need.
		var go = new GameObject(name, components);
		// The parent setter keeps the world pose, so the local position and rotation are set only
		// after parenting, to place the child relative to the parent.
		go.transform.parent = parent?.transform;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static Camera Cam(GameObject parent, string name, Vector3 localPosition, float orthographicSize = 0)
	{
		Camera camera = Child(parent, name, localPosition).AddComponent<Camera>();
		// A size of 0 gives a perspective camera, with the stub's 60-degree field of view. A size
		// of 5 gives an orthographic view 10 world units high.
		camera.orthographic = orthographicSize > 0;
		camera.orthographicSize = orthographicSize;
		return camera;
	}

	static void Button(GameObject parent, string name, UnityAction call) =>
		Child(parent, name, Vector3.zero).AddComponent<Button>().onClick.AddListener(call);

	/// <summary>
	/// Only the name shows: Show prints it in brackets when a GUI style uses this texture as its
	/// background.
	/// </summary>
	static Texture2D Picture(string name) => new Texture2D(1024, 768) { name = name };

	/// <summary>
	/// A camera rig: the rig turns, its pivot tilts, the camera sits behind the pivot.
	/// </summary>
	static Camera Rig(string cameraName, Vector3 position, out Transform pivot)
	{
		// FreeLookCam takes the rig's first child as the pivot. ProtectCameraFromWallClip takes
		// that child's first child as the camera, so Pivot and then the camera must be created
		// first under their parents.
		var rig = Child(null, cameraName + " Rig", position);
		rig.AddComponent<FreeLookCam>();
		rig.AddComponent<ProtectCameraFromWallClip>();
		GameObject p = Child(rig, "Pivot", Vector3.zero);
		// The 60-degree start tilt lies inside FreeLookCam's default range of 10 to 80.
		p.transform.localRotation = Quaternion.Euler(60, 0, 0);
		pivot = p.transform;
		// ProtectCameraFromWallClip replaces this distance of 10 with closestDistance1 on every
		// frame.
		return Cam(p, cameraName, new Vector3(0, 0, -10));
	}

	/// <summary>
	/// The level preview: "L1 Camera" on a rig, with a viewport in the middle of the screen.
	/// </summary>
	static Camera Preview()
	{
		Camera camera = Rig("L1 Camera", new Vector3(0, 0, 100), out Transform pivot);
		// Normalised viewport covering x 0.35 to 0.65 and y 0.3 to 0.7. On a 1024 by 768 screen it
		// is 307 by 307 pixels, a square in the middle.
		camera.rect = new Rect(0.35f, 0.3f, 0.3f, 0.4f);
		// The boxes are built around the pivot at z 100.
		camera.gameObject.AddComponent<LevelCubeProc>().target = pivot;
		return camera;
	}

	static void Menu()
	{
		var menu = new GameObject("Menu").AddComponent<MenuScript>();
		menu.myGUI_Dialog_Help = Picture("help");
		menu.myGUI_Dialog_HelpZH = Picture("help_zh");
		GameObject target = Child(null, "MenuTarget", Vector3.zero);
		Cam(null, "Main Camera", Vector3.zero).gameObject.AddComponent<MenuAniProc>().target = target.transform;
		var gui = new GameObject("GuiGroup");
		Button(gui, "pb_mahjong", () => menu.OnButtonStyle(1));
		Button(gui, "pb_fruit", () => menu.OnButtonStyle(0));
		for (int theme = 0; theme < 3; theme++)
		{
			// A fresh variable on each pass gives each listener its own theme; capturing the loop
			// variable itself would give all three the value 3.
			int t = theme;
			Button(gui, "pb_play" + t, () => menu.OnButtonPlay(t));
		}
		Button(gui, "pb_help", menu.OnButtonHelp);
	}

	static void LevelSingle()
	{
		var level = new GameObject("LevelSingle").AddComponent<LevelSingleScript>();
		level.skin = new GUISkin();
		level._camPlayer = Cam(null, "Main Camera", new Vector3(0, 0, -10), 5);
		level._CamObjPlayer = Preview();
		var panel = new GameObject("UiPanel");
		Child(panel, "Message", Vector3.zero, typeof(RectTransform), typeof(Text));
		Button(panel, "pb_left", level.OnButtonLeft);
		Button(panel, "pb_right", level.OnButtonRight);
		Button(panel, "pb_fastleft", level.OnButtonFastLeft);
		Button(panel, "pb_fastright", level.OnButtonFastRight);
		Button(panel, "pb_menu", level.OnButtonMenu);
	}

	static void LevelChallenge()
	{
		var level = new GameObject("LevelChallenge").AddComponent<LevelChallengeScript>();
		level.myGUI_TopText = Picture("top_text");
		Cam(null, "Main Camera", new Vector3(0, 0, -10), 5.5f);
	}

	static void LevelRandom()
	{
		new GameObject("LevelRandom").AddComponent<LevelRandScript>();
		Cam(null, "Main Camera", new Vector3(0, 0, -10), 5.5f);
		for (int i = 1; i <= 9; i++) Cam(null, "L" + i + " Camera", new Vector3(0, 0, -10), 1);
	}

	static void Level()
	{
		var level = new GameObject("Level").AddComponent<LevelScript>();
		Cam(null, "Main Camera", new Vector3(0, 0, -10), 5);
		// Placed 500 units below the other objects.
		level._camPlayer = Cam(null, "Arrow Camera", new Vector3(0, -500, -10), 5);
		level._CamObjPlayer = Preview();
	}

	static void MainGame()
	{
		var play = new GameObject("Play").AddComponent<PlayScript>();
		play.skin = new GUISkin();
		play.myGUI_TopBar1080 = Picture("topbar1080");
		play.myGUI_TopBar768 = Picture("topbar768");
		play.myGUI_BottomBar1080 = Picture("bottombar1080");
		play.myGUI_BottomBar768 = Picture("bottombar768");
		play.UiProgressBarBackObject = Picture("progressback");
		play.UiProgressBarObject = Picture("progress");
		// The pivot is not needed here, so it is discarded.
		play._camPlayer = Rig("Main Camera", Vector3.zero, out _);
		new GameObject("Scripts").AddComponent<MakeCube>()._camPlayer = play._camPlayer;
		var mast = new GameObject("MjMastObj");
		// A perspective camera, because no size is given.
		Cam(null, "View Camera", new Vector3(0, 2, -12)).gameObject.AddComponent<CameraProc>().target = mast.transform;

		// The end dialog, far below the board, where only UICamera sees it.
		GameObject group = Child(null, "LevelGroup", new Vector3(0, -1000, 0));
		// The camera ends up at world (0, -1000, -10) and looks at the dialog.
		Cam(group, "UICamera", new Vector3(0, 0, -10), 3);
		GameObject final = Child(group, "FinalGroup", Vector3.zero);
		Child(final, "MessText", new Vector3(0, 1, 0), typeof(TextMesh));
		// On a 1024 by 768 screen, UICamera shows 6 units high and 8 wide. This unit box at (-1.5,
		// -1) therefore appears around screen point 320 256, and done_again around 704 256.
		Child(final, "done_menu", new Vector3(-1.5f, -1, 0), typeof(BoxCollider));
		Child(final, "done_again", new Vector3(1.5f, -1, 0), typeof(BoxCollider));

		new GameObject("FinalProc").AddComponent<FinalProc>();
		var text = new GameObject("TextProc").AddComponent<TextProc>();
		text.NewRecordObj = (GameObject)Resources.Load("Text/text_newrecord");
		text.GemaOverObj = (GameObject)Resources.Load("Text/text_gameover");
		var hint = new GameObject("HintLevelMess");
		hint.AddComponent<PlayHintLevelMess>();
		Child(hint, "LevelMess", Vector3.zero, typeof(TextMesh));
		var canvas = new GameObject("Canvas");
		canvas.AddComponent<UI_Script>();
		// These objects get a RectTransform only; the next four also get a Text, which Show
		// prints.
		foreach (string name in new[] { "TitleImage", "ProgressBarBack", "ProgressBar" })
			Child(canvas, name, Vector3.zero, typeof(RectTransform));
		foreach (string name in new[] { "TextLevel", "TextTiles", "TextTime", "TextBest" })
			Child(canvas, name, Vector3.zero, typeof(RectTransform), typeof(Text));
		new GameObject("SpecialEffects").AddComponent<SpecialEffectsScript>();
	}
}
