using UnityEngine;

/// <summary>
/// The game's effects; Instance is the one in the scene.
/// </summary>
public class SpecialEffectsScript : MonoBehaviour {

	public static SpecialEffectsScript Instance;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Makes an explosion effect at pos.
	/// </summary>
	public void Explosion(Vector3 pos) {
		Instantiate(Resources.Load("Playing/Explosion"), pos, Quaternion.identity);
	}
}
