using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one loaded scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the scripts, played through the host's scenes and frames with a short input script.
/// </summary>
public class GameTests {

	static List<string> Play(string script) {
		TextWriter console = Console.Out;
		StringWriter trace = new StringWriter();
		// Everything Host.Run prints, including sounds and Debug.Log lines, goes into this writer
		// until the run ends.
		Console.SetOut(trace);
		try {
			Host.Run(new StringReader(script));
		}
		finally {
			// Done in finally, so a script that throws FormatException still gives the console
			// back to the test runner.
			Console.SetOut(console);
		}
		// Blank lines are dropped, so each entry begins with its time as Trace formats it, for
		// example "20.00 scene Title".
		return trace.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
	}

	/// <summary>
	/// The lines of the README's example from one time up to another.
	/// </summary>
	static string Steps(float from, float until) {
		// A line is kept only if its first word parses as a time in [from, until). Comment lines
		// and lines with no time fall out, and every kept line gets its newline back so that the
		// spliced script still reads one command per line.
		return string.Concat(File.ReadLines(Path.Combine(AppContext.BaseDirectory, "playthrough.txt"))
			.Where(l => float.TryParse(l.Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float t) && t >= from && t < until)
			.Select(l => l + "\n"));
	}

	/// <summary>
	/// The game time of each fragment, found in the trace in the order given.
	/// </summary>
	static float[] InOrder(List<string> trace, params string[] fragments) {
		// Shared across the lambda's calls, so each fragment is searched only after the previous
		// match; ToArray runs the lazy Select in order, which this relies on.
		int from = 0;
		return fragments.Select(what => {
			int at = trace.FindIndex(from, l => l.Contains(what));
			Assert.True(at >= 0, "not found in order: " + what);
			from = at + 1;
			return Seconds(trace[at]);
		}).ToArray();
	}

	/// <summary>
	/// The trace's times have two decimals, so a frame's time comes back rounded; for example frame
	/// 1200 reads as 20.
	/// </summary>
	static float Seconds(string line) {
		return float.Parse(line.Split(' ')[0], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The player's (x, z) and heading that the trace echoes with the input command given.
	/// </summary>
	static float[] Echo(List<string> trace, string command) {
		// Apply prints the echo before it sets any input, so these numbers are the state at the
		// start of the command's frame. Group 0 is the whole match and is skipped, which leaves x,
		// z and heading.
		Match m = Regex.Match(trace.First(l => l.Contains("input " + command + " at")), @"\(([-\d.]+), ([-\d.]+)\) heading (\d+)");
		return m.Groups.Values.Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>
	/// Looked up on every use, so it always refers to the scene left by the most recent Play.
	/// </summary>
	static PlayerController Player {
		get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); }
	}

	[Fact]
	public void TitleIgnoresKeysForASecondThenFadesToTheCell() {
		Assert.DoesNotContain(Play("0.5 press Space\n3 end"), l => l.Contains("scene cell"));

		float[] t = InOrder(Play("1.5 press Space\n3 end"), "input press Space", "log Load Cell", "screen black", "scene cell");
		// The log and the scene load share a time because Run loads the new scene after Update in
		// the same frame.
		Assert.Equal(t[1], t[3]);
	}

	[Fact]
	public void OpeningTalksThenPlacesThePlayerAndShowsTheCell() {
		List<string> trace = Play("1.5 press Space\n40 hold W 1\n40 mouse 5 0\n42 mouse 0 0\n90 end");

		InOrder(trace, "scene cell", "screen clear");
		float[] t = InOrder(trace, " A1", "Shh, shh", "It's me, don't", "Okay, but we've", "Shake your head", "Just you know",
			"Okay, well that's", "What do you mean", "Huh... Yeah", "No, NO", " A2", "Alright, easy", "But get a feel", "Your bed's in front",
			"To the right, your cabinet", "to your left is the sink", "The walls are grey");
		float[] delays = { 0, 0, 5, 9, 5, 3, 3, 5, 4, 9, 8, 0, 15, 5, 5, 5, 5 };
		for(int i = 1; i < t.Length; i++) {
			// Checks each gap between consecutive lines to within 0.05 s, which is three frames.
			Assert.Equal(delays[i], t[i] - t[i - 1], 0.05);
		}
		// The same position and heading at both echoes show that neither the hold of W at 40 nor
		// the mouse input moved the player.
		Assert.Equal(Echo(trace, "hold W 1"), Echo(trace, "mouse 0 0"));
		InOrder(trace, "Your bed's in front", "shown cell_bed", "shown cell_nightstand", "shown cell_sink", "shown cell_toilet");

		Assert.Equal(-1.4f, Player.transform.position.x, 0.001);
		Assert.Equal(-1.2f, Player.transform.position.z, 0.001);
		Assert.Equal(80, Player.camera.transform.eulerAngles.y, 0.01);
	}

	[Fact]
	public void WalkingFollowsTheCameraAndLookingIsHeldInRange() {
		string walk = "1.5 press Space\n75 hold W 1\n76.5 hold D 1\n78 hold S 1\n79.5 hold A 1\n81 mouse 10 0\n";
		List<string> trace = Play(walk + "81.5 end");
		float sin = (float)Math.Sin(80 * Math.PI / 180), cos = (float)Math.Cos(80 * Math.PI / 180);
		// One second of holding a key moves the player one unit in (x, z) at heading 80: W moves
		// it along (sin 80, cos 80), D moves it 90 degrees clockwise from that, and so on.
		float[][] moves = { new[] { sin, cos }, new[] { cos, -sin }, new[] { -sin, -cos }, new[] { -cos, sin } };
		string[] commands = { "hold W 1", "hold D 1", "hold S 1", "hold A 1", "mouse 10 0" };
		for(int i = 0; i < moves.Length; i++) {
			float[] before = Echo(trace, commands[i]), after = Echo(trace, commands[i + 1]);
			Assert.Equal(moves[i][0], after[0] - before[0], 0.02);
			Assert.Equal(moves[i][1], after[1] - before[1], 0.02);
		}
		Assert.Equal(0, Player.transform.position.y, 0.001);
		Assert.Equal(100, Player.camera.transform.eulerAngles.y, 0.01);

		Play(walk + "81.5 mouse 0 -20\n82 end");
		// Pitch is read from euler x in the range 0 to 360, so 340 means 20 degrees the other way.
		Assert.Equal(30, Player.camera.transform.eulerAngles.x, 0.01);
		Play(walk + "81.5 mouse 0 20\n82 end");
		Assert.Equal(340, Player.camera.transform.eulerAngles.x, 0.01);
	}

	[Fact]
	public void TouchedOrClickedObjectsShowThenHideSlowly() {
		Assert.Contains(Play("1.5 press Space\n75 mouse 90 0\n75.5 hold W 2\n80 end"), l => l.Contains("shown cell_bars"));

		// The body stays beyond reach; the selector is within 1.
		float[] t = InOrder(Play("1.5 press Space\n75 mouse 90 0\n75.5 hold W 1.2\n77 click\n89 end"), "log cell_bars", "shown cell_bars");
		Assert.Equal(2, t[1] - t[0], 0.05);
		RoomCell story = UnityEngine.Object.FindObjectOfType<RoomCell>();
		// A cutoff of 0 counts as fully shown in Watch; by 89 it is back to 0.5.
		Assert.Equal(0.5f, story.fadeables["cell_bars"].GetComponent<Renderer>().material.GetFloat("_Cutoff"), 0.01);
		Assert.Equal("cell_bars", story.selected);
	}

	[Fact]
	public void CellObjectsReactAndABlockingLineHoldsOffTheNext() {
		// The sink is clicked at 95, while the toilet's lines block.
		List<string> trace = Play(Steps(0, 93) + "93 mouse -33.5 0\n93.5 hold W 0.3\n95 click\n" + Steps(107, 116) + "117 end");

		float[] t = InOrder(trace, " A3", "NO, oh no", "log cell_sink", "(flush)", " A4", "there's no time to wash", "I don't want my eyes",
			" A5", "Now you're going to bed", " A6", "anything from your cabinet");
		Assert.Equal(3, t[3] - t[0], 0.05);
		Assert.Equal(3, t[4] - t[3], 0.05);
		Assert.Equal(5, t[6] - t[4], 0.05);
	}

	[Fact]
	public void BarsLeadOutOfTheCellIntoTheHallway() {
		// The second click comes 2 s after "Now, feel your way out" and counts 2 s later.
		List<string> trace = Play(Steps(0, 165) + "165 click\n200 end");

		float[] t = InOrder(trace, " A7", "caged home", " A8", "These fucking", "Woah, don't look", "Now, feel your way out", "log cell_bars",
			"screen black", " B1", "Oh -- oh good", "We can't save them", "But be careful", "Why couldn't", "Remember: Watch");
		Assert.Equal(4, t[2] - t[0], 0.05);
		Assert.Equal(16, t[3] - t[2], 0.05);
		Assert.Equal(10, t[4] - t[3], 0.05);
		Assert.Equal(13, t[5] - t[4], 0.05);
		Assert.InRange(t[7], t[5] + 4, t[5] + 5);
		Assert.Equal(7, t[8] - t[5], 0.05);
		Assert.Equal(-10, Player.transform.position.x, 0.001);
		Assert.Equal(0, Player.transform.position.z, 0.001);
	}

	[Fact]
	public void HallwayReactsOnTheWayToTheChamber() {
		List<string> trace = Play(Steps(0, 250) + "250 end");

		InOrder(trace, "Remember: Watch", " B2", "nothing there", "log hall_exit", " B3", "it's locked", " B4", " B5", " B7", "Wait wait",
			"Jesus", "Listen out", "log hall_trueexit", "screen black", " C1", "screen clear");
		Assert.Equal(10, Player.transform.position.x, 0.001);
		Assert.Equal(11, Player.transform.position.z, 0.001);
	}

	[Fact]
	public void ChamberFightSpeedsUpAndTheEndingReturnsToTheTitle() {
		List<string> trace = Play(Steps(0, 254) + "254 hold W 0.5\n254.5 hold W 2.5\n358 end");

		// The first hold lasts 30 frames and moves z by 1, twice the rate seen in the cell.
		Assert.Equal(1, Echo(trace, "hold W 2.5")[1] - Echo(trace, "hold W 0.5")[1], 0.02);
		float[] t = InOrder(trace, " C1", "Fight", " Ending", "screen black", "scene Title");
		Assert.Equal(100, t[4] - t[2], 0.05);
	}

	[Fact]
	public void BackspaceReturnsToTheTitle() {
		float[] t = InOrder(Play("1.5 press Space\n20 press Backspace\n22 end"), "scene cell", "scene Title");
		// Backspace at frame 1200 prints as 20.00, so the scene is switched at the end of that
		// same frame.
		Assert.Equal(20, t[1]);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TitleController>());
	}

	[Fact]
	public void SubtitlesMoveTheLastLineUpAndClearAfterAWhile() {
		Play("1.5 press Space\n9 end");
		SubtitleController subs = UnityEngine.Object.FindObjectOfType<SubtitleController>();
		Assert.StartsWith("Shh, shh", subs.oldText.text);
		Assert.StartsWith("It's me", subs.currentText.text);
		// The old line has moved up and faded to zero alpha by the ninth second.
		Assert.True(subs.oldText.rectTransform.localPosition.y > 0.1f);
		Assert.Equal(0, subs.oldText.color.a);

		Play("1.5 press Space\n14 end");
		subs = UnityEngine.Object.FindObjectOfType<SubtitleController>();
		Assert.StartsWith("It's me", subs.oldText.text);
		Assert.Equal("", subs.currentText.text);
	}

	[Fact]
	public void FadeEasesAFixedShareEachFrameAndSnapsWhenClose() {
		// The title fades in from black: 44 frames leave 0.95^44, just above the snap.
		Play("0.7333 end");
		Assert.Equal(Math.Pow(0.95, 44), UnityEngine.Object.FindObjectOfType<FadeController>().alpha, 0.001);
		// 0.75 s is 45 frames, one more than above, and alpha is then exactly zero.
		Play("0.75 end");
		Assert.Equal(0, UnityEngine.Object.FindObjectOfType<FadeController>().alpha);
	}
}
