/*
 * Runs one play session of a level and its on-screen controls. Start sizes the top bar, bottom bar
 * and button column to the screen, reads the chosen theme and level from MenuScript, loads the
 * stored best time and sets the hint and reshuffle allowances. Update moves through a step machine
 * keyed by RunStep: it starts the level on the "Scripts" object, eases the camera in, enables
 * play, and once MakeCube.FinalFlag is set it saves the record and then shows the final dialog.
 * OnGUI draws the bars and buttons and, while play is enabled, polls keyboard, mouse, touch and
 * scene raycasts; buttons only store a code in SelMenuFunction, which Update carries out. Every
 * zoom path changes ProtectCameraFromWallClip.closestDistance1 within fixed bounds.
 */
using UnityEngine;
using System;

public class PlayScript : MonoBehaviour
{
	public GUISkin skin;

	// Buttons
	Texture2D myGUI_Play;
	Texture2D myGUI_Home;
	Texture2D myGUI_Hint;
	Texture2D myGUI_Reshuffle;
	Texture2D myGUI_ZoomIn;
	Texture2D myGUI_ZoomOut;
	public Texture2D myGUI_TopBar1080;
	public Texture2D myGUI_TopBar768;
	public Texture2D myGUI_BottomBar1080;
	public Texture2D myGUI_BottomBar768;
	public Texture2D UiProgressBarBackObject;
	public Texture2D UiProgressBarObject;

	// Select Gameobject
	GameObject CubeManager;
	GameObject CamManager;

	//GUI Start Positions
	float[] GuiLabelStartX = new float[10];
	float[] GuiLabelStartY = new float[10];
	/// <summary>
	/// The buttons form a vertical column starting at GuiHomeStartY, each one GuiHomeStepY below
	/// the previous.
	/// </summary>
	float GuiHomeStartX, GuiHomeStartY, GuiHomeWidth, GuiHomeHeight, GuiHomeStepX, GuiHomeStepY;
	float GuiPlayWidth, GuiPlayHeight;
	float GuiTopStartX, GuiTopStartY, GuiTopWidth, GuiTopHeight;
	float GuiBottomStartX, GuiBottomStartY, GuiBottomWidth, GuiBottomHeight;

	/// <summary>
	/// Width over height; the scale rates are relative to a 1920x1080 layout.
	/// </summary>
	float RateWH;
	float ScaleRateX;
	float ScaleRateY;

	//GUI Style
	GUIStyle gsPlay = new GUIStyle();
	GUIStyle gsHome = new GUIStyle();
	GUIStyle gsHint = new GUIStyle();
	GUIStyle gsReshuffle = new GUIStyle();
	GUIStyle gsZoomIn = new GUIStyle();
	GUIStyle gsZoomOut = new GUIStyle();
	GUIStyle gsTopBar = new GUIStyle();
	GUIStyle gsBottomBar = new GUIStyle();
	GUIStyle gsProgressBar = new GUIStyle();
	GUIStyle gsProgressBarBack = new GUIStyle();

	/// <summary>
	/// Action code read by Update and reset to 0 once handled: 1 reloads MainGame, 90 loads
	/// LevelSingle, 4 hint, 5 reshuffle, 70 zoom out, 71 zoom in.
	/// </summary>
	int SelMenuFunction;
	float KeyBusyTime = 0.5f;
	/// <summary>
	/// OnGUI polls player input only once this countdown is at or below zero.
	/// </summary>
	float BusyTime = 0.5f;


	bool QuitMode;

	bool InternetExistFlag;

	public static int DefAllRunTime = 300;

	/// <summary>
	/// 0 while playing, 1 once the level is finished and the record is being written, 2 after the
	/// final dialog is shown; any nonzero value freezes the timer and leaves only the home button.
	/// </summary>
	int GameOverType;
	float StartRunTime;
	bool StartRunFlag;
	float CurrentRunTime;
	string FinalTimeFormatted = "";
	GUIStyle smallFont;
	string RecordTimeFormatted = "";
	float RecordTime = 0;
	Quaternion quatAng;

	float MaxScore = 0;

	int FinalMessCount = 0;

	/// <summary>
	/// While positive, Update moves the camera distance by 0.1125 each frame.
	/// </summary>
	float SetZoomInTime = 0,SetZoomOutTime = 0;

	/// <summary>
	/// SelLevel0 indexes levels within a theme; SelLevel1 is the number shown to the player.
	/// </summary>
	int SelLevel0, SelLevel1;
	int SelThemes0,SelThemes1;
	int SelModernMode;
	/// <summary>
	/// Countdown used by the RunStep states to wait between steps.
	/// </summary>
	float StepCount = 0;
	int RunStep;
		
	public Camera _camPlayer;
	Ray _ray;
	RaycastHit _rayhit;
	float _fDistance = 200.0f;
	float CheckRayTime = 0;
	float CheckTouchTime = 0;
	/// <summary>
	/// Delays touch handling for 3 seconds after Start; step 1006 sets it to -1 so touch is handled
	/// at once.
	/// </summary>
	float CheckTouchTime1 = 3.0f;
	public static int ReshuffleCount;
	public static int HintCount;

	Touch	ScrTouch0;
	Touch	ScrTouch1;
	/// <summary>
	/// Finger distance from the previous applied pinch step, used as the baseline for the next one.
	/// </summary>
	float	ScrTouchDistanceo = 0;
	Touch	ScrTouchDistance;
	Vector3 initialTouch0Position;
	Vector3 initialTouch1Position;
	Vector3 initialCameraPosition;
	Vector3 initialMidPointScreen;
	bool ScrZoom,ScrMove,ScrRot;
	bool OneTouchFlag;
	float cvalx,cvaly;
	float RotXStepVal;

	/// <summary>
	/// Set by Checkray on a press and cleared by CheckMouse on release; while set, mouse movement
	/// rotates the camera.
	/// </summary>
	bool MouseDownFlag = false;
	bool GetACardFlag = false;

	public static float DecProgressTime;

	void Awake()
	{
		
	}


	void Start()
	{
		CubeManager = GameObject.Find("Scripts");
		CamManager = GameObject.Find("Main Camera");

		// Example: 1920x1080 gives RateWH 1.78 and both scale rates 1; 1024x768 gives 1.33 and
		// takes the first branch below.
		RateWH = (float)Screen.width /Screen.height;
		ScaleRateX = Screen.width /1920.0f;
		ScaleRateY = Screen.height /1080.0f;

		// InitGuiPanel must follow the ratio and scale values because it reads RateWH and
		// ScaleRateY.
		InitFinalDialog();
		InitGuiPanel();

		// Both branches compute the same sizes and label positions; they differ only in the bottom
		// bar texture.
		if(RateWH <= 1.44f)
		{
				gsTopBar.normal.background = myGUI_TopBar1080;
				GuiTopStartX = 0;
				GuiTopWidth = Screen.width;
				// Keeps the bar texture's proportions: at 1920 wide the top bar is 1920/1285*60,
				// about 89.6 px, and the bottom bar 1920/1200*140*0.5 = 112 px.
				GuiTopHeight = Screen.width / 1285.0f * 60;
				GuiTopStartY = 0;

				gsBottomBar.normal.background = myGUI_BottomBar768;
				GuiBottomStartX = 0;
				GuiBottomWidth = Screen.width ;
				GuiBottomHeight = Screen.width / 1200.0f * 140 * 0.5f;
				GuiBottomStartY = Screen.height - GuiBottomHeight;

				gsProgressBar.normal.background = UiProgressBarObject;
				gsProgressBarBack.normal.background = UiProgressBarBackObject;

				// Y also uses ScaleRateX, so label positions follow screen width only.
				GuiLabelStartX[0] = (220)*ScaleRateX; GuiLabelStartY[0] = (11)*ScaleRateX;
				GuiLabelStartX[1] = (700)*ScaleRateX; GuiLabelStartY[1] = (11)*ScaleRateX;
				GuiLabelStartX[2] = (1190)*ScaleRateX; GuiLabelStartY[2] = (11)*ScaleRateX;
				GuiLabelStartX[3] = (1675)*ScaleRateX; GuiLabelStartY[3] = (11)*ScaleRateX;
		}
		else
		{
				gsTopBar.normal.background = myGUI_TopBar1080;
				gsBottomBar.normal.background = myGUI_BottomBar1080;
				Debug.Log("1080*1920");

				gsTopBar.normal.background = myGUI_TopBar1080;
				GuiTopStartX = 0;
				GuiTopWidth = Screen.width;
				GuiTopHeight = Screen.width / 1285.0f * 60;
				GuiTopStartY = 0;

				gsBottomBar.normal.background = myGUI_BottomBar1080;
				GuiBottomStartX = 0;
				GuiBottomWidth = Screen.width ;
				GuiBottomHeight = Screen.width / 1200.0f * 140 * 0.5f;
				GuiBottomStartY = Screen.height - GuiBottomHeight;

				gsProgressBar.normal.background = UiProgressBarObject;
				gsProgressBarBack.normal.background = UiProgressBarBackObject;

				GuiLabelStartX[0] = (220)*ScaleRateX; GuiLabelStartY[0] = (11)*ScaleRateX;
				GuiLabelStartX[1] = (700)*ScaleRateX; GuiLabelStartY[1] = (11)*ScaleRateX;
				GuiLabelStartX[2] = (1190)*ScaleRateX; GuiLabelStartY[2] = (11)*ScaleRateX;
				GuiLabelStartX[3] = (1675)*ScaleRateX; GuiLabelStartY[3] = (11)*ScaleRateX;
		}

		GuiPlayWidth = Screen.width / 4.0f;
		GuiPlayHeight = Screen.width / 4.0f;


		smallFont = new GUIStyle();
		smallFont.normal.textColor = new Color(1,1,1,0.85f);
		// 52 at 1920 wide; at 1280 wide 52*0.667 truncates to 34.
		smallFont.fontSize = (int)(52 * ScaleRateX);

		SelThemes0 = MenuScript.SelThemes;
		SelThemes1 = MenuScript.SelThemes + 1;
		SelLevel0 = MenuScript.SelLevel[SelThemes0];
		// Theme 0 shows SelLevel0+1, theme 1 adds 71, others add 141; theme 1 level 4 shows 75.
		if(SelThemes0 == 0)SelLevel1 = SelLevel0 + 1;
		else if(SelThemes0 == 1)SelLevel1 = SelLevel0 + 1 +70;
		else SelLevel1 = SelLevel0 + 1 +140;

		InternetExistFlag = MenuScript.InternetExistFlag;

		// Starting camera distance per theme: 17, 18, or 19 for any other theme.
		float ValDis = 19;
		switch(SelThemes0)
		{
			case 0:ValDis = 17;break;
			case 1:ValDis = 18;break;
		}

		UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 = ValDis;
		 ReadRecord(SelThemes0,SelLevel0);

		QuitMode = false;

		HintCount = 5;
		ReshuffleCount = 3;
		// Shown level numbers above 100 get one hint and one reshuffle; theme 1 level 30 shows 101
		// and falls here.
		if(SelLevel1 > 100)
		{
			HintCount = 1;
			ReshuffleCount = 1;
		}

		GameOverType = 0;

		CheckTouchTime1 = 3.0f;



		// Update begins at state 1000 on its first call, which starts the level.
		RunStep = 1000;
	}
private float ProgressBarVal = 1;
	void Update()
	{
		// Finish is checked before any timer; the return skips the rest of this frame, and state
		// 10000 runs next frame.
		if((GameOverType == 0)&&StartRunFlag&&MakeCube.FinalFlag)
		{
				GameOverType = 1;RunStep = 10000;
				return;
		}

		if(KeyBusyTime >=0 )KeyBusyTime -= Time.deltaTime;
		if(BusyTime>=0)BusyTime -= Time.deltaTime;
		if(SetZoomOutTime > 0)
		{
			SetZoomOutTime -= Time.deltaTime;
			// The step is per frame, not scaled by time, so 0.5 s at 60 fps adds about 30*0.1125 =
			// 3.4, capped once the distance reaches 30.
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 < 30)
				UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 += 0.1125f;
		}

		if(SetZoomInTime > 0)
		{
			SetZoomInTime -= Time.deltaTime;
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 > 8)
				UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 -= 0.1125f;
		}

		if(SelMenuFunction > 0)
		{
			switch(SelMenuFunction)
			{
				case 1:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					QuitMode = true;
					Debug.Log("Play Again");
					Application.LoadLevel ("MainGame");
					break;
				case 90:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					QuitMode = true;
					// Flags for StartScript are raised before leaving for the level list.
					StartScript.BannerViewReloadFlag = true;StartScript.InterstitialShowFlag = true;
					Application.LoadLevel ("LevelSingle");
					break;
				case 4:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					// DontRequireReceiver means no error if "Scripts" has no handler.
					CubeManager.SendMessage("SetHint", 0, SendMessageOptions.DontRequireReceiver);
					break;
				case 5:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					CubeManager.SendMessage("SetReshuffle", 0, SendMessageOptions.DontRequireReceiver);
					break;
				case 70:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					SetZoomOutTime = 0.5f;
					break;
				case 71:
					SelMenuFunction = 0;KeyBusyTime = 0.5f;
					SetZoomInTime = 0.5f;
					break;
				default:
					break;
			}
		}

		if(StepCount >= 0)StepCount-=Time.deltaTime;
		switch (RunStep)
		{
			case 0:
				BusyTime = 1;
				StartRunFlag = false;
				RunStep++;
				UnityStandardAssets.Cameras.FreeLookCam.RotXVal -= 45;
				break;
			case 1:
				RunStep++;
				break;
			case 1000:
				// The message name includes the theme, such as "Start0", and carries the per-theme
				// level.
				CubeManager.SendMessage("Start"+SelThemes0, SelLevel0, SendMessageOptions.DontRequireReceiver);
				RotXStepVal = 0.1f;
				GameOverType = 0;
				StepCount = 1.5f;
				RunStep++;
				break;
			case 1001:
				// RotXStepVal starts at 0.1 and drops 0.003 per frame, reaching 0 after about 34
				// frames; after StepCount's 1.5 s the rotation is reset to 0.
				UnityStandardAssets.Cameras.FreeLookCam.RotXVal += RotXStepVal;
				RotXStepVal -= 0.003f;
				if(RotXStepVal < 0) RotXStepVal = 0;
				if(StepCount <= 0)
				{
					UnityStandardAssets.Cameras.FreeLookCam.RotXVal = 0.0f;
					GameOverType = 0;
					StepCount = 0.3f;
					RunStep = 1006;
				}
				break;

			// After a 0.3 s pause play is enabled: OnGUI stops resetting StartRunTime and starts
			// polling input. RunStep becomes 1007, which has no case, so the machine idles until
			// the finish check.
			case 1006:
				if(StepCount <= 0)
				{
					BusyTime = 0.1f;
					CheckTouchTime1 = -1;
					GameOverType = 0;
					StepCount = 1.0f;
					StartRunFlag = true;
					StepCount = -1;
					RunStep ++;
				}
				break;
			// CurrentRunTime is already frozen because GameOverType is nonzero.
			case 10000:
				GameOverType = 1;
				WriteRecord(SelThemes0,SelLevel0, CurrentRunTime);
				StepCount = 1.2f;
				RunStep ++;break;
			case 10001:
				// Waits the 1.2 s set in 10000 before showing the dialog; 10002 then idles.
				if(StepCount > 0.0f)break;
				GameOverType = 2;
				ShowFinalDialog();
				StepCount = 1.0f;
				StartRunFlag = true;
				StepCount = -1;
				RunStep ++;
				break;
		}
	}

	void CheckTouch()
	{
		// OnGUI runs once per GUI event, so these countdowns advance per event rather than per
		// frame.
		if(CheckTouchTime >= 0)
		{
			CheckTouchTime -= Time.deltaTime;
		}

		if(CheckTouchTime1 >= 0)
		{
			CheckTouchTime1 -= Time.deltaTime;
			return;
		}

		if(Input.touchCount  == 1)
		{
			ScrTouch0 = Input.GetTouch(0);
			ScrZoom = false;
			ScrMove = false;
		}
		else if( Input.touchCount  == 2)
		{
			ScrRot = false;
			ScrTouch0 = Input.GetTouch(0);
			ScrTouch1 = Input.GetTouch(1);

			// The first frame of a two-finger contact only records the baseline.
			if(ScrZoom == false)
			{
				initialTouch0Position = ScrTouch0.position;
				initialTouch1Position = ScrTouch1.position;

				initialCameraPosition = Camera.main.transform.position;
				initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position)/2;

				ScrTouchDistanceo = Vector3.Distance(initialTouch0Position, initialTouch1Position);
				ScrZoom = true;

			}
			else
			{

			    // Example: fingers spread by 60 px give addDistance 60 and the distance shrinks by
			    // 0.5 (zoom in) while above 8; pinching by 60 adds 0.5 while below 40.
			    float ScrTouchDistance = Vector3.Distance(ScrTouch0.position, ScrTouch1.position);
				float addDistance = ScrTouchDistance - ScrTouchDistanceo;

				float zoomSense = 1.85f;
			    // Changes of 1.85 px or less keep the old baseline, so slow movement builds up
			    // until it crosses the threshold.
			    if (Mathf.Abs(addDistance) > zoomSense)
			    {

			    	float closestDistanceVal = UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1;

						if(addDistance > 0 && closestDistanceVal > 8)
							UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 -= addDistance/120.0f;
						if(addDistance < 0 && closestDistanceVal < 40)
							UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 -= addDistance/120.0f;
			        ScrTouchDistanceo = ScrTouchDistance;
			        
			        initialTouch0Position = ScrTouch0.position;
			        initialTouch1Position = ScrTouch1.position;
			        initialMidPointScreen= (ScrTouch0.position + ScrTouch1.position)/2;
			        ScrMove = false;
			    }
			}
		}
		else
		{
			// No touch, or three or more, clears the state so the next pinch records a fresh
			// baseline.
			ScrRot = false;
			ScrZoom = false;
			ScrMove = false;
			OneTouchFlag = false;
		}
	}

	void CheckMouse()
	{
		// Release is handled before the CheckTouchTime gate so it is never missed; it blocks new
		// picks for 0.25 s and restores the 0.5 drag threshold.
		if (Input.GetMouseButtonUp(0))
		{
			if(MouseDownFlag)
			{
				GetACardFlag = false;
				CheckRayTime = 0.25f;
				MoveEnableVal = 0.5f;
			}
			MouseDownFlag = false;

		}
	
		// After a press Checkray sets this to 0.25, so scrolling and dragging wait that long.
		if(CheckTouchTime >= 0)
		{
			CheckTouchTime -= Time.deltaTime;
			return ;
		}
		// Each wheel notch moves the distance by 0.225, kept between 8 and 30.
		if (Input.GetAxis("Mouse ScrollWheel")>0)
		{
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 > 8)
		    	UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 -= 2.25f*0.1f;

		}
	
		if (Input.GetAxis("Mouse ScrollWheel")<0)
		{
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 < 30)
		    	UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 += 2.25f*0.1f;

		}



		if(MouseDownFlag)
		{
			float _x = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse X");
			float _y = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse Y");

			float _xx = Mathf.Abs(_x);
			float _yy = Mathf.Abs(_y);

				// The first drag sample must exceed 0.5 and later ones 0.1; values of 7.5 or more
				// are ignored, and accepted values are scaled by 0.75.
				if(_xx > MoveEnableVal)
				{
					if(_xx < 7.5f)
						UnityStandardAssets.Cameras.FreeLookCam.RotXVal = _x * 0.75f;
				}
				if(_yy > MoveEnableVal)
				{
					if(_yy < 7.5f)
						UnityStandardAssets.Cameras.FreeLookCam.RotYVal = _y * 0.75f;
				}

				MoveEnableVal = 0.1f;
		}else
		{
			// Rotation is cleared every call while no button is held, so the camera stops when
			// released.
			UnityStandardAssets.Cameras.FreeLookCam.RotXVal = 0;
			UnityStandardAssets.Cameras.FreeLookCam.RotYVal = 0;
		}

	}

	float MoveEnableVal = 0.5f;
	void Checkray()
	{
		// Picking waits for play to start, for CheckRayTime to run out and for MakeCube.BusyTime
		// and MakeCube.RepTime to be at or below zero.
		if(!StartRunFlag)return ;
		if(CheckRayTime >= 0)
		{
			CheckRayTime -= Time.deltaTime;
			return;
		}

		if(MakeCube.BusyTime > 0)return;
		if(MakeCube.RepTime > 0)return;

		if (Input.GetMouseButtonDown(0)) //mouse button down == 0
		{
				GetACardFlag = false;
				MouseDownFlag = true;
				// A press blocks further picks for 1.55 s unless a release shortens that to 0.25
				// s.
				CheckRayTime = 1.55f;
				CheckTouchTime = 0.25f;
				_ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(_ray, out _rayhit, _fDistance))
				{
					GetACardFlag = true;
					string Names = _rayhit.collider.gameObject.name;
					// The hit object's name is passed to "SeledObject" on "Scripts".
					CubeManager.SendMessage("SeledObject", Names, SendMessageOptions.DontRequireReceiver);

				}
		}

	}

	void CheckUIRay()
	{
		// Called from OnGUI only after the level is finished; it shares CheckRayTime with
		// Checkray.
		if(UICamera == null)return;
		if(CheckRayTime >= 0)
		{
			CheckRayTime -= Time.deltaTime;
			return;
		}

		if (Input.GetMouseButtonDown(0)) //mouse button down == 0
		{
				_ray = UICamera.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(_ray, out _rayhit, _fDistance))
				{
					string Names = _rayhit.collider.gameObject.name;

					// Dialog button names map to action codes: "done_menu" to 90, "done_again" to
					// 1.
					if(Names == "done_menu")
					{
						SelMenuFunction = 90;KeyBusyTime = 0.75f;
						return;
					}
					if(Names == "done_again")
					{
						SelMenuFunction = 1;KeyBusyTime = 0.75f;
						return;
					}

				}
		}

	}




	void CheckKeyboard()
	{

		// Keypad plus zooms in by 0.35 down to 8; keypad minus zooms out up to 30.
		if(Input.GetKeyDown (KeyCode.KeypadPlus))
		{
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 > 8)
				UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 -= 0.35f;
		}


		if(Input.GetKeyDown (KeyCode.KeypadMinus))
		{
			if(UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 < 30)
				UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 += 0.35f;
		}



	}

	void InitGuiPanel()
	{
		// Example: 1920 wide with RateWH above 1.44 gives 106.7 px buttons spaced 133.3 px apart,
		// starting 120 px down.
		if(RateWH <= 1.44f)
		{
			GuiHomeWidth = Screen.width / 17.0f;
			GuiHomeHeight = Screen.width / 17.0f;
			GuiHomeStepY = GuiHomeHeight * 1.25f;
			GuiHomeStartX = GuiHomeWidth * 0.2f;
			GuiHomeStartY = 110 *ScaleRateY;
		}
		else
		{
			GuiHomeWidth = Screen.width / 18.0f;
			GuiHomeHeight = Screen.width / 18.0f;
			GuiHomeStepY = GuiHomeHeight * 1.25f;
			GuiHomeStartX = GuiHomeWidth * 0.2f;
			GuiHomeStartY = 120 *ScaleRateY;
		}

		// Paths are under a Resources folder; "as Texture2D" yields null if a texture is missing.
		myGUI_Play = Resources.Load("PlayingTexture2D/pbp_hint0") as Texture2D;
		myGUI_Home = Resources.Load("PlayingTexture2D/pbp_home") as Texture2D;
		myGUI_Hint = Resources.Load("PlayingTexture2D/pbp_hint0") as Texture2D;
		myGUI_Reshuffle = Resources.Load("PlayingTexture2D/pbp_reshuffle0") as Texture2D;
		myGUI_ZoomIn = Resources.Load("PlayingTexture2D/pbp_zoom_in") as Texture2D;
		myGUI_ZoomOut = Resources.Load("PlayingTexture2D/pbp_zoom_out") as Texture2D;
													 
		gsPlay.normal.background = myGUI_Play;
		gsHome.normal.background = myGUI_Home;
		gsHint.normal.background = myGUI_Hint;
		gsReshuffle.normal.background = myGUI_Reshuffle;
		gsZoomIn.normal.background = myGUI_ZoomIn;
		gsZoomOut.normal.background = myGUI_ZoomOut;

	}

	/// <summary>
	/// Starting at -1 makes the first call always load a texture.
	/// </summary>
	int ReshuffleCounto = -1;
	int HintCounto = -1;
	void SetHintGuiPanel()
	{
		if(HintCount != HintCounto)
		{
			Debug.Log("HintCount "+HintCount);
			// The texture is chosen by the remaining count: HintCount 3 loads "pbp_hint3".
			myGUI_Hint = Resources.Load("PlayingTexture2D/pbp_hint"+HintCount) as Texture2D;
			gsHint.normal.background = myGUI_Hint;
			HintCounto = HintCount;
		}
	}

	void SetReshuffleGuiPanel()
	{
		if(ReshuffleCount != ReshuffleCounto)
		{
			Debug.Log("ReshuffleCount "+ReshuffleCount);
			myGUI_Reshuffle = Resources.Load("PlayingTexture2D/pbp_reshuffle"+ReshuffleCount) as Texture2D;
			gsReshuffle.normal.background = myGUI_Reshuffle;
			ReshuffleCounto = ReshuffleCount;
		}
	}
	void ShowUI()
	{
		GUI.Label(new Rect(GuiTopStartX, GuiTopStartY, GuiTopWidth,GuiTopHeight), "", gsTopBar);
		SetHintGuiPanel();
		SetReshuffleGuiPanel();

		if(GameOverType == 0)
		{
			// The shown time follows the clock only while playing and below 6000 s (100 minutes);
			// otherwise it holds its last value.
			float endTime = Time.time - StartRunTime;
			if(endTime < 60*100)
			{
				CurrentRunTime = endTime;
			}
		}

		TimeSpan span = TimeSpan.FromSeconds(CurrentRunTime);
		// Hours fold into minutes: 3725 s shows "62:05".
		FinalTimeFormatted = string.Format("{0:D2}:{1:D2}", span.Hours*60 + span.Minutes, span.Seconds);

		GUI.Label(new Rect(GuiLabelStartX[0],GuiLabelStartY[0],100,150), ""+SelLevel1, smallFont);
		GUI.Label(new Rect(GuiLabelStartX[1],GuiLabelStartY[1],100,150),MakeCube.CardAmount+"", smallFont);


		GUI.Label(new Rect(GuiLabelStartX[2],GuiLabelStartY[2],100,150), ""+FinalTimeFormatted, smallFont);
		// An unset record reads as 0, so the best time is hidden until one of at least 5 s exists,
		// the same minimum WriteRecord keeps.
		if(RecordTime >= 5)
			GUI.Label(new Rect(GuiLabelStartX[3],GuiLabelStartY[3],100,150), RecordTimeFormatted, smallFont);
	}

	void OnGUI()
	{
		GUI.skin = skin;
		// Until play starts the timer origin follows the clock, so elapsed time counts from when
		// play is enabled.
		if(!StartRunFlag)StartRunTime = Time.time;
		if(GameOverType!=0)
			CheckUIRay();
		if(StartRunFlag && BusyTime <= 0)
		{
				CheckKeyboard();
				Checkray();
				CheckMouse();
				CheckTouch();
		}

		ShowUI();
		if(GameOverType == 0)
		{
			// The else-if chain handles at most one button per pass; GUI.Button runs before the
			// count check, so a click on an empty hint or reshuffle button is taken but ignores
			// the action.
			if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), "", gsHome))
			{
				SelMenuFunction = 90;KeyBusyTime = 0.75f;
				return ;
			}
			else if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY + GuiHomeStepY * 1,GuiHomeWidth,GuiHomeHeight), "", gsHint) && HintCount > 0)
			{
				SelMenuFunction = 4;KeyBusyTime = 0.75f;
				return ;
			}
			else if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY + GuiHomeStepY * 2,GuiHomeWidth,GuiHomeHeight), "", gsReshuffle) && ReshuffleCount > 0)
			{
				SelMenuFunction = 5;KeyBusyTime = 0.75f;
				return ;
			}
			else if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY + GuiHomeStepY * 3,GuiHomeWidth,GuiHomeHeight), "", gsZoomIn))
			{

				SelMenuFunction = 71;KeyBusyTime = 0.75f;
				return ;
			}else if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY + GuiHomeStepY * 4,GuiHomeWidth,GuiHomeHeight), "", gsZoomOut))
			{
				SelMenuFunction = 70;KeyBusyTime = 0.75f;
				return ;
			}
		}
		else
		{
			if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), "", gsHome))
			{
				Debug.Log("GUI Home");
				SelMenuFunction = 90;KeyBusyTime = 0.75f;
				return ;
			}
		}

	}


	GameObject LevelGroupObject;

	GameObject FinalDialogObject;
	Camera UICamera;
	TextMesh FinalMessagetext;
	void InitFinalDialog()
	{
		// Needs LevelGroup, LevelGroup/UICamera, LevelGroup/FinalGroup and its MessText child to
		// be active in the scene; the dialog is then hidden until ShowFinalDialog.
		LevelGroupObject =  GameObject.Find("LevelGroup").gameObject;
		UICamera =  GameObject.Find("LevelGroup/UICamera").GetComponent<Camera>();
		FinalDialogObject =  GameObject.Find("LevelGroup/FinalGroup").gameObject;
		Debug.Log("FinalDialogObject : "+FinalDialogObject);
		Debug.Log("UICamera : "+UICamera);
		GameObject objc = GameObject.Find("LevelGroup/FinalGroup/MessText").gameObject;
		FinalMessagetext = (TextMesh)objc.GetComponent(typeof(TextMesh));
		FinalMessagetext.text = "";
		FinalDialogObject.SetActive(false);
	}

	void ShowFinalDialog()
	{
		// Activated before the lookups below because GameObject.Find does not return inactive
		// objects.
		FinalDialogObject.SetActive(true);
		FinalDialogObject =  GameObject.Find("LevelGroup/FinalGroup").gameObject;
		Debug.Log("FinalDialogObject : "+FinalDialogObject);
		GameObject objc = GameObject.Find("LevelGroup/FinalGroup/MessText").gameObject;
		FinalMessagetext = (TextMesh)objc.GetComponent(typeof(TextMesh));
		FinalMessagetext.text = FinalTimeFormatted;
	}

	GameObject SeledExpFinal;

	void CreateExpFinal(string str)
	{
		UnityEngine.Object prefab;
		Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
		// Loads the effect prefab, spawns it under LevelGroup and places it 3 units toward the
		// camera side on local z.
		prefab = Resources.Load("Playing/Eff_Heal_1_loop");
		SeledExpFinal = Instantiate(prefab, v, quatAng) as GameObject;
		SeledExpFinal.transform.parent = LevelGroupObject.transform;
		SeledExpFinal.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);
	}

	void ReadRecord(int ret,int rel)
	{
		// Records are keyed by theme and per-theme level, for example "RecordTime1_4"; a missing
		// key reads as 0.
		string KeyStr = "RecordTime"+ret+"_"+rel;
		RecordTime = PlayerPrefs.GetFloat(KeyStr);
		TimeSpan span = TimeSpan.FromSeconds(RecordTime);
		RecordTimeFormatted = string.Format("{0:D2}:{1:D2}", span.Hours*60 + span.Minutes, span.Seconds);
	}

	void WriteRecord(int ret,int rel, float val)
	{
		// Runs under 5 s are never stored; a stored value below 2 counts as no record, so the new
		// time replaces it, as does any faster time.
		if(val < 5)return;
		string KeyStr = "RecordTime"+ret+"_"+rel;
		float RecTime = PlayerPrefs.GetFloat(KeyStr);
		if((RecTime < 2)||(val < RecTime))
		{
			PlayerPrefs.SetFloat(KeyStr, val);
			TimeSpan span = TimeSpan.FromSeconds(val);
			RecordTimeFormatted = string.Format("{0:D2}:{1:D2}", span.Hours*60 + span.Minutes, span.Seconds);
		}

		KeyStr = "RecordCount"+ret+"_"+rel;
		int RecCount = PlayerPrefs.GetInt(KeyStr);
		// The play count per level stops increasing at 999999.
		if(RecCount < 999999)
		{
			RecCount ++;
			PlayerPrefs.SetInt(KeyStr, RecCount);
		}
		Debug.Log("Write b "+rel+" "+val+" "+ MenuScript.RunMaxSubLevelB);

	}
}
