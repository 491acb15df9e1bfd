/*
 * Moves the camera in short timed bursts: each CamMove, CamZoom or CamRot call sets a speed and a
 * remaining time, and Update applies that speed each frame until the time runs out. A request is
 * ignored while its own previous burst is still running, except CamZoom1. Move and zoom requests
 * are capped by running counters.
 */
using UnityEngine;

public class CameraProc : MonoBehaviour {
	/// <summary>
	/// Pivot for both rotations; Update reads its position, so it must be set before a rotation
	/// burst runs.
	/// </summary>
	public Transform target;
	float TargetXSpeed;
	float TargetYSpeed;
	
    float CamZoomTime = 0.0f;
	float CamRotXTime = 0.0f;
	float CamRotYTime = 0.0f;

	int DragRLCount = 0;
	int DragUDCount = 0;

	float CamMoveXTime = 0.0f;		
	float CamMoveXSpeed = 0.0f;
		
	float CamMoveYTime = 0.0f;
	float CamMoveYSpeed = 0.0f;
	
	int CamZoomIOCount = 0;
	float CamZoomIOSpeed = 0.0f;
	float CamZoomVal = 0.0f;
	
	/// <summary>
	/// Net number of accepted side and vertical move requests, counted per call rather than by
	/// distance.
	/// </summary>
	int CamMoveXCount = 0;
	int CamMoveYCount = 0;

	void Awake()
	{
	}
	
	void Start()
	{
	}

	void Update()
	{
		if (CamRotXTime > 0)
		{
			CamRotXTime -= Time.deltaTime;

			if (TargetXSpeed > 0)
			{
				transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * TargetXSpeed);
			}
			else
			{							
				transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * TargetXSpeed);
			}
		}

		if (CamRotYTime > 0)
		{
			CamRotYTime -= Time.deltaTime;
			transform.RotateAround(target.transform.position, transform.right, Time.deltaTime * TargetYSpeed);
		}

        //front, back
        if (CamZoomTime > 0)
        {
            CamZoomTime -= Time.deltaTime;
            transform.Translate(Vector3.forward * Time.deltaTime * CamZoomIOSpeed, Space.Self);            
        }

		//side
		if (CamMoveXTime > 0)
		{
			CamMoveXTime -= Time.deltaTime;
			transform.Translate(-Vector3.right * Time.deltaTime * CamMoveXSpeed, Space.Self);

		}

		//updown
		if (CamMoveYTime > 0)
		{
			CamMoveYTime -= Time.deltaTime;
			transform.Translate(-Vector3.up * Time.deltaTime * CamMoveYSpeed, Space.Self);              
		}  
	}

	void CamMoveX(float val)
	{
		// A call with zero val takes the lower branch, so it still uses up one step toward the -30
		// limit.
		if (CamMoveXTime > 0)
			return;

		if (val > 0)
		{
			if (CamMoveXCount >= 30)
				return;
			CamMoveXCount++;
		}
		else
		{
			if (CamMoveXCount <= -30)
				return;
			CamMoveXCount--;
		}

		// Example: val 2 gives 0.8 units per second for 0.01 s; Update moves along -right, so a
		// positive val moves the camera left.
		CamMoveXSpeed = val * 0.4f;
		CamMoveXTime = 0.010f;
	}

	void CamMoveY(float val)
	{
		if (CamMoveYTime > 0)
			return;

		if (val > 0)
		{
			if (CamMoveYCount >= 35)
				return;
			CamMoveYCount++;
		}
		else
		{
			if (CamMoveYCount <= -35)
				return;
			CamMoveYCount--;
		}
		
		CamMoveYSpeed = val * 0.6f;
		CamMoveYTime = 0.010f;
	}

	void CamZoom(float val)
	{
		if (CamZoomTime > 0)
			return;
		
		if (val > 0)
		{
			// The cap is checked before adding, so CamZoomVal can pass 30: from 28, val 5 gives
			// speed 3 and a total of 31.
			if (CamZoomVal >= 30)
				return;
			
			if (val > 5)
				val = 5;
			
			CamZoomIOSpeed = 0.6f * val;
			CamZoomVal += CamZoomIOSpeed;

		}
		else
		{
			if (CamZoomVal <= -70)
				return;
			
			if (val < -5)
				val = -5;
			
			CamZoomIOSpeed = 0.5f * val;
			CamZoomVal += CamZoomIOSpeed;

		}
		
		CamZoomTime = 0.020f;
	}

	/// <summary>
	/// Runs even during a burst and ignores both limits, replacing any zoom in progress; its change
	/// still counts toward CamZoom's limits.
	/// </summary>
	void CamZoom1(float val)
	{
		CamZoomIOSpeed = 1.0f * val;
		CamZoomVal += CamZoomIOSpeed;
		CamZoomTime = 0.12f;
	}
	
	
	void CamRotX(float val)
	{
		if (CamRotXTime > 0)
			return;
		if (val > 0)
		{
			// Example: val 2 gives 20 degrees per second for 0.15 s, about 3 degrees in all.
			TargetXSpeed = val / 1.0f * 10;
			CamRotXTime = 0.150f;
		}
		else
		{
			TargetXSpeed = val / 1.0f * 10;
			CamRotXTime = 0.150f;
		}
	}

	void CamRotY(float val)
	{
		Debug.Log("YYY " + val);
		if (CamRotYTime > 0)
			return;
		if (val > 0)
		{
			TargetYSpeed = val / 1.0f * 10;
			CamRotYTime = 0.150f;
		}
		else
		{
			TargetYSpeed = val / 1.0f * 10;
			CamRotYTime = 0.150f;
		}
	}

}
