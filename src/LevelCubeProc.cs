using UnityEngine;

/// <summary>
/// Level preview on a level camera: CreateLevel builds one box per tile of a level's layout around
/// target, RemoveCube takes them away again.
/// </summary>
public class LevelCubeProc : MonoBehaviour {

	public Transform target;

	private GameObject[] childCubeObj = new GameObject[500];
	private int CardDefAmount;
	private float MasterStep = 1.0f;

	/// <summary>
	/// Shows level val of the chosen theme; -1 leaves the preview empty.
	/// </summary>
	void CreateLevel(int val) {

		RemoveCube(0);
		if( val<0 ){	return ; }

		string TabDef = GetLevelDef(MenuScript.SelThemes, val);
		int[] CellX = new int[500];
		int[] CellY = new int[500];
		int[] CellZ = new int[500];
		int MyLocX=0,MyLocY=0,MyLocZ=0;
		int DefMaxX=0,DefMaxY=0;
		int i;

		// The layout's format is MakeCube's: 45 ends a row, 47 ends a layer, 122 ends the data, 35
		// and 64 place a tile, anything else is a blank cell.
		for( i=0 ; TabDef[i]!=122 ; i++ ){
			int n=TabDef[i];
			if( n==45 ){	MyLocY+=1;	MyLocX=0;	continue;	}
			if( n==47 ){
				if( DefMaxY<MyLocY ){ DefMaxY=MyLocY; }
				MyLocZ+=1;	MyLocY=0;	MyLocX=0;
				continue;
			}
			if( n==35 || n==64 ){
				CellX[CardDefAmount]=MyLocX;
				CellY[CardDefAmount]=MyLocY;
				CellZ[CardDefAmount]=MyLocZ;
				CardDefAmount+=1;
			}
			MyLocX+=1;
			if( DefMaxX<MyLocX ){ DefMaxX=MyLocX; }
		}

		// Centred on target: across for each cell of a row, up for each layer, in depth for each
		// row.
		Object Prefab = Resources.Load("Level/Cube_Box");
		for( i=0 ; i<CardDefAmount ; i++ ){
			Vector3 postamp = new Vector3( (CellX[i]-(DefMaxX-1)/2.0f)*MasterStep,
				(CellZ[i]-(MyLocZ-1)/2.0f)*MasterStep, (CellY[i]-(DefMaxY-1)/2.0f)*MasterStep );
			childCubeObj[i]=Instantiate(Prefab, target.position+postamp, Quaternion.identity) as GameObject;
		}
	}

	void RemoveCube(int val) {

		for( int i=0 ; i<CardDefAmount ; i++ ){
			Destroy(childCubeObj[i]);
			childCubeObj[i]=null;
		}
		CardDefAmount=0;
	}

	/// <summary>
	/// Theme 0's levels are split over three tables by LevelScript.MaxEveryLevel, as in
	/// MakeCube.CopyLevelBuffer0.
	/// </summary>
	private string GetLevelDef( int ret, int rel ) {

		if( ret==1 ){	return LevelTable20.TabDef0[rel];	}
		if( ret==2 ){	return LevelTable21.TabDef0[rel];	}
		if( rel<LevelScript.MaxEveryLevel[0] ){	return LevelTable0.TabDef0[rel];	}
		rel-=LevelScript.MaxEveryLevel[0];
		if( rel<LevelScript.MaxEveryLevel[1] ){	return LevelTable1.TabDef0[rel];	}
		return LevelTable2.TabDef0[rel-LevelScript.MaxEveryLevel[1]];
	}
}
