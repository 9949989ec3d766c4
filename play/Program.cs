// The example host: plays the engine's part for a person. It builds a scene, reads one command a line,
// runs 300 frames (10 s) after each and prints the screen. Prefs outlive the run in prefs.txt.
// Usage: dotnet run --project play [-- SEED [SCENE]]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Turns console lines into input for the engine loop. Prefs load before any scene runs, then the
// seed and the first scene (Main unless one is named) are set. After that, each line's words are
// matched to a command. A command that fails its checks prints why and runs no frames, so the
// screen is not printed again.
PlayerPrefs.Open("prefs.txt");
if (args.Length > 0) UnityEngine.Random.seed = int.Parse(args[0]);
// The scene is built only during the next Engine.Run frame, so a frame must run before Print,
// which needs the scene's root.
Application.LoadLevelAsync(args.Length > 1 ? args[1] : "Main");
Engine.Run(300);
Print();
Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>
{
	["left"] = new Vector2(-1f, 0f), ["right"] = new Vector2(1f, 0f), ["up"] = new Vector2(0f, 1f), ["down"] = new Vector2(0f, -1f),
};
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	int frames = 300;
	int n = 0, row = -1, col = -1;
	float pixels = 110f;
	// number holds when tap has no third word (n stays 0) or that word is a whole number; 'tap X
	// five' fails the tap guard and falls to default.
	bool number = w.Length < 3 || int.TryParse(w[2], out n);
	// Both words must parse and lie in 0..5; 'touch 2 6' leaves cell false and reads as an unknown
	// command.
	bool cell = w.Length > 2 && int.TryParse(w[1], out row) && int.TryParse(w[2], out col) && row >= 0 && row < 6 && col >= 0 && col < 6;
	switch (w[0])
	{
	case "tap" when w.Length > 1 && number:
		Tap(w[1], n);
		break;
	case "toggle" when w.Length > 1:
		// Only a public field of that exact name whose value is a toggle is found; outside the
		// game scene this reports no toggle.
		tk2dUIToggleButton toggle = Root().GetComponent<Game>() is Game g ? typeof(Game).GetField(w[1])?.GetValue(g) as tk2dUIToggleButton : null;
		if (toggle == null)
		{
			Console.WriteLine("no toggle " + w[1]);
			continue;
		}
		if (toggle.enabled && Visible(toggle.gameObject)) toggle.IsOn = !toggle.IsOn;
		break;
	// drag and touch share one body. drag's optional distance defaults to 110, past the 66 pixels
	// that the slide test needs for a move.
	case "drag" when cell && w.Length > 3 && directions.ContainsKey(w[3]) && (w.Length < 5 || float.TryParse(w[4], out pixels)):
	case "touch" when cell && w.Length == 3:
		tk2dSprite tile = Root().GetComponent<Game>() != null ? Game.cells[row, col] : null;
		if (tile == null)
		{
			Console.WriteLine("no tile there");
			continue;
		}
		Vector2 from = new Vector2(tile.transform.position.x, tile.transform.position.y), to = from;
		// touch keeps to equal to from, which EasyTouch.Touch treats as a tap with no drag events.
		if (w[0] == "drag") to = new Vector2(from.x + directions[w[3]].x * pixels, from.y + directions[w[3]].y * pixels);
		EasyTouch.Touch(tile.gameObject, from, to);
		break;
	case "key" when w.Length > 1 && Enum.TryParse(w[1], out KeyCode key):
		Input.Press(key);
		break;
	case "wait" when w.Length > 1 && float.TryParse(w[1], out float seconds):
		// 'wait 2.5' runs 75 frames; 'wait 0.01' truncates to none and only prints.
		frames = (int)(seconds * 30);
		break;
	default:
		Console.WriteLine("unknown command: " + line);
		continue;
	}
	Engine.Run(frames);
	Print();
}

// The scene's own object, which holds the scene's script.
static GameObject Root() => Engine.Objects.FirstOrDefault(o => o.name == Engine.Scene);

// An object is shown only if it and every ancestor are active; activeSelf alone would miss a
// hidden parent.
static bool Visible(GameObject go)
{
	for (Transform t = go.transform; t != null; t = t.parent) if (!t.gameObject.activeSelf) return false;
	return true;
}

// A UI button's press: its message goes to the active scripts that have that method, with the whole number;
// a button on an object that the scripts show and hide is pressed only while that object is shown.
static void Tap(string method, int n)
{
	bool heard = false;
	// A listed message whose holder is not shown is refused before any script runs, as for
	// 'fanPause' while puaseGameObject is hidden.
	if (Scenes.ButtonHolders.TryGetValue(method, out string holder) && !Engine.Objects.Any(o => o.name == holder && Visible(o)))
	{
		Console.WriteLine("no button sends " + method + " here");
		return;
	}
	// The list is copied first, since the called methods can add objects to Engine.Objects.
	foreach (GameObject go in Engine.Objects.Where(Visible).ToArray())
	{
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().Where(b => b.enabled))
		{
			MethodInfo m = Engine.Method(b.GetType(), method);
			ParameterInfo[] p = m?.GetParameters();
			// Only methods taking nothing or one int are called; Engine.Method gives just the
			// first method of that name.
			if (m == null || p.Length > 1 || p.Length == 1 && p[0].ParameterType != typeof(int)) continue;
			heard = true;
			m.Invoke(b, p.Length == 0 ? null : new object[] { n });
		}
	}
	if (!heard) Console.WriteLine("no button sends " + method + " here");
}

static void Print()
{
	Console.WriteLine("== " + Engine.Scene + " ==");
	GameObject root = Root();
	GameObject[] shown = Engine.Objects.Where(Visible).ToArray();
	if (root.GetComponent<Game>() is Game game)
	{
		Console.WriteLine("  " + string.Concat(Enumerable.Range(0, 6).Select(j => j.ToString().PadLeft(9))));
		for (int i = 5; i >= 0; i--)
		{
			Console.Write(i + " ");
			for (int j = 0; j < 6; j++)
			{
				Cell c = Game.cells[i, j]?.GetComponent<Cell>();
				// Dropping the first 10 characters and lowercasing turns CELL_TYPE_NONE into none;
				// '.' marks a slot with no tile or no Cell.
				Console.Write((c == null ? "." : c.Type.ToString().Substring(10).ToLower()).PadLeft(9));
			}
			Console.WriteLine();
		}
		if (game.board != null) Console.WriteLine("empty slot: " + game.board.NullPosIndex.i + "," + game.board.NullPosIndex.j);
		Console.WriteLine("toggles (IsOn): " + string.Join(" ", new[] { "zhanche", "killsr", "pauseButton", "soundButton" }.Select(n => n + "=" + (((tk2dUIToggleButton)typeof(Game).GetField(n).GetValue(game)).IsOn))));
	}
	Console.WriteLine("texts: " + string.Join("  ", shown.Select(o => o.GetComponent<tk2dTextMesh>()).Where(t => t != null).Select(t => t.gameObject.name + "=" + t.shown)));
	// Leaves plain objects such as panels: not the root, not the state objects under up/down
	// buttons, and not objects that draw, toggle or play sound.
	Console.WriteLine("shown: " + string.Join(" ", shown.Where(o => o != root && o.transform.parent?.GetComponent<tk2dUIUpDownButton>() == null && !o.GetComponents<Component>().Any(c => c is tk2dSprite || c is tk2dTextMesh || c is tk2dUIToggleButton || c is tk2dSpriteAnimator || c is tk2dUIProgressBar || c is AudioSource)).Select(o => o.name)));
	if (root.GetComponent<AudioSource>() is AudioSource music) Console.WriteLine("music: " + (music.isPlaying ? "on" : "off"));
	if (root.GetComponent<HelpScript>() is HelpScript help) Console.WriteLine("help page: " + help.helpSprite.spriteName);
	if (root.GetComponent<TutorialAnimController>() != null)
	{
		Console.WriteLine("sprite color: " + root.GetComponent<tk2dSprite>().color + ", clip: " + root.GetComponent<tk2dSpriteAnimator>().CurrentClip?.name + ", effect " + (Engine.Objects.Any(o => o.name == "Effect" && o.activeSelf) ? "shown" : "hidden"));
	}
	if (AndroidJavaObject.Calls.Count > 0) Console.WriteLine("activity: " + string.Join(" ", AndroidJavaObject.Calls));
	// Clearing here makes each print list only the calls made since the one before.
	AndroidJavaObject.Calls.Clear();
	Console.WriteLine();
}
