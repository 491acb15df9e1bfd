using UnityEngine;

public class LavelTabFile : MonoBehaviour {
	/// <summary>
	/// Static, so one value is shared by every instance; null until assigned.
	/// </summary>
	public static string TabDef0;
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {	
	}

}
