/*
 * Runs a level-select page for a challenge mode. The page is a 4 by 5 grid of numbered frames, one
 * per level, with left and right page arrows and a home button, all built from prefabs loaded
 * through Resources. Start reads the level count and current page from MenuScript statics and
 * saved progress from PlayerPrefs, then sets RunStep to 1000 so the first Update builds the page;
 * touches are accepted after a short delay. Each touch is converted to world space and hit-tested
 * against the grid and the buttons. Picking an unlocked level writes it to MenuScript and loads
 * MainGame, the arrows rebuild the page, and home or Escape loads Menu.
 */
using UnityEngine;



/// <summary>
/// State lives in instance fields shared by Update, the touch handler and the page builders; only
/// RunStep and RecordTime are static, so other scripts can reach them through the class.
/// </summary>
public class LevelChallengeScript : MonoBehaviour
{
	GameObject manager,managerMenu;
	
	public KeyCode moveUp;
	public KeyCode moveDown;
	private float Scale = 0.75f;
	private float ButtonScale = 0.15f;
	
	public Texture2D myGUI_TopText;
	public Texture2D myGUI_Logo;
	public Texture2D myGUI_LogoZH;
	GameObject MenuBackObj;
	GameObject MenuNameObj;
	GameObject MenuLeftObj;
	GameObject MenuRightObj;
	GameObject MenuHomeObj;
		
	GUIStyle gs_TopText = new GUIStyle();
	GUIStyle gs99 = new GUIStyle();
	GUIStyle gs_Logo = new GUIStyle();
	
	/// <summary>
	/// The grid is 4 columns by 5 rows, 20 cells per page; the literal 20 in Start and InitValBall
	/// depends on this product.
	/// </summary>
	int DefMaxX=4;
	int DefMaxY=5;

	string Language;
	GameObject MasManager;
	float DevScale=1;
	
	float Scale2 = 1;
	
	/// <summary>
	/// Drives the page state machine in Update: 1000 builds the current page, 1001 waits out
	/// StepCount and then enables touches, and 9900 leaves for the Menu scene; values with no case,
	/// such as 1002, idle.
	/// </summary>
	public static int RunStep=0;
	float GuiBallWidth;
	float GuiBallHeight;
	float GuiBallStepX;
	float GuiBallStepY;
	
	float GuiHomeStartX;
	float GuiHomeStartY;
	float GuiHomeWidth;
	float GuiHomeHeight;
	float GuiHomeStepX;
	float GuiHomeStepY;
	
	
	
	float GuiFinalMessageX;
	float GuiFinalMessageY;
	

	Texture2D texture2DWeb;

	bool MyAdsLoadFlag=false;
	bool ShowMyAdsFlag=false;
	string MyAdsUrl;
	
	float TextTapStartX;
	float TextTapStartY;
	
	GameObject TextSlides0;
	GameObject TextSlides1;
	GameObject[,] childFrameObj;
	GameObject[,] childNum0Obj;
	GameObject[,] childNum1Obj;
	GameObject[,] childNum2Obj;
	GameObject[,,] childTimeObj;
	
	Vector3 TextPos = Vector3.zero;
	/// <summary>
	/// Level IDs per cell, 1-based, with 0 meaning empty; allocated one larger than the grid in
	/// each direction and cleared by InitValBall.
	/// </summary>
	int[,] BallID;
	float FrameWidth;
	float FrameHeight;
	/// <summary>
	/// The cell found by the last grid hit in GetTouchObjXY, or -1 after a miss; TouchOneProc reads
	/// it right after a hit.
	/// </summary>
	int SelFrameIdxX = 0;
	int SelFrameIdxY = 0;
	float SelTouchScreenX = 0;
	float SelTouchScreenY = 0;

	bool ShowFinalFlag = false;
	
	bool KeyPressFlag = false;
	float KeyPressTime = 0;
	float KeyBusyTime = 0;
	int SelBallIdxX = 0;
	int SelBallIdxY = 0;
	

	
	string FinalTimeFormatted;
	float StartRunTime = 0;
	bool StartRunFlag;
	float CurrentRunTime = 0;
	bool QuitMode = false;
	int TouchCount;
	int LastCount = 0;
	

	int MainPage = 0;
	int SelFunction = 0;
	float SelButtonTime1 = 0;
	float SelButtonTime2 = 0;
	

	float SelButtonTime3 = 0;

	
	float SelButtonTime5 = 0;
	float SelButtonTime6 = 0;
	
	bool ShowRecordFlag = false;
	string MessageString;
	
	bool TouchMoveModeFlag = false;
	int SelMenuFunction = 0;
	string AddString;
	int RankAccountEnable = 0;
	
	float GuiUnderLimit;
	int SelLevel=0;
	int SelPage = 0;
	int SelThemes = 0;
	int SelPageMax = 0;
		
	GUIStyle smallFont;
	GUIStyle smallRedFont;

	GUIStyle AnswerFont;
	GUIStyle FinalMessFont;
	
	Vector3 touchStart;
	float TextTopHeight = 0;
	Animator anim;
    Quaternion quatAng ;
	/// <summary>
	/// Countdown in seconds, decreased each frame while not negative; case 1001 waits for it to
	/// reach zero.
	/// </summary>
	float StepCount;
	
	
	int DefMaxLevelB;
	
	float RecordTimeOne = 0;
	int MaxLevelOne = 0;
	
	/// <summary>
	/// Best time in seconds per level, indexed by 0-based level; ReadRecord fills indices 0 to 499.
	/// </summary>
	public static float[] RecordTime;
	/// <summary>
	/// Highest playable 0-based level index; levels up to and including it are unlocked.
	/// </summary>
	int RunMaxLevel=0;
	Vector2 AdPosHide;

	int CheckTapScreenFlag=0;
	
	bool AD_showFlag = false;
	bool ADMob_showFlag = false;
	bool InternetExistFlag = false;
	float TouchDisableTime=0;

	int GameOverFlag=0;
	int CamStep=0;
	
	void Awake()
	{	


				
	}
	
   
	// Use this for initialization
	void Start()
	{
 
		DefMaxLevelB = MenuScript.DefMaxLevelB;
		SelPage = MenuScript.SelPageB;
		// Pages needed at 20 levels each, rounded up: 45 levels gives (45+19)/20 = 3.
		SelPageMax = (DefMaxLevelB+19)/20;
		
		Debug.Log("DefMaxLevelB =" + DefMaxLevelB);
		
		

		DevScale = Screen.width/1280.0f;
		// Only this assignment counts, so sizes scale against a 720-pixel-wide screen: 1080 pixels
		// wide gives DevScale 1.5 and a 75-point small font.
		DevScale = Screen.width/720.0f;
		Scale *= DevScale ;
		Scale2 *= DevScale;
		

		

		childFrameObj = new GameObject[DefMaxX,DefMaxY];
		childNum0Obj = new GameObject[DefMaxX,DefMaxY];
		childNum1Obj = new GameObject[DefMaxX,DefMaxY];
		childNum2Obj = new GameObject[DefMaxX,DefMaxY];
		childTimeObj = new GameObject[6,DefMaxX,DefMaxY];
		BallID = new int[DefMaxX+2,DefMaxY+2];
		// Room for 501 entries, one more than ReadRecord fills.
		RecordTime = new float[501];
		

		FrameWidth = 1.1f;
		FrameHeight = 1.1f;
		
		
		smallFont = new GUIStyle();
		smallFont.normal.textColor = Color.white;
		smallFont.fontSize = (int)(50 * DevScale);
		
		smallRedFont = new GUIStyle();
		smallRedFont.normal.textColor = Color.red;
		smallRedFont.fontSize = (int)(50 * DevScale);
		
		
		FinalMessFont = new GUIStyle();
		FinalMessFont.normal.textColor = new Color(1f,1f,0f,0.65f);
		FinalMessFont.fontSize = (int)(84 * DevScale);	
	
		FinalMessFont.alignment = TextAnchor.UpperCenter;
        // 表示する画像を指定する
        gs_TopText.normal.background = myGUI_TopText;
      
		
		// Screen-space layout values in pixels: a 1080-pixel-wide screen gives a ball step of
		// about 154 and a home button about 114 wide.
		GuiBallStepX = Screen.width/7.0f;
		GuiBallStepY = GuiBallStepX*1.1f;
		GuiBallWidth = GuiBallStepX*0.95f;
		GuiBallHeight = GuiBallStepX*0.95f;
		GuiHomeWidth = Screen.width/9.5f;
		GuiHomeHeight = Screen.width/9.5f;
		GuiHomeStepX = -GuiHomeWidth*1.5f;
		GuiHomeStartX = Screen.width - GuiHomeWidth*2;
		
		// Vertical offsets are scaled against a 1280-pixel-tall reference.
		GuiHomeStartY = 150.0f * Screen.height /1280;
		
		TextTapStartY = 310.0f * Screen.height /1280;
		TextTapStartX = Screen.width*0.5f;
		TextTopHeight = 110.0f * Screen.height /1280;
		
		GuiUnderLimit = Screen.height - GuiHomeStartY - GuiHomeHeight;
		ShowRecordFlag = false;
		ShowFinalFlag = false;
		CamStep = 0;
		
		GameOverFlag = 0;
		
		QuitMode = false;
		CheckTapScreenFlag = 0;
		StartRunFlag = false;
		StartRunTime = Time.time;
		SelFunction = 0;
		
		
		MainPage = 0;
		
		
		StepCount = 0.1f;
		
		
		Language = Application.systemLanguage.ToString();
		Debug.Log("Lang = " + Language);
	
		MasManager = GameObject.Find("Master");
		
		InternetExistFlag = MenuScript.InternetExistFlag;
		
		
		RankAccountEnable = PlayerPrefs.GetInt("RankAccountEnable") ;
		
		// Must run before the first page build, since InitPutBall reads RunMaxLevel and
		// ShowAUseTime reads RecordTime.
		ReadRecord();
       
		TouchCount = 1;
		MainPage = 1;
		SelFunction = 0;
		// The first Update then builds the page for SelPage.
		RunStep=1000;

	}
	
	
	

	// Update is called once per frame
	void Update()
	{


		// SelFunction is a one-shot request that is cleared once handled: 1 to 3 rebuild the page,
		// 8 quits the app when MainPage is 0 and otherwise loads Main, and 90 opens MyAdsUrl and
		// starts a 0.3 s StepCount.
		switch(SelFunction)
		{
		case 1:
			MainPage = 1;
			SelFunction = 0;
			RunStep = 1000;
		break;
		
		case 2:
			MainPage = 1;
			SelFunction = 0;
			RunStep = 1000;
		break;
		
		case 3:
			MainPage = 1;
			SelFunction =  0;
			RunStep=1000;
		break;
		
		case 8:
			SelFunction = 0;
			if(MainPage ==0 )  //to return
				Application.Quit();
			else
				Application.LoadLevel("Main");
		break;
		
		case 10:
			SelFunction = 0;
		break;

		case 90:
			StepCount = 0.3f;
			SelFunction = 0;
			Application.OpenURL(MyAdsUrl);
		break;

		}
		// This countdown is shared by several steps; once it goes negative it stops, so setting it
		// to -1 parks it.
		if(StepCount>=0 )
			StepCount -= Time.deltaTime;
		

		switch(RunStep)
		{
		case 0:
			StartRunFlag = false;
			
			MainPage = 0;
			
			RunStep++;
			
		break;
		
		case 1:
			
			
		break;
		
		// Builds in this order: buttons first, then IDs, then frames and labels from those IDs,
		// then digits moved to their front depth.
		case 1000:

			ShowRecordFlag = true;
			GameOverFlag = 0;
			TouchCount = 1;
			
			
			ShowNameAndArrow(SelPage);
			InitValBall(SelPage);
			InitPutBall(SelPage);
			ShowAllBall(true);
			
			MainPage = 1;
			StepCount = 0.1f;
			RunStep++;
		break;
		// Waits until the 0.1 s from case 1000 has elapsed; then touches are enabled and RunStep
		// moves to 1002, which has no case and leaves the page idle until a touch changes RunStep.
		case 1001:
			if(StepCount>0.0f)
				break;
			ShowRecordFlag = false;
			GameOverFlag = 0;
			StepCount = 1.0f;
			StartRunFlag = true;
			StepCount = -1.0f;
			RunStep++;
		break;
		
		
		
		// Reached from the home button or Escape; QuitMode is set before the Menu scene is
		// requested.
		case 9900:
			RunStep = 9999;
			QuitMode = true;
			Application.LoadLevel("Menu");
			RunStep = 9999;
		break;

		}

		// KeyBusyTime counts down the same way as StepCount; the handlers set it to 0.5 s.
		if(KeyBusyTime>=0)
			KeyBusyTime -= Time.deltaTime;
			


		// Case 3 goes back to Menu. Any value of 100 or more resets key state, sets short busy and
		// touch-disable times, and returns so no touch is handled this frame.
		if(SelMenuFunction>0)
		{
				switch(SelMenuFunction)
				{
				
				case 3:
					SelMenuFunction = 0;
					KeyBusyTime = 0.5f;
					QuitMode=true;
					Debug.Log("GUI Run to menu");
					Application.LoadLevel("Menu");

				break;
				
				} ///Switch

				if(SelMenuFunction>=100)
				{
					KeyPressFlag = false;
					KeyPressTime = 0;
					SelMenuFunction=0;
					KeyBusyTime = 0.5f;
				
					TouchDisableTime=0.3f;
					return;
				}
				
				
		}		
		
		
			
		
		//set target
        if(GameOverFlag ==0)
        {
        	// Touches are read only after case 1001 has set StartRunFlag, so MenuLeftObj and the
        	// other buttons exist before GetTouchObjXY reads their positions.
        	if(StartRunFlag)
        	{


        		foreach (Touch touch in Input.touches) 
        		{
	
					if(touch.phase == TouchPhase.Began)
					{
						KeyPressTime = 0;
						KeyPressFlag = false;
						
						// Every touch that begins this frame is handled at its own position.
						TouchOneProc(touch.position);
					}
				}
			}
        	
        }
        	
        // With no finger down, press and move state reset, so the next touch starts fresh.
        if(Input.touchCount == 0)
        {
        	TouchMoveModeFlag = false;
        	KeyPressTime = 0;
        	KeyPressFlag = false;
        }


		
		
	}
	
	/// <summary>
	/// Returns true when the moveUp key is held or any touch began this frame; it only reports and
	/// changes no state.
	/// </summary>
	bool CheckTapScreenMenu()
	{
		if (Input.GetKey(moveUp))
		{
			return true;
		}

		if(Input.touchCount > 0)
		{
		
			foreach (UnityEngine.Touch touch in Input.touches) 
			{
				if(touch.phase == UnityEngine.TouchPhase.Began)
				{
				
					return true;
				}
				
			}
		}
		
		
		return false;
	}
	#region touch One

	/// <summary>
	/// Dispatches on GetTouchObjXY's result: 1 is a grid cell, 2 the left arrow, 3 the right arrow,
	/// 4 home, and 0 nothing.
	/// </summary>
	void TouchOneProc(Vector2 fingerPos)
	{
		// Hit tests work in world units, the same space CalcPosX and CalcPosY return.
		Vector3 pos  = Camera.main.ScreenToWorldPoint(fingerPos);
		
		int rt = GetTouchObjXY(pos.x,pos.y);
		
		if(rt == 1)
		{
			
			
			// IDs are 1-based, so subtracting 1 gives the level index; ID 0 cannot reach here
			// because GetTouchObjXY skips empty cells.
			int selIdx = BallID[SelFrameIdxX,SelFrameIdxY]-1;
			Debug.Log("sel locked ??" + selIdx+ " " + RunMaxLevel + " " + SelPage);
			
			// Cells past the last level still hold IDs, e.g. IDs 46 to 60 on page 3 of 45 levels,
			// so they are rejected here.
			if(selIdx >= DefMaxLevelB)
			{	
	            Debug.Log("sel Out Range!");
	            return;

			}
            // A level is open when its index is at most RunMaxLevel: with RunMaxLevel 7, indices 0
            // to 7 load and 8 is locked.
            if(selIdx > RunMaxLevel)
            {				
	            Debug.Log("sel locked!");
	            return ;

			}			
			
			SelThemes = 0;
            Debug.Log("tap " + BallID[SelFrameIdxX,SelFrameIdxY] );
			SelLevel = BallID[SelFrameIdxX,SelFrameIdxY]-1;
            // The choice is handed over through MenuScript statics before the scene change.
            MenuScript.SelLevelB = SelLevel;
            MenuScript.SelThemes = 0;
			Application.LoadLevel("MainGame");
			

		}
		
		
		if(rt == 2)
		{
	            // Page moves wrap: left from page 0 goes to the last page, and right from the last
	            // page goes to 0. Setting RunStep to 1000 rebuilds the page on the next Update.
	            if(SelPage>0) SelPage--;
	            else SelPage = SelPageMax -1;
	            MenuScript.SelPageB = SelPage;
				RunStep=1000;
    	        Debug.Log("sel Left" + SelPage );
		}
		
		if(rt == 3)
		{
	            // With 3 pages, right from page 2 returns to page 0.
	            if(SelPage <SelPageMax-1) 	SelPage++;
	            else						SelPage=0;
	            MenuScript.SelPageB = SelPage;
				RunStep=1000;
    	        Debug.Log("sel right" + SelPage +" " + SelPageMax);
		}

		if(rt == 4)
		{
 	           RunStep = 9900;
 	           Debug.Log("sel home" + SelPage);
		}			

					
			
	}
	#endregion
	



	#region	common
	/// <summary>
	/// Sets CheckTapScreenFlag to 2 when moveUp is held or a touch ended this frame, else to 1; the
	/// touch case also sets a 0.5 s KeyBusyTime.
	/// </summary>
	void CheckTapScreen()
	{
		if (Input.GetKey(moveUp))
		{
			CheckTapScreenFlag = 2;
			return;
		}
		

			
		foreach (Touch touch in Input.touches) 
		{
	
			if(touch.phase == TouchPhase.Ended)
			{
				CheckTapScreenFlag = 2;
				KeyBusyTime = 0.5f;
				return;
				
			}
		}			
			
			
		CheckTapScreenFlag = 1;
		return;

			


	
	}	
	
	#endregion
	 
	#region RankAccount

	#endregion
	
	
	
	#region Record
	
	
	 
	
	
    /// <summary>
    /// Loads unlock progress and best times from PlayerPrefs, where a missing key reads as 0.
    /// </summary>
    void ReadRecord()
    {
    	int i;
    	string wkstr = "RunMaxLevelB";

    	Debug.Log("str =" + wkstr);
    	// Copied to MenuScript as read; the clamp to 0 at the end changes only this script's copy.
    	RunMaxLevel = PlayerPrefs.GetInt(wkstr);
    	MenuScript.RunMaxSubLevelB = RunMaxLevel;
    	
    	
    	// Keys run from RecordTimeB_0 to RecordTimeB_499. A zero or negative stored time becomes
    	// 0, which ShowAUseTime treats as no record because it needs at least 2 s.
    	for(i=0;i<500;i++)
    	{
	    	wkstr = "RecordTimeB_" + i;
    		RecordTime[i] = PlayerPrefs.GetFloat(wkstr);
    		
    		if(RecordTime[i]<=0)
    			RecordTime[i] = 0;
    			
    			
    		Debug.Log(" --resB-- " + wkstr +  " " + i +  " " + RecordTime[i]);
    	}
    	

    	if(RunMaxLevel<0)
    		RunMaxLevel = 0;
    		
    	
    }
    #endregion



	
	
	
	
	
	/// <summary>
	/// Escape jumps to the 9900 exit step; OnGUI can run several times per frame, but assigning the
	/// same value again changes nothing.
	/// </summary>
	void OnGUI()
	{
		//temp esc key
		if(Input.GetKeyDown (KeyCode.Escape ))
		{
    	    RunStep = 9900;
			return;
		}		
		

	}
	

	
	
	
	
	
	
	
/// <summary>
/// Fills BallID with the level IDs for page rep, 20 per page, so cell IDs run from 20*rep+1 upward;
/// the 1500-entry table bounds DefMaxLevelB.
/// </summary>
void InitValBall(int rep)
{
	int i,j;
	int [] wtbl = new  int[1500];
	// Clears indices 0 to DefMaxX and 0 to DefMaxY, one past the visible grid.
	for (j = 0; j < DefMaxY + 1; j++) 
	{
		for (i = 0; i < DefMaxX + 1; i++) 
		{
			BallID[i,j] = 0;
		}    	
	}


	// Entries at or beyond DefMaxLevelB stay 0: with 12 levels on page 0, cells 13 to 20 get ID 0
	// and are skipped by hit tests and InitPutBall.
	for(i=0;i<DefMaxLevelB;i++)
		wtbl[i] = i+1 + (20*rep);
	

	int m=0;


	// Rows run from top to bottom because world y grows upward in CalcPosY.
	for (j = DefMaxY-1; j >=0; j--) 
	{
		for (i = 0; i < DefMaxX; i++) 
		{
			// Top row first, left to right: on page 1 the top-left cell gets 21 and the
			// bottom-right cell gets 40.
			BallID[i,j] = wtbl[m];
			m++;
		}    	
			

	}



}

/// <summary>
/// Draws every non-empty cell from BallID. Unlocked cells get a raised number and their best time,
/// and locked cells a number and a lock. Cells beyond the last level get only the frame, with
/// neither time nor lock.
/// </summary>
void InitPutBall(int rep)
{
    int i,j,val;
	int maxlv = RunMaxLevel;
	Debug.Log ("InitPutBall " + maxlv + " " + DefMaxLevelB);
	
	for(i=0;i<DefMaxX;i++)
	{
	    for(j=0;j<DefMaxY;j++)
	    {
	    	
    		val = BallID[i,j]-1;
    		// Empty cells (ID 0, when there are fewer than 20 levels) get nothing.
    		if ( val < 0)continue;

	    	Debug.Log ("InitPutBall " + val + ">> " + DefMaxLevelB);
	    	
    		// Uses the same inclusive unlock rule as TouchOneProc, so every cell drawn as open can
    		// be tapped.
    		if(val <= maxlv )
    		{
    			PutABall(i,j,BallID[i,j],true);
    		
    			if(val >= DefMaxLevelB)
    				ShowAUseTime(i,j,rep,BallID[i,j],false);
    			else
    				ShowAUseTime(i,j,rep,BallID[i,j],true);
			}
			else
			{
    			PutABall(i,j,BallID[i,j],false);
    			if(val >= DefMaxLevelB)
    				ShowALock(i,j,false);
    			else
    				ShowALock(i,j,true);
				
			}
				
	    }
	}
	
	LastCount=20;
}
/// <summary>
/// Replaces the frame and digit objects of one cell, destroying each old object before its slot is
/// reused. The frame is always drawn at half alpha; digits are drawn only for IDs 1 to
/// DefMaxLevelB, and only up to three digits.
/// </summary>
void PutABall(int rex,int rey,int val,bool flag)
{
	float wx,wy;
	int vid = (BallID[rex,rey] );
	Vector3 s = new Vector3(0.22f ,0.22f,0.22f);
    wx = CalcPosX(rex);
    wy = CalcPosY(rey);
    string resStr;
    Vector4 t;
	Vector3 l = new Vector3(wx,wy,-2.9f);
	float trans = 0.5f;
	if(childFrameObj[rex,rey]!=null)
	{
		GameObject.Destroy(childFrameObj[rex,rey]);
	}		
	resStr = "Level/fr__blue";
	Object fobj= Resources.Load(resStr);
    childFrameObj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
    t = new Vector4(0,0,0,0);
    t = childFrameObj[rex,rey].GetComponent<Renderer>().material.color;        
    t.w = trans;
    childFrameObj[rex,rey].GetComponent<Renderer>().material.color = t;
	


	
	if(childNum0Obj[rex,rey]!=null)
	{
		GameObject.Destroy(childNum0Obj[rex,rey]);
	}		
	if(childNum1Obj[rex,rey]!=null)
	{
		GameObject.Destroy(childNum1Obj[rex,rey]);
	}
	if(childNum2Obj[rex,rey]!=null)
	{
		GameObject.Destroy(childNum2Obj[rex,rey]);
	}		
	if(vid>DefMaxLevelB)return;
	
	
	
	// Unlocked cells lift the number by 0.12 to leave room for the time row that ShowAUseTime
	// draws 0.2 below the center.
	if(flag)
		wy += 0.12f;
	// Digits are spaced 0.2 apart and centered: ID 7 sits at wx, ID 37 puts 3 at wx-0.1 and 7 at
	// wx+0.1, and ID 123 uses wx-0.2, wx and wx+0.2.
	if(vid<10)
	{
		l = new Vector3(wx ,wy ,-2.92f);
		resStr = "NumW/num_" + vid;
		fobj= Resources.Load(resStr);
        childNum0Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum0Obj[rex,rey].transform.localScale = s; 
        t = new Vector4(0,0,0,0);
        t = childNum0Obj[rex,rey].GetComponent<Renderer>().material.color;        
        t.w = trans;
        childNum0Obj[rex,rey].GetComponent<Renderer>().material.color = t;
        return;

	}
	else if(vid<100)
	{
		l = new Vector3(						wx -0.1f,wy , -2.92f);
		resStr = "NumW/num_" + vid/10;
		fobj= Resources.Load(resStr);
        childNum0Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum0Obj[rex,rey].transform.localScale = s; 
        childNum0Obj[rex,rey].transform.position = l;
        Vector4 tcolor = new Vector4(0,0,0,0);
        tcolor = childNum0Obj[rex,rey].GetComponent<Renderer>().material.color;        
        tcolor.w = trans;
        childNum0Obj[rex,rey].GetComponent<Renderer>().material.color = tcolor;

		l = new Vector3(						wx +0.1f,wy ,-2.92f);
		resStr = "NumW/num_" + vid%10;
		fobj= Resources.Load(resStr);
        childNum1Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum1Obj[rex,rey].transform.localScale = s; 
        childNum1Obj[rex,rey].transform.position = l;
        tcolor = new Vector4(0,0,0,0);
        tcolor = childNum1Obj[rex,rey].GetComponent<Renderer>().material.color;        
        tcolor.w = trans;
        childNum1Obj[rex,rey].GetComponent<Renderer>().material.color = tcolor;
        return;
	}
	else if(vid<1000)
	{
		l = new Vector3(						wx -0.2f,wy , -2.92f);
		resStr = "NumW/num_" + vid/100;
		fobj= Resources.Load(resStr);
		
        childNum0Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum0Obj[rex,rey].transform.localScale = s; 
        childNum0Obj[rex,rey].transform.position = l;
        t = new Vector4(0,0,0,0);
        t = childNum0Obj[rex,rey].GetComponent<Renderer>().material.color;        
        t.w = trans;
        childNum0Obj[rex,rey].GetComponent<Renderer>().material.color = t;


		l = new Vector3(						wx ,wy ,-2.92f);
		resStr = "NumW/num_" + vid/10%10;
		fobj= Resources.Load(resStr);
        childNum1Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum1Obj[rex,rey].transform.localScale = s; 
        childNum1Obj[rex,rey].transform.position = l;
        t = new Vector4(0,0,0,0);
        t = childNum1Obj[rex,rey].GetComponent<Renderer>().material.color;        
        t.w = trans;
        childNum1Obj[rex,rey].GetComponent<Renderer>().material.color = t;


		l = new Vector3(						wx +0.2f,wy ,-2.92f);
		resStr = "NumW/num_" + vid%10;
		fobj= Resources.Load(resStr);
        childNum2Obj[rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childNum2Obj[rex,rey].transform.localScale = s; 
        childNum2Obj[rex,rey].transform.position = l;
        t = new Vector4(0,0,0,0);
        t = childNum1Obj[rex,rey].GetComponent<Renderer>().material.color;        
        t.w = trans;
        childNum2Obj[rex,rey].GetComponent<Renderer>().material.color = t;
	}
}

/// <summary>
/// Moves every existing digit to z -2.92, the depth PutABall gives it, when flag is true, or to
/// +2.92 otherwise; frames, times and locks stay where they are.
/// </summary>
void ShowAllBall(bool flag)
{
	int i,j;
	float newz;
	Vector3 l;
	
	if(flag)	newz = -2.92f;
	else		newz =  2.92f;
	
	for(i=0;i<DefMaxX;i++)
	{
	    for(j=0;j<DefMaxY;j++)
	    {
	    	if(childNum0Obj[i,j]!=null)
            {
            	l = new Vector3(0,0,0);
            	l = childNum0Obj[i,j].transform.position;
            	l.z = newz;
	        	childNum0Obj[i,j].transform.position = l;
            }
        
		
			if(childNum1Obj[i,j]!=null)
            {
            	l = new Vector3(0,0,0);
            	l = childNum1Obj[i,j].transform.position;
            	l.z = newz;
	        	childNum1Obj[i,j].transform.position = l;
            }
        
        
	        if(childNum2Obj[i,j]!=null)
	        {
            	l = new Vector3(0,0,0);
            	l = childNum2Obj[i,j].transform.position;
            	l.z = newz;
		    	childNum2Obj[i,j].transform.position = l;
	        }
        }
        
	}
	
}

    
/// <summary>
/// Rebuilds the title and the left, right and home buttons, destroying any previous ones first. The
/// buttons share one row below the grid: CalcPosY(-0.5) is -2.2, and minus 0.825 gives -3.025, with
/// left at x -1.4, home at 0 and right at 1.4.
/// </summary>
void ShowNameAndArrow(int rep)
{
	float wx;
	float wy;
	string resCharStr = "";
	Vector3 l;
	Vector4 t;

		
		
	if(MenuBackObj!=null)
	{
		GameObject.Destroy(MenuBackObj);
	}			
	l = new Vector3(0,0,-2.88f);
	resCharStr = "Level/pblv_challenge";
	Object fobj= Resources.Load(resCharStr);
	wx = Screen.width/2.0f;
	wy = 4.1f;
		
		

	if(MenuNameObj!=null)
	{
		GameObject.Destroy(MenuNameObj);
	}			

	l = new Vector3(0,wy,-2.7f);
	fobj= Resources.Load(resCharStr);
	MenuNameObj = Instantiate(fobj , l, quatAng) as GameObject;	
	
	
	if(MenuLeftObj!=null)
	{
		GameObject.Destroy(MenuLeftObj);
	}
	if(MenuRightObj!=null)
	{
		GameObject.Destroy(MenuRightObj);
	}
	if(MenuHomeObj!=null)
	{
		GameObject.Destroy(MenuHomeObj);
	}
	
	

		wy = CalcPosY(-0.5f);
		wy -= FrameHeight * 0.75f;
		wx = -1.4f;
		l = new Vector3(wx,wy,-2.9f);
		fobj= Resources.Load("Level/pblv_left");
	
		MenuLeftObj = Instantiate(fobj , l, quatAng) as GameObject;
	t = new Vector4(0,0,0,0);
	t = MenuLeftObj.GetComponent<Renderer>().material.color;        
	t.w = 0.7f;
		

		wy = CalcPosY(-0.5f);
		wy -= FrameHeight * 0.75f;
		wx*= -1.0f;
		l = new Vector3(wx,wy,-2.9f);
		fobj= Resources.Load("Level/pblv_right");
		MenuRightObj = Instantiate(fobj , l, quatAng) as GameObject;
	t = new Vector4(0,0,0,0);
	t = MenuRightObj.GetComponent<Renderer>().material.color;        
	t.w = 0.7f;

		wy = CalcPosY(-0.5f);
		wy -= FrameHeight * 0.75f;
		wx = 0.0f;
		l = new Vector3(wx,wy,-2.9f);
		fobj= Resources.Load("Level/pblv_menu");
		MenuHomeObj = Instantiate(fobj , l, quatAng) as GameObject;	
	t = new Vector4(0,0,0,0);
	t = MenuHomeObj.GetComponent<Renderer>().material.color;        
	t.w = 0.7f;
		
	
}
/// <summary>
/// Clears a cell's five time slots. Then, when flag is true and a record of at least 2 s exists,
/// draws it as mm:ss glyphs.
/// </summary>
void ShowAUseTime(int rex,int rey,int rep,int vid,bool flag)
{
	float wx = CalcPosX(rex);
	float wy = CalcPosY(rey);
	
	Vector3 l;
	string pnumstr = string.Empty;
	
	int c = 0;
	string asstr;
	// vid arrives as the 1-based ID and becomes the RecordTime index.
	vid--;
	Vector3 s = new Vector3(0.15f ,0.15f,0.15f);
	
	if(childTimeObj[0,rex,rey]!=null) GameObject.Destroy(childTimeObj[0,rex,rey]);
	if(childTimeObj[1,rex,rey]!=null) GameObject.Destroy(childTimeObj[1,rex,rey]);
	if(childTimeObj[2,rex,rey]!=null) GameObject.Destroy(childTimeObj[2,rex,rey]);
	if(childTimeObj[3,rex,rey]!=null) GameObject.Destroy(childTimeObj[3,rex,rey]);
	if(childTimeObj[4,rex,rey]!=null) GameObject.Destroy(childTimeObj[4,rex,rey]);

	if(!flag) return;

	Debug.Log("usetime " + vid);
	
	float ftime = RecordTime[vid];

	Debug.Log("usetime " + vid +  "  " + ftime);
	if(ftime < 2.0f) return;
	
	

	// For example, 125.7 s gives 2 minutes and 5 seconds, formatted as 02:05; fractions are
	// dropped.
	int timeMin = (int)(ftime/60);
	int timeSec= (int)(ftime%60);
	
	asstr = string.Format("{0:D2}:{1:D2}",timeMin,timeSec);
	c = asstr[0]-48;
	
	// Five glyphs 0.15 apart span wx-0.3 to wx+0.3, centered under the number. The loop draws
	// exactly five characters, the length of mm:ss while minutes stay below 100.
	wx -= 0.3f;
	wy -= 0.2f;
	for(int j=0;j<5;j++)
	{
		if(asstr[j] == ':') pnumstr = "NumW/num_colon";
		else
		{
			// Subtracting 48, the code of '0', turns a digit character into its value for the
			// resource name.
			c = asstr[j]-48;
	    	pnumstr = "NumW/num_" + c;
		}
		l = new Vector3(wx ,wy ,-2.92f);
		Object fobj = Resources.Load(pnumstr);
		childTimeObj[j,rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
        childTimeObj[j,rex,rey].transform.localScale = s; 
        Vector4 t = new Vector4(0,0,0,0);
        t = childTimeObj[j,rex,rey].GetComponent<Renderer>().material.color;        
        t.w = 0.6f;
        childTimeObj[j,rex,rey].GetComponent<Renderer>().material.color = t;

		wx += 0.15f;
		
	}
	
}

    /// <summary>
    /// Shares the childTimeObj slots with ShowAUseTime, so a cell shows either a time or a lock.
    /// The lock goes in slot 0 at z -2.91, between the frame's -2.9 and the digits' -2.92, at alpha
    /// 0.45.
    /// </summary>
    void ShowALock(int rex,int rey,bool flag)
    {
    	
		float wx = CalcPosX(rex);
		float wy = CalcPosY(rey);
		
		Vector3 l;
		string pnumstr = string.Empty;
		
		if(childTimeObj[0,rex,rey]!=null) GameObject.Destroy(childTimeObj[0,rex,rey]);
		if(childTimeObj[1,rex,rey]!=null) GameObject.Destroy(childTimeObj[1,rex,rey]);
		if(childTimeObj[2,rex,rey]!=null) GameObject.Destroy(childTimeObj[2,rex,rey]);
		if(childTimeObj[3,rex,rey]!=null) GameObject.Destroy(childTimeObj[3,rex,rey]);
		if(childTimeObj[4,rex,rey]!=null) GameObject.Destroy(childTimeObj[4,rex,rey]);
		if(!flag) return;
	
		
		pnumstr = "Level/fr__lock";
	

		l = new Vector3(wx ,wy ,-2.91f);
	    Vector4 t;
		Object fobj = Resources.Load(pnumstr); 
		childTimeObj[0,rex,rey] = Instantiate(fobj, l, quatAng) as GameObject;
	    t = new Vector4(0,0,0,0);
        t = childTimeObj[0,rex,rey].GetComponent<Renderer>().material.color;        
        t.w = 0.45f;
        childTimeObj[0,rex,rey].GetComponent<Renderer>().material.color = t;


    }
	



/// <summary>
/// Maps a column to world x, centered on 0: with 4 columns of width 1.1, column 0 gives -1.65 and
/// column 3 gives 1.65.
/// </summary>
float CalcPosX(float x)
{
	float wx;
	float wstepx = FrameWidth;
    wx = (x-DefMaxX/2.0f);
    wx = wx * wstepx + wstepx *0.5f;
    return wx;
}

/// <summary>
/// Maps a row to world y; the one-step offset shifts the grid up by half a cell. Row 0 gives -1.65,
/// row 4 gives 2.75, and -0.5 gives -2.2.
/// </summary>
float CalcPosY(float y)
{
	float wy;
	float wstepy = FrameHeight;
    wy = (y -DefMaxY/2.0f);
    wy = wy * wstepy + wstepy *1.0f;
    return wy;
}

	
/// <summary>
/// Hit-tests a world point against non-empty cells first, then the left, right and home buttons,
/// returning 1 to 4, or 0 for a miss. A cell hit also stores its indices in SelFrameIdxX and
/// SelFrameIdxY.
/// </summary>
int GetTouchObjXY(float thx,float thy)
{
	int i,j;
	float calx,caly;
	
	float gapx = FrameWidth/2.0f;
	float gapy = FrameHeight/2.0f;

	// Boxes are 1.1 by 1.1 and tile edge to edge. Limits are inclusive, so a point on a shared
	// edge goes to the first cell in the scan: lowest row, then lowest column.
	for(j = 0; j < DefMaxY; j++) 
	{
		for(i = 0; i < DefMaxX; i++) 
		{
			
			if(BallID[i,j]<=0) continue;
			
			calx = CalcPosX(i);
			caly = CalcPosY(j);

    		if(thx < calx-gapx) continue;
    	    	
    		if(thx > calx+gapx) continue;
    	    	    	
    		if(thy < caly-gapy) continue;
    	    	    	
    		if(thy > caly+gapy) continue;
    	    	    	
    		SelFrameIdxX = i;
    		SelFrameIdxY = j;
    		return 1;
		}
	}

	
	// Arrow boxes are twice as wide as a cell: left spans x -2.5 to -0.3 and right spans 0.3 to
	// 2.5. Home spans -0.55 to 0.55, so in the overlaps the arrow wins because it is tested first.
	gapx = FrameWidth;
	gapy = FrameHeight/2.0f;
	Vector3 MLpos = MenuLeftObj.transform.position;
    if(thx > MLpos.x-gapx && thx < MLpos.x+gapx && thy > MLpos.y-gapy && thy < MLpos.y+gapy)
    {
    	return 2;
    }
	

	MLpos = MenuRightObj.transform.position;
    if(thx > MLpos.x-gapx && thx < MLpos.x+gapx && thy > MLpos.y-gapy && thy < MLpos.y+gapy)
    	return 3;
    
	gapx = FrameWidth/2.0f;
	gapy = FrameHeight/2.0f;
	MLpos = MenuHomeObj.transform.position;
    
    if(thx > MLpos.x-gapx && thx < MLpos.x+gapx && thy > MLpos.y-gapy && thy < MLpos.y+gapy)
    	return 4;
    

	// A miss marks no cell as selected.
	SelFrameIdxX = -1;
	SelFrameIdxY = -1;
	
	MessageString = "-1";

	return 0;
	
}
	
}
