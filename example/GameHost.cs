/*
 * A console front end drives the game one typed command at a time. The constructor resets the
 * engine host, seeds the random generator, registers the scene builders from Scenes, loads Main
 * and runs a few frames. Main parses the arguments and feeds each input line to Execute. Execute
 * turns the line into a synthetic touch, a direct onClick call on a live button, or a timed run,
 * then runs SettleFrames more frames. ScreenText reads the manager singletons and the currently
 * active scene objects into a text report: a header line, the HP/MP/XP bars, the canvas panels,
 * the skill tree buttons and a grid of the three lanes around the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WellaZo;

/// <summary>
/// The console host: loads Main, runs the frames and turns typed commands into touches, button
/// clicks and waits; `screen` prints what the screen shows.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Printed for an unknown or malformed command and after the usage line when a command-line
	/// argument is not recognised.
	/// </summary>
	public const string Help =
		"commands:\n" +
		"  tap                       hop forward\n" +
		"  swipe left|right|down     change lane / hop back\n" +
		"  click NAME                press the active button NAME (screen lists them in [brackets])\n" +
		"  click skill BRANCH POS    press a skill button (SkillUpgrade scene, both from 0)\n" +
		"  wait SECONDS              let the game run\n" +
		"  screen                    print what the screen shows\n" +
		"  quit";

	/// <summary>Frames run after each command so that its result shows.</summary>
	public int SettleFrames = 8;

	/// <summary>
	/// Set only by the quit command; Main's input loop stops as soon as it turns true.
	/// </summary>
	public bool Quit { get; private set; }

	/// <summary>
	/// Scenes.Register must run before LoadScene so that a builder is known for Main. A null
	/// dataDir leaves persistentDataPath as Reset left it. The seed goes to UnityEngine.Random, so
	/// the same seed and commands draw the same random numbers.
	/// </summary>
	public GameHost(int seed = 1, string dataDir = null, bool log = false)
	{
		EngineHost.Reset();
		if (dataDir != null) Application.persistentDataPath = dataDir;
		Debug.Enabled = log;
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		SceneManager.LoadScene(SceneName.Main.ToString());
		Frames(SettleFrames);
	}

	/// <summary>
	/// Returns 2 for any argument it does not recognise, including a trailing --seed or --data with
	/// no value. Returns 0 once input ends or quit is typed. For example, "--seed 7 --log" gives
	/// seed 7 with logging on. A non-numeric seed makes int.Parse throw before the host is built.
	/// </summary>
	public static int Main(string[] args)
	{
		int seed = 1;
		string data = null;
		bool log = false;
		for (int i = 0; i < args.Length; i++) {
			// The pre-increment consumes the option's value, so the loop does not see the value
			// again as an argument.
			if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--log") log = true;
			else { Console.WriteLine("usage: Example [--seed N] [--data DIR] [--log]\n" + Help); return 2; }
		}
		var host = new GameHost(seed, data, log);
		Console.WriteLine("saves in " + Application.persistentDataPath);
		Console.WriteLine(Help);
		Console.WriteLine(host.Execute("screen"));
		string line;
		// The loop ends either on quit or when ReadLine returns null at the end of input.
		while (!host.Quit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			// With piped input the command is not echoed by a terminal, so it is printed here to
			// keep each command next to its output in the transcript.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
			Console.WriteLine(host.Execute(line));
		}
		return 0;
	}

	/// <summary>Carries out one command and returns what it prints.</summary>
	public string Execute(string command)
	{
		// RemoveEmptyEntries makes runs of spaces count as one separator; w[0] is the verb and the
		// rest are its arguments.
		string[] w = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return string.Empty;
		string result;
		try {
			switch (w[0]) {
			// screen and quit return before the settle frames, so neither advances the game.
			case "screen":
				return ScreenText();
			case "quit":
				Quit = true;
				return "bye";
			case "tap":
				result = Touch(Vector2.zero);
				break;
			case "swipe":
				// A swipe is a third of the screen width sideways or a quarter of its height
				// downward. On a 900×1600 screen, left is (-300, 0) and down is (0, -400). A
				// missing or unknown direction leaves null, and the command answers with Help.
				Vector2? move = w.Length < 2 ? (Vector2?)null : w[1] == "left" ? new Vector2(-Screen.width / 3f, 0)
					: w[1] == "right" ? new Vector2(Screen.width / 3f, 0) : w[1] == "down" ? new Vector2(0, -Screen.height / 4f) : (Vector2?)null;
				if (move == null) return Help;
				result = Touch(move.Value);
				break;
			case "click":
				if (w.Length < 2) return Help;
				result = Click(w);
				break;
			case "wait":
				float seconds;
				// Parsed with the invariant culture, so "0.5" is read the same whatever the
				// machine's locale. wait skips the settle frames because EngineHost.Run already
				// advances the game.
				if (w.Length < 2 || !float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return Help;
				EngineHost.Run(seconds);
				return "waited " + seconds + " s";
			default:
				return Help;
			}
			// Only tap, swipe and click reach this point; the extra frames let their effects
			// appear in the next screen report.
			Frames(SettleFrames);
			return result;
		}
		catch (Exception e) {
			// Any exception, including one thrown inside a button handler, comes back as text, so
			// one bad command does not end the session.
			return "error: " + e;
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.RunFrame();
	}

	/// <summary>A finger down at the screen centre, then up after moving by `move` (zero: a tap).</summary>
	static string Touch(Vector2 move)
	{
		// The touch begins and ends on separate frames, so the game's input code sees a Began
		// phase before an Ended phase. The end carries both the moved position and deltaPosition,
		// so a swipe can be read from either.
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch { fingerId = 0, position = centre, phase = TouchPhase.Began });
		EngineHost.RunFrame();
		Input.SetTouches(new Touch { fingerId = 0, position = centre + move, deltaPosition = move, phase = TouchPhase.Ended });
		EngineHost.RunFrame();
		return move == Vector2.zero ? "tapped" : "swiped";
	}

	/// <summary>
	/// Unity's null comparison drops destroyed objects, and activeInHierarchy drops hidden ones.
	/// Being lazy, each enumeration reflects the scene at that moment.
	/// </summary>
	static IEnumerable<GameObject> Live => EngineHost.SceneObjects.Where(g => g != null && g.activeInHierarchy);

	static string Click(string[] w)
	{
		GameObject target;
		// Skill buttons are matched by their ButtonId pair (branch, position) rather than by name.
		// For example, "click skill 1 2" finds the controller whose ButtonId is [1, 2].
		if (w[1] == "skill") {
			int branch, pos;
			if (w.Length < 4 || !int.TryParse(w[2], out branch) || !int.TryParse(w[3], out pos)) return Help;
			target = Live.Select(g => g.GetComponent<SkillButtonController>())
				.FirstOrDefault(s => s != null && s.ButtonId != null && s.ButtonId[0] == branch && s.ButtonId[1] == pos)?.gameObject;
		}
		else target = Live.FirstOrDefault(g => g.name == w[1] && g.GetComponent<Button>() != null);
		// The list of alternatives leaves out skill buttons, since those are reached through
		// "click skill".
		if (target == null)
			return "no active button '" + string.Join(" ", w.Skip(1)) + "'; active buttons: "
				+ string.Join(" ", Live.Where(g => g.GetComponent<Button>() != null && g.GetComponent<SkillButtonController>() == null).Select(g => g.name));
		Button button = target.GetComponent<Button>();
		// Invoking onClick directly would skip Button's own interactable check, so that check is
		// made here first.
		if (!button.interactable) return target.name + " is not interactable";
		// What the handler reports (ads, billing, services, links, the share sheet) is shown with the click.
		var said = new System.IO.StringWriter();
		// Console output and Debug logging are captured only while the handler runs. The finally
		// block restores both even when the handler throws, and the exception then reaches
		// Execute's catch.
		System.IO.TextWriter console = Console.Out;
		bool log = Debug.Enabled;
		Console.SetOut(said);
		Debug.Enabled = true;
		try { button.onClick.Invoke(); }
		finally { Console.SetOut(console); Debug.Enabled = log; }
		return ("clicked " + string.Join(" ", w.Skip(1)) + "\n" + said).TrimEnd();
	}

	#region Screen
	/// <summary>
	/// Instantiated copies carry the "(Clone)" suffix; removing it lets copies print under their
	/// prefab's name.
	/// </summary>
	static string Clean(string name) => name.Replace("(Clone)", "").Trim();

	static string Bar(string name, float fill)
	{
		fill = Mathf.Clamp01(fill);
		// Ten cells per bar. The small epsilon keeps a fill that lands a hair below a whole tenth
		// from losing a cell. For example, 0.45 gives "####------" and 45%, and 1.3 clamps to a
		// full bar at 100%.
		int n = (int)(fill * 10 + 1e-4f);
		return name + " [" + new string('#', n) + new string('-', 10 - n) + "] " + (int)(fill * 100 + 1e-4f) + "%";
	}

	/// <summary>The scene, the state, each active panel with its texts and buttons, the bars and the lanes.</summary>
	public static string ScreenText()
	{
		var sb = new StringBuilder();
		string scene = SceneManager.GetActiveScene().name;
		sb.Append("== ").Append(scene);
		// Each part of the header appears only when its singleton exists, so the SkillUpgrade
		// scene prints a shorter header line.
		if (GameManager.Instance != null) sb.Append(" | state ").Append(GameManager.Instance.GameState).Append(" | map ").Append(GameManager.Instance.CurrentMap);
		if (CoinManager.Instance != null) sb.Append(" | coins ").Append(CoinManager.Instance.Coins);
		if (CharacterManager.Instance != null) {
			int index = CharacterManager.Instance.CurrentCharacterIndex;
			// The index is used unchecked against the characters array.
			sb.Append(" | character ").Append(Clean(CharacterManager.Instance.characters[index].name)).Append(" (").Append(index).Append(')');
		}
		// Music is taken to be the first looping, playing source that has a clip among the live
		// objects; if none exists, the header reads "off".
		AudioSource music = Live.SelectMany(g => g.GetComponents<AudioSource>()).FirstOrDefault(a => a.loop && a.isPlaying && a.clip != null);
		sb.Append(" | music ").Append(music != null ? music.clip.name : "off");
		if (SoundManager.Instance != null && SoundManager.Instance.IsMuted()) sb.Append(" | sound muted");
		CameraController cam = Camera.main != null ? Camera.main.GetComponent<CameraController>() : null;
		if (cam != null && cam.IsBlurred) sb.Append(" | background blurred");
		sb.AppendLine();

		UIManager ui = Live.Select(g => g.GetComponent<UIManager>()).FirstOrDefault(u => u != null);
		if (ui != null) {
			// The fill comes from each image's x scale, not from fillAmount. Bars whose objects
			// are hidden are left out.
			var bars = new[] { ("HP", ui.HPImg), ("MP", ui.MPImg), ("XP", ui.expBar) }.Where(b => b.Item2.gameObject.activeInHierarchy).ToList();
			if (bars.Count > 0) sb.Append("  ").AppendLine(string.Join("   ", bars.Select(b => Bar(b.Item1, b.Item2.transform.localScale.x))));
		}

		// Only a root object named Canvas counts. Children of mainCanvas are flattened into the
		// list, so its panels print as peers of the canvas's other direct children.
		GameObject canvas = Live.FirstOrDefault(g => g.name == "Canvas" && g.transform.parent == null);
		if (canvas != null) {
			var loose = new List<string>();
			foreach (Transform panel in Children(canvas.transform).SelectMany(t => t.name == "mainCanvas" ? Children(t) : new[] { t })) {
				// A panel moved sideways more than half the screen width counts as off screen. For
				// example, a board parked at width/2 + 160 is skipped until it slides in.
				if (!panel.gameObject.activeInHierarchy || Math.Abs(panel.localPosition.x) > Screen.width / 2f) continue;
				var line = new StringBuilder();
				Describe(panel, line);
				// A button with no Text beneath it gets no panel line of its own; it is gathered
				// into the single "buttons:" line.
				if (panel.GetComponent<Button>() != null && panel.GetComponentsInChildren<Text>().Length == 0) { loose.Add(line.ToString().Trim()); continue; }
				if (line.Length > 0) sb.Append("  ").Append(panel.name).Append(':').Append(line).AppendLine();
			}
			if (loose.Count > 0) sb.Append("  buttons: ").AppendLine(string.Join(" ", loose));
		}
		SkillButtons(sb);
		// The character's turn angle is reported only in the SkillUpgrade scene, where the model
		// is on display.
		foreach (RotateCharacter c in Live.Select(g => g.GetComponent<RotateCharacter>()).Where(c => c != null && scene == SceneName.SkillUpgrade.ToString()))
			sb.Append("  character ").Append(Clean(c.name)).Append(" shown, turned to ").Append((int)c.transform.rotation.eulerAngles.y).AppendLine("°");
		// The lane grid needs a player controller, so scenes without a GameManager or a player
		// print no lanes.
		if (GameManager.Instance != null && GameManager.Instance.playerController != null) Lanes(sb, GameManager.Instance.playerController);
		return sb.ToString().TrimEnd();
	}

	static IEnumerable<Transform> Children(Transform t)
	{
		for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
	}

	/// <summary>Active texts, marks (images) and buttons under an object, in hierarchy order.</summary>
	static void Describe(Transform t, StringBuilder sb)
	{
		// Skill buttons are skipped here because SkillButtons prints them, grouped by branch.
		if (!t.gameObject.activeInHierarchy || t.GetComponent<SkillButtonController>() != null) return;
		BuffPackController buff = t.GetComponent<BuffPackController>();
		if (buff != null) {
			// A buff pack prints as one token, such as <name 3>, and its children are not visited.
			sb.Append(" <").Append(buff.NameBuff).Append(buff.indexText.enabled ? " " + buff.indexText.text : "").Append('>');
			return;
		}
		Text text = t.GetComponent<Text>();
		// A text counts as red when its red channel exceeds its green channel by more than 0.3.
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			sb.Append(' ').Append(t.name).Append("=\"").Append(text.text).Append('"').Append(text.color.r - text.color.g > 0.3f ? "(red)" : "");
		Image image = t.GetComponent<Image>();
		// A scale other than 1 prints as, for example, " x1.2". The three bars are excluded
		// because their scale is their fill.
		string zoom = t.localScale.x != 1 && !new[] { "HPImg", "MPImg", "expBar" }.Contains(t.name) ? " x" + t.localScale.x.ToString("0.0") : "";
		// The bracketed name is exactly what "click NAME" matches on.
		if (t.GetComponent<Button>() != null) sb.Append(" [").Append(t.name).Append(zoom).Append(']');
		else if (image != null && image.enabled && !new[] { "HPImg", "MPImg", "expBar" }.Contains(t.name))
			sb.Append(" (").Append(t.name).Append(image.sprite != null ? "=" + image.sprite.name : "").Append(')');
		foreach (Transform c in Children(t)) Describe(c, sb);
	}

	static void SkillButtons(StringBuilder sb)
	{
		// Sorting by branch, then position, makes the grouping below print one line per branch in
		// order.
		var buttons = Live.Select(g => g.GetComponent<SkillButtonController>()).Where(s => s != null && s.ButtonId != null)
			.OrderBy(s => s.ButtonId[0]).ThenBy(s => s.ButtonId[1]).ToList();
		foreach (var branch in buttons.GroupBy(s => s.ButtonId[0])) {
			sb.Append("  branch ").Append(branch.Key).Append(':');
			foreach (SkillButtonController s in branch) {
				sb.Append("  ").Append(s.ButtonId[1]).Append(' ').Append(s.skillImg.sprite != null ? s.skillImg.sprite.name : "?");
				if (s.highlightImg.enabled) sb.Append(" *selected*");
				// Any tint other than pure white on the skill image is reported as locked.
				if (s.skillImg.color != Color.white) sb.Append(" locked");
				if (s.skillPointText.enabled) sb.Append(" (").Append(s.skillPointText.text).Append("pt ").Append(s.coinText.text).Append("c)");
				// Each skill button is expected to have a child named "link" holding an Image.
				Image link = s.transform.Find("link").GetComponent<Image>();
				if (link.enabled) sb.Append(link.color == Color.white ? " link:open" : " link:locked");
			}
			sb.AppendLine();
		}
	}

	/// <summary>The three lanes from a few rows behind the player to 8 ahead, furthest first.</summary>
	static void Lanes(StringBuilder sb, PlayerController player)
	{
		var cells = new Dictionary<(int, int), List<string>>();
		foreach (GameObject g in Live) {
			string what = Thing(g);
			if (what == null) continue;
			Vector3 p = g.transform.position;
			// Lanes sit at x = -3, 0 and 3, and rows are 3 units of z apart. For example, x = 3.2
			// and z = 13 give lane 2 and row 4, and the object is kept. With x = 1.5, Math.Round
			// gives lane 2, but 1.5 units off centre exceeds 1.4, so the object is skipped.
			int lane = (int)Math.Round((p.x + 3) / 3), row = (int)Math.Round(p.z / 3);
			if (lane < 0 || lane > 2 || Math.Abs(p.x - (lane * 3 - 3)) > 1.4f) continue;
			if (!cells.TryGetValue((lane, row), out List<string> list)) cells[(lane, row)] = list = new List<string>();
			list.Add(what);
		}
		// LocalPos[1] is used as the player's row. Twelve rows print, from 8 ahead down to 3
		// behind, and the player's row is marked with ">".
		int current = player.LocalPos[1];
		sb.AppendLine("  row  | left              | middle            | right");
		for (int row = current + 8; row >= current - 3; row--) {
			sb.Append(row == current ? "> " : "  ").Append(row.ToString().PadLeft(4)).Append(' ');
			for (int lane = 0; lane < 3; lane++) {
				cells.TryGetValue((lane, row), out List<string> list);
				// floor entries are hidden when anything else shares the cell. Repeats collapse,
				// for example to "2xcoin". A cell with a floor only prints "floor", and a cell
				// with no tile object at all prints "hole".
				List<string> things = list?.Where(x => x != "floor").ToList() ?? new List<string>();
				string cell = things.Count > 0 ? string.Join("+", things.GroupBy(x => x).Select(x => x.Count() > 1 ? x.Count() + "x" + x.Key : x.Key))
					: list != null ? "floor" : "hole";
				sb.Append("| ").Append(cell.PadRight(18));
			}
			sb.AppendLine();
		}
	}

	/// <summary>What an object standing on a tile shows as, or null for scenery.</summary>
	static string Thing(GameObject g)
	{
		PlayerController me = g.GetComponent<PlayerController>();
		// A sinking state is reported ahead of an untouchable state when both hold.
		if (me != null) return me.IsPull ? "PLAYER(sinking)" : me.IsImmortal ? "PLAYER(untouchable)" : "PLAYER";
		EnemyController enemy = g.GetComponent<EnemyController>();
		// Dead enemies are left out of the grid. Health is shown only above 1, for example
		// "MeleeEnemy(2hp)".
		if (enemy != null) return enemy.IsDie ? null : Clean(g.name) + (enemy.HealthPoint > 1 ? "(" + enemy.HealthPoint + "hp)" : "");
		if (g.GetComponent<GroundController>() != null || g.GetComponent<SandyPitController>() != null
			|| g.GetComponent<MoveVerGroundController>() != null || g.GetComponent<GraveObjectController>() != null) return Clean(g.name);
		// A coin or power-up whose collider is off returns null, so it does not appear in the
		// grid.
		if (g.GetComponent<CoinController>() != null) return g.GetComponent<Collider>().enabled ? "coin" : null;
		CollectObjectController power = g.GetComponent<CollectObjectController>();
		if (power != null) return g.GetComponent<Collider>().enabled ? Clean(g.name) : null;
		if (g.GetComponent<SquareGroundController>() != null) return "floor";
		if (g.GetComponent<FiredObjectController>() != null) return Clean(g.name);
		if (g.GetComponent<SpiritController>() != null) return "spirit";
		// Aim markers are recognised by their name prefix alone.
		if (g.name.StartsWith("AimEffect")) return "aimed";
		return null;
	}
	#endregion
}
