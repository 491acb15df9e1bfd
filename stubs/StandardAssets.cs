// Stand-in for the outside camera and input scripts that the game changed to take static values
// (UnityStandardAssets' FreeLookCam, ProtectCameraFromWallClip and CrossPlatformInputManager),
// which cannot be had here: small working replacements written from the game's calls.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	/// <summary>
	/// Sits on a camera rig (rig, pivot, camera): each frame turns the rig about the world up axis by
	/// RotXVal degrees and tilts the pivot by RotYVal degrees, within TiltMin to TiltMax.
	/// </summary>
	public class FreeLookCam : MonoBehaviour
	{
		public static float RotXVal;
		public static float RotYVal;
		public float TiltMin = 10;
		public float TiltMax = 80;
		float tilt;

		void Awake()
		{
			tilt = transform.GetChild(0).localRotation.eulerAngles.x;
			if (tilt > 180) tilt -= 360;
		}

		void Update()
		{
			transform.rotation = Quaternion.AngleAxis(RotXVal, Vector3.up) * transform.rotation;
			tilt = Mathf.Clamp(tilt - RotYVal, TiltMin, TiltMax);
			transform.GetChild(0).localRotation = Quaternion.Euler(tilt, 0, 0);
		}
	}

	/// <summary>
	/// Each frame holds the rig's camera closestDistance1 behind the pivot: that is the game's zoom.
	/// </summary>
	public class ProtectCameraFromWallClip : MonoBehaviour
	{
		public static float closestDistance1;

		void Update()
		{
			transform.GetChild(0).GetChild(0).localPosition = new Vector3(0, 0, -closestDistance1);
		}
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) => Input.GetAxis(name);
	}
}
