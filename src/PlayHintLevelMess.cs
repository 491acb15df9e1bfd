/*
 * Slides the "LevelMess" text down and back up when another script sets String and raises
 * StartFlag. Start finds the text mesh once, and Update runs a short step sequence from 1000 to
 * 1003, after which it stays idle until the next trigger.
 */
using UnityEngine;

public class PlayHintLevelMess : MonoBehaviour
{

	GameObject LevelMessObject;
	
    // new score message
	GameObject LevelMessText1;
	private TextMesh LevelMessTextMesh1;

    //---- duble time message

    GameObject LevelMessText2;
    private TextMesh LevelMessTextMesh2;

    public static bool StartFlag;
    public static string String;

	//---------

	private int RunStep;
	private float RunTime;

	private Vector3 NewPos;
	
	// Use this for initialization
	void Start ()
	{
		LevelMessText1 = GameObject.Find ("LevelMess");
	    LevelMessTextMesh1 = (TextMesh) LevelMessText1.GetComponent (typeof(TextMesh));
	
	}
	
	// Update is called once per frame
	void Update ()
	{


        // Consuming the flag here restarts the sequence even if a previous one is still running.
        if(StartFlag==true){
            RunStep=1000;
            StartFlag=false;
        }

		if(RunTime>=0){    RunTime-=Time.deltaTime;     }

		switch(RunStep){
		case 1000:
			LevelMessTextMesh1.text=String;
			transform.position=new Vector3(-100.0f , -92.0f , 210.0f);
			
			NewPos=new Vector3(-100.0f , -97.0f , 210.0f);
			RunTime=1.75f;
			RunStep+=1;
			break;

		case 1001:

			float speed1 = 4.50f * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position , NewPos , speed1);

			// Moving 5 units at 4.5 units/s takes about 1.1 s, so the text holds at the bottom
			// until the 1.75 s timer ends.
			if(RunTime>0){	break; }

			NewPos=new Vector3(-100.0f , -92.0f , 210.0f);
			RunTime=1.00f;

			RunStep+=1;

			break;
			
		case 1002:
			float speed2 = 7.00f * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position , NewPos , speed2);

			if(RunTime>0){	break; }
			
			RunTime=1.00f;
			// The step becomes 1003, which has no case, so the object rests at its starting
			// height.
			RunStep+=1;
			break;	
			
		}

	}
}
