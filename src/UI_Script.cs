/*
 * Lays out a Canvas title, progress bar and four text labels to fit the screen width, then keeps
 * them showing values held in static fields. Start finds each element by its Canvas path, derives
 * one scale factor from the screen width, and positions and sizes everything once, so layout is
 * not redone later. Other code writes the public static strings and ProgressBarVal, and OnGUI
 * copies them into the labels and bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Script : MonoBehaviour {

    /// <summary>
    /// Pairs of (x, distance from top) in pixels for a 1080-wide layout, in the order level, tiles,
    /// time, best; SetTextPosition multiplies each by ScaleRateX.
    /// </summary>
    float[] TextLocXY = { 167, 60, 540, 60, 167, 125, 540, 125, 0, 0 };

    GameObject UiTitleImageObject;

    GameObject UiProgressBarBackObject;
    GameObject UiProgressBarObject;

    GameObject UiTextLevelObject;
    GameObject UiTextTilesObject;
    GameObject UiTextTimeObject;
    GameObject UiTextBestObject;

    float RateWH;
    float ScaleRateX;

    public static bool UiTextShowReqFlag = false;

    public static string UiTextLevelStr;
    public static string UiTextTilesStr;
    public static string UiTextTimeStr;
    public static string UiTextBestStr;

    public static float ProgressBarVal;

    // Use this for initialization
    void Start ()
    {
        RateWH = Screen.width / Screen.height;
        // Scale relative to a 1080-pixel-wide design; for example, a 720-wide screen gives 0.667,
        // so a 145-pixel design height becomes about 97.
        ScaleRateX = Screen.width / 1080.0f;

        UiTextLevelStr = string.Empty;
        UiTextTilesStr = string.Empty;
        UiTextTimeStr = string.Empty;
        UiTextBestStr = string.Empty;

        // The Set methods below use these results directly, so every path must exist in the scene.
        UiTitleImageObject = GameObject.Find("/Canvas/TitleImage");
        UiProgressBarBackObject = GameObject.Find("/Canvas/ProgressBarBack");
        UiProgressBarObject = GameObject.Find("/Canvas/ProgressBar");

        UiTextLevelObject = GameObject.Find("/Canvas/TextLevel");
        UiTextTilesObject = GameObject.Find("/Canvas/TextTiles");
        UiTextTimeObject = GameObject.Find("/Canvas/TextTime");
        UiTextBestObject = GameObject.Find("/Canvas/TextBest");

        SetTitlePosition(UiTitleImageObject);
        SetProgressBarBackPosition(UiProgressBarBackObject);
        SetProgressBarPosition(UiProgressBarObject);
        SetTextPosition();
    }

    void SetTitlePosition(GameObject obj)
    {
        float ImageH = 145 * ScaleRateX;
        float ImageX0 = Screen.width / 2;
        // Centres the image horizontally and puts its centre half its scaled height below the top
        // edge, so with a centred pivot its top meets the screen top.
        float ImageY0 = Screen.height - (ImageH / 2);

        Vector3 scale = new Vector3(ScaleRateX, ScaleRateX, 1);
        Vector3 pos = new Vector3(ImageX0, ImageY0, 0);

        obj.transform.localScale = scale;
        obj.transform.position = pos;
    }

    void SetProgressBarBackPosition(GameObject obj)
    {
        // The bar sits 135 design pixels (145 minus 10) below the top and 35 from the left; at
        // scale 1 on a 1920-tall screen that is y = 1785.
        float ImageH = 145 * ScaleRateX - 10 * ScaleRateX;
        float ImageX0 = 35 * ScaleRateX;

        Debug.Log("Screen = " + Screen.width + " " + Screen.height + " " + ScaleRateX + " " + ImageH);

        Vector3 scale = new Vector3(1, 1, 2);
        Vector3 pos = new Vector3(ImageX0, Screen.height - ImageH, 0);

        obj.transform.localScale = scale;
        obj.transform.position = pos;
        RectTransform rt = obj.GetComponent<RectTransform>();
        // The back is 2 design pixels taller than the bar, which SetProgressBarPosition places at
        // the same point.
        rt.sizeDelta = new Vector2(900 * ScaleRateX, 22 * ScaleRateX);
    }

    void SetProgressBarPosition(GameObject obj)
    {
        float ImageH = 145 * ScaleRateX - 10 * ScaleRateX;
        float ImageX0 = 35 * ScaleRateX;

        Vector3 scale = new Vector3(1, 1, 2);
        Vector3 pos = new Vector3(ImageX0, Screen.height - ImageH, 0);

        obj.transform.localScale = scale;
        obj.transform.position = pos;
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(900 * ScaleRateX, 20 * ScaleRateX);
    }

    void SetTextPosition()
    {
        UiTextLevelObject.transform.position = new Vector3(TextLocXY[0] * ScaleRateX, Screen.height - (TextLocXY[1] * ScaleRateX), 0);
        UiTextTilesObject.transform.position = new Vector3(TextLocXY[2] * ScaleRateX, Screen.height - (TextLocXY[3] * ScaleRateX), 0);
        UiTextTimeObject.transform.position = new Vector3(TextLocXY[4] * ScaleRateX, Screen.height - (TextLocXY[5] * ScaleRateX), 0);
        UiTextBestObject.transform.position = new Vector3(TextLocXY[6] * ScaleRateX, Screen.height - (TextLocXY[7] * ScaleRateX), 0);

        // Font size is truncated to an int; at scale 0.667 the 44-pixel design size gives 29.
        int Size1 = (int)(44 * ScaleRateX);

        UiTextLevelObject.GetComponent<Text>().fontSize = Size1;
        UiTextTilesObject.GetComponent<Text>().fontSize = Size1;
        UiTextTimeObject.GetComponent<Text>().fontSize = Size1;
        UiTextBestObject.GetComponent<Text>().fontSize = Size1;
    }

    public void BottonProc1()
    {
        Debug.Log("B1 OK");
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    void OnGUI()
    {
        // Skips updating when the level label was not found.
        if (UiTextLevelObject == null) return;

        UiTextLevelObject.GetComponent<Text>().text = UiTextLevelStr;
        UiTextTilesObject.GetComponent<Text>().text = UiTextTilesStr;
        UiTextTimeObject.GetComponent<Text>().text = UiTextTimeStr;
        UiTextBestObject.GetComponent<Text>().text = UiTextBestStr;

        // Stretches the bar horizontally by ProgressBarVal around its pivot; for example, 0.5
        // draws it at half its 900-design-pixel width.
        Vector3 scale = new Vector3(ProgressBarVal, 1, 1);
        UiProgressBarObject.transform.localScale = scale;
    }
}
