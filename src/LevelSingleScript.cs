/*
 * Drives a level-select screen that previews one page of levels at a time. Start caches screen
 * scale factors, finds the preview cameras and sets RunStep to 1000. Update then steps through
 * RunStep: it loads saved records, spawns the arrow and menu prefabs, asks the preview cameras via
 * SendMessage to build the current page, rebuilds that page after the arrow buttons set 4000 or
 * 5000, and loads the Menu scene after 9900. OnGUI polls for clicks on a spawned cube to start
 * MainGame and shows the level number with its best time. A BusyTime countdown debounces the
 * button handlers and the click check.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelSingleScript : MonoBehaviour
{
    public GUISkin skin;
    private GameObject MenuNameObj;
    private GameObject MenuLeftObj;
	private GameObject MenuRightObj;
	private GameObject MenuHomeObj;
    /// <summary>
    /// Level counts per theme, indexed by SelThemes; they set the page count and mark preview slots
    /// past the last level.
    /// </summary>
    public static int[] MaxLevel = new int[] { 70, 70, 70 };
	
	public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	public Camera _CamObjPlayer;
    private float _fDistance = 200f;

    private Text UiMessage;
	
    private float StepCount;
	private float CheckRayTime;
    private float BusyTime;
    private bool InternetExistFlag;

    public static int RunStep = 0;

    private GUIStyle smallFont;

    private float RateWH;
    private float ScaleRateX;
    private float ScaleRateY;
    /// <summary>
    /// Number of preview cameras per page; with 1, each page shows one level, so SelPage is also
    /// the level index within the theme.
    /// </summary>
    private int LCamPosMax = 1;
    private float[] LCamPosX = new float[8];
    private float[] LCamPosY = new float[8];
    private Camera[] LCamManager = new Camera[10];

    private float LCamWidth2 = 2.0f;
    private float LCamHeight2 = 2.0f;
    private float LCamPosWidth = 0;
    private float LCamPosHeight = 0;

    private int SelPage = 0;
    private int SelThemes = 0;

    /// <summary>
    /// Indexed by level index within the current theme; ReadRecord fills slots 0 to 199.
    /// </summary>
    public static float[] RecordTime = new float[250];
    public static int[] RecordCount = new int[250];
    private float KeyBusyTime;

    private void Awake()
	{
        // Clears the selected level of all three themes before Start copies the rest of the menu
        // state.
        MenuScript.SelLevel[0] = 0;
        MenuScript.SelLevel[1] = 0;
        MenuScript.SelLevel[2] = 0;
    }

    void Start()
    {
        RateWH = (float)Screen.width / Screen.height;
        ScaleRateX = Screen.width / 1920.0f;
        ScaleRateY = Screen.height / 1080.0f;
        SelPage = MenuScript.SelPage;
        SelThemes = MenuScript.SelThemes;
        smallFont = new GUIStyle();
        smallFont.normal.textColor = new Color(0.5f, 1.0f, 1.0f, 0.65f);
        // Font size follows screen width against a 720 px base; a 1440 px wide screen gives 60.
        smallFont.fontSize = (int)(30.0f * Screen.width / 720);

        InitPanel();

        StartScript.InterstitialReloadFlag = true;

        LCamPosWidth = 0;
        LCamPosHeight = 0;
        {
            for (int i = 0; i < LCamPosMax; i++)
            {
                // Needs scene objects named "L1 Camera", "L2 Camera" and so on, each carrying a
                // Camera.
                LCamManager[i] = GameObject.Find("L" + (i + 1) + " Camera").GetComponent<Camera>();
                LCamPosX[i] = LCamManager[i].rect.x * Screen.width;
                LCamPosY[i] = LCamManager[i].rect.y * Screen.height;
                if (i == 0)
                {
                    // Only the first camera sets the size: 75% of its viewport rect, converted to
                    // pixels.
                    LCamPosWidth = LCamManager[i].rect.width * Screen.width * 0.75f;
                    LCamPosHeight = LCamManager[i].rect.height * Screen.height * 0.75f;
                }
                Debug.Log("rete = " + LCamManager[i] + " " + LCamPosX[i] + " " + LCamPosY[i] + " " + LCamPosWidth + " " + LCamPosHeight);
            }
        }
        {
            Camera cam = Camera.main;
            float height = 2f * cam.orthographicSize;
            float width = height * cam.aspect;

            Vector3 world_pos = new Vector3(0, -2,-20);
            Vector3 screen_pos = cam.WorldToScreenPoint(world_pos);
           
            Debug.Log("CameraA = " + height + " " + width + LCamPosX[0] + " " + LCamPosY[0] + " " + screen_pos);
        }

        InternetExistFlag = MenuScript.InternetExistFlag;

        // Ceiling division giving the page count; with 70 levels and 1 camera per page, (69 / 1) +
        // 1 = 70.
        MenuScript.SelPageMax = ((MaxLevel[MenuScript.SelThemes]-1) / LCamPosMax) + 1;
        StepCount = 0.1f;
        BusyTime = 0.5f;
        // Starts the Update state machine at its loading step.
        RunStep = 1000;
        UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 = 10.0f;
        UnityStandardAssets.Cameras.FreeLookCam.RotYVal = -10.0f;
    }

    //選択した特定の１ページを表示
    private void CreateAllCube(int page)
    {
        // Index of the first level shown on this page.
        int LCamNo = page * LCamPosMax;

        for (int i = 0; i < LCamPosMax; i++)
        {
            int LCamNo1 = LCamNo + i;
            // Slots beyond the theme's last level receive -1 instead of a level index.
            if (LCamNo1 < MaxLevel[SelThemes])
                LCamManager[i].SendMessage("CreateLevel", LCamNo1, SendMessageOptions.DontRequireReceiver);
            else
                LCamManager[i].SendMessage("CreateLevel", -1, SendMessageOptions.DontRequireReceiver);
        }
    }
    private void RemoveAllCube()
    {
        for (int i = 0; i < LCamPosMax; i++)
        {
            // Passes the slot index, not a level index, to each camera.
            LCamManager[i].SendMessage("RemoveCube", i, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Update()
    {
        UnityStandardAssets.Cameras.FreeLookCam.RotXVal = -0.35f;
        // Each timer counts down every frame and stops once it reaches zero or just below.
        if (CheckRayTime >= 0)
            CheckRayTime -= Time.deltaTime;
        if (BusyTime > 0)
            BusyTime -= Time.deltaTime;
        if (KeyBusyTime > 0)
            KeyBusyTime -= Time.deltaTime; 
        if (StepCount >= 0)
            StepCount -= Time.deltaTime;
        switch (RunStep)
        {
            // 1000 loads records and spawns the prefabs, then 1001 waits 0.1 s on StepCount before
            // building cubes; the step ends at 1002, which has no case, so Update idles.
            case 1000:
                ReadRecord(SelThemes);
                ShowNameAndArrow(SelThemes);
                StepCount = 0.1f;
                RunStep++;
                Debug.Log("SelPage=" + SelPage);
                break;
            case 1001:
                if (StepCount > 0)
                    break;
                CreateAllCube(SelPage);
                StepCount = -1;
                RunStep++;
                break;
            // RunStep is incremented first, so 4000 and 5000 each run once and then sit at 4001 or
            // 5001 until a button sets them again.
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
                // Moved to 9999 before loading so later frames do not call LoadLevel again.
                RunStep = 9999;

                Application.LoadLevel("Menu");
                break;
        }

        // Escape returns to the menu without checking BusyTime.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Menu");
        }
    }
    private void CheckObjectRay()
    {
        if (CheckRayTime > 0)
            return;
        if (Input.GetMouseButtonDown(0) == true)
        {
            _ray = _CamObjPlayer.ScreenPointToRay(Input.mousePosition);
            // The ray starts from _CamObjPlayer and reaches at most _fDistance (200) units.
            if (Physics.Raycast(_ray, out _rayhit, _fDistance))
            {
                string namechk = _rayhit.collider.gameObject.name;
                if (namechk == "Cube_Box(Clone)")
                {
                    // With one camera per page this is the page index, i.e. the level index within
                    // the theme.
                    int selGroup = SelPage * LCamPosMax;
                    MenuScript.SelLevel[SelThemes] = selGroup;
                    MenuScript.SelPage = SelPage;
                    // Sets StartScript flags before MainGame loads.
                    StartScript.BannerViewCloseFlag = true;
                    StartScript.InterstitialShowFlag = true;
                    Application.LoadLevel("MainGame");
                }
                Debug.Log("Checkray " + namechk);
            }
        }
    }

    //レコードの獲得
    private void ReadRecord(int ret)
    {
        int i;
        // Keys missing from PlayerPrefs read as 0, and negative values are clamped to 0.
        int LevelMax = 200;
        string tag;
        for (i = 0; i < LevelMax; i++)
        {
            tag = "RecordTime" + ret + "_" + i;
            RecordTime[i] = PlayerPrefs.GetFloat(tag);
            if (RecordTime[i] <= 0.0f)
                RecordTime[i] = 0;
            tag = "RecordCount" + ret + "_" + i;
            RecordCount[i] = PlayerPrefs.GetInt(tag);
            if (RecordCount[i] <= 0)
                RecordCount[i] = 0;
        }
    }
    //レコードの登録
    private void WriteRecord(int ret,int rel,float val)
    {
        // Times under 5 s are ignored, and a stored value under 5 counts as no record. With
        // nothing stored, 12.3 is saved; a later 10 replaces it; a later 15 leaves 10.
        if (val < 5.0f)
            return;
        string tag = "RecordTime" + ret + "_" + rel;
        int i;
        float vol = PlayerPrefs.GetFloat(tag);
        if ((vol < 5.0f) || (val < vol))
        {
            PlayerPrefs.SetFloat(tag, val);
        }

        tag = "RecordCount" + ret + "_" + rel;
        i = PlayerPrefs.GetInt(tag);
        // The play count stops rising at 999999.
        if (i < 999999)
        {
            i++;
            PlayerPrefs.SetInt(tag, i);
        }
    }


    //リストの選択肢のタイトル表示
    private void ShowNameAndArrow(int rep)
    {
        float PosX = Screen.width / 2;
        float PosY = 6.0f;
        PosY -= 500.0f;

        // Destroys the previous instances so that a repeated call does not leave duplicates.
        if (MenuLeftObj != null) Destroy(MenuLeftObj);
        if (MenuRightObj != null) Destroy(MenuRightObj);
        if (MenuHomeObj != null) Destroy(MenuHomeObj);

        {

            Camera cam = Camera.main;
            float height = 2f * cam.orthographicSize;
            float width = height * cam.aspect;
            Debug.Log("Camera = " + height + " " + width);

            
            //左側
            PosX = -width / 2 + width * (0.275f);
            PosY = -height / 2 + height * (0.200f);
            PosY -= 500.0f;
            Vector3 tpos = new Vector3(PosX, PosY, -2.9f);
            UnityEngine.Object obj = Resources.Load("Level/pblv_left");
            MenuLeftObj = Instantiate(obj, tpos, Quaternion.identity) as GameObject;


            //右側
            PosX = -width / 2 + width * (0.725f);
            PosY = -height / 2 + height * (0.200f);
            PosY -= 500.0f;
            tpos = new Vector3(PosX, PosY, -2.9f);
            obj = Resources.Load("Level/pblv_right");
            MenuRightObj = Instantiate(obj, tpos, Quaternion.identity) as GameObject;

            //メニュー
            PosX = -width / 2 + width * (0.225f);
            PosY = -height / 2 + height * (0.760f);
            PosY -= 500.0f;
            tpos = new Vector3(PosX, PosY, -2.9f);
            obj = Resources.Load("Level/pblv_menu");
            MenuHomeObj = Instantiate(obj, tpos, Quaternion.identity) as GameObject;

        }
    }

    private void InitPanel()
    {
        GameObject NameObj;

        string Objname = "UiPanel/Message";
        // Needs a "UiPanel/Message" object that has a Text component; its text starts empty.
        NameObj = GameObject.Find(Objname).gameObject;
        UiMessage = NameObj.GetComponent<Text>();
        UiMessage.text = string.Empty;
    }

    public void OnButtonMenu()
    {
        // Presses are ignored while BusyTime is positive, and each accepted press blocks the next
        // one for 0.1 s.
        if (BusyTime > 0)
            return;
        BusyTime = 0.1f;
        KeyBusyTime = 0.20f;
        Debug.Log("GUI Zoom In");
        RunStep = 9900;
    }

    public void OnButtonLeft()
    {
        if (BusyTime > 0)
            return;
        BusyTime = 0.1f;
        int LastSelPage = SelPage;
        Debug.Log("GUI Left");
        // Wraps from page 0 to the last page; if that leaves the page unchanged (a single page),
        // no rebuild is requested.
        if (SelPage > 0)
            SelPage--;
        else
            SelPage = MenuScript.SelPageMax - 1;
        if (LastSelPage == SelPage)
            return;
        RunStep = 4000;
    }
    public void OnButtonFastLeft()
    {
        if (BusyTime > 0)
            return;
        BusyTime = 0.1f;
        Debug.Log("GUI Left");
        // Jumps back 10 pages, clamping to 0; because the test is "> 10", page 10 goes to 0.
        if (SelPage > 10)
            SelPage -= 10;
        else
            SelPage = 0;
        RunStep = 4000;
    }
    public void OnButtonRight()
    {
        if (BusyTime > 0)
            return;
        BusyTime = 0.1f;
        KeyBusyTime = 0.10f;
        Debug.Log("GUI Right");
        // No wrap here: on the last page SelPage stays put, but RunStep is still set to rebuild.
        if (SelPage < MenuScript.SelPageMax - 1)
            SelPage++;

        RunStep = 5000;
    }
    public void OnButtonFastRight()
    {
        if (BusyTime > 0)
            return;
        BusyTime = 0.1f;
        int LastSelPage = SelPage;
        Debug.Log("GUI Right");
        // Jumps forward 10 pages, clamping to the last page; with 70 pages, page 58 goes to 68 and
        // page 60 goes to 69.
        if (SelPage < MenuScript.SelPageMax - 11)
            SelPage += 10;
        else
            SelPage = MenuScript.SelPageMax - 1;
        if (LastSelPage == SelPage)
            return;
        RunStep = 5000;
    }

    //GUI表示処理.
    void OnGUI()
    {
        GUI.skin = skin;

        // Clicks on cubes are checked only after the button debounce has expired.
        if (BusyTime <= 0)
            CheckObjectRay();

        skin.label.alignment = TextAnchor.MiddleCenter;
        string str;
        int sabun;
        // Displayed level numbers continue across themes: theme 0 starts at 1, theme 1 at 71 and
        // others at 141, so theme 1 page 4 shows 75.
        if (SelThemes == 0)
            sabun = SelPage + 1;
        else if (SelThemes == 1)
            sabun = SelPage + 71;
        else
            sabun = SelPage + 141;
        // RecordTime holds the current theme's records from ReadRecord; a value under 5 counts as
        // no record.
        if (RecordTime[SelPage] < 5.0f)
            UiMessage.text = "Level:" + sabun;
        else
        {
            TimeSpan ts = TimeSpan.FromSeconds(RecordTime[SelPage]);
            // Hours are folded into minutes, so 3725 s (1 h 2 min 5 s) shows as "62:05".
            str = string.Format("{0:D2}:{1:D2}", (ts.Hours) * 60 + ts.Minutes, ts.Seconds);
            UiMessage.text = "Level:" + sabun + " (" + str + ")";
        }
    }
}
