using UnityEngine;

// Attach this script to camRig(parent) of MainCamera.
public class MainCamera : MonoBehaviour {
	
	public GameObject flagWrapper;
	public GameObject camRig;
	public GameObject sky;
	public GameObject flag;
	public GameObject windblownParticles1;
	public GameObject windblownParticles2;
	public GameObject windblownParticles3;

	private const float moveSpeed = 0.7f;				// For lerp
	private const float rotationSpeed = 4.2f;
	private const float maxLeftAngle = 40f;				// Camera rotation range
	private const float maxRightAngle = -40f;
	private Quaternion origQuat;
	private Quaternion newQuat;
	private float camOffsetFactor = 0.5f;

	private bool verticalOrientation = true;			// To save calculation.
	private Vector3 newPosition;						// New camera position for lerp.
	private Vector3 flagWrapperNewPosition;				// New flagWrapper's position for lerp.

	private void Awake () {
		Application.targetFrameRate = 45;
	}
	
	// Use this for initialization
	void Start () {
		origQuat = camRig.transform.rotation;
		newQuat = origQuat;
		newPosition = this.transform.localPosition;
		flagWrapperNewPosition = flagWrapper.transform.localPosition;
	}

	// Called from script value. Setting speed level for sky and flag.
	public void SetWindSpeed (string speedString) {
		int speed;
		if ( !int.TryParse(speedString, out speed) ) { return; }	// Wrong input -> return

		// Send level via message
		sky.SendMessage("SetWindSpeed", speed);
		// SendMessage passes the int on to Flag.SetWindSpeed. The sky is expected to have a
		// receiver as well.
		flag.SendMessage("SetWindSpeed", speed);
		
		// Particles
		windblownParticles1.SetActive( speed == 1 );
		windblownParticles2.SetActive( speed == 2 );
		windblownParticles3.SetActive( speed == 3 );

		// Lerp values for each wind speed
		switch (speed) {
		case 1:
			flagWrapperNewPosition = new Vector3(0.08956107f, 34.22f, 4.18f);
			break;
		case 2:
			flagWrapperNewPosition = new Vector3(-0.115f, 33.44f, 4.943048f);
			break;
		case 3:
		default:
			flagWrapperNewPosition = new Vector3(-0.13f, 33.16f, 5.12f);
			break;
		}
	}
	
	// Called in every frame.
	public void LateUpdate () {
		
		// Postitioning
		flagWrapper.transform.position = Vector3.Slerp(flagWrapper.transform.position, flagWrapperNewPosition, moveSpeed * Time.deltaTime);
		
		// Camera rotation
		camRig.transform.rotation = Quaternion.Slerp(camRig.transform.rotation, newQuat, rotationSpeed * Time.deltaTime);
		
		// Determine which position array to use
		if (verticalOrientation != (Screen.width < Screen.height)) {
			verticalOrientation = !verticalOrientation;
			if (verticalOrientation) {
				newPosition = new Vector3(-4.017236f, -0.1996286f, -0.5589658f);
			} else {
				
				newPosition = new Vector3(-3.257286f, -0.1142682f, -0.5235368f);
			}
		}
		
		// Position
		this.transform.localPosition = Vector3.Slerp(this.transform.localPosition, newPosition, moveSpeed * Time.deltaTime);
	}

	// Call from script value.
	public void SetCamOffset (string offset) {
		float factor;
		if ( !float.TryParse(offset, out factor) ) { return; }	// Wrong input -> return
		camOffsetFactor = factor;
		RefreshQuat();	
	}

	// Call from script value. 
	public void SetFlagTransparent (string transparent) {
		if (transparent == "Yes") {
			flag.SendMessage("SetTransparentShader", true);
		} else {
			flag.SendMessage("SetTransparentShader", false);
		}
	}

	// Get Quaternion based on camOffsetFactor value
	public void RefreshQuat () {
		// Factor 0 gives 40 degrees and factor 1 gives -40 degrees; 0.5 gives 0. SetCamOffset does
		// not clamp the factor, so values outside 0..1 rotate past those limits.
		float hAngle = maxLeftAngle + (-maxLeftAngle+maxRightAngle) * camOffsetFactor;
		newQuat = origQuat * Quaternion.AngleAxis(hAngle, Vector3.up);
	}

	// Shifts the camera offset by a swipe direction.
	public void SetSimulateCamOffset (string swipe) {
		if (swipe == "Right") {
			camOffsetFactor -= 0.25f;
		} else if (swipe == "Left") {
			camOffsetFactor += 0.25f;
		}
		
		// Clamps the factor to 0..1, so four swipes cover the full range from one side to the
		// other.
		camOffsetFactor = camOffsetFactor < 0 ? 0 : camOffsetFactor > 1 ? 1 : camOffsetFactor;
		RefreshQuat();
	}

	public void SetFPSLevel (string levelString) {
		int level;
		if ( !int.TryParse(levelString, out level) ) { return; }

		// Slow, Normal, Fast
		switch (level) {
		case 1:
			Application.targetFrameRate = 30;
			break;
		case 2:
		// Level 2 and any unknown level fall back to 45 fps, the same as the rate set in Awake.
		default:
			Application.targetFrameRate = 45;
			break;
		case 3:
			Application.targetFrameRate = 60;
			break;
		}

	}
}
