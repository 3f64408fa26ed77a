/*
 * Holds the title screen: the fade stays clear for the first second, after which any key starts
 * the cover and the cell scene loads once it is complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleController : MonoBehaviour {

	public float timer;
	public FadeController fade;
	public bool isComplete;

	void Awake() {
		timer = 0;
		
		fade = FindObjectOfType<FadeController>();
		fade.SetFade(0);

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;

		// Makes the title image a square as tall as the screen.
		GameObject.Find("TitleImage").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(Screen.height, Screen.height);

		isComplete = false;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if(timer > 1) {
			if(Input.anyKey) {
				isComplete = true;
				fade.SetFade(1f);
			}
		}
		else {
			fade.SetFade(0f);
		}

		// The exact comparison works because FadeController snaps alpha to its target once it is
		// within 0.1.
		if(isComplete && fade.alpha == 1f) {
			Debug.Log("Load Cell");
			Application.LoadLevel("cell");
		}
	}
}
