/*
 * Runs a themed level-select screen that shows one level preview per page. Start reads the page
 * and theme from MenuScript, measures the "L1 Camera" viewport in pixels, loads the theme's saved
 * records and sets the page count. Update's RunStep steps place the arrow and menu prefabs, then
 * send the camera object the current level index to preview. Input is read in OnGUI once BusyTime
 * has run out. Checkray casts a ray from _camPlayer and acts on the name of the object hit, while
 * CheckObjRay turns a click inside the preview viewport into a level index in MenuScript.SelLevel
 * and loads "MainGame".
 */
using UnityEngine;

public class LevelScript : MonoBehaviour
{
	GameObject MenuNameObj;
	GameObject MenuLeftObj;
	GameObject MenuRightObj;
	GameObject MenuHomeObj;
	public Camera _camPlayer;
	private float _fDistance = 200;
	private Ray _ray;
	private RaycastHit _rayhit;
	public Camera _CamObjPlayer;
	float StepCount;
	float CheckRayTime;
	float BusyTime;
	/// <summary>
	/// Level count per theme, indexed by SelThemes. With one preview per page, the page count
	/// equals this count: ((70 - 1) / 1) + 1 = 70.
	/// </summary>
	public static int[]	MaxLevel = new int[]{ 70, 70, 70 };
	public static int[]	MaxEveryLevel = new int[]{ 25, 25, 20 };
	public static int	MaxEveryLevel20 = 70;
	public static int	MaxEveryLevel21 = 70;
	public static int RunStep = 0;
	bool InternetExistFlag;
	GUIStyle smallFont;
	/// <summary>
	/// Has 250 slots, but ReadRecord fills 200.
	/// </summary>
	public static float[]	RecordTime = new float[250];
	public static int[]	RecordCount = new int[250];

	/// <summary>
	/// Previews per page; the position arrays allow up to 8 and LCamManager up to 10.
	/// </summary>
	int LCamPosMax = 1;
	/// <summary>
	/// The bottom-left pixel corner of each preview viewport, taken from the camera's normalised
	/// rect times the screen size.
	/// </summary>
	float[]	LCamPosX = new float[8];
	float[]	LCamPosY = new float[8];
	Camera[] LCamManager = new Camera[10];
	float LCamPosWidth;
	float LCamPosHeight;
	int SelPage;
	int SelThemes;
	float LCamWidth2 = 2f;
	float LCamHeight2 = 2f;

	// Use this for initialization
	void Awake ()
	{
		// Clears the chosen level for all three themes on entry.
		MenuScript.SelLevel[0] = 0;
		MenuScript.SelLevel[1] = 0;
		MenuScript.SelLevel[2] = 0;
	}

	// Use this for initialization
	void Start ()
	{
		SelPage = MenuScript.SelPage;
		SelThemes = MenuScript.SelThemes;
		smallFont = new GUIStyle();//Unityの内臓Font設定用インスタンスの作成.
		smallFont.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		// Scales a 32-point size at 720 pixels wide, so 1080 pixels gives 48.
		smallFont.fontSize = (int)((32 * Screen.width) / 720);
		StartScript.InterstitialReloadFlag = true;
		LCamPosWidth = 0;
		LCamPosHeight = 0;
		for(int rep = 0 ; rep < LCamPosMax ; rep++){
			LCamManager[rep] = GameObject.Find(("L" + (rep + 1)) + " Camera").GetComponent<Camera>();
			LCamPosX[rep] = LCamManager[rep].rect.x * Screen.width;
			LCamPosY[rep] = LCamManager[rep].rect.y * Screen.height;
			if(rep == 0){
				// Only the first camera's size is stored, and CheckObjRay uses it for every
				// viewport.
				LCamPosWidth = LCamManager[rep].rect.width * Screen.width;
				LCamPosHeight = LCamManager[rep].rect.height * Screen.height;
			}
			Debug.Log ("rete = " +  rep + " " + LCamPosX[rep] + " " + LCamPosY[rep] + " " + LCamPosWidth + " " + LCamPosHeight);
		}
		Camera camera = Camera.main;
		float height = 2f * camera.orthographicSize;
		float width = height * camera.aspect;
		Debug.Log ("Camera = " + height + " " + width);
		InternetExistFlag = MenuScript.InternetExistFlag;
		ReadRecord(MenuScript.SelThemes);
		MenuScript.SelPageMax = (((MaxLevel[MenuScript.SelThemes] - 1) / LCamPosMax) + 1);
		StepCount = 0.1f;
		BusyTime = 0.5f;
		RunStep = 1000;
		// Sets static values on the standard-assets camera scripts before the preview is shown.
		UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 = 10;
		UnityStandardAssets.Cameras.FreeLookCam.RotYVal = -10;
	}
	void CreateAllCube(int page)
	{
		int rep;
		int m;
		int col = page * LCamPosMax;
		for(rep = 0 ; rep < LCamPosMax ; rep++){
			m = col + rep;
			if(m < MaxLevel[SelThemes]){
				LCamManager[rep].SendMessage("CreateLevel", m, SendMessageOptions.DontRequireReceiver);
			}else{
				LCamManager[rep].SendMessage("CreateLevel", -1, SendMessageOptions.DontRequireReceiver);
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
		UnityStandardAssets.Cameras.FreeLookCam.RotXVal = 1;
		if(CheckRayTime >= 0.0f) CheckRayTime -= Time.deltaTime;
		// BusyTime starts at 0.5 s, and OnGUI ignores clicks until it reaches zero.
		if(BusyTime > 0f) BusyTime -= Time.deltaTime;
		if(StepCount >= 0) StepCount -= Time.deltaTime;
		switch(RunStep){
		case 1000:
			// Re-reads the records for the current theme each time the screen is built.
			ReadRecord(SelThemes);
			ShowNameAndArrow(SelThemes);
			StepCount = 0.10f;
			RunStep++;
			Debug.Log ("SelPage=" + SelPage);
			break;
		case 1001:
			if(StepCount > 0.0f) break;
			CreateAllCube(SelPage);
			StepCount = -1.0f;
			RunStep++;
			break;
		// RunStep is advanced before the rebuild, but since the rebuild runs in the same frame the
		// result is the same as steps 4000 and 5000 in the random screen.
		case 4000:
			RunStep++;
			RemoveAllCube();
			CreateAllCube(SelPage);
			break;
		case 5000:
			RunStep++;
			RemoveAllCube();
			CreateAllCube(SelPage);
			break;
		case 9900:
			RunStep = 9999;
			Application.LoadLevel("Menu");
			RunStep = 9999;
			break;
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel("Menu");
		}
	}
	//	Check ObjRay
	void CheckObjRay()
	{
		// Shares the CheckRayTime cooldown with Checkray.
		if(CheckRayTime > 0.0f) return;
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 mp = Input.mousePosition;
			mp.z = 10.0f;

			for(int rep = 0 ; rep < LCamPosMax ; rep++){
				// Input.mousePosition uses pixels from the bottom left, matching the rect-based
				// corners; mp.z plays no part in the test.
				if(mp.x < LCamPosX[rep]) continue;
				if(mp.x > (LCamPosX[rep] + LCamPosWidth)) continue;
				if(mp.y < LCamPosY[rep]) continue;
				if(mp.y > (LCamPosY[rep] + LCamPosHeight)) continue;
				Debug.Log("CheckObjRayed  " + mp + " " + rep + "  " +
					LCamPosY[rep] + " " + (LCamPosY[rep] + LCamPosHeight));

				// With one preview per page, the level equals the page: page 12, slot 0 gives
				// level 12.
				int rRet = (SelPage * LCamPosMax) + rep;
				MenuScript.SelLevel[SelThemes] = rRet;
				// Saving the page lets Start reopen this screen on the same page.
				MenuScript.SelPage = SelPage;
				Application.LoadLevel("MainGame");
				return;
			}
		}
	}
	void Checkray()
	{
		if(CheckRayTime > 0.0f) return;
		if (Input.GetMouseButtonDown(0))
		{
			// Casts up to _fDistance (200) units. The match uses Unity's "(Clone)" suffix on
			// instantiated prefabs, so renaming a prefab stops its button from matching.
			_ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(_ray, out _rayhit, _fDistance))
			{
				string st = _rayhit.collider.gameObject.name;
				Debug.Log ("Checkray " + st);
				switch(st){
				case "pblv_left(Clone)":
					// Left wraps to the last page. Right stops at the last page but still sets
					// step 5000, which rebuilds the same preview.
					if(SelPage > 0){
						SelPage--;
					}else{
						SelPage = MenuScript.SelPageMax - 1;
					}
					RunStep = 4000;
					Debug.Log ("sel Left" + SelPage);
					break;
				case "pblv_right(Clone)":
					if(SelPage < MenuScript.SelPageMax - 1){
						SelPage++;
					}
					RunStep = 5000;
					break;
				case "pblv_random(Clone)":
					int nRet = Random.Range(0, MaxLevel[SelThemes]);
					MenuScript.SelLevel[SelThemes] = nRet;
					Application.LoadLevel("MainGame");
					break;
				case "pblv_menu(Clone)":
					RunStep = 9900;
					break;
				}
				// Any ray hit, even on a non-button object, starts a 0.2 s cooldown. Releasing the
				// mouse sets it below zero so the next click is read at once.
				CheckRayTime = 0.20f;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			CheckRayTime = -0.01f;
		}
	}

	/// <summary>
	/// Keys are "RecordTime{theme}_{i}" and "RecordCount{theme}_{i}"; missing or negative values
	/// become 0.
	/// </summary>
	void ReadRecord(int ret)
	{
		int rep;
		string a;
		int MaxCnt = 200;
		for(rep = 0 ; rep < MaxCnt ; rep++){
			a = ("RecordTime" + ret) + "_" + rep;
			RecordTime[rep] = PlayerPrefs.GetFloat(a);
			if(RecordTime[rep] <= 0) RecordTime[rep] = 0;
			a = ("RecordCount" + ret) + "_" + rep;
			RecordCount[rep] = PlayerPrefs.GetInt(a);
			if(RecordCount[rep] <= 0) RecordCount[rep] = 0;
		}
	}

	/// <summary>
	/// Times under 5 are ignored. The best time is replaced when the stored value is under 5
	/// (including a missing key read as 0) or the new time is lower, so 10.1 replaces 12.3 but 15
	/// does not. The play count rises by one, up to 999999, whenever the time is at least 5.
	/// </summary>
	void WriteRecord(int ret, int rel, float val)
	{
		if(val < 5.0f) return;
		string buf = ("RecordTime" + ret) + "_" + rel;
		float fb = PlayerPrefs.GetFloat(buf);
		if(fb < 5.0f || val < fb){
			PlayerPrefs.SetFloat(buf, val);
		}

		int nb;
		buf = ("RecordCount" + ret) + "_" + rel;
		nb = PlayerPrefs.GetInt(buf);
		if(nb < 999999){
			nb++;
			PlayerPrefs.SetInt(buf, nb);
		}
	}

	/// <summary>
	/// Removes the old button instances, then places new ones at fractions of the main camera's
	/// orthographic view, shifted 500 units down. With orthographicSize 5 and aspect 0.5625 the
	/// view is 10 by 5.625, so the left arrow lands at x = -2.8125 + 5.625 × 0.275 ≈ -1.27 and y =
	/// -5 + 2 - 500 = -503.
	/// </summary>
	void ShowNameAndArrow(int rep)
	{
		float fx;
		float fy;

		fx = Screen.width / 2f;
		fy = (6.0f);
		fy -= 500;

		if(MenuLeftObj != null)
			Destroy(MenuLeftObj);
		if(MenuRightObj != null)
			Destroy(MenuRightObj);
		if(MenuHomeObj != null)
			Destroy(MenuHomeObj);

		//カメラの幅と高さを取得
		Camera camera = Camera.main;
		float height = 2f * camera.orthographicSize;
		float width = height * camera.aspect;
		Debug.Log ("Camera = " + height + " " + width);
		fx = -width / 2 + (width * (0.1f + 0.175f));
		fy = -height / 2 + (height * 0.20f);
		fy -= 500;
		Vector3 pp = new Vector3(fx, fy, -2.9f);
		string filename = "Level/pblv_left";
		Object prefab2 = Resources.Load(filename);
		MenuLeftObj = Instantiate(prefab2, pp, Quaternion.identity) as GameObject;

		fx = -width / 2 + (width * (0.9f - 0.175f));
		fy = -height / 2 + (height * 0.20f);
		fy -= 500;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_right";
		prefab2 = Resources.Load(filename);
		MenuRightObj = Instantiate(prefab2, pp, Quaternion.identity) as GameObject;

		fx = -width / 2 + (width * 0.225f);
		fy = -height / 2 + (height * (0.7f + 0.06f));
		fy -= 500;
		pp = new Vector3(fx, fy, -2.9f);
		filename = "Level/pblv_menu";
		prefab2 = Resources.Load(filename);
		MenuHomeObj = Instantiate(prefab2, pp, Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Checkray runs before CheckObjRay, so a raycast hit sets the cooldown that makes CheckObjRay
	/// return in the same pass.
	/// </summary>
	void OnGUI()//GUIを表示する場合に呼ばれる関数.
	{
		//	カメラでボタンを確認して、レベル選択している。
		if(BusyTime <= 0.0f) {
			Checkray();
			CheckObjRay();
		}
	}
}
