/*
 * Reveals a scene object when the player walks near it or clicks the floor next to it, then lets
 * it slowly vanish again; a click also records it as RoomCell's selection. Visibility is the
 * material's _Cutoff value: Hide sets it to 1 and Show drives it toward 0.
 */
using UnityEngine;

public class Fadeable : MonoBehaviour {

	public PlayerController player;
	public SubtitleController subs;
	public RoomCell rc;

	public float alpha;
	public Color color;
	private bool showing;

	public Vector3 selectorOnFloor;
	public Vector3 objectOnFloor;

	// Use this for initialization
	void Awake () {
		player = FindObjectOfType<PlayerController>();
		subs = FindObjectOfType<SubtitleController>();
		rc = FindObjectOfType<RoomCell>();

		alpha = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		if(showing) {
			// While showing, the cutoff falls from 1 to 0 in 2 seconds; after reaching 0 it climbs
			// back to 1 over 20 seconds.
			alpha = Mathf.Clamp(alpha - Time.deltaTime / 2, 0, 1);
			if(alpha == 0) {
				showing = false;
			}
		}
		else {
			alpha = Mathf.Clamp(alpha + Time.deltaTime / 20, 0, 1);
		}

		GetComponent<Renderer>().material.SetFloat("_Cutoff", alpha);
		
		// While the player stays within 1 unit, Show repeats every frame, so the object stays
		// visible.
		if(Vector3.Distance(player.transform.position, this.transform.position) < 1f) {
			Show();
		}

		if(Input.GetMouseButtonDown(0)) {
			// Both points are flattened to y = 0 so only horizontal distance counts; if several
			// objects are in range on one click, whichever updates last keeps the selection.
			selectorOnFloor.Set(player.selector.position.x, 0, player.selector.position.z);
			objectOnFloor.Set(this.transform.position.x, 0, this.transform.position.z);

			if(Vector3.Distance(selectorOnFloor, objectOnFloor) < 1f) {
				Show();
				rc.selectedObj = this;
				Debug.Log(rc.selected);
			}
		}
	}

	public void Show() {
		showing = true;
	}

	public void Hide() {
		alpha = 1f;
	}
}
