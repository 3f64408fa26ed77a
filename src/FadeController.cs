/*
 * Covers the screen with a texture whose alpha eases toward a target each frame; SetFade(1) brings
 * the cover in and SetFade(0) clears it.
 */
using UnityEngine;

public class FadeController : MonoBehaviour {

	// Textures
	public Texture texture;

	// Components
	public GUITexture gui;

	// Variables
	public Color color;
	public float alpha;
	public float targetAlpha;

	void Awake () {
		gameObject.AddComponent<GUITexture>();
		gui = gameObject.GetComponent<GUITexture>();
		gui.texture = texture;
		gui.transform.position = new Vector3(0.5f, 0.5f, -1f);
		alpha = 1f;
		targetAlpha = 1f;
		color = new Color(1f,1f,1f,1f);
	}
	
	// Update is called once per frame
	void Update () {
		// Closes 5% of the remaining gap per frame (from 1 toward 0: 0.95, 0.9025, and so on), so
		// the speed depends on frame rate; the snap below makes alpha exactly equal to the target,
		// which TitleController's alpha == 1 check needs.
		alpha = Mathf.Lerp(alpha, targetAlpha, 0.05f);

		if ( Mathf.Abs(alpha - targetAlpha) < 0.1f ) {
			alpha = targetAlpha;
		}

		color.a = alpha;
		gui.color = color;
	}

	public void SetFade( float fade ) {
		targetAlpha = fade;
	}
}
