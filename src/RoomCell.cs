/*
 * Runs the whole scripted escape as a chain of one-shot steps in Update, firing narration,
 * subtitles, fades, teleports and speed changes on elapsed time, clicks on objects, or the player
 * nearing a zone. Each step has a flag that stops it firing twice, and it usually zeroes the next
 * step's timer so that step's delay counts from this moment. flag[28] works as a lock that keeps
 * object reactions from overlapping. Clicked objects arrive through Fadeable writing selectedObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomCell : MonoBehaviour {

	public FadeController fade;
	public SubtitleController subs;
	public PlayerController player;
	public NarrativeController narrative;

	public Material fadeableMat;

	public Fadeable selectedObj;
	/// <summary>
	/// Gives the selected object's name, or an empty string when none, so comparisons with object
	/// names never hit null; assigning any value only clears the selection.
	/// </summary>
	public string selected {
		get {
			if(selectedObj == null) {
				return string.Empty;
			}

			return selectedObj.name;
		}

		set {
			selectedObj = null;
		}
	}

	// Objects
	public Fadeable cell_sink;
	public Fadeable cell_bed;
	public Fadeable cell_nightstand;
	public Fadeable cell_toilet;
	public Fadeable cell_bars;

	// Zones
	public Transform zone_hallleft;
	public Transform zone_hallexit;
	public Transform zone_chamberexit;
	public Transform zone_chamberhall;

	/// <summary>
	/// Both arrays have 256 entries, as the steps use indices up to 255.
	/// </summary>
	public float[] timer;
	public bool[] flag;

	/// <summary>
	/// Every tagged object, keyed by its name, filled by PrepareFadeables.
	/// </summary>
	public Dictionary<string, Fadeable> fadeables;

	// Use this for initialization
	void Awake () {
		narrative = FindObjectOfType<NarrativeController>();
		// PrepareFadeables adds the Fadeable components that the GetComponent lookups below fetch,
		// so it has to run before them.
		PrepareFadeables();
		fade = FindObjectOfType<FadeController>();
		subs = FindObjectOfType<SubtitleController>();
		player = FindObjectOfType<PlayerController>();

		cell_sink = GameObject.Find("cell_sink").GetComponent<Fadeable>();
		cell_bed = GameObject.Find("cell_bed").GetComponent<Fadeable>();
		cell_nightstand = GameObject.Find("cell_nightstand").GetComponent<Fadeable>();
		cell_toilet = GameObject.Find("cell_toilet").GetComponent<Fadeable>();
		cell_bars = GameObject.Find("cell_bars").GetComponent<Fadeable>();

		zone_hallleft = GameObject.Find("zone_hallleft").transform;
		zone_hallexit = GameObject.Find("zone_hallexit").transform;
		zone_chamberexit = GameObject.Find("zone_chamberexit").transform;
		zone_chamberhall = GameObject.Find("zone_chamberhall").transform;

		timer = new float[256];
		flag = new bool[256];

		// All five cell objects start fully cut off; the intro steps reveal them one by one.
		cell_sink.Hide();
		cell_bed.Hide();
		cell_nightstand.Hide();
		cell_toilet.Hide();
		cell_bars.Hide();
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplies the cursor lock whenever something has released it.
		if(Cursor.lockState != CursorLockMode.Locked) {
			Cursor.lockState = CursorLockMode.Locked;
		}
		
		// All 256 timers advance every frame, so a timer's value means something only after the
		// step before it has zeroed it.
		for(int i = 0; i < timer.Length; i++) {
			timer[i] += Time.deltaTime;
		}

		// The opening step fires after one second: the cover clears, the player is frozen (no
		// turning, speed 0) and A1 plays. For example, flag[0] set at about 1 s zeroes timer[1],
		// so the next line appears about 5 s later and the one after that 9 s after it.
		if(timer[0] > 1f && !flag[0]) {
			fade.SetFade(0f);
			player.lockRotation = true;
			narrative.PlayNarrative("A", 1);
			subs.ShowText("Shh, shh, calm down, friend.  Calm down.  It's me.  Hey!  HEY!");
			flag[0] = true;
			timer[1] = 0;
			player.speed = 0;
		}

		if(flag[0] && timer[1] > 5 && !flag[1]) {
			subs.ShowText("It's me, don't you remember?  What's the matter with you?  Today's the day, man.  Today's the day we leave this place.");
			flag[1] = true;
			timer[2] = 0;
		}

		if(flag[1] && timer[2] > 9 && !flag[2]) {
			subs.ShowText("Okay, but we've got to be quick, got to be quick and got to be quiet.  That's how we do this.");
			flag[2] = true;
			timer[3] = 0;
		}
		
		if(flag[2] && timer[3] > 5 && !flag[3]) {
			subs.ShowText("Shake your head up and down to let me know if you're ready to bust out of here.");
			flag[3] = true;
			timer[4] = 0;
		}

		if(flag[3] && timer[4] > 3 && !flag[4]) {
			subs.ShowText("Just you know, up and down.");
			flag[4] = true;
			timer[5] = 0;
		}

		if(flag[4] && timer[5] > 3 && !flag[5]) {
			subs.ShowText("Okay, well that's not really up and down.  I don't know what you're doing, you should see yourself.");
			flag[5] = true;
			timer[6] = 0;
		}

		if(flag[5] && timer[6] > 5 && !flag[6]) {
			subs.ShowText("What do you mean you can't see?  I mean of course you-");
			flag[6] = true;
			timer[7] = 0;
		}

		if(flag[6] && timer[7] > 4 && !flag[7]) {
			subs.ShowText("Huh... Yeah, you don't remember, huh?  Those... Those bastards took your eyes, don't you remember?");
			flag[7] = true;
			timer[8] = 0;
		}

		if(flag[7] && timer[8] > 9 && !flag[8]) {
			subs.ShowText("No, NO, don't take off those bandages.  You're not, uh, healed just yet.  So uh, let's get you up.  Come on.");
			flag[8] = true;
			timer[9] = 0;
		}

		if(flag[8] && timer[9] > 8 && !flag[9]) {
			narrative.PlayNarrative("A", 2);
			subs.ShowText("Alright, easy there.  Just feel around, buddy.  Just feel your space and take in your surroundings.  It's still early- around four thirty I'd say, so everyone's still asleep so try not to make so much noise.");
			flag[9] = true;
			timer[10] = 0;
		}

		if(flag[9] && timer[10] > 15 && !flag[10]) {
			subs.ShowText("But get a feel for your movement again.  Uhh, so you don't bump into anything.");
			flag[10] = true;
			timer[11] = 0;
		}

		if(flag[10] && timer[11] > 5 && !flag[11]) {
			// Ends the intro: the player is placed in the cell facing 80 degrees, turning and
			// walking are turned back on, and the bed is revealed first.
			player.SetPosition(-1.4f, 0f, -1.2f);
			player.SetAngle(80);
			player.lockRotation = false;
			cell_bed.Show();
			player.speed = 1f;
			subs.ShowText("Your bed's in front of you,");
			flag[11] = true;
			timer[12] = 0;
		}
		
		if(flag[11] && timer[12] > 5 && !flag[12]) {
			cell_nightstand.Show();
			subs.ShowText("To the right, your cabinet,");
			flag[12] = true;
			timer[13] = 0;
		}
		
		if(flag[12] && timer[13] > 5 && !flag[13]) {
			cell_sink.Show();
			cell_toilet.Show();
			subs.ShowText("uhh, and to your left is the sink and toilet.");
			flag[13] = true;
			timer[14] = 0;
		}

		if(flag[13] && timer[14] > 5 && !flag[14]) {
			subs.ShowText("The walls are grey, bleak and depressing.  Yep, so uh, let's go, yeah?");
			flag[14] = true;
			timer[15] = 0;
		}
		
		// Object reactions open once the room description is done (flag[14]), and each fires at
		// most once. flag[28] blocks any reaction while another one's lines are still playing; the
		// toilet, sink and bars set it, while the bed and nightstand answer with one line and
		// leave it clear.
		if(flag[14] && !flag[15] && selected == "cell_toilet" && !flag[28]) {
			narrative.PlayNarrative("A", 3);
			// Clearing the selection means later checks see only new clicks.
			selectedObj = null;
			subs.ShowText("NO, oh no don't put your hand-");
			flag[15] = true;
			timer[16] = 0;
			flag[28] = true;
		}
		
		if(flag[15] && timer[16] > 3 && !flag[16]) {
			subs.ShowText("(flush) oh damn.  Yes well that's the place where we you know.  We uh -- do our -- that's where we shit, man.");
			flag[16] = true;
			timer[17] = 0;
		}
		
		if(flag[16] && timer[17] > 3 && !flag[17]) {
			subs.ShowText("Just -- just come opposite away from there.  The door is here.");
			flag[17] = true;
			// Releases the lock after the toilet's third line, so other objects can react again.
			flag[28] = false;
		}

		if(flag[14] && !flag[18] && selected == "cell_sink" && !flag[28]) {
			narrative.PlayNarrative("A", 4);
			selectedObj = null;
			subs.ShowText("Come on, there's no time to wash your hands.  Yes, yes your hands are dirty but they'll be back here any moment and we don't want to be caught.");
			flag[18] = true;
			timer[18] = 0;
			flag[28] = true;
		}
		
		if(flag[18] && timer[18] > 5 && !flag[19]) {
			subs.ShowText("I don't want my eyes to be taken as well!  Just come away from there.");
			flag[19] = true;
			flag[28] = false;
		}

		if(flag[14] && !flag[20] && selected == "cell_bed" && !flag[28]) {
			narrative.PlayNarrative("A", 5);
			selectedObj = null;
			subs.ShowText("Alright.  Now you're going to bed?  Now you're just being a child.");
			flag[20] = true;
		}

		if(flag[14] && !flag[21] && selected == "cell_nightstand" && !flag[28]) {
			narrative.PlayNarrative("A", 6);
			selectedObj = null;
			subs.ShowText("No you don't need to bring anything from your cabinet.  Everything will be provided in the real world.");
			flag[21] = true;
		}

		// The bars start a longer sequence (A7, A8, then three more lines) and hold the lock until
		// step 26 releases it.
		if(flag[14] && !flag[22] && selected == "cell_bars" && !flag[28]) {
			narrative.PlayNarrative("A", 7);
			selectedObj = null;
			subs.ShowText("Our beautiful caged home.");
			flag[22] = true;
			timer[23] = 0;
			flag[28] = true;
		}

		if(flag[22] && timer[23] > 4 && !flag[23]) {
			narrative.PlayNarrative("A", 8);
			subs.ShowText("These damn -- wait, how much exactly do you know about this place?  Nothing?  Huh... Wow they really fucked with your brain when they took your eyes huh.  ");
			flag[23] = true;
			timer[24] = 0;
		}

		if(flag[23] && timer[24] > 16 && !flag[24]) {
			subs.ShowText("These fucking -- fucking natives man.  They're holding us here to like, take our eyes, tongues, and just burn our bodies in the sacrificial pit.");
			flag[24] = true;
			timer[25] = 0;
		}

		if(flag[24] && timer[25] > 10 && !flag[25]) {
			subs.ShowText("Woah, don't look at me, I'm just the messenger.  That's why we gotta get you out of this place buddy.  You can trust me.  I will get us out of here.");
			flag[25] = true;
			timer[26] = 0;
		}

		if(flag[25] && timer[26] > 13 && !flag[26]) {
			// Reveals the bars again and clears the selection, so step 27 waits for a fresh click
			// on them, which it accepts only after timer[19] passes 4 s.
			cell_bars.Show();
			subs.ShowText("Now, feel your way out.  Feel your way to the door.  I managed to pick the lock, but I can only hold on for so long.  So come on!  Feel your way here.");
			flag[26] = true;
			flag[28] = false;
			selectedObj = null;
			timer[19] = 0;
		}

		// Clicking the bars ends the cell scene: the screen covers, and 3 s later step 29 moves
		// the player to the hallway at (-10, 0, 0) at speed 0.2 and uncovers it.
		if(flag[26] && !flag[27] && selected == "cell_bars" && !flag[28] && timer[19] > 4) {
			flag[27] = true;
			fade.SetFade(1f);
			timer[28] = 0;
			flag[28] = true;
		}

		if(flag[27] && timer[28] > 3 && !flag[29]) {
			flag[29] = true;
			fade.SetFade(0f);
			player.SetPosition(-10f, 0f, 0f);
			player.SetAngle(0);
			player.speed = 0.2f;
			narrative.PlayNarrative("B", 1);
			subs.ShowText("Oh -- oh good.  Okay, we're at the corridor.  We're at the long hallway where the other sacrificial pieces of meat are kept.");
			timer[30] = 0;
		}

		if(flag[29] && timer[30] > 8 && !flag[30]) {
			flag[30] = true;
			subs.ShowText("We can't save them, just ourselves.  So let's just turn right and head down the hall.");
			timer[31] = 0;
		}

		if(flag[30] && timer[31] > 6 && !flag[31]) {
			flag[31] = true;
			subs.ShowText("But be careful, we'll have to be very quiet and sneaky and these messy pricks left all their crap about the floor.");
			timer[32] = 0;
		}
		
		if(flag[31] && timer[32] > 7 && !flag[32]) {
			flag[32] = true;
			subs.ShowText("Why couldn't the -- agh, just forget it.  Let's just be careful, alright friend?  Trust me.  It's down the hall and over.");
			timer[33] = 0;
		}
		
		// After this line speed goes from 0.2 to 0.6, and the hallway checks below open; they use
		// the 150s and 250s indices, kept apart from the numbered script steps.
		if(flag[32] && timer[33] > 8 && !flag[33]) {
			flag[33] = true;
			subs.ShowText("Remember: Watch.  Your.  Step.");
			player.speed = 0.6f;
			timer[34] = 0;
		}

		// The hallway reactions have no order among themselves; each fires once, either on
		// nearness (CheckPlayerBounds) or on a click on a named object.
		if(flag[33] && !flag[255] && CheckPlayerBounds(zone_hallleft.position)) {
			narrative.PlayNarrative("B", 2);
			flag[255] = true;
			subs.ShowText("Oh, uh ok.  There's nothing there.  Just another rest area, I mean, it's dangerous.  Don't go there.  Guards -- there's guards down there.");
		}

		if(flag[33] && !flag[254] && selected == "hall_exit") {
			narrative.PlayNarrative("B", 3);
			selectedObj = null;
			subs.ShowText("Oh thank God it's locked.  Well, clearly, they don't want us there, come on, turn around and come this way.");
			flag[254] = true;
		}

		// The object is looked up by name every frame until this fires, so hall_extinguisher1 and
		// hall_vase2 must exist once flag[33] is set.
		if(flag[33] && !flag[150] && CheckPlayerBounds(GameObject.Find("hall_extinguisher1").transform.position)) {
			flag[150] = true;
			narrative.PlayNarrative("B", 4);
		}

		if(flag[33] && !flag[151] && CheckPlayerBounds(GameObject.Find("hall_vase2").transform.position)) {
			flag[151] = true;
			narrative.PlayNarrative("B", 5);
		}

		if(flag[33] && !flag[253] && CheckPlayerBounds(zone_hallexit.position)) {
			narrative.PlayNarrative("B", 7);
			flag[253] = true;
			timer[252] = 0;
			subs.ShowText("Wait wait, slow down here.  Through this door is the uh -- ");
		}

		if(flag[253] && timer[252] > 4 && !flag[252]) {
			flag[252] = true;
			subs.ShowText("Jesus.  It's the sacrificial room... Wow... We're going to be super sneaky about this one because this is the night shift.");
			timer[251] = 0;
		}

		if(flag[252] && timer[251] > 4 && !flag[251]) {
			flag[251] = true;
			subs.ShowText("Listen out for their footsteps.  Avoid them at all costs and hide behind anything you see -- I mean, feel.");
			timer[250] = 0;
		}

		if(flag[251] && timer[250] > 4 && selected == "hall_trueexit" && !flag[250]) {
			selectedObj = null;
			fade.SetFade(1f);
			flag[250] = true;
			timer[40] = 0;
		}

		// Six seconds after the screen covers, C1 plays, the player appears in the chamber at (10,
		// 0, 11) and the cover lifts.
		if(flag[250] && timer[40] > 6 && !flag[40]) {
			narrative.PlayNarrative("C", 1);
			flag[40] = true;
			fade.SetFade(0f);
			timer[41] = 0;
			player.SetPosition(10f, 0f, 11f);
			player.SetAngle(0);
		}

		// The chamber checks depend only on flag[40] and nearness, so the two zones can be reached
		// in either order; the hall zone plays Fight and raises speed to 2.
		if(flag[40] && CheckPlayerBounds( zone_chamberhall.position ) && !flag[120]) {
			flag[120] = true;
			narrative.PlayNarrative("Fight", 1);
			player.speed = 2;
		}

		if(flag[40] && CheckPlayerBounds( zone_chamberexit.position ) && !flag[121]) {
			flag[121] = true;
			fade.SetFade(1f);
			narrative.PlayNarrative("Ending", 1);
			timer[121] = 0;
		}

		// Goes back to the title 100 s after the exit zone is reached, while the ending clip plays
		// under the cover.
		if(timer[121] > 100f && flag[121]) {
			Application.LoadLevel("Title");
		}

		// Backspace leaves for the title at any point and stops narration first.
		if(Input.GetKeyDown(KeyCode.Backspace)) {
			fade.SetFade(1f);
			narrative.source.Stop();
			Application.LoadLevel("Title");
		}
	}

	private bool CheckPlayerBounds(Vector3 loc) {
		// Uses full 3D distance and a strict limit under 2 units, so the player's height counts
		// too.
		if(Vector3.Distance( loc, player.transform.position ) < 2f) {
			return true;
		}

		return false;
	}

	public void PrepareFadeables() {
		List<GameObject> tagList = new List<GameObject>();
		GameObject[] cellObjects = GameObject.FindGameObjectsWithTag("cell");
		GameObject[] hallObjects = GameObject.FindGameObjectsWithTag("hall");
		GameObject[] chamObjects = GameObject.FindGameObjectsWithTag("chamber");

		tagList.AddRange(cellObjects);
		tagList.AddRange(hallObjects);
		tagList.AddRange(chamObjects);
		
		fadeables = new Dictionary<string, Fadeable>();
		
		foreach(GameObject obj in tagList) {
			// Each object gets its own copy of fadeableMat, so setting _Cutoff on one leaves the
			// others unchanged; names must be unique across all three tags, because Dictionary.Add
			// throws ArgumentException on a duplicate key.
			obj.AddComponent<Fadeable>();
			obj.GetComponent<Renderer>().material = Instantiate(fadeableMat);
			obj.GetComponent<Fadeable>().Hide();
			fadeables.Add(obj.name, obj.GetComponent<Fadeable>());
		}
	}
}
