/*
 * Shows one subtitle at a time using two copies of a text prefab: the current line and the
 * previous one, which drifts up and fades out. ShowText and the 5.5 s timeout both push the
 * current line into the old slot and reset both positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubtitleController : MonoBehaviour {

	public Text textPrefab;
	public Text oldText;
	public Text currentText;
	public float oldAlpha;
	public Color oldColor;
	public Vector3 root;

	public float timer;
	public Font font;

	void Awake() {
		oldText = Instantiate(textPrefab);
		currentText = Instantiate(textPrefab);

		// Sized from the screen at wake-up, at three quarters of its width and half its height.
		currentText.rectTransform.sizeDelta = new Vector2(Screen.width*3/4f, Screen.height/2f);
		oldText.rectTransform.sizeDelta = new Vector2(Screen.width*3/4f, Screen.height/2f);

		oldText.transform.parent = transform;
		currentText.transform.parent = transform;

		oldText.transform.localScale = new Vector3(1f, 1f, 1f);
		currentText.transform.localScale = new Vector3(1f, 1f, 1f);

		root = new Vector3(0, 0, 0);

		oldText.rectTransform.localPosition = root;
		currentText.rectTransform.localPosition = root;

		oldAlpha = 1;
		oldColor = new Color(0,0,0,oldAlpha);
	}

	void Update() {
		timer += Time.deltaTime;

		// With no new line for 5.5 s, the current text is retired the same way ShowText does it,
		// which leaves the screen empty.
		if(timer > 5.5f) {
			oldText.text = currentText.text;
			currentText.text = string.Empty;
			currentText.rectTransform.localPosition = root;
			oldText.rectTransform.localPosition = root;
			timer = 0;
			oldAlpha = 1.0f;
			oldColor.a = oldAlpha;
		}

		oldText.rectTransform.Translate(0, Time.deltaTime/4, 0);
		// Old text fades at 4 per second, so it is gone 0.25 s after being retired, having risen
		// about 0.06 units by then.
		oldAlpha = Mathf.Clamp(oldAlpha - Time.deltaTime*4, 0, 1);
		oldColor.a = oldAlpha;

		oldText.color = oldColor;
	}

	public void ShowText( string text ) {
		timer = 0;
		oldText.text = currentText.text;
		currentText.text = text;
		currentText.rectTransform.localPosition = root;
		oldText.rectTransform.localPosition = root;
		oldAlpha = 1;
		oldColor.a = oldAlpha;
		oldText.color = oldColor;
	}
}
