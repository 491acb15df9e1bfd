/*
 * Runs a paged level-select screen for the random-level set, showing nine level previews per page.
 * Start reads the selected page and theme, finds the nine "L1 Camera" to "L9 Camera" objects,
 * loads saved records and works out the page count. Update then moves through steps keyed by the
 * static RunStep: it spawns the title and button prefabs, waits 0.1 s, and sends each camera
 * object a level index to preview. Each new touch is converted to world space and tested against a
 * fixed 3x3 grid and then the four buttons. A grid hit stores the level in MenuScript.SelLevelC
 * and loads "MainGame", the arrows change page and rebuild the previews, and the home button
 * returns to "Menu".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelRandScript : MonoBehaviour
{
	float Scale = 0.75f;
	float ButtonScale = 0.15f;
	float DevScale = 1;
	GameObject MenuNameObj;
	GameObject MenuLeftObj;
	GameObject MenuRightObj;
	GameObject MenuHomeObj;
	GameObject MenuRandomObj;
	float KeyBusyTime;
	/// <summary>
	/// Level count for this screen, kept in a one-element array; the page count and the random pick
	/// both derive from it.
	/// </summary>
	public static int[]	MaxLevel = new int[]{ 50 };
	public static int RunStep = 0;
	/// <summary>
	/// Has 250 slots, but ReadRecord fills only the first 100.
	/// </summary>
	public static float[]	RecordTime = new float[250];
	public static int[] RecordCount = new int[250];
	float FrameWidth;
	float FrameHeight;
	int RankAccountEnable;
	bool QuitMode;
	Quaternion quatAng;
	float Scale2 = 1.0f;
	float StepCount;
	int DefMaxX = 4;
	int DefMaxY = 3;
	Vector2 AdPos;
	Vector2 AdPosHide;
	bool InternetExistFlag;
	Vector3 TextPos = Vector3.zero;
	int LCamPosMax;

	int SelPage;
	int SelThemes;

	/// <summary>
	/// World-space centres of the nine preview cells in row-major order from the top left, so row
	/// index equals LCamManager slot; GetTouchObjXY tests each within ±LCamWidth2 in x and
	/// ±LCamHeight2 in y.
	/// </summary>
	float[,] LCamPos = new float[,]
	{
		{ -2, 2 },
		{ 0, 2 },
		{ 2, 2 },
		{ -2, -0.4f },
		{ 0, -0.4f },
		{ 2, -0.4f },
		{ -2, -2.7f },
		{ 0, -2.7f },
		{ 2, -2.7f },
	};
	/// <summary>
	/// Slot rep holds the object named "L{rep+1} Camera"; only the first LCamPosMax slots are
	/// filled.
	/// </summary>
	GameObject[] LCamManager = new GameObject[10];
	float LCamWidth2 = 0.85f;
	float LCamHeight2 = 1.0f;

	// Use this for initialization
	void Awake ()
	{
		// Awake copies the page and theme that MenuScript holds before Start runs.
		SelPage = MenuScript.SelPageC;
		SelThemes = MenuScript.SelThemes;
	}

	// Use this for initialization
	void Start ()
	{
		// The second assignment sets the scale to screen width over 720, so a 1080-pixel-wide
		// screen gives 1.5 and turns Scale 0.75 into 1.125.
		DevScale = (float)(Screen.width / 1280.0);
		DevScale = (float)(Screen.width / 720.0);
		Scale *= DevScale;
		Scale2 *= DevScale;

		LCamPosMax = 9;
		FrameWidth = 1.5f;
		FrameHeight = 0.75f;
		StartScript.InterstitialReloadFlag = true;
		for(int rep = 0 ; rep < LCamPosMax ; rep++){
			// Each of the nine objects must exist, since CreateAllCube and RemoveAllCube call
			// SendMessage on every slot.
			LCamManager[rep] = GameObject.Find(("L" + (rep + 1)) + " Camera");
		}

		InternetExistFlag = MenuScript.InternetExistFlag;
		QuitMode = false;
		ReadRecord(0);
		// Pages needed at nine per page, rounded up: with 50 levels, (49 / 9) + 1 = 6 pages.
		MenuScript.SelPageMaxC = (((MaxLevel[0] - 1) / LCamPosMax) + 1);
		Debug.Log("Clicked!" + MaxLevel[0] + " " + SelThemes);
		StepCount = 0.1f;
		// Starts Update's build sequence at step 1000.
		RunStep = 1000;
	}

	void CreateAllCube(int page)
	{
		int rep;
		int m;
		// Page p covers levels p*9 to p*9+8; on page 5 that is 45 to 53, so slots 5 to 8 get -1
		// because only 50 levels exist.
		int col = page * LCamPosMax;
		for(rep = 0 ; rep < LCamPosMax ; rep++){
			m = col + rep;
			if(m < MaxLevel[0]){
				// DontRequireReceiver means a camera object with no CreateLevelRandom handler is
				// skipped without an error.
				LCamManager[rep].SendMessage("CreateLevelRandom", m, SendMessageOptions.DontRequireReceiver);
			}else{
				LCamManager[rep].SendMessage("CreateLevelRandom", -1, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	void RemoveAllCube()
	{
		for(int rep = 0 ; rep < LCamPosMax ; rep++){
			LCamManager[rep].SendMessage("RemoveCube", rep, SendMessageOptions.DontRequireReceiver);
		}
	}
	void Update ()
	{
		// StepCount only counts down while non-negative, so setting it to -1 holds it there.
		if(StepCount >= 0) StepCount -= Time.deltaTime;
		// Steps 1000 and 1001 build the buttons and then the previews, ending idle at 1002. Steps
		// 4000 and 5000, set by the arrows, rebuild and end idle one step later. Step 9900 leaves
		// for the menu.
		switch(RunStep){
		case 0:
			RunStep++;
			break;
		case 1000:
			ReadRecord(0);
			ShowNameAndArrow(SelThemes);
			StepCount = 0.10f;
			RunStep++;
			break;
		case 1001:
			// Stays in step 1001 until the 0.1 s set in step 1000 has run out.
			if(StepCount > 0.0f) break;
			CreateAllCube(SelPage);
			StepCount = 1.00f;
			StepCount = -1.0f;
			RunStep++;
			break;
		case 4000:
			RemoveAllCube();
			CreateAllCube(SelPage);
			RunStep++;
			break;
		case 5000:
			RemoveAllCube();
			CreateAllCube(SelPage);
			RunStep++;
			break;
		case 9900:
			// No case handles 9999, so Update does nothing further while the scene changes.
			RunStep = 9999;
			QuitMode = true;
			Application.LoadLevel("Menu");
			RunStep = 9999;
			break;
		case 11000:
			StepCount = 0.5f;
			RunStep++;
			break;
		}

		if(KeyBusyTime >= 0)
			KeyBusyTime -= Time.deltaTime;
		// Escape returns to the menu at any step, without going through 9900.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel("Menu");
		}
		foreach (var touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				// Every began touch is resolved at its own position.
				TouchOneProc(touch.position);
			}
		}
	}

	void TouchOneProc(Vector2 fingerPos)
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint (fingerPos);
		int rRet = GetTouchObjXY(pos.x, pos.y);
		// Codes 1 to 9 are grid cells (slot + 1) and 10002 to 10005 are buttons. For example, code
		// 4 on page 1 is slot 3, which is level 3 + 9 = 12.
		if(rRet >= 1 && rRet < 10000){
			rRet--;
			rRet += (SelPage * LCamPosMax);
			// A blank cell past the last level is ignored, but the return still skips the button
			// switch.
			if (rRet < MaxLevel[0]) {
				MenuScript.SelLevelC = rRet;
				QuitMode = true;
				StartScript.InterstitialShowFlag = true;
				Application.LoadLevel("MainGame");
			}
			return;
		}

		switch(rRet){
		case 10002:
			// The left arrow wraps from page 0 to the last page, and the right arrow wraps from
			// the last page back to 0.
			if(SelPage > 0){
				SelPage--;
			}else{
				SelPage = MenuScript.SelPageMaxC - 1;
			}
			MenuScript.SelPageC = SelPage;
			RunStep = 4000;
			Debug.Log ("sel Left" + SelPage);
			break;
		case 10003:
			if(SelPage < MenuScript.SelPageMaxC - 1){
				SelPage++;
			}else{
				SelPage = 0;
			}
			MenuScript.SelPageC = SelPage;
			RunStep = 5000;
			break;
		case 10005:
			// The integer Random.Range excludes its maximum, giving a level from 0 to 49.
			int nRet = Random.Range(0, MaxLevel[0]);
			MenuScript.SelLevelC = nRet;
			StartScript.InterstitialShowFlag = true;
			Application.LoadLevel("MainGame");
			break;
		case 10004:
			// The home button only sets the step, and Update's case 9900 loads the menu.
			RunStep = 9900;
			break;
		}
	}

	/// <summary>
	/// Keys are "RecordTimeC{ret}_{i}" and "RecordCountC{ret}_{i}". Missing keys read as
	/// PlayerPrefs' default of 0, and negative values are clamped to 0.
	/// </summary>
	void ReadRecord(int ret)
	{
		int rep;
		string a;
		int MaxCnt = 100;
		for(rep = 0 ; rep < MaxCnt ; rep++){
			a = ("RecordTimeC" + ret) + "_" + rep;
			RecordTime[rep] = PlayerPrefs.GetFloat(a);
			if(RecordTime[rep] <= 0) RecordTime[rep] = 0;
			a = ("RecordCountC" + ret) + "_" + rep;
			RecordCount[rep] = PlayerPrefs.GetInt(a);
			if(RecordCount[rep] <= 0) RecordCount[rep] = 0;
		}
	}

	/// <summary>
	/// Destroys any earlier instances before loading new ones, so repeated calls do not stack
	/// buttons. The four buttons sit on y = -4.7 at x = -2 (left), -0.5 (random), 0.5 (home) and 2
	/// (right).
	/// </summary>
	void ShowNameAndArrow(int rep)
	{
		string filename = string.Empty;
		float fx;
		float fy;

		fx = Screen.width / 2f;
		fy = (4.2f + 0.1f);

		if(MenuNameObj != null)
			Destroy(MenuNameObj);

		Vector3 pp = new Vector3(0.0f, 4.1f, -2.7f);
		filename = "Level/pblv_randomtile";
		Object prefab2 = Resources.Load(filename);
		MenuNameObj = Instantiate(prefab2, pp, quatAng) as GameObject;

		if(MenuLeftObj != null)
			Destroy(MenuLeftObj);
		if(MenuRightObj != null)
			Destroy(MenuRightObj);
		if(MenuHomeObj != null)
			Destroy(MenuHomeObj);
		if(MenuRandomObj != null)
			Destroy(MenuRandomObj);

		fy = -(4.5f + 0.2f);
		fx = -2.0f;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_left";
		prefab2 = Resources.Load(filename);
		MenuLeftObj = Instantiate(prefab2, pp, quatAng) as GameObject;

		fx = 2.0f;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_right";
		prefab2 = Resources.Load(filename);
		MenuRightObj = Instantiate(prefab2, pp, quatAng) as GameObject;

		fx = 0.5f;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_menu";
		prefab2 = Resources.Load(filename);
		MenuHomeObj = Instantiate(prefab2, pp, quatAng) as GameObject;

		fx = -0.5f;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_random";
		prefab2 = Resources.Load(filename);
		MenuRandomObj = Instantiate(prefab2, pp, quatAng) as GameObject;
	}

	/// <summary>
	/// Grid cells use inclusive edges and the first match wins. Buttons use exclusive edges around
	/// their live transform positions, so moving a prefab moves its hit area. For example, a touch
	/// at (0.3, -4.6) lies inside home's 0.125 to 0.875 by -5.075 to -4.325 box and returns 10004.
	/// </summary>
	int GetTouchObjXY(float thx, float thy)
	{
		int rep;
		float px;
		float py;
		float tw = LCamWidth2;
		float th = LCamHeight2;
		for(rep = 0 ; rep < LCamPosMax ; rep++){
			px = LCamPos[rep, 0];
			py = LCamPos[rep, 1];
			if(thx < (px - tw)) continue;
			if(thx > (px + tw)) continue;
			if(thy < (py - th)) continue;
			if(thy > (py + th)) continue;
			return(rep + 1);
		}

		// The arrow boxes are 1.5 by 0.75 world units.
		tw = FrameWidth / 2.0f;
		th = FrameHeight / 2.0f;
		Vector3 MenuPos;
		MenuPos = MenuLeftObj.transform.position;
		if(thx > (MenuPos.x - tw) && thx < (MenuPos.x + tw) &&
		   thy > (MenuPos.y - th) && thy < (MenuPos.y + th)){
			return 10002;
		}
		MenuPos = MenuRightObj.transform.position;
		if(thx > (MenuPos.x - tw) && thx < (MenuPos.x + tw) &&
		   thy > (MenuPos.y - th) && thy < (MenuPos.y + th)){
			return 10003;
		}
		// The home and random boxes are half as wide, 0.75 by 0.75, so the two neighbours at x =
		// ±0.5 do not overlap.
		tw = FrameWidth / 4.0f;
		th = FrameHeight / 2.0f;
		MenuPos = MenuHomeObj.transform.position;
		if(thx > (MenuPos.x - tw) && thx < (MenuPos.x + tw) &&
		   thy > (MenuPos.y - th) && thy < (MenuPos.y + th)){
			return 10004;
		}
		tw = FrameWidth / 4.0f;
		th = FrameHeight / 2.0f;
		MenuPos = MenuRandomObj.transform.position;
		if(thx > (MenuPos.x - tw) && thx < (MenuPos.x + tw) &&
		   thy > (MenuPos.y - th) && thy < (MenuPos.y + th)){
			return 10005;
		}
		return 0;
	}
}
