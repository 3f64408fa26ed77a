/*
 * Loads the narration clips from Resources on wake-up and plays one on request, first stopping
 * whatever the AudioSource was playing.
 */
using UnityEngine;

public class NarrativeController : MonoBehaviour {

	public AudioSource source;

	public AudioClip[] A;
	public AudioClip[] B;

	public AudioClip C;
	public AudioClip Fight;
	public AudioClip Ending;

	void Awake() {
		source = GetComponent<AudioSource>();
		A = new AudioClip[8];
		B = new AudioClip[7];

		// i runs from 1 to 8 so that A[0] gets the clip whose name ends in 1; the clip names are
		// numbered from 1.
		for(int i = 1; i < A.Length + 1; i++) {
			 A[i-1] = Resources.Load<AudioClip>("Audio/Blind the Game A" + i);
		}

		for(int i = 1; i < B.Length + 1; i++) {
			 B[i-1] = Resources.Load<AudioClip>("Audio/Blind the Game B" + i);
		}

		C = Resources.Load<AudioClip>("Audio/Blind the Game C1");
		Fight = Resources.Load<AudioClip>("Audio/Global Game Jam 2016 The Fight");
		Ending = Resources.Load<AudioClip>("Audio/Blind the Game Ending");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// num is 1-based and is read only for stage A (1–8) and B (1–7); an unknown stage just stops
	/// playback, and a num outside those ranges throws IndexOutOfRangeException.
	/// </summary>
	public void PlayNarrative( string stage, int num ) {
		source.Stop();

		if(stage == "A") {
			source.PlayOneShot(A[num-1]);
		}

		if(stage == "B") {
			source.PlayOneShot(B[num-1]);
		}

		if(stage == "C") {
			source.PlayOneShot(C);
		}

		if(stage == "Fight") {
			source.PlayOneShot(Fight);
		}

		if(stage == "Ending") {
			source.PlayOneShot(Ending);
		}
	}
}
