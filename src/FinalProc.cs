/*
 * Shows end-of-game effects. CreateFinalTime plays an explosion at the origin and sets the
 * rotation quatAng. CreateGameOver then loads the game-over text at that rotation, makes it half
 * transparent and starts its fall. Update moves the text down each frame until it rests at y 0.
 */
using UnityEngine;

public class FinalProc : MonoBehaviour {

	GameObject[]	resobj;
	Quaternion quatAng;
	GameObject manager;
	
	bool StartAni;
	bool StartGameOverAni;
	
	void Start()
	{
		// Holds the created objects; CreateGameOver fills only slot 0.
		resobj = new GameObject[8];
		StartAni = false;
		StartGameOverAni = false;
	}

	void Update()
	{
		if (StartAni == true)
		{
			for (int i = 0; i < 8; i++ )
			{
				if (resobj[i].transform.position.y <= 2.5f)
				{
					Vector3 Pos = new Vector3(resobj[i].transform.position.x, 2.5f, resobj[i].transform.position.z);
					resobj[i].transform.position = Pos;
				}
				else
				{
					Vector3 Pos = new Vector3(0, -10.0f, 0);
					Pos *= Time.deltaTime;
					resobj[i].transform.Translate(Pos);
				}
			}
		}

		if (StartGameOverAni == true)
		{
			// Falls 10 units per second along world down, whatever its rotation, until y reaches 0;
			// from 7 that is about 0.7 s.
			if (resobj[0].transform.position.y <= 0f)
			{
				// Snaps to exactly 0 so an overshoot from a long frame does not leave it below the
				// floor.
				Vector3 Pos = new Vector3(resobj[0].transform.position.x, 0f, resobj[0].transform.position.z);
				resobj[0].transform.position = Pos;
			}
			else
			{
				Vector3 Pos = new Vector3(0, -10.0f, 0);
				Pos *= Time.deltaTime;
				resobj[0].transform.Translate(Pos, Space.World);
			}
		}
	}
	
	void CreateGameOver(string str)
	{
		float x = 0.0f;
		float y = 7.0f;

		Vector3 insPos;
		string Path;

		Path = "Text/text_gameover";
		insPos = new Vector3(x, y, -4.9f);
		Object obj = Resources.Load(Path);
		resobj[0] = Instantiate(obj, insPos, quatAng) as GameObject;
		resobj[0].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
		StartGameOverAni = true;
	}
	
	void CreateFinalTime(string str)
	{
		Vector3 insPos = new Vector3(0.0f, 0, 0.0f);
		SpecialEffectsScript.Instance.Explosion(insPos);

		quatAng.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);

		// Leaves quatAng at -90 about X and 180 about Y, the rotation CreateGameOver uses, so this
		// call must come first.
		quatAng.eulerAngles = new Vector3(-90f, 180.0f, 0f);

	}
}
