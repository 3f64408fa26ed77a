using UnityEngine;

/// <summary>
/// Locks and hides the cursor when the scene starts.
/// </summary>
public class GameController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
