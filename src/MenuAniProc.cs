/*
 * Shows a decorative stack of randomly chosen tile models around a target and swings the camera
 * back and forth around it. Awake places the camera 3.5 units below and 3.5 units behind the
 * target and aims it there. Start parses layout 1 into a 3D grid with CopyLevelBuffer, then
 * CreateCube places one prefab per marked cell, centred on the target. Update then alternates
 * 10-second turns in each direction about the forward axis through the target.
 */
using UnityEngine;

public class MenuAniProc : MonoBehaviour {


    public Transform target;
	private Quaternion quatAng;

	public static string[] TabDefName = { "Mjbox_w1", "Mjbox_w2", "Mjbox_w3", "Mjbox_w4", "Mjbox_w5", "Mjbox_w6", "Mjbox_w7", "Mjbox_w8", "Mjbox_w9",
		"Mjbox_c1", "Mjbox_c2", "Mjbox_c3", "Mjbox_c4", "Mjbox_c5", "Mjbox_c6", "Mjbox_c7", "Mjbox_c8", "Mjbox_c9",
		"Mjbox_t1", "Mjbox_t2", "Mjbox_t3", "Mjbox_t4", "Mjbox_t5", "Mjbox_t6", "Mjbox_t7", "Mjbox_t8", "Mjbox_t9",
		"Mjbox_ee","Mjbox_ss","Mjbox_ww","Mjbox_nn","Mjbox_cc","Mjbox_ff","Mjbox_bb"};
	
	private GameObject[] childCubeObj;
	/// <summary>
	/// Indexed [x, y, z]. Each cell holds the character code of the tile parsed into it, or 0 for a
	/// blank cell; parsing starts x and y at 1 and z at 0.
	/// </summary>
	private int[,,] childCubeObjLoc;
	/// <summary>
	/// Each extent is one past the last index used, so loops that run to less than these values
	/// cover every parsed row, column and layer.
	/// </summary>
	private int DefMaxX,DefMaxY,DefMaxZ;
	private int CardDefAmount;
	private float MasterStepX = 0.27f;

    private float MasterStepY = 0.37f;
	private float MasterStepZ = 0.20f;

	private float CamRotRTime=0,CamRotLTime;
	
	private Vector3 TarPos;

    private float DevScale;
    private float DevVScale;
    private Vector3 targetPosition;

    void Awake() {

		childCubeObj=new GameObject[500];
		childCubeObjLoc=new int[30,30,10] ;

        TarPos = target.transform.position;
		
		Vector3 TarLoc = TarPos;

        TarLoc.z -= 3.5f;
        TarLoc.y -= 3.5f;

        this.transform.position = TarLoc;
		this.transform.LookAt(target.transform);
		// TarPos is both the pivot for every camera rotation and the offset added to every tile
		// position.
		TarPos = target.transform.position;

    }
	
	void Start () {
		
		CreateLevel(1);

        // Camera spin rotation

        transform.RotateAround(TarPos, -Vector3.forward, 45.0f);

        // The camera is first turned 45° one way, then swings 70° (7°/s for 10 s) the other way
        // and back, so it sweeps between -45° and +25°.
        CamRotRTime = 10.0f;
    } 

    void CreateLevel(int val) {

		CopyLevelBuffer(val);

        CreateCube( 0);

    }
	
	void Update () {

		if( CamRotRTime>0){
			CamRotRTime-=Time.deltaTime;
			// Each timer starts the other when it runs out, so the two directions keep alternating
			// for as long as the object is alive.
			if(CamRotRTime<=0){ CamRotLTime=10.0f; }
			transform.RotateAround( TarPos,Vector3.forward ,  Time.deltaTime *  7.0f );
		}

		if( CamRotLTime>0){
			CamRotLTime-=Time.deltaTime;
			if(CamRotLTime<=0){ CamRotRTime=10.0f; }
			transform.RotateAround( TarPos, -Vector3.forward , Time.deltaTime *  7.0f );
		}


		
	}
	
	//-----------------------------------------------------
	private void CopyLevelBuffer( int rel ) {

		int MyLocX,MyLocY,MyLocZ;
		
		for( MyLocZ=0 ; MyLocZ<9 ; MyLocZ++ ){
			for( MyLocY=0 ; MyLocY<30 ; MyLocY++ ){
		 		for( MyLocX=0 ; MyLocX<30 ; MyLocX++ ){
					childCubeObjLoc[MyLocX,MyLocY,MyLocZ]=0;
		     	}
			}
		}
						
		int n=0,i,i1,i2=0,i3=0,i4=0;
		
		MyLocX=1;
		MyLocY=1;
		MyLocZ=0;
	
		i1=0;
		// Parses the layout as character codes: 45 ends a row, 47 ends a layer, 122 ends the data,
		// 35 and 64 place a tile, anything else is a blank cell.
		for(i=0 ; i<1000 ; i++ ){
			// `rel` selects the layout string, and at most 1000 characters of it are scanned.
			n=(LevelTable0.TabDef0[ rel ])[ i ];
			
			
			if( n==45 ){
				MyLocY+=1;
				// The finished row's width is recorded: after "##-", MyLocX is 3, so i1 is 2 and
				// DefMaxX later becomes 3.
				i1=MyLocX-1;
				MyLocX=1;
				continue;
			}
		
			if( n==47 ){
				MyLocZ+=1;
				i2=MyLocY;
				MyLocX=1;
				MyLocY=1;
				continue;
			}

			if( n==122 ){
				i3=MyLocZ;
				// Pushing i past the loop bound ends the scan once the continue is reached.
				i=99999;
				continue;
			}

			if(n==35){
				// Code 64 marks a tile shifted half a step left, handled in CalcLocPointX.
				childCubeObjLoc[MyLocX,MyLocY,MyLocZ]=n;i4+=1;
				MyLocX+=1;
				continue;
			}

			if(n==64){
				childCubeObjLoc[MyLocX,MyLocY,MyLocZ]=n;i4+=1;
				MyLocX+=1;
				continue;
			}

			// element blank

			MyLocX+=1;
			
		}	
		CardDefAmount=i4;
		DefMaxX=i1+1;
		DefMaxY=i2+1;
		DefMaxZ=i3;
	}
	
	// Calc the location of x .
	private float CalcLocPointX( int rex,int rez,int check ){

		rex -=1;

		float MyLocX;
		
		// This centres the columns on the target. With DefMaxX 3 (odd), columns 1 and 2 give
		// (0-1+0.5)*0.27 = -0.135 and +0.135. With DefMaxX 4 (even), columns 1 to 3 give -0.27, 0
		// and +0.27.
		MyLocX=(rex- DefMaxX/2 +0.5f)* MasterStepX;
		if((DefMaxX%2)==0){ MyLocX= (rex- DefMaxX/2 +1.0f)* MasterStepX; }

		if( check==1 ){	MyLocX-=0.5f*MasterStepX;  }
			
		return MyLocX;
	}
	
	// Calc the location of y .
	private float CalcLocPointY( int rey ){
		
		rey -=1;

        // Rows are offset by half the row count using integer division, plus a fixed 0.7 step, and
        // are not mirrored around zero.
        float MyLocY = (rey - DefMaxY / 2 + 0.7f) * MasterStepY;
	
		return MyLocY;
	}
	
	// Calc the location of z .
	private float CalcLocPointZ( int rez ){

		rez -=1;

		float MyLocZ;
		
		// Layer 0 sits at +0.2, and each later layer sits 0.2 further along negative z, on the
		// camera's side.
		MyLocZ=-rez * MasterStepZ;
		
		return MyLocZ;
	}
	
	private void CreateCube( int val ) {

		int MyLocX,MyLocY,MyLocZ;
		
		float MyLocAx,MyLocAy,MyLocAz;
				
		Vector3 postamp;
		Object Prefab = null;

        int i;

        i = 0;
		for( MyLocZ=0 ; MyLocZ<DefMaxZ; MyLocZ++ ){
		for( MyLocY=1 ; MyLocY<DefMaxY ; MyLocY++ ){
		for( MyLocX=1 ; MyLocX<DefMaxX ; MyLocX++ ){
			
			int tz=-1;
			 // The row is read as DefMaxY-MyLocY, so the first text row gets the largest y and
			 // ends up at the top of the stack.
			 if( childCubeObjLoc[ MyLocX, DefMaxY-MyLocY ,MyLocZ ] == 35 ){
				tz=0;
			}
			 if( childCubeObjLoc[ MyLocX, DefMaxY-MyLocY ,MyLocZ ] == 64 ){
				tz=1;
				
			}
			if( tz < 0 ){		continue;	}

            MyLocAx = CalcLocPointX(MyLocX, MyLocZ, tz);
            MyLocAy = CalcLocPointY(MyLocY);
	
			MyLocAz = CalcLocPointZ(MyLocZ);
           
			// The integer overload excludes the upper bound, so the index falls in 0 to 33,
			// covering every entry of TabDefName.
			int OrderIdx=UnityEngine.Random.Range(0,34);
			string TabFileName= TabDefName[ OrderIdx ];
		

            postamp = new Vector3(MyLocAx, MyLocAy, MyLocAz);
			Prefab = Resources.Load( "MjBox/"+TabFileName );
			postamp+= TarPos;
			
			quatAng.eulerAngles = new Vector3(0,0,0);					
			childCubeObj[ i ]=Instantiate(Prefab,postamp, quatAng) as GameObject;
			quatAng.eulerAngles = new Vector3(0,0,0);	

			i+=1;

			// i counts placed tiles, and placement stops once it reaches the number of tiles the
			// parser counted.
			if( i>=CardDefAmount){	return ; }

		}
		}
		} // end of All
	
	}
	
}
