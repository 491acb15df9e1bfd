/*
 * Spawns and animates a new-record text and a game-over text from prefabs. Each private creator
 * instantiates its prefab at a start position and keeps the instance in a field. Update then moves
 * whatever instances those fields still hold: the new-record text follows a timed sequence, and
 * the game-over text slides until it is no longer above its end height.
 */
using UnityEngine;

public class TextProc : MonoBehaviour
{
	public	GameObject NewRecordObj;
	 GameObject childNewRecordObj;
	
	public	GameObject GemaOverObj;
	 GameObject childGemaOverObj;
	
	public Vector2	NewRecordObjSpeed = new Vector2 (10f, 10.0f);
	public Vector3	NewRecordObjStartPosition = new Vector3 (0f, 0f, -8.0f);
	public Vector3	NewRecordObjEndPosition = new Vector3 (0f, 0f, -8.0f);
	float NewRecordObjEndPositionXend;

	public Vector2	GemaOverObjSpeed = new Vector2 (10f, 10.0f);
	public Vector3	GemaOverObjStartPosition = new Vector3 (0f, 0f, -8.0f);
	public Vector3	GemaOverObjEndPosition = new Vector3 (0f, 0f, -8.0f);
	
	/// <summary>
	/// Seconds since the current new-record text was created; CreateNewRecord resets it, so each
	/// new instance restarts the sequence.
	/// </summary>
	float NewRecordCurrentTime;
	Quaternion	quatAng;

	void	Start ()
	{
		NewRecordObjEndPositionXend = NewRecordObjEndPosition.x + 0.5f;
		NewRecordCurrentTime = 0.0f;
	}
	
	private void CreateNewRecord(string sDir)
	{
		Debug.Log ("Create new record text!\n");
		NewRecordCurrentTime = 0.0f;
		childNewRecordObj = Instantiate (NewRecordObj,
		                                 NewRecordObjStartPosition,
		                                 quatAng) as GameObject;
	}

	private void CreateGameOver(string sDir)
	{
		Debug.Log ("Create game over!\n");
		childGemaOverObj = Instantiate (GemaOverObj,
		                                GemaOverObjStartPosition,
		                                quatAng) as GameObject;
	}
	private void DestroyGameOver(string sDir)
	{
		if ( childGemaOverObj != null )	{
			Destroy (childGemaOverObj);
		}
	}
	
	void	Update ()
	{
		float	fTemp;
		// Unity reports a destroyed object as null, so this block stops once the text is
		// destroyed.
		if(childNewRecordObj != null) {
			Vector3 appearObjSpeed	= new Vector3 (0.0f, NewRecordObjSpeed.y, 0.0f);
			Vector3 vDistance = new Vector3 (0.0f, -NewRecordObjSpeed.y, 0.0f);
			NewRecordCurrentTime += Time.deltaTime;
			// Under 1 s the text moves at NewRecordObjSpeed.y per second while above the end y,
			// otherwise it snaps there; from 1 to 3 s it stays still; after 3 s it moves down at
			// that rate; after 5.5 s it is destroyed. The 5.5 check must precede the 3.0 check or
			// it could never be reached.
			if(NewRecordCurrentTime < 1.0f) {
				Debug.Log ("p1!\n");
				fTemp = childNewRecordObj.transform.position.y;
				if (fTemp > NewRecordObjEndPosition.y) {
					appearObjSpeed *= Time.deltaTime;
					childNewRecordObj.transform.Translate (appearObjSpeed);
				} else {
					childNewRecordObj.transform.position = NewRecordObjEndPosition;
				}
			}
			else if(NewRecordCurrentTime > 5.5f) {
				Debug.Log ("p3!\n");
				Destroy (childNewRecordObj);
			}
			else if(NewRecordCurrentTime > 3.0f) {
				Debug.Log ("p2!\n");
				vDistance *= Time.deltaTime;
				childNewRecordObj.transform.Translate (vDistance);
			}
		}
		
		if(childGemaOverObj != null) {
			fTemp = childGemaOverObj.transform.position.y;
			// While above the end y the text moves by GemaOverObjSpeed per second, for example 10
			// units up per second with the defaults, then it is pinned to the end position.
			if (fTemp > GemaOverObjEndPosition.y) {
				Vector3 appearObjSpeed	= new Vector3 (GemaOverObjSpeed.x, GemaOverObjSpeed.y, 0.0f);
				appearObjSpeed *= Time.deltaTime;
				childGemaOverObj.transform.Translate (appearObjSpeed);
			} else {
				childGemaOverObj.transform.position = GemaOverObjEndPosition;
			}
		}
	}
	
}
