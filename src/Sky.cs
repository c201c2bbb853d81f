using UnityEngine;

// Attach this script to the sky. MainCamera sends it the wind speed level.
public class Sky : MonoBehaviour {

	private const float rotationSpeed = 1f;			// Degrees per second for each wind speed level
	private int level = 3;							// Wind speed level. Updated by SetWindSpeed.

	// Called from MainCamera. Setting wind speed level.
	public void SetWindSpeed (int speed) {
		level = speed;
	}

	// Turns slowly about the up axis, faster for a higher level.
	void Update () {
		transform.rotation = transform.rotation * Quaternion.AngleAxis(rotationSpeed * level * Time.deltaTime, Vector3.up);
	}
}
