/*
 * Drives the main menu: it restores the saved tile style, shows the matching style button,
 * debounces button presses and starts the game scenes. Play buttons load a scene directly, while
 * Update turns SelFunction codes into scene loads, quitting or opening the ad link. Static fields
 * such as SelThemes, SelModernMode and SelStyle carry the choice into the loaded scene. MainPage
 * 40 shows a help dialog that OnGUI draws and that Checkray closes on a mouse click. BusyTime
 * blocks further button presses for a short time after each accepted press.
 */
using UnityEngine;


public class MenuScript : MonoBehaviour {

    GameObject manager;
    GameObject managerMenu;	

	public KeyCode moveUp;
	public KeyCode moveDown;
	
	// GUI
	GUIStyle gs_Dialog_Help = new GUIStyle();
	GUIStyle gs_Dialog_HelpZH = new GUIStyle();
	GUIStyle gs99 = new GUIStyle();
	public Texture2D myGUI_Dialog_Help, myGUI_Dialog_HelpZH;

	private string Language;

    private float DevScale;
    private float AdDevScale;

    private float GuiHomeStartX;
	private float GuiHomeStartY;
	private float GuiHomeWidth;
	private float GuiHomeHeight;
	private float GuiHomeStepX;
	private float GuiHomeStepY;
	
    private Texture2D texture2DWeb;

    private bool MyAdsLoadFlag;
	private bool ShowMyAdsFlag;
	
	private string MyAdsUrl;
	private float MyAdsWidth;
	private float MyAdsHeight;
	private float MyAdsStartX;
	private float MyAdsStartY;
	
	//--------------
	private Vector3 TextPos=Vector3.zero;

	private float _fDistance=2000.0f;

	private bool KeyPressFlag;
	private float KeyPressTime;
	private float KeyBusyTime;

	public static int RunStep=0;
    /// <summary>
    /// SelModernMode is 0 for the single scene, 1 for the challenge scene and 2 for the random
    /// scene, and each Goto method sets it just before loading.
    /// </summary>
    public static int[] SelLevel = new int[3];

    public static int SelPage = 0;
    public static int SelThemes = 0;

    public static int SelStyle = 0;

    public static bool SetChangeFlag = false;

	private bool QuitMode;

	private int MainPage;
	private int SelFunction;
	
	private bool TouchMoveModeFlag;

	private int SelMenuFunction;
	
	private int RankAccountEnable;
	
	public static bool InternetExistFlag;
	
	private Quaternion quatAng;

    //---------------------------

    private float GuiBusyCount;
    private float StepCount;

    public static int SelModernMode;

    public static int SelPageMax;
    public static int RunMaxSubLevelB;

    public static int SelPageMaxC;
    public static int RunMaxSubLevelC;
  
	public static int SelPageB = 0;
    public static int SelLevelB = 0;
    public static int DefMaxLevelB = 100;

    public static int SelPageC = 0;
    public static int SelLevelC = 0;
    public static int DefMaxLevelC = 50;

    private float BusyTime=0;

    public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	private float CheckRayTime;
	
	private float SelPbTime;
	private int SelPbIdx;
	
	private float RunFunWaitTime;

    private GameObject MenuObjectMahjong;
    private GameObject MenuObjectFruit;

    //----



    void Awake () {
	
        
	}
	
	void Start () {

        // This scale is relative to a 1920-pixel-wide reference, so a 960-pixel screen gives 0.5.
        DevScale = Screen.width / 1920.0f;
        AdDevScale = Screen.width / 1920.0f;

        Language = StartScript.Language;

        gs_Dialog_Help.normal.background = myGUI_Dialog_Help;
		gs_Dialog_HelpZH.normal.background = myGUI_Dialog_HelpZH;


        // On a 1920×1080 screen the block is 1296 wide and 216 high, starts at x 312, is centred
        // at 30% of the height (324), and rows are 259.2 apart.
        GuiHomeWidth = Screen.width * 0.675f ;


        GuiHomeHeight =(1.0f/6.0f)* GuiHomeWidth;
        GuiHomeStartX=Screen.width/2 - GuiHomeWidth/2.0f ;

        GuiHomeStartY=Screen.height*0.30f - GuiHomeHeight/2.0f ;

        GuiHomeStepY = GuiHomeHeight * 1.20f;




        GuiBusyCount=0.0f;


        QuitMode=false;
                
        SelLevel[0]=0;
        SelLevel[1]=0;
        SelLevel[2]=0;

        SelPage=0;
        SelThemes=0;

		SelFunction=0;
		MainPage=0;

        StepCount=0.1f;

        MyAdsLoadFlag=false;
        // The order matters here: the saved style must be read and the button objects found before
        // SetStyleButtonStatus toggles them.
        ReadSetting();
        GuiGroupInit();
        SetStyleButtonStatus();

        InternetExistFlag = false;
        // Only LAN reachability sets the flag; reachability through a carrier leaves it false.
        if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ){
            InternetExistFlag=true;
        }

        RunStep=0;
    }
		
	private void GotoLevel(int ret) {

        // Only this path persists the style, and it does so only when a style button changed it.
        WriteSetting();
        StartScript.BannerViewReloadFlag = true;
        SelThemes=ret;
		SelPage=0;	

        SelModernMode=0;
		Application.LoadLevel("LevelSingle");
	}

    private void GotoLevelChallenge(int ret) {
        StartScript.BannerViewReloadFlag = true;
        SelThemes=ret;
        SelPage=0;
        SelModernMode=1;
        Debug.Log("Goto LevelChallenge");
        Application.LoadLevel("LevelChallenge");
	}

    private void GotoLevelRandom(int ret) {
        StartScript.BannerViewReloadFlag = true;
        SelThemes=ret;
        SelPage=0;
        SelModernMode=2;
        Debug.Log("Goto LevelRandom");
        Application.LoadLevel("LevelRandom");
    }

	void Update () {

        if(CheckRayTime>0){
            CheckRayTime-=Time.deltaTime;
        }

        if(BusyTime >0){
            BusyTime-=Time.deltaTime;
        }

        switch(SelFunction){
        case 1:
            // SelFunction is cleared before loading, so the code is not handled a second time on a
            // later frame.
            SelFunction=0;
            QuitMode=true;
            GotoLevel(0);
            SelFunction=0;
            break;
        case 2:
            QuitMode=true;
            SelFunction=0;
            GotoLevel(1);
            SelFunction=0;
            break;
        case 3:
            QuitMode=true;
            SelFunction=0;
            GotoLevel(2);
            SelFunction=0;
            break;

        case 10:
            SelFunction=0;
            QuitMode=true;
            GotoLevelChallenge(0);
            SelFunction=0;
            break;

        case 20:
            SelFunction=0;
            QuitMode=true;
            GotoLevelRandom(0);
            SelFunction=0;
            break;


        case 7:
            SelFunction=0;
            Debug.Log("Bye2");
            Application.Quit();
            break;
			
		
		case 90:

            StepCount=0.3f;
			SelFunction=0;
			// Reached from the ad button in OnGUI, which sets code 90.
			Application.OpenURL(MyAdsUrl);
			break; 
			
		}
		

        if( StepCount>=0.0f ){
            StepCount-=Time.deltaTime;
        }
        	
		switch(RunStep){
		case 0:
                    ShowMyAdsFlag = true;
                    MainPage=0;
				// RunStep is reset in Start, so this setup runs on the first Update after each
				// menu load and then is skipped.
				RunStep+=1;
            break;
		}
		
	}

    private void GuiGroupInit() {
        MenuObjectFruit = GameObject.Find("GuiGroup/pb_fruit");
        MenuObjectMahjong = GameObject.Find("GuiGroup/pb_mahjong");
    }

    private void SetStyleButtonStatus() {
        
        // Style 0 shows the mahjong button; any other value shows the fruit button. Both objects
        // must have been found by GuiGroupInit first.
        if(SelStyle==0){
            MenuObjectMahjong.SetActive(true);
            MenuObjectFruit.SetActive(false);
        } else {
            MenuObjectMahjong.SetActive(false);
            MenuObjectFruit.SetActive(true);
        }
    }
	
	//----------------------
	
	public void OnButtonHelp() {

        if(BusyTime>0){
            return ; 
        }

        // Presses are ignored while a dialog page is open or while the previous press is still
        // within its busy time.
        if(MainPage!=0){
			return;
		}

        BusyTime=0.5f;
        SelPbIdx=0;
		MainPage=40;
	}

    public void OnButtonStyle( int rei ) {
		
		if(BusyTime>0){
			return ; 
		}
		
		if(MainPage!=0){
			return;
		}
		
		// The short 0.1 s lock lets style buttons be toggled quickly, while help and play use 0.5
		// s and 0.75 s.
		BusyTime=0.1f;
		
        SetChangeFlag=true;
		SelStyle= rei;
        SetStyleButtonStatus();
	}

    public void OnButtonPlay( int rei ) {

        if (BusyTime > 0) {
            return;
        }

        if (MainPage != 0) {
            return;
        }

        BusyTime = 0.75f;

        SelPbIdx = 0;
        GotoLevel(rei);
    }





    private void Checkray() {
        
        if(CheckRayTime>0){
            return ;
        }

        // The same click that closes the help dialog sets both timers, so it cannot immediately
        // trigger a button or reopen the dialog.
        if( Input.GetMouseButtonDown(0) && MainPage==40 ){
            MainPage=0;
            CheckRayTime=0.5f;
            BusyTime=0.5f;
            return ;
        }

	}

	void OnGUI(){

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }

        Checkray();

        if(MyAdsLoadFlag==true && ShowMyAdsFlag==true){

            // The button is centred at the top of the screen and scaled by screen width. It is
            // drawn only when both ad flags are true.
            if (GUI.Button(new Rect( Screen.width/2.0f - texture2DWeb.width/2.0f * AdDevScale , 0 , texture2DWeb.width * AdDevScale , texture2DWeb.height * AdDevScale   ) , string.Empty , gs99 ) ){
                Debug.Log("Loadurl");
                StepCount=0.5f;
                SelFunction=90;
                return;
            }

        }

        //---------
        
        if ( MainPage == 40 ){

            float w,h,w2,h2,r;
            w=Screen.width * 0.65f;
            w2=w/ 2.0f ;
            // The dialog is 65% of the screen width and keeps the texture's aspect ratio. For
            // example, a 1000×600 texture on a 1920-wide screen gives w 1248, r ≈ 0.80 and h ≈
            // 749.
            r=myGUI_Dialog_Help.width /w;
            h= myGUI_Dialog_Help.height / r;
            h2=h/2.0f;

            if (Language == "Chinese"){
                GUI.Button ( new Rect (Screen.width * 0.5f - w2 , Screen.height * 0.5f - h2 , w , h  ) , string.Empty , gs_Dialog_HelpZH );
            } else { 
                GUI.Button ( new Rect (Screen.width * 0.5f - w2 , Screen.height * 0.5f - h2 , w , h  ) , string.Empty , gs_Dialog_Help );
            }
        }
    }

    private void WriteSetting(){
        
        if(!SetChangeFlag){
            return ;
        }
        PlayerPrefs.SetInt("SelStyle",SelStyle);
        
    }

    private void ReadSetting(){

        // PlayerPrefs returns 0 for a missing key, and the check below maps any value outside 0 to
        // 1 back to 0.
        SelStyle=PlayerPrefs.GetInt("SelStyle");
        if(SelStyle>1 || SelStyle<0){
            SelStyle=0;
        }
    }

	//----------------------------

}
