/*
 * Builds and runs a three-dimensional tile-matching board. A level string is parsed into a
 * 20×20×20 occupancy grid, SetLevel0 deals shuffled type codes, and Update's RunStep sequence
 * creates one prefab per occupied cell under MjMastObj and animates the board in. The tap handler
 * receives a tile's object name, decodes its grid cell from that name, and removes two free tiles
 * of equal type, which then shrink away. After every change MaskCanbeSelect and CheckAllEnPair
 * must run in that order, because the first marks free tiles and clears the pairing marks the
 * second relies on. When no free pair remains, Update's timers reshuffle types among the occupied
 * cells and slide the tiles to their new places.
 */
using UnityEngine;
using System.IO;

public class MakeCube : MonoBehaviour
{
	/// <summary>
	/// Scratch rotation shared by every Instantiate call; callers set it to 270° about x for tiles
	/// and back to zero afterwards.
	/// </summary>
	private Quaternion quatAng;
	/// <summary>
	/// Indexed by tile index, which CreateCube starts at 1, so slot 0 is never filled and a grid
	/// index of 0 or less means no tile.
	/// </summary>
	private GameObject[]	childCubeObj;            //  cube object;
	/// <summary>
	/// Dark overlay at the same index as its tile; MaskCanbeSelect shows it while the tile is
	/// blocked.
	/// </summary>
	private GameObject[]	childCubeObjDark;            //  cube object-dark;
	/// <summary>
	/// Layout character per cell ('#' or '@', else 0); it keeps the level's shape and is not
	/// cleared when tiles are removed.
	/// </summary>
	private int[,,]	childCubeObjLoc;
	/// <summary>
	/// Index into childCubeObj for each cell; after CreateCube, -1 marks an empty or removed cell.
	/// </summary>
	private int[,,] childCubeObjIdx;
	/// <summary>
	/// Type code per cell, set to -1 on removal; only values above 0 count as neighbours in
	/// CheckOneCanbeSelect.
	/// </summary>
	private int[,,] childCubeObjType;
	/// <summary>
	/// World position of the tile in a cell at the last shuffle start or settle.
	/// </summary>
	private Vector3[,,]	childCubeObjOrgPos;
	/// <summary>
	/// Distance the tile must travel in the current shuffle slide; MoveRandom scales its speed by
	/// it.
	/// </summary>
	private float[,,]	childCubeObjDistance;
	private GameObject	childCubeMask0;            //  mask cube
	private GameObject	childCubeMask1;            //  mask cube
	private GameObject	childCubeHint0;            //  hint cube
	private GameObject	childCubeHint1;            //  hint cube
	
	private GameObject	MjMastObj;            //  mj room master
	
	private GameObject	CamManager;
    
    /// <summary>
    /// 1 where a tile is free to take, filled by MaskCanbeSelect.
    /// </summary>
    private int[,,]     childCubeObjEnChk;
    /// <summary>
    /// 1 where a tile is already paired in the current CheckAllEnPair pass.
    /// </summary>
    private int[,,]     childCubeObjTempB;
    
	/// <summary>
	/// Grid extent set by layout parsing; every board loop runs below these bounds.
	/// </summary>
	static public int	DefMaxX = 0;
	static public int	DefMaxY = 0;
	static public int	DefMaxZ = 0;
    
	/// <summary>
	/// Removal slots; only indices 0 to 9 are used, and an index of 0 or -1 marks a free slot.
	/// </summary>
	private int[]	childPreRemovedCubeIdx;
	private int[]	childPreRemovedCubeStep;
	private float[]	childPreRemovedCubeTime;
	private float[]	childPreRemovedCubeObjDistance;
	private Vector3[]	childPreRemovedCubeObjNewPos;
    
    /// <summary>
    /// Spacing in world units between neighbouring grid cells.
    /// </summary>
    private float   MasterStepX = 0.80f;
    private float   MasterStepY = 0.80f;
    private float   MasterStepZ = 0.80f;
	private float	MoveSpeedStep = 0.0f;
    
    private Vector3    ViewObjectPos;
    private GameObject ViewCamManager;
    private GameObject ViewObject;
    private GameObject ViewObject1;
	private Vector3 MjMastObjScale;
	private float   MoveTime = 0.0f;
	/// <summary>
	/// RepTime counts down to a reshuffle; while BusyTime is above zero, taps, hints and reshuffle
	/// requests are ignored.
	/// </summary>
	static public    float    RepTime = 0.0f;
	static public    float    BusyTime = 0.0f;
    
	private GameObject	CubeManager;
	
	public Camera _camPlayer;
	/// <summary>
	/// Number of disjoint free pairs found by the last CheckAllEnPair.
	/// </summary>
	static public	int	enPairAmount;
	private	int	enPairSel1;
	private	int	enPairSel2;
	/// <summary>
	/// Becomes true 0.5 s after the last pair is removed.
	/// </summary>
	static public bool	FinalFlag = false;
	private float	FinalDelayTime = 0.0f;
	
	/// <summary>
	/// Build sequence state: 1000 to 1003 run in Update; any other value leaves it idle.
	/// </summary>
	private int RunStep = 0;
	private float RunTime = 0;
	private float MoveSpeed = 0;
	
	private int TouchType0;
	private int TouchType1;
	
	/// <summary>
	/// Cell decoded from the last tapped name; the X0 set holds the first selection and the X1 set
	/// the second.
	/// </summary>
	private int TouchLocXR = 0;
	private int TouchLocYR = 0;
	private int TouchLocZR = 0;
	
	private int TouchLocX0 = 0;
	private int TouchLocY0 = 0;
	private int TouchLocZ0 = 0;
	private int TouchLocX1 = 0;
	private int TouchLocY1 = 0;
	private int TouchLocZ1 = 0;
	
	/// <summary>
	/// Last free cell found by MaskCanbeSelect.
	/// </summary>
	private int	SelectOneOnlyX;
	private int	SelectOneOnlyY;
	private int	SelectOneOnlyZ;
    
	/// <summary>
	/// Last pair found by CheckGropEnPair, or -1 when none; SetHint draws its markers here.
	/// </summary>
	private int	enPairHitX1 = -1;
	private int	enPairHitY1 = -1;
	private int	enPairHitZ1 = -1;
	private int	enPairHitX2 = -1;
	private int	enPairHitY2 = -1;
	private int	enPairHitZ2 = -1;
	
	/// <summary>
	/// Number of tiles currently selected, 0 or 1 between taps.
	/// </summary>
	static public int	SeledCount = 0;
	private string	SeledName0;
	private string	SeledName1;
	private Vector3	SeledPos0;
	private Vector3	SeledPos1;
	private GameObject	SeledExp;
	private GameObject	SeledExpFinal;
    
    /// <summary>
    /// Type code per tile in creation order, written by SetLevel0 and read by CreateCube.
    /// </summary>
    private int[]   TabDefBuf = new int[500];
    /// <summary>
    /// Ten parallel slots for tiles shaking after a blocked tap.
    /// </summary>
    private float[] ShakeCubeOneTime = new float[10];
    private bool[]  ShakeCubeExist = new bool[10];
    private int[]   ShakeCubeStep = new int[10];
    private int[]   ShakeCubeCount = new int[10];
    private int[]   ShakeCubeIdx = new int[10];
    private Vector3[]   ShakeCubePos = new Vector3[10];
    private Vector3[]   ShakeCubeOrgPos = new Vector3[10];
    private Vector3[]   ShakeCubeShiftPos = new Vector3[10];
    
	private int SelThemes = 0;
	private int SelStyle = 0;
	         
	/// <summary>
	/// Prefab paths matched by position to TabDefInit; CreateCube uses this list when SelStyle is
	/// 0.
	/// </summary>
	private string[] TabDefName = new string[]{	"MjCube/MjCubeBox_w1",
		                                        "MjCube/MjCubeBox_w2",
		                                        "MjCube/MjCubeBox_w3",
		                                        "MjCube/MjCubeBox_w4",
		                                        "MjCube/MjCubeBox_w5",
		                                        "MjCube/MjCubeBox_w6",
		                                        "MjCube/MjCubeBox_w7",
		                                        "MjCube/MjCubeBox_w8",
		                                        "MjCube/MjCubeBox_w9",
			                                    "MjCube/MjCubeBox_c1",
			                                    "MjCube/MjCubeBox_c2",
			                                    "MjCube/MjCubeBox_c3",
			                                    "MjCube/MjCubeBox_c4",
			                                    "MjCube/MjCubeBox_c5",
			                                    "MjCube/MjCubeBox_c6",
			                                    "MjCube/MjCubeBox_c7",
			                                    "MjCube/MjCubeBox_c8",
			                                    "MjCube/MjCubeBox_c9",
		                                        "MjCube/MjCubeBox_t1",
		                                        "MjCube/MjCubeBox_t2",
		                                        "MjCube/MjCubeBox_t3",
		                                        "MjCube/MjCubeBox_t4",
		                                        "MjCube/MjCubeBox_t5",
		                                        "MjCube/MjCubeBox_t6",
		                                        "MjCube/MjCubeBox_t7",
		                                        "MjCube/MjCubeBox_t8",
		                                        "MjCube/MjCubeBox_t9",
			                                    "MjCube/MjCubeBox_ee",
			                                    "MjCube/MjCubeBox_ss",
			                                    "MjCube/MjCubeBox_ww",
			                                    "MjCube/MjCubeBox_nn",
			                                    "MjCube/MjCubeBox_cc",
			                                    "MjCube/MjCubeBox_ff",
			                                    "MjCube/MjCubeBox_bb"   };

	/// <summary>
	/// Prefab paths for any other SelStyle, matched to TabDefInit by the same positions.
	/// </summary>
	private string[] TabDefName1 = new string[]{"FrCube/FrCubeBox_01",
												"FrCube/FrCubeBox_02",
												"FrCube/FrCubeBox_03",
												"FrCube/FrCubeBox_04",
												"FrCube/FrCubeBox_05",
												"FrCube/FrCubeBox_06",
												"FrCube/FrCubeBox_07",
												"FrCube/FrCubeBox_08",
			                                    "FrCube/FrCubeBox_09",
												"FrCube/FrCubeBox_10",
												"FrCube/FrCubeBox_11",
												"FrCube/FrCubeBox_12",
												"FrCube/FrCubeBox_14",
												"FrCube/FrCubeBox_15",
												"FrCube/FrCubeBox_16",
												"FrCube/FrCubeBox_17",
												"FrCube/FrCubeBox_18",
												"FrCube/FrCubeBox_19",
												"FrCube/FrCubeBox_20",
												"FrCube/FrCubeBox_21",
												"FrCube/FrCubeBox_22",
			                                    "FrCube/FrCubeBox_23",
												"FrCube/FrCubeBox_24",
												"FrCube/FrCubeBox_26",
												"FrCube/FrCubeBox_28",
												"FrCube/FrCubeBox_29",
												"FrCube/FrCubeBox_30",
												"FrCube/FrCubeBox_31",
												"FrCube/FrCubeBox_32",
												"FrCube/FrCubeBox_33",
												"FrCube/FrCubeBox_34",
			                                    "FrCube/FrCubeBox_35",
			                                    "FrCube/FrCubeBox_36",
			                                    "FrCube/FrCubeBox_37",
			                                    "FrCube/FrCubeBox_38",
			                                    "FrCube/FrCubeBox_40"};

	/// <summary>
	/// The 34 type codes followed by a 0; the loops that read it stop at index 33.
	/// </summary>
	private int[]	TabDefInit = new int[]{ 1,   2,  3,  4,  5,  6,  7,  8,  9,
											17, 18, 19, 20, 21, 22, 23, 24, 25, 
											33, 34, 35, 36, 37, 38, 39, 40, 41, 
											49, 50, 51, 52, 53, 54, 55, 0};

	/// <summary>
	/// Level text built by LoadData from mjdef.txt.
	/// </summary>
	static public	string	FileTabDef0;
	/// <summary>
	/// CardDefAmount is the tile count parsed from the layout; CardAmount is the count still on the
	/// board and drops by 2 per pair.
	/// </summary>
	static public	int	CardDefAmount;
	static public	int	CardAmount;
 
	private float	DrawLineTime = 0.0f;
	private float	MaskCanbeSelectTime = 0.0f;
	private float	ShowHintTime = 0.0f;
	private GameObject childLinePoint0;            //  line start point
	private GameObject childLinePoint1;            //  line end point
	private GameObject childLineLine0;             //  line drawing
	private GameObject childLineLine1;
	private GameObject childLineLine2;
	
	private Vector3	TrackPos0;
	private Vector3	TrackPos1;
	private int	TrackPosCount = 0;
	private bool	ChooseFlowerFlag = false;
	
    private void Awake()
    {
    }
	
	/// <summary>
	/// Allocates the boards; it must run before StartFile or Start0 to Start2, which write into
	/// these arrays. Grid axes hold 20 cells and layouts count from 1.
	/// </summary>
	void Start ()
    {
		childCubeObj			= new GameObject[500];
		childCubeObjDark		= new GameObject[500];
		childCubeObjLoc			= new int[20,20,20];
		childCubeObjIdx			= new int[20,20,20];
		childCubeObjOrgPos		= new Vector3[20,20,20];
		childCubeObjType		= new int[20,20,20];
		childCubeObjDistance	= new float[20,20,20];
		childCubeObjEnChk		= new int[20,20,20];
		childCubeObjTempB		= new int[20,20,20];
        
		childPreRemovedCubeIdx			= new int[22];
		childPreRemovedCubeStep			= new int[22];
		childPreRemovedCubeTime			= new float[22];
		childPreRemovedCubeObjDistance	= new float[22];
		childPreRemovedCubeObjNewPos	= new Vector3[22];
        
		// Scene objects are found by exact name; the MjMastObj scale read here is the resting size
		// the zoom-in in Update shrinks back to.
		CamManager	= GameObject.Find("Main Camera");
    	MjMastObj = GameObject.Find("MjMastObj");
		MjMastObjScale = MjMastObj.transform.localScale;
        
        ViewCamManager = GameObject.Find("View Camera");
        ViewObjectPos = ViewCamManager.transform.position;
        ViewObjectPos.z += 1.50f;
        
        SelStyle = MenuScript.SelStyle;
        // A negative value keeps Update's finish countdown off until a board is cleared.
        FinalDelayTime = -1.00f;
        FinalFlag = false;
		SeledCount = 0;
	}
	
    /// <summary>
    /// Reads mjdef.txt into FileTabDef0 and parses it through the same path as built-in levels
    /// (source -1). Setting RunStep to 1000 makes the next Update create the tiles.
    /// </summary>
    private void StartFile(int rel)
    {
    	FinalFlag 	= false;
    	SelThemes = 0;
    	
    	LoadData();
    	
		CopyLevelBuffer0(-1,0);
		
		SetLevel0(CardDefAmount);
	   	RunStep = 1000;
    }
    
	/// <summary>
	/// rel is a level number across three tables: below MaxEveryLevel[0] it indexes LevelTable0,
	/// below the sum of the first two counts it indexes LevelTable1 after subtracting the first,
	/// else LevelTable2. SetLevel0 must follow parsing because it needs CardDefAmount. For example,
	/// with counts 30 and 30, rel 45 reads LevelTable1 entry 15.
	/// </summary>
	private void Start0(int rel)
	{
    	FinalFlag 	= false;
    	
    	SelThemes = 0;
		
		CopyLevelBuffer0(0,rel);
		
		SetLevel0(CardDefAmount);
	   	RunStep = 1000;
	}
	
    /// <summary>
    /// Same as Start0 but reads LevelTable20 at index rel.
    /// </summary>
    private void Start1 (int rel)
    {
    	FinalFlag 	= false;
    	
		SelThemes = 0;
    	
		CopyLevelBuffer0(1,rel);
		
		SetLevel0(CardDefAmount);
	   	RunStep = 1000;
	}
	
    /// <summary>
    /// Same as Start0 but reads LevelTable21 at index rel.
    /// </summary>
    private void Start2 (int rel)
    {
    	FinalFlag 	= false;
    	
		SelThemes = 0;
    	
		CopyLevelBuffer0(2,rel);
		
		SetLevel0(CardDefAmount);
	   	RunStep = 1000;
    }
    
	/// <summary>
	/// Each frame advances the removal and shake animations, ticks the timers, slides shuffled
	/// tiles, then runs one step of the build sequence.
	/// </summary>
	private void Update ()
    {
        PreRemovedCubeProc();
		CheckShakeCube(Time.deltaTime);
		// Only SeledObject sets this positive, after the last pair; the flag goes up when it
		// expires.
		if(FinalDelayTime > 0.0f)
		{
			FinalDelayTime -= Time.deltaTime;
			if(FinalDelayTime <= 0.0f)
			{
				FinalFlag = true;
			}
		}
		
		// When the hint timer runs out, both hint markers are destroyed; taps and reshuffles cut
		// the timer short.
		if(ShowHintTime > 0.0f)
		{
			ShowHintTime -= Time.deltaTime;
			if(ShowHintTime < 0.0f)
			{
				if(childCubeHint0 != null)
				{
					Destroy(childCubeHint0);
				}
					
				if(childCubeHint1 != null)
				{
					Destroy(childCubeHint1);
				}
			}
		}
		
		// BusyTime falls until just below zero and then stops changing.
		if(BusyTime >= 0.0f)
		{
			BusyTime -= Time.deltaTime;
		}
		
		if(RepTime > 0.0f)
		{
			RepTime -= Time.deltaTime;
			if(RepTime <= 0.0f)
			{
		    	// Tries up to 130 shuffles in one frame, stopping at the first arrangement with a
		    	// free pair; if none succeeds, the last one stays. The tiles have not moved
		    	// between tries, so the last RandomStartup's distances are still measured from
		    	// their real positions.
		    	for(int i = 0; i < 130; i++)
		    	{
				    RandomStartup();
				    MaskCanbeSelect();
				    int RetFlag = CheckAllEnPair();
				    if(RetFlag > 0)
				    {
				    	break;
				    }
		    	}
		    }
		}
		
		if(MaskCanbeSelectTime > 0.0f)
		{
			MaskCanbeSelectTime -= Time.deltaTime;
			if(MaskCanbeSelectTime <= 0.0f)
			{
				// A return of 1 means exactly one free tile is left, so it triggers another tile
				// slide with no reshuffle, and the pair search clears the hint pair. Otherwise, if
				// no pair is free, a reshuffle is queued after 1.5 s.
				int	RetFlag = MaskCanbeSelect();
				if(RetFlag == 1)
				{
					MoveSpeed = 3.0f;
					MoveTime = 1.25f;
					BusyTime = 0.50f;
					CheckAllEnPair();
				}else
				{
					int Enpair = CheckAllEnPair();
					if(Enpair == 0)
					{
						// Shortens any visible hint, since the reshuffle will move the tiles under
						// it.
						if(ShowHintTime > 0.10f) ShowHintTime = 0.10f;
						RepTime = 1.50f;
						BusyTime = 2.0f;
					}
				}
			}
		}
		
		MoveRandom();
		
		
		if(RunTime > 0.0f)
		{
			RunTime -= Time.deltaTime;
		}
		
		switch(RunStep)
		{
		// Creates all tiles and the two selection markers, then hides the whole board for one
		// step.
		case 1000:
		     CreateCube(0);
		     CreateMaskCube();
			 
			MjMastObj.active = false;
			MjMastObjScale = MjMastObj.transform.localScale;
			
			RunStep++;
			RunTime = 0.51f;
		    break;
		    
		case 1001:
			if(RunTime > 0) break;
			// After 0.51 s the board reappears at a scale of 5.501 to zoom in from.
			MjMastObj.active = true;
			MjMastObj.transform.localScale = new Vector3(5.501f,5.501f,5.501f);
			
			RunStep++;
			RunTime = 1.50f;
		    break;
		    
		// Shrinks by 0.05 per frame until it reaches the stored scale or 1.5 s pass, then snaps to
		// the stored scale. With a stored scale of 1, this takes about 91 frames.
		case 1002:
			Vector3 newScale = MjMastObj.transform.localScale;
			newScale -= new Vector3(0.050f,0.050f,0.050f);
			if(newScale.x <= MjMastObjScale.x || RunTime <= 0)
			{
				newScale = MjMastObjScale;
				MjMastObj.transform.localScale = MjMastObjScale;
				RunTime = -1.0f;
				RunStep++;
			}else
			{
				MjMastObj.transform.localScale = newScale;
			    break;
			}
		    break;
		// First free-pair check on the new board; with no pair, a reshuffle starts 0.3 s later.
		// RunStep then becomes 1004, which no case handles, so the sequence idles.
		case 1003:
			MaskCanbeSelect();
			int RetFlag = CheckAllEnPair();
			if(RetFlag == 0)
			{
				RepTime = 0.30f;
			}
			RunStep++;
		    break;
		}
	}
	
	/// <summary>
	/// Deals type codes into the first amount entries of TabDefBuf in matching groups, then
	/// shuffles them. Which types get extra copies depends on the random order of TabDef.
	/// </summary>
	private void SetLevel0(int amount)
	{
		int	i;
		int	a;
		int	b;
		int n;
		int o;
		int[] TabDef = new int[42];
		
		ChooseFlowerFlag  = false;
		
		// The 34 base codes are copied and shuffled with 200 random swaps.
		for(i=0;i<34;i++)
		{
			TabDef[i] = TabDefInit[i];
		}
		
		for(i=0;i<200;i++)
		{
			a = UnityEngine.Random.Range(0,34);
			b = UnityEngine.Random.Range(0,34);
			n = TabDef[a];
			TabDef[a] = TabDef[b];
			TabDef[b] = n;
		}
		
		o = 0;
		int m1, m2;
		// Up to 136 tiles, types come in fours. For 70: m1 = 17 gives 68 tiles, and the remainder
		// adds one pair of the 18th type.
		if(amount <= 136)
		{
			m1 = amount/4;
			m2 = amount - m1;
			m2 /= 2;
			for(i=0;i<m1;i++)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
			if(amount%4 != 0)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
			
		}else
		if(amount <= 204)
		{
			m2 = amount - 136 + 1;
			m2 /= 2;
			Debug.Log("Amount204 " + amount);
			for(i=0;i<34;i++)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
			for(i=0;i<m2;i++)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
			
		}else
		if(amount <= 272)
		{
			m2 = amount - 204 + 1;
			m2 /= 2;
			Debug.Log("Amount272 " + amount);
			for(i=0;i<34;i++)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
			for(i=0;i<m2;i++)
			{
				TabDefBuf[o++] = TabDef[i];
				TabDefBuf[o++] = TabDef[i];
			}
		}else
		{
			// Above 272 the method returns here, and TabDefBuf keeps its previous contents.
			return;
		}
		
		// The 500 random swaps stay within the dealt range 0 to amount-1.
		for(i=0;i<500;i++)
		{
			a = UnityEngine.Random.Range(0,amount);
			b = UnityEngine.Random.Range(0,amount);
			n = TabDefBuf[a];
			TabDefBuf[a] = TabDefBuf[b];
			TabDefBuf[b] = n;
		}
	}
    
	/// <summary>
	/// Reads mjdef.txt from the working directory line by line. It trims quotes, spaces, commas,
	/// plus signs, carriage returns and tabs from both ends, skips blank lines, and stops after a
	/// line starting with 'z'. That line is kept, so the parser sees its terminator.
	/// </summary>
	void LoadData()
	{
        FileInfo	t = new FileInfo("mjdef.txt");
        StreamReader sr = t.OpenText();
		
		char[]	cTrim1 = { '"',' ', ',' ,'+','\r','\t'};
		FileTabDef0 = null;
        
		while (true) {
            string text1 = sr.ReadLine();
            if (text1 == null)
                break;
            
            if(text1.Length > 0)
            {
	            string text2 = text1.Trim(cTrim1);
	            if(text2.Length ==  0)
	            {
	            	continue;
	            }
		        Debug.Log("text1  " + text2.Length);
		        // Starting from null works because C# string concatenation treats null as empty.
		        FileTabDef0 = FileTabDef0 + text2;
		        if(text2[0] == 'z')
	            {
		        	break;
	            }
            }
        }
        sr.Close();
	}
    
	/// <summary>
	/// Parses FileTabDef0 with the same characters as CopyLevelBuffer0, but rows go to the y index
	/// and are flipped. Layers go to z.
	/// </summary>
	private void CopyLevelBufferFile()
	{
        int	x;
        int	y;
        int	z;
        
        int	val;
        int	j1;
        int	j2;
        int	j3;
        int	j4;
        
		int[,,]	LevelValue = new int[20,20,20];

		z = 0;
		// Only layers below 12 are cleared here.
		for(z=0;z<12;z++)
		{
		    for(y=0;y<20;y++)
		    {
		       for(x=0;x<20;x++)
		       {
		       	  LevelValue[x,y,z] = 0;
		       	  childCubeObjLoc[x,y,z] = 0;
		       }
		    }
		}
        
		val = 0;
		j1 = 0;
		j2 = 0;
		j3 = 0;
		j4 = 0;
        
		x = 1;		y = 1;		z = 1;
		int	cou1 = 0;
        
		for(j4=0;j4<5000;j4++)
		{
			val = FileTabDef0[j4];
			switch(val)
			{
			case '-':
				y++;
				if(j2 < x - 1)
				{
					j2 = x -1 ;
				}
				x = 1;
				break;
				
			case '/':
				z++;
				if(j3 < y)
				{
					j3 = y;
				}
				x = 1;
				y = 1;
				break;
				
			case 'z':
				j1= z;
				j4 = 9999;
				break;
			    
			case '#':
				LevelValue[x,y,z] = val;
				cou1++;
				x++;
				break;
			case '@':
				LevelValue[x,y,z] = val;
				cou1++;
				x++;
				break;
				
			default:
				Debug.Log("Check  " + val);
				x++;
				break;
			}
            
		}
        
		CardDefAmount = cou1;
		DefMaxX = j2+1;
		DefMaxY = j3+1;
		DefMaxZ = j1+1;
		CardAmount = cou1;
        
		Debug.Log("File Max " + DefMaxX + " " + DefMaxY + " " + DefMaxZ + " " + CardDefAmount);
        
		z = 0;
		for(z=0;z<DefMaxZ;z++)
		{
		    for(y=0;y<DefMaxY;y++)
		    {
		       for(x=0;x<DefMaxX;x++)
		       {
		       	  // Row y of the output reads row DefMaxY - y of the parsed text. With DefMaxY 5,
		       	  // output row 0 reads row 5 and output row 4 reads row 1.
		       	  childCubeObjLoc[x,y,z] = LevelValue[x,DefMaxY-y,z];
		       }
		    }
		}
	}
	
	/// <summary>
	/// Parses a level into childCubeObjLoc in two passes: the first counts layers to pick a
	/// vertical offset, the second places tiles. ret picks the source: -1 is the file text, 0 the
	/// main tables, 1 LevelTable20, 2 LevelTable21.
	/// </summary>
	private void CopyLevelBuffer0(int ret,int rel)
	{
        int	x;
        int	y;
        int	z;
        
        int	val;
        int	j1;
        int	j2;
        int	j3;
        int	j4;
        int	j5;
		int	rmaxz;
		int	c;
        
		int[,,]	LevelValue = new int[20,20,20];

		z = 0;
		for(z=0;z<20;z++)
		{
		    for(y=0;y<20;y++)
		    {
		       for(x=0;x<20;x++)
		       {
		       	  LevelValue[x,y,z] = 0;
		       	  childCubeObjLoc[x,y,z] = 0;
		       }
		    }
		}
        
		val = 0;
		x = 0;
		y = 0;
		z = 0;
		c = 0;
		j2 = 0;
		rmaxz = 0;
		// Setting j4 to 9999 ends the loop at 'z'. Every index up to it is read, so the text must
		// contain 'z' within 5000 characters.
		for(j4=0;j4<5000;j4++)
		{
			if(ret == -1)
			{
				val = FileTabDef0[j4];
			}else
			if(ret == 0)
			{
				if(rel < LevelScript.MaxEveryLevel[0])
				{
					j5 = rel;
					val = LevelTable0.TabDef0[j5][j4];
				}else
				if(rel < LevelScript.MaxEveryLevel[0] + LevelScript.MaxEveryLevel[1])
				{
					j5 = rel - LevelScript.MaxEveryLevel[0];
					val = LevelTable1.TabDef0[j5][j4];
				}else
				{
					j5 = rel - LevelScript.MaxEveryLevel[0] - LevelScript.MaxEveryLevel[1];
					val = LevelTable2.TabDef0[j5][j4];
				}
			}else
			if(ret == 1)
			{
				j5 = rel;
				val = LevelTable20.TabDef0[j5][j4];
			}else
			if(ret == 2)
			{
				j5 = rel;
				val = LevelTable21.TabDef0[j5][j4];
			}
			switch(val)
			{
		    case '/':
				    c++;
					break;
			case 'z':
				rmaxz = c;
				j4 = 9999;
				break;
			}
		}
		
		Debug.Log("rmaxz = " + rmaxz);
		
		val = 0;
		j1 = 0;
		j2 = 0;
		j3 = 0;
        
		x = 1;
		y = 1;
		z = 1;
		int	cou1 = 0;
        
		// Levels with fewer than 8 '/' start two layers up, exactly 8 start one up, and more start
		// at layer 1. For 5 slashes, z starts at 3 and ends at 8, so DefMaxY is 9 and the bottom
		// layer sits at world y (3-1)×0.8-2 = -0.4.
		if(rmaxz < 7)
		{
			z+=2;
		}else
		if(rmaxz < 8)
		{
			z+=2;
		}else
		if(rmaxz < 9)
		{
			z+=1;
		}
        
		for(j4=0;j4<5000;j4++)
		{
			if(ret == -1)
			{
				val = FileTabDef0[j4];
			}else
			if(ret == 0)
			{
				if(rel < LevelScript.MaxEveryLevel[0])
				{
					j5 = rel;
					val = LevelTable0.TabDef0[j5][j4];
				}else
				if(rel < LevelScript.MaxEveryLevel[0] + LevelScript.MaxEveryLevel[1])
				{
					j5 = rel - LevelScript.MaxEveryLevel[0];
					val = LevelTable1.TabDef0[j5][j4];
				}else
				{
					j5 = rel - LevelScript.MaxEveryLevel[0] - LevelScript.MaxEveryLevel[1];
					val = LevelTable2.TabDef0[j5][j4];
				}
			}else
			if(ret == 1)
			{
				j5 = rel;
				val = LevelTable20.TabDef0[j5][j4];
			}else
			if(ret == 2)
			{
				j5 = rel;
				val = LevelTable21.TabDef0[j5][j4];
			}
			switch(val)
			{
			// '-' ends a row. x counts from 1 and points past the last character, so x-1 is the
			// row's width, and j2 keeps the widest.
			case '-':
				y++;
				if(j2 < x - 1)
				{
					j2 = x -1 ;
				}
				x = 1;
				break;
				
			// '/' ends a layer, and j3 keeps the largest row count seen.
			case '/':
				z++;
				if(j3 < y)
				{
					j3 = y;
				}
				x = 1;
				y = 1;
				break;
				
			case 'z':
				j1 = z;
				j4 = 9999;
				break;
			    
			// The layer counter goes into the second index, which is vertical in world space, and
			// the row counter into the third, which is depth. Any other character still advances
			// x, so spaces hold columns.
			case '#':
		    	LevelValue[x,z,y] = val;
		    	cou1++;
				x++;
				break;
			case '@':
		    	LevelValue[x,z,y] = val;
		    	cou1++;
				x++;
				break;
			default:
				x ++;
				break;
			}
            
		}
        
		// Each bound is one past the highest coordinate, because coordinates start at 1. For
		// example, three rows with the third ended by '/' give j3 = 3 and DefMaxZ = 4.
		CardDefAmount = cou1;
		CardAmount = cou1;
		DefMaxX = j2+1;
		DefMaxZ = j3+1;
		DefMaxY = j1+1;
        
		Debug.Log(" Max " + DefMaxX + " " + DefMaxY + " " + DefMaxZ + " " + CardDefAmount);
        
		z = 0;
		for(z=0;z<DefMaxZ;z++)
		{
		    for(y=0;y<DefMaxY;y++)
		    {
		       for(x=0;x<DefMaxX;x++)
		       {
		       	  childCubeObjLoc[x,y,z] = LevelValue[x,y,z];
		       }
		    }
		}
	}
	
	
	/// <summary>
	/// Takes the first free removal slot; with all ten busy, the tile is destroyed at once. The new
	/// name starts with 'D', so SeledObject ignores further taps on the dying tile. The 0.5 s timer
	/// is counted down by PreRemovedCubeProc.
	/// </summary>
	private void StartupRemovedCube(int rei)
	{
		int uc;
		for(uc = 0;uc < 10;uc++)
		{
			if(childPreRemovedCubeIdx[uc] <= 0)
			{
				break;
			}
		}
		if(uc > 9)
		{
			Destroy(childCubeObj[rei]);
			return;
		}
		
		Vector3	TempNewPos;
		Vector3	TempOrgPos;
		Vector3 CamRote;
		    
		CamRote = new Vector3(0.0f,0.0f,0.0f);
		childPreRemovedCubeIdx[uc] = rei;
		TempOrgPos = childCubeObj[childPreRemovedCubeIdx[uc]].transform.position;
		
		childCubeObj[childPreRemovedCubeIdx[uc]].name = "Deaded" + rei;
        
		TempNewPos = TempOrgPos;
		// CamRote is zero here, so the first branch runs and the target lies 3.2 units (4 × 0.8)
		// toward negative z.
		if(CamRote.y >= 315.0f || CamRote.y < 45.0f)
		{
			TempNewPos.z = TempOrgPos.z - MasterStepZ*4.0f;
		}else
		if(CamRote.y >= 45.0f && CamRote.y < 135.0f)
		{
			TempNewPos.x = TempOrgPos.x - MasterStepZ*4.0f;
		}else
		if(CamRote.y >= 135.0f && CamRote.y < 225.0f)
		{
			TempNewPos.z = TempOrgPos.z + MasterStepZ*4.0f;
		}else
		{
			TempNewPos.x = TempOrgPos.x + MasterStepZ*4.0f;
		}
		childPreRemovedCubeObjNewPos[uc] = TempNewPos;
		childPreRemovedCubeObjDistance[uc] = Vector3.Distance(TempOrgPos,TempNewPos);
		childPreRemovedCubeTime[uc] = 0.50f;
		childPreRemovedCubeStep[uc] = 0;
		MoveSpeedStep = 2.75f;
	}
	
	
	/// <summary>
	/// Sets a slot's target 1.8 units further from x = 0 on the tile's side, with a 0.2 s timer and
	/// step 1. A tile at x = -0.4 targets -2.2.
	/// </summary>
	private void StartupRemovedCube2(int count)
	{
		Vector3	TempNewPos;
		Vector3	TempOrgPos;
		TempOrgPos = childCubeObj[childPreRemovedCubeIdx[count]].transform.position;
		
		TempNewPos = TempOrgPos;
		
		if(TempNewPos.x >= 0.0f)
		{
			TempNewPos.x += 1.80f;
		}else
		{
			TempNewPos.x -= 1.80f;
		}
		
		childPreRemovedCubeObjNewPos[count] = TempNewPos;
		childPreRemovedCubeObjDistance[count] = Vector3.Distance(TempOrgPos,TempNewPos);
		childPreRemovedCubeTime[count] = 0.20f;
		childPreRemovedCubeStep[count] = 1;
		MoveSpeedStep = 2.50f;
	}
	
	/// <summary>
	/// Shrinks each removing tile by 0.003 per frame, clamped at 0, and destroys it with its dark
	/// overlay after 0.5 s. The slot is then set to -1, which makes it free again.
	/// </summary>
	private void PreRemovedCubeProc()
	{
		int	uc;
		for(uc = 0;uc < 10;uc++)
		{
		    int	rei = childPreRemovedCubeIdx[uc];
		    // Indices 0 and -1 mark free slots, and tile indices start at 1.
		    if(rei > 0 && childPreRemovedCubeTime[uc] > 0.0f)
		    {
		    	childPreRemovedCubeTime[uc] -= Time.deltaTime;
		    	Vector3	tempScale;
				tempScale = childCubeObj[rei].transform.localScale;
				tempScale -= new Vector3(0.003f,0.003f,0.003f);
				if(tempScale.x <= 0.0f)
				{
					tempScale = new Vector3(0.0f,0.0f,0.0f);
				}
				childCubeObj[rei].transform.localScale = tempScale;
				
				if( childPreRemovedCubeTime[uc] <= 0.0f)
				{
					Destroy(childCubeObj[childPreRemovedCubeIdx[uc]]);
					Destroy(childCubeObjDark[childPreRemovedCubeIdx[uc]]);
                    childPreRemovedCubeIdx[uc] = -1;
				}
		    }
		}
	}
    
	/// <summary>
	/// Centres columns on x = 0 using integer division; the result depends only on rex and DefMaxX.
	/// With DefMaxX 9, 9/2 = 4, so column 4 maps to 0 and column 1 to -2.4.
	/// </summary>
	private float CalcLocPointX(int rex,int rez,int check)
	{
		float  locx;
		
		locx = (rex - DefMaxX/2) * MasterStepX;
		return locx;
	}
	
	/// <summary>
	/// Layer 1 maps to world y -2.0, and each higher layer adds 0.8.
	/// </summary>
	private float CalcLocPointY(int rey)
	{
		float	locy;
		
		rey--;
		locy = rey;
		locy = rey * MasterStepY;
		locy -= 2.0f;
		return locy;
	}
	
	/// <summary>
	/// Uses float division, so with DefMaxZ 9 the centre is 4.5 and row 4 maps to (4-4.5)×0.8 =
	/// -0.4.
	/// </summary>
	private float CalcLocPointZ(int rez)
	{
		float	retz;
		float	locz;
		
		locz = rez;
		retz = (locz - DefMaxZ/2.0f) * MasterStepZ;
		return retz;
	}

	/// <summary>
	/// Creates one tile and one hidden dark overlay for each '#' or '@' cell, assigning TabDefBuf
	/// codes in scan order.
	/// </summary>
	private void CreateCube(int val)
	{
		int	vx,vy,vz;
		
		Vector3 vpos;
		float   xAdd;
  		float   yAdd;
  		float   zAdd;
  		
  		UnityEngine.Object BuddyObj = null;
  		
    	// Clearing runs up to and including each bound, so the cell just past the last column, row
    	// and layer also reads as empty.
    	for(vz=0;vz<=DefMaxZ;vz++)
    	{
            for(vy=0;vy<=DefMaxY;vy++)
            {
                for(vx=0;vx<=DefMaxX;vx++)
                {
		            childCubeObjIdx[vx,vy,vz] = -1;
		        }
		    }
		}
		
		int	vspos;
		string	fileName;
		int	jj;
		int	e = 0;
    	// Cells are scanned by z, then y, then x; this order decides which TabDefBuf entry each
    	// cell gets.
    	for(vz=0;vz<DefMaxZ;vz++)
		{
            for(vy=0;vy<DefMaxY;vy++)
            {
                for(vx=0;vx<DefMaxX;vx++)
                {
		        	int	arr1 = -1;
			    
			        // '#' and '@' both place a tile at the same computed position.
			        if(childCubeObjLoc[vx,vy,vz] == '#')
			        {
			        	arr1 = 0;
			        } 
			        if(childCubeObjLoc[vx,vy,vz] == '@')
			        {
			        	arr1 = 1;
			        } 
			        if(arr1 < 0) continue;
			        
			        xAdd = CalcLocPointX(vx,vz,arr1);
			        yAdd = CalcLocPointY(vy);
			        zAdd = CalcLocPointZ(vz);
			        vspos = TabDefBuf[e];
			        fileName = string.Empty;
			        
			        // Finds the position of the type code in TabDefInit and takes the prefab path
			        // at that position from the style's list. If no code matches, fileName stays
			        // empty.
			        if(SelStyle == 0)
			        {
				        for(jj=0;jj<34;jj++)
				        {
				     	    if(TabDefInit[jj] == vspos)
				     	    {
				     	    	fileName = TabDefName[jj];
				     	    	break;
				     	    }
				        }
			        }else
			        {
				        for(jj=0;jj<34;jj++)
				        {
				     	    if(TabDefInit[jj] == vspos)
				     	    {
				     	    	fileName = TabDefName1[jj];
				     	    	break;
				     	    }
				        }
			        }
			        
			        vpos = new Vector3(xAdd,yAdd,zAdd);
					BuddyObj = Resources.Load(fileName);
					
					quatAng.eulerAngles = new Vector3( 270.0f, 0.0f, 0.0f );
					// Stored at e+1 so that index 0 keeps meaning no tile. The name "MJ:e:x:y:z"
					// is what GetTouchedIndexXY decodes on a tap.
					childCubeObj[e+1] = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
					quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
					childCubeObj[e+1].name = "MJ:" + e + ":" + vx + ":" + vy + ":" + vz;  //オブジェクトの名前を付ける
               		childCubeObj[e+1].transform.parent = MjMastObj.transform;//キューブの親を指定する
               		childCubeObjOrgPos[vx,vy,vz]  = vpos;
		    		childCubeObjIdx[vx,vy,vz] = e+1;
		    		childCubeObjType[vx,vy,vz] = vspos;
		    		
                    
					BuddyObj = Resources.Load("MjCube/CubeDark");
					quatAng.eulerAngles = new Vector3( 270.0f, 0.0f, 0.0f );
					childCubeObjDark[e+1] = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
					quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
               		childCubeObjDark[e+1].transform.parent = MjMastObj.transform;//キューブの親を指定する
					// Starts hidden; MaskCanbeSelect shows it for blocked tiles.
					childCubeObjDark[e+1].SetActive(false);
					
					e++;
					// Creation stops once CardDefAmount tiles exist, even if more layout cells
					// remain.
					if(e >= CardDefAmount) return;
                }
            }
        }
	}
	
	/// <summary>
	/// Creates the two selection markers from the hint prefab at cell (0,0,0) and hides them;
	/// ShowMaskCube0 and ShowMaskCube1 move one onto a tile. The second is instantiated with zero
	/// rotation, because quatAng was reset just before.
	/// </summary>
	private void CreateMaskCube()
	{
		UnityEngine.Object BuddyObj = null;
    	
		float  xAdd = CalcLocPointX(0,0,0);
		float  yAdd = CalcLocPointY(0);
		float  zAdd = CalcLocPointZ(0);
  		Vector3 vpos = new Vector3(xAdd,yAdd,zAdd);

		BuddyObj = Resources.Load("MjCube/MjCubeBox__hint");
		quatAng.eulerAngles = new Vector3( 270.0f, 0.0f, 0.0f );
		childCubeMask0 = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
		quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		childCubeMask0.name = "MJMask0";  //オブジェクトの名前を付ける
   		childCubeMask0.transform.parent = MjMastObj.transform;//キューブの親を指定する
    	childCubeMask0.SetActive(false);
		    
		xAdd = CalcLocPointX(0,0,0);
		yAdd = CalcLocPointY(0);
		zAdd = CalcLocPointZ(0);
  		vpos = new Vector3(xAdd,yAdd,zAdd);
		quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		childCubeMask1 = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
		quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		childCubeMask1.name = "MJMask1";  //オブジェクトの名前を付ける
   		childCubeMask1.transform.parent = MjMastObj.transform;//キューブの親を指定する	
    	childCubeMask1.SetActive(false);
    }
    
    private void ShowMaskCube0(Vector3 pos)
    {
    	childCubeMask0.transform.position = pos;
    	childCubeMask0.SetActive(true);
    }
    
    private void ShowMaskCube1(Vector3 pos)
    {
    	childCubeMask1.transform.position = pos;
    	childCubeMask1.SetActive(true);
    }
    
    private void HideMaskCube0(int rei)
    {
    	childCubeMask0.SetActive(false);
    }
    
    private void HideMaskCube1(int rei)
    {
    	childCubeMask1.SetActive(false);
    }
    
    /// <summary>
    /// Places the shockwave effect 0.8 units toward negative z from the tile; only one exists at a
    /// time.
    /// </summary>
    private void CreateExp(Vector3 pos)
    {
    	pos.z -= MasterStepZ*1.0f;

    	if(SeledExp != null)
    	{
    		Destroy(SeledExp);
    	}
    	UnityEngine.Object BuddyObj = Resources.Load("Playing/MyShockwave");
    	SeledExp = (GameObject)Instantiate(BuddyObj, pos, quatAng);
    }
    
    /// <summary>
    /// Ignored if the tile is already shaking or all ten slots are busy. arr is
    /// CheckOneCanbeSelect's result: -1 shakes along x and -2 along z, the axis on which the tile
    /// is blocked.
    /// </summary>
    private void CreateShakeCube(int idx,int arr)
    {
    	int	i;
    	for(i = 0;i < 10;i++)
    	{
    		if(ShakeCubeExist[i] && ShakeCubeIdx[i] == idx) return;
    	}
    	
    	for(i = 0;i < 10;i++)
    	{
    		if(!ShakeCubeExist[i])
    		{
    			break;
    		}
    	}
    	
    	if(i == 10) return;
    	ShakeCubeIdx[i] = idx;
    	ShakeCubeOrgPos[i] = childCubeObj[idx].transform.position;
    	ShakeCubeStep[i] = 0;
    	ShakeCubeCount[i] = 0;
    	ShakeCubeExist[i] = true;
    	
    	if(arr == -1)
    	{
    		ShakeCubeShiftPos[i] = new Vector3(0.02f,0.0f,0.0f);
    	}
    	if(arr == -2)
    	{
    		ShakeCubeShiftPos[i] = new Vector3(0.0f,0.0f,0.02f);
    	}
    }
    
    /// <summary>
    /// Each slot moves the tile 0.02 to one side, then 0.02 past its origin the other way, 0.075 s
    /// per leg at 12 units per second. After the seventh cycle the tile snaps back and the slot is
    /// freed, about 1.05 s in all.
    /// </summary>
    private void CheckShakeCube(float dtime)
    {
    	int	i;
    	float	m = 12.0f*dtime;
    	for(i = 0;i < 10;i++)
    	{
    		if(!ShakeCubeExist[i]) continue;
    		int	idx = ShakeCubeIdx[i];
    		switch(ShakeCubeStep[i])
    		{
    		case 0:
    			ShakeCubePos[i] = ShakeCubeOrgPos[i];
    			ShakeCubePos[i] += ShakeCubeShiftPos[i];
    			ShakeCubeStep[i] += 1;
    			ShakeCubeOneTime[i] = 0.075f;
    			break;
    		case 1:
	    		childCubeObj[idx].transform.position = Vector3.MoveTowards(childCubeObj[idx].transform.position, ShakeCubePos[i], m);

    			ShakeCubeOneTime[i] -= dtime;
    			if(ShakeCubeOneTime[i] < 0.0f)
    			{
	    			ShakeCubePos[i] = ShakeCubeOrgPos[i];
	    			ShakeCubePos[i] -= ShakeCubeShiftPos[i];
	    			ShakeCubePos[i] -= ShakeCubeShiftPos[i];
	    			ShakeCubeStep[i] += 1;
	    			ShakeCubeOneTime[i] = 0.075f;
	    		}
    			break;
    		case 2:
	    		childCubeObj[idx].transform.position = Vector3.MoveTowards(childCubeObj[idx].transform.position, ShakeCubePos[i], m);

    			ShakeCubeOneTime[i] -= dtime;
    			if(ShakeCubeOneTime[i] < 0.0f)
    			{
    				// The count rises at the end of each cycle; the shake stops when it reaches 7.
    				if((ShakeCubeCount[i] += 1) > 6)
    				{
	    				childCubeObj[idx].transform.position = ShakeCubeOrgPos[i];
    					ShakeCubeExist[i] = false;
    				}else
    				{
		    			ShakeCubeStep[i] = 0;
					}
	    		}
    			break;
    		}
    	}
    }
    
    private void CreateViewObject(int idx,int flag)
    {
    }
    
    /// <summary>
    /// Shuffles which tile sits in which occupied cell, keeping the set of occupied cells and
    /// childCubeObjLoc unchanged. It then records each tile's current position and its distance to
    /// the new cell for MoveRandom.
    /// </summary>
    private void RandomStartup()
    {
			int[] m0 = new int[500];
			int[] m1 = new int[500];
			
			
			int cou1 = 0;
			int	i;
			int	j;
			int	k;
			int	rdx;
			int	ddx;
			int	ssx;

			
    	for(k=0;k<DefMaxZ;k++)
    	{
            for(j=0;j<DefMaxY;j++)
            {
                for(i=0;i<DefMaxX;i++)
                {
		        	ssx = childCubeObjIdx[i,j,k];
		        	if(ssx <= 0) continue;
				   	m0[cou1] = childCubeObjIdx[i,j,k];
				   	m1[cou1] = childCubeObjType[i,j,k];
				   	cou1++;
				}
		    }
		}
			int	ddy;
			
		// The index and type arrays are swapped together, so each tile keeps its own type.
		for(i=0;i<300;i++)
		{
		 	rdx = UnityEngine.Random.Range(0,cou1);
		 	ddx = UnityEngine.Random.Range(0,cou1);
			ddy = m0[rdx];
			m0[rdx] = m0[ddx];
			m0[ddx] = ddy;
			ddy = m1[rdx];
			m1[rdx] = m1[ddx];
			m1[ddx] = ddy;
		}
    	
    	// Writing back in the same scan order fills exactly the cells that were read.
    	cou1 = 0;
    	for(k=0;k<DefMaxZ;k++)
    	{
            for(j=0;j<DefMaxY;j++)
            {
                for(i=0;i<DefMaxX;i++)
                {
		        	ssx = childCubeObjIdx[i,j,k];
		        	if(ssx <= 0) continue;
				   	childCubeObjIdx[i,j,k] = m0[cou1];
				   	childCubeObjType[i,j,k] = m1[cou1];
				   	cou1++;
				}
		    }
		}
		Vector3	vpos;
		
		  
    	for(k=0;k<DefMaxZ;k++)
    	{
            for(j=0;j<DefMaxY;j++)
            {
                for(i=0;i<DefMaxX;i++)
                {
		        	int	n1 = childCubeObjIdx[i,j,k];
		        	if(n1 <= 0) continue;
			    
			        float z1, y1, x1;
			        int	arr1 = 0;
			        if(childCubeObjLoc[i,j,k] == '@')
			        {
			        	arr1 = 1;
			        }
			        
			        x1 = CalcLocPointX(i,k,arr1);
			        y1 = CalcLocPointY(j);
			        z1 = CalcLocPointZ(k);
			        
			        vpos = new Vector3(x1,y1,z1);
					childCubeObjOrgPos[i,j,k] = childCubeObj[n1].transform.position;
					childCubeObjDistance[i,j,k] = Vector3.Distance(childCubeObjOrgPos[i,j,k],vpos);
               		// The rename makes later taps decode the tile's new cell.
               		childCubeObj[n1].name = "MJ:" + n1 + ":" + i + ":" + j + ":" + k;
				}
		    }
		}

		// Setting MoveTime starts the slide in MoveRandom.
		MoveSpeed = 3.50f;
		MoveTime = 1.25f;
    }

    /// <summary>
    /// Moves each tile toward its cell at a speed proportional to its own distance, so all arrive
    /// together. At 3.5 × 1.5 = 5.25 distances per second, arrival takes about 0.19 s, and any
    /// leftover MoveTime just renames tiles already in place. On the frame MoveTime runs out, every
    /// tile still moving snaps to its cell.
    /// </summary>
    private void MoveRandom()
    {
    	if(MoveTime <= 0.0f) return;
    	MoveTime -= Time.deltaTime;
        int m = 0;
        
			int	j;
			int	k;
			int	i;

    	for(k=0;k<DefMaxZ;k++)
    	{
            for(j=0;j<DefMaxY;j++)
            {
                for(i=0;i<DefMaxX;i++)
                {
		        	m = childCubeObjIdx[i,j,k];
		        	if(m <= 0) continue;
			    
			        float z1, y1, x1;
			        int	arr1 = 0;
						if(childCubeObjLoc[i,j,k] == '@')
			        {
			        	arr1 = 1;
			        }
			        
			        x1 = CalcLocPointX(i,k,arr1);
			        y1 = CalcLocPointY(j);
			        z1 = CalcLocPointZ(k);
			        
			        Vector3	vpos = new Vector3(x1,y1,z1);
			        // Unity's Vector3 == allows a tiny tolerance, so a tile that has reached its
			        // target counts as arrived.
			        if(childCubeObj[m].transform.position == vpos)
			        {
						childCubeObjOrgPos[i,j,k] = vpos;
               			childCubeObj[m].name = "MJ:" + m + ":" + i + ":" + j + ":" + k;
						continue;
					}
			    
			        float distant = childCubeObjDistance[i,j,k];
					float m1 = MoveSpeed * distant * Time.deltaTime * 1.50f;
					childCubeObj[m].transform.position = Vector3.MoveTowards(childCubeObj[m].transform.position, vpos, m1);
					childCubeObjDark[m].transform.position = Vector3.MoveTowards(childCubeObj[m].transform.position, vpos, m1);
					
					if(MoveTime <= 0.0f)
					{
						childCubeObj[m].transform.position = vpos;
						childCubeObjDark[m].transform.position = vpos;
						childCubeObjOrgPos[i,j,k] = vpos;
               			childCubeObj[m].name = "MJ:" + m + ":" + i + ":" + j + ":" + k;
					}
				}
		    }
		}
	}
	
	/// <summary>
	/// Uses one hint from PlayScript.HintCount to mark the last pair found by CheckAllEnPair with
	/// two markers for 10.5 s. It does nothing while busy or when no pair is recorded.
	/// </summary>
	private void SetHint(int rei)
	{
		if(BusyTime > 0.0f) return;
		
		if(enPairHitX1 < 0) return;
		
		if(PlayScript.HintCount > 0)
		{
			PlayScript.HintCount--;
		}else
		{
			return;
		}
		
		if(childCubeHint0 != null)
		{
			Destroy(childCubeHint0);
		}
		
		Vector3	vpos;
		UnityEngine.Object BuddyObj;
		float	xAdd;
		float	yAdd;
		float	zAdd;
		
		int	y1 = 0;
		if(childCubeObjLoc[enPairHitX1,enPairHitY1,enPairHitZ1] == '@')
        {
        	y1 = 1;
        }
        xAdd = CalcLocPointX(enPairHitX1,enPairHitZ1,y1);
        yAdd = CalcLocPointY(enPairHitY1);
        zAdd = CalcLocPointZ(enPairHitZ1);
        
		vpos = new Vector3(xAdd,yAdd,zAdd);
		BuddyObj = Resources.Load("MjCube/MjCubeBox__mask");
		quatAng.eulerAngles = new Vector3( 270.0f, 0.0f, 0.0f );
		childCubeHint0 = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
		quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
   		childCubeHint0.transform.parent = MjMastObj.transform;//キューブの親を指定する	
		    
		if(childCubeHint1 != null)
		{
			Destroy(childCubeHint1);
		}
		
		y1 = 0;
		if(childCubeObjLoc[enPairHitX2,enPairHitY2,enPairHitZ2] == '@')
        {
        	y1 = 1;
        }
        xAdd = CalcLocPointX(enPairHitX2,enPairHitZ2,y1);
        yAdd = CalcLocPointY(enPairHitY2);
        zAdd = CalcLocPointZ(enPairHitZ2);
        
		vpos = new Vector3(xAdd,yAdd,zAdd);
		quatAng.eulerAngles = new Vector3( 270.0f, 0.0f, 0.0f );
		childCubeHint1  = (GameObject)Instantiate(BuddyObj, vpos, quatAng); //キューブを表示する
		quatAng.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
   		childCubeHint1.transform.parent = MjMastObj.transform;//キューブの親を指定する	
		   		
		// Any current selection is dropped, so a hint never mixes with a half-made pair.
		HideMaskCube0(0);
        HideMaskCube1(0);
		SeledCount = 0;
		ShowHintTime = 10.50f;
		BusyTime = 0.35f;

        CreateViewObject(-1,-1);
	}
	
	/// <summary>
	/// Uses one PlayScript.ReshuffleCount and queues a reshuffle 0.5 s later. It also drops the
	/// selection and removes any hint markers, because the tiles under them will move.
	/// </summary>
	private void SetReshuffle(int rei)
	{
		if(BusyTime > 0.0f) return;
		       
		if(PlayScript.ReshuffleCount > 0)
		{
			PlayScript.ReshuffleCount--;
		}else
		{
			return;
		}

		RepTime = 0.50f;
		BusyTime = 1.20f;
	    
		HideMaskCube0(0);
        HideMaskCube1(0);
		SeledCount = 0;
		
		if(childCubeHint0 != null)
		{
			Destroy(childCubeHint0);
		}
		if(childCubeHint1 != null)
		{
			Destroy(childCubeHint1);
		}

        CreateViewObject(-1,-1);
	}
	
	/// <summary>
	/// Returns how many tiles are free, and refreshes each tile's dark overlay and its EnChk entry.
	/// </summary>
	private int MaskCanbeSelect()
	{
		int	i;
		int	j;
		int	k;
		
		int	retaCount = 0;
		
		for(k = 0;k < DefMaxZ; k++)
		{
           for(j=0;j<DefMaxY;j++)
            {
                for(i=0;i<DefMaxX;i++)
                {
		       	   childCubeObjEnChk[i,j,k] = 0;
		       	   childCubeObjTempB[i,j,k] = 0;
				}
		    }
		}
			
		for(k = 0;k < DefMaxZ; k++)
		{
           // Loops start at 1 in y and x because index 0 is the empty border, which keeps the
           // neighbour reads in range.
           for(j=1;j<DefMaxY;j++)
            {
                for(i=1;i<DefMaxX;i++)
                {
	       	   		if(childCubeObjIdx[i,j,k] <= 0) continue;
	       	   		
	       	   		int	retb = CheckOneCanbeSelect(i,j,k,0);
	       	   		int	qq = childCubeObjIdx[i,j,k];
	       	   		if(retb != 0)
	       	   		{
	       	   			childCubeObjDark[qq].SetActive(true);
	       	   		}else
	       	   		{
	       	   			childCubeObjDark[qq].SetActive(false);
	       	   		}
					
	       	   		if(retb == 0)
	       	   		{
		       	   		 childCubeObjEnChk[i,j,k] = 1;
		       	   		 SelectOneOnlyX = i;
		       	   		 SelectOneOnlyY = j;
		       	   		 SelectOneOnlyZ = k;
		       	   		 retaCount++;
		       	   	}
				}
		    }
		}
		
		return retaCount;
	}
	
	/// <summary>
	/// Returns -2 when both z neighbours hold tiles, -1 when both x neighbours do, and 0 otherwise,
	/// so a tile is free with an open side on each of those axes. Layers above and below are not
	/// checked. Removed cells (-1) and empty cells (0) do not block.
	/// </summary>
	private int	CheckOneCanbeSelect(int selx, int sely, int selz, int selc)
	{
			if(childCubeObjType[selx,sely,selz-1] > 0  &&
			   childCubeObjType[selx,sely,selz+1] > 0)
       	   {
       	   		return -2;
       	   }
       	   
			if(childCubeObjType[selx-1,sely,selz] > 0 &&
			   childCubeObjType[selx+1,sely,selz] > 0)
       	   {
       	   		return -1;
       	   }
	       	
       	   return 0;
	}
	
	/// <summary>
	/// Finds the first free, not yet paired tile of the same type in scan order, marks both tiles
	/// as paired and records them in the enPairHit fields.
	/// </summary>
	private bool CheckGropEnPair(int selx, int sely, int selz)
	{
		int	i;
		int	j;
		int	k;
		for(k = 0;k < DefMaxZ; k++)
		{
           for(j=1;j<DefMaxY;j++)
            {
                for(i=1;i<DefMaxX;i++)
                {
					if(i == selx && j == sely && k == selz) continue;
		       	   	if(childCubeObjTempB[i,j,k] == 1) continue;
		       	   	if(childCubeObjEnChk[i,j,k] == 0) continue;
	       	   		if(childCubeObjIdx[i,j,k] <= 0) continue;
		       	    if(childCubeObjType[i,j,k] == childCubeObjType[selx,sely,selz])
		       	    {
		       	    	childCubeObjTempB[i,j,k] =1;
		       	    	childCubeObjTempB[selx,sely,selz] = 1;
		       	    	
		       	    	enPairHitX1 = i;
		       	    	enPairHitY1 = j;
		       	    	enPairHitZ1 = k;
		       	    	enPairHitX2 = selx;
		       	    	enPairHitY2 = sely;
		       	    	enPairHitZ2 = selz;
		       	    	return true;
		       	    }
		       	}
		    }
		}
		return false;
	}
	
	/// <summary>
	/// Counts disjoint matching pairs among free tiles and stores the count in enPairAmount.
	/// Because the hint fields keep the last pair found, they are reset to -1 first; SetHint
	/// refuses to run while they stay at -1. Requires MaskCanbeSelect to have run just before,
	/// since it fills EnChk and clears TempB.
	/// </summary>
	private int	CheckAllEnPair()
	{
		int	retaCount = 0;
		
		int	i;
		int	j;
		enPairHitX1 = -1;
		enPairHitY1 = -1;
		enPairHitZ1 = -1;
		enPairHitX2 = -1;
		enPairHitY2 = -1;
		enPairHitZ2 = -1;
		
		for(int k = 0;k < DefMaxZ; k++)
		{
            for(j=1;j<DefMaxY;j++)
            {
                for(i=1;i<DefMaxX;i++)
                {
        	   		if(childCubeObjIdx[i,j,k] <= 0) continue;
		       	   	if(childCubeObjEnChk[i,j,k] == 0) continue;
		       	   	if(childCubeObjTempB[i,j,k] == 1) continue;
		            
		            // Pairing is greedy in scan order: three free tiles of one type give 1 pair
		            // and four give 2.
		            bool	retb = CheckGropEnPair(i,j,k);
		            if(retb)
		            {
		            	retaCount++;
		            }
		        }
		    }
		}
		enPairAmount = retaCount;
		return retaCount;
	}
	
	/// <summary>
	/// Handles a tap on a tile's object name. A blocked tile shakes and leaves the selection as it
	/// is. A first tap selects. A second tap of another type becomes the new first selection, and
	/// one of the same type removes both tiles.
	/// </summary>
	private void SeledObject(string str)
	{
	   	bool m1;
	   	int	gLevelIndex;
	    
	    GameObject go = GameObject.Find(str);
        var m = go.transform.position;
        
		if(BusyTime > 0.0f) return;
		
		// Only live tiles have names starting with 'M'; removed ones are renamed to start with
		// 'D'.
		if(str[0] != 'M') return;
		
		GetTouchedIndexXY(str);
		int	retx = CheckOneCanbeSelect(TouchLocXR,TouchLocYR,TouchLocZR,SeledCount);
		if(retx < 0)
		{
			CreateShakeCube(childCubeObjIdx[TouchLocXR,TouchLocYR,TouchLocZR],retx);
			return;
		}
		
		CreateViewObject(childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR],retx);
        
		// Any valid tap ends a visible hint within 0.3 s.
		if(ShowHintTime > 0.30f) ShowHintTime = 0.30f;
		m1 = false;
		
		if(SeledCount == 1)
		{
			// Tapping the already selected tile again does nothing.
			if(SeledName0 == str) return;
			
			TouchLocX1 = TouchLocXR;
			TouchLocY1 = TouchLocYR;
			TouchLocZ1 = TouchLocZR;
			
			// A type mismatch sets m1, so the code below makes this tile the new first selection.
			if(childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0] !=
			   childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1])
			{
				m1 = true;
			}else
			{
				CreateExp(m);
				    
				SeledPos1 = m;
				SeledName1 = str;
				SeledCount++;
				CreateViewObject(-1,-1);
                        
				// Both tiles start shrinking, and their cells are marked empty so free-tile and
				// pair checks skip them.
				CardAmount -= 2;
					gLevelIndex = childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0];
					StartupRemovedCube(gLevelIndex);
					gLevelIndex = childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1];
					StartupRemovedCube(gLevelIndex);
				    
				childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0] = -1;
				childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1] = -1;
				    
				childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0] = -1;
				childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1] = -1;

				// Clearing the last pair locks input for 2 s and sets FinalFlag 0.5 s later.
				if(CardAmount == 0)
				{
					enPairAmount = 0;
    				HideMaskCube0(0);
    				HideMaskCube1(0);
					SeledCount = 0;
					BusyTime = 2.00f;
					FinalDelayTime = 0.50f;
				}else
				{
					// A tiny delay makes the next Update recount free tiles and pairs.
					MaskCanbeSelectTime = 0.01f;
    				HideMaskCube0(0);
    				HideMaskCube1(0);
					SeledCount = 0;
				}
				return;
			}
		}
		
		if(SeledCount == 0)
		{
			m1 = true;
		}

		if(m1)
		{
			TouchLocX0 = TouchLocXR;
			TouchLocY0 = TouchLocYR;
			TouchLocZ0 = TouchLocZR;
	    	
			SeledName0 = str;
			SeledPos0 = m;
			SeledCount = 1;

			ShowMaskCube0(m);
			HideMaskCube1(0);
		}
	}
	
	/// <summary>
	/// Decodes the cell from a name like "MJ:12:3:14:2", which gives x 3, y 14 and z 2. Each
	/// coordinate field reads one or two digits, and only the third to fifth fields set the touch
	/// coordinates.
	/// </summary>
	private void GetTouchedIndexXY(string str)
	{
		int j;
		int	i;
        int	j1;
        int	cou1;
        int	n;
		int	cou2;
        string	s;
        	
        n = str.IndexOf(':',0);
        j1 = str.IndexOf(':',n+1);
        cou1 = str.IndexOf(':',j1+1);
        cou2 = str.IndexOf(':',cou1+1);
        	
        s = str.Substring(0,n);
        	
        s = str.Substring(n+1);
    	int gColor = s[0] - '0';
        if(s[1] >= '0' && s[1] <= '9')
        	gColor = gColor * 10 + (s[1] - '0');
        if(s[2] >= '0' && s[2] <= '9')
        	gColor = gColor * 10 + (s[2] - '0');
        	
        s = str.Substring(j1+1);
        j = s[0] - '0';
        if(s[1] >= '0' && s[1] <= '9')
        	j = j * 10 + (s[1] - '0');

        s = str.Substring(cou1+1);
        i = s[0] - '0';
        if(s[1] >= '0' && s[1] <= '9')
        	i = i * 10 + (s[1] - '0');
        	  	
        s = str.Substring(cou2+1);
        n = s[0] - '0';
        if(s.Length > 1)
        	if(s[1] >= '0' && s[1] <= '9')
        		n = n * 10 + (s[1] - '0');
       
        TouchLocXR = j;
        TouchLocYR = i;
        TouchLocZR = n;
	}
}
