/*
 * Moves the player with WASD along the camera's horizontal facing and turns the body and the
 * camera with the mouse; RoomCell moves it, locks turning and sets speed during scripted scenes.
 * Walking directions come from the camForward and camRight marker objects, not from the player's
 * own axes.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public Camera camera;

	public Transform selector;
	public Transform camForward;
	public Transform camRight;

	public float speed;

	public bool lockRotation;

	public Vector3 dir;
	public Vector3 mouseLast;
	public Vector3 mouseCurrent;
	public Vector3 mouseDelta;

	public Vector3 forward {
		get {
			// The vector from the camera to the marker, with height removed and normalized, so
			// pitching the camera does not change walking speed.
			Vector3 temp = camForward.position - camera.transform.position;
			temp.y = 0;
			temp.Normalize();
			return temp;
		}
	}

	public Vector3 right {
		get {
			Vector3 temp = camRight.position - camera.transform.position;
			temp.y = 0;
			temp.Normalize();
			return temp;
		}
	}

	public float angle {
		get {
			return transform.eulerAngles.y;
		}
	}

	// Use this for initialization
	void Start () {
		camera = FindObjectOfType<Camera>();
		camForward = GameObject.Find("camForward").transform;
		camRight = GameObject.Find("camRight").transform;

		selector = GameObject.Find("Selector").transform;
		
		speed = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		HandleInput();
	}

	private void HandleInput() {
		mouseCurrent = Input.mousePosition;
		mouseDelta = mouseCurrent - mouseLast;
		mouseDelta = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);


		if(!lockRotation) {
			// The body turns about local z because SetAngle tilts it to x = 270, which points
			// local z straight up; mouse X turns it 2 degrees per axis unit, and mouse Y pitches
			// the camera 3.
			transform.Rotate(0, 0, mouseDelta.x*2);
			camera.transform.Rotate(-mouseDelta.y*3, 0, 0);

			// eulerAngles.x lies between 0 and 360, so 30–180 means pitched down past 30 and
			// 180–340 means pitched up past 20; for example 335 snaps to 340, which keeps pitch
			// between -20 and 30 degrees.
			if( camera.transform.eulerAngles.x > 30f && camera.transform.eulerAngles.x < 180 ) {
				camera.transform.rotation = Quaternion.Euler(30, camera.transform.eulerAngles.y, 0);
			}

			if( camera.transform.eulerAngles.x < 340f && camera.transform.eulerAngles.x > 180 ) {
				camera.transform.rotation = Quaternion.Euler(340, camera.transform.eulerAngles.y, 0);
			}
		}

		if(Input.GetKey(KeyCode.A)) {
			transform.Translate(right * -speed * Time.deltaTime);
		}
		if(Input.GetKey(KeyCode.D)) {
			transform.Translate(right * speed * Time.deltaTime);
		}
		if(Input.GetKey(KeyCode.W)) {
			transform.Translate(forward * speed * Time.deltaTime);
		}
		if(Input.GetKey(KeyCode.S)) {
			transform.Translate(forward * -speed * Time.deltaTime);
		}

		mouseLast = Input.mousePosition;
	}

	public void SetPosition( Vector3 pos ) {
		transform.position = pos;
	}

	public void SetPosition( float x, float y, float z ) {
		transform.position = new Vector3(x, y, z);
	}

	public void SetAngle( float ang ) {
		transform.rotation = Quaternion.Euler(270f, ang, 0);
	}
}
