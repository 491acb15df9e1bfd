/*
 * A MonoBehaviour whose Start and BottonProc1 methods are both empty.
 */
using UnityEngine;

public class PlayBottonScript : MonoBehaviour {
	
	void Start () {

	}
	
	public void BottonProc1()
	{
	}
}
