using UnityEngine;

/// <summary>
/// The game's first scene: sets the language and loads the menu. The ad flags are the requests
/// that the other scripts make of the ad service, which is not part of this game.
/// </summary>
public class StartScript : MonoBehaviour {

	public static string Language;

	public static bool BannerViewReloadFlag;
	public static bool BannerViewCloseFlag;
	public static bool InterstitialReloadFlag;
	public static bool InterstitialShowFlag;

	void Start () {
		// The name of the system language, e.g. "Chinese", which MenuScript checks for the help
		// picture.
		Language = Application.systemLanguage.ToString();
		Application.LoadLevel("Menu");
	}
}
