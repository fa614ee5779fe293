/*
 * Runs the game headless from a script on standard input. Main sets application values and the
 * purchase catalog, registers four scene builders with Engine and loads the scene named by the
 * first argument, or "Menu" without one. It then reads commands until input ends or Engine.quit is
 * set. Split breaks each line into words, and Run finds objects by name through All and Walk and
 * acts on them or on Input. Run returns null on success or an error message, which Main prints
 * after "! ".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads the first one and plays it from commands typed on standard input.
/// </summary>
static class Program
{
	/// <summary>
	/// Invariant culture makes numbers parse and print with a dot whatever the machine's locale is.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	static void Main(string[] args)
	{
		Application.version = "1.0.3";
		Application.identifier = "com.example.shootemup";
		UnityPurchasing.catalog = new Dictionary<string, string> { { "crystal_100", "$0.99" }, { "crystal_550", "$4.99" }, { "crystal_1200", "$9.99" } };
		Engine.RegisterScene("Menu", MenuScene.Build);
		Engine.RegisterScene("Shelter", StoryScenes.BuildShelter);
		Engine.RegisterScene("Prologue", StoryScenes.BuildPrologue);
		Engine.RegisterScene("Main", MainScene.Build);
		Engine.LoadFirstScene(args.Length > 0 ? args[0] : "Menu");
		// Three frames run before the first command is read.
		Frames(3);
		string line;
		// Engine.quit is tested before each read, so a command that quits ends the loop without
		// reading another line.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			List<string> w = Split(line);
			// Blank lines and lines whose first word starts with "#" are neither echoed nor run.
			if (w.Count == 0 || w[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			string err = Run(w);
			if (err != null)
				Console.WriteLine("! " + err);
		}
	}

	/// <summary>
	/// Stops early once a step sets Engine.quit.
	/// </summary>
	static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.quit; i++)
			Engine.Step();
	}

	/// <summary>
	/// Splits on whitespace outside double quotes. Quote characters are dropped and only toggle the
	/// mode, so: tap "Play Button" gives [tap, Play Button]. An unclosed quote runs to the end of
	/// the line.
	/// </summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder sb = null;
		bool quoted = false;
		foreach (char c in line)
		{
			// Creating the builder at a quote keeps "" as an empty word instead of dropping it.
			if (c == '"') { quoted = !quoted; sb = sb ?? new StringBuilder(); }
			else if (char.IsWhiteSpace(c) && !quoted) { if (sb != null) words.Add(sb.ToString()); sb = null; }
			else (sb = sb ?? new StringBuilder()).Append(c);
		}
		if (sb != null)
			words.Add(sb.ToString());
		return words;
	}

	/// <summary>
	/// True only when word i exists and parses as an invariant-culture float. Otherwise f stays 0.
	/// </summary>
	static bool Num(List<string> w, int i, out float f)
	{
		f = 0;
		return w.Count > i && float.TryParse(w[i], NumberStyles.Float, Inv, out f);
	}

	static IEnumerable<GameObject> All(bool visible = false)
	{
		// ToList copies the roots first, so roots added or removed while the sequence is consumed
		// do not disturb the loop.
		foreach (GameObject root in Engine.Roots.ToList())
			foreach (GameObject go in Walk(root, visible))
				yield return go;
	}

	/// <summary>Active objects in hierarchy order; visible: not under a faded-out CanvasGroup.</summary>
	static IEnumerable<GameObject> Walk(GameObject go, bool visible)
	{
		// An inactive object, or with visible set one whose CanvasGroup alpha is 0, is skipped
		// together with its whole subtree. The walk is depth-first, parent before children.
		CanvasGroup g = go ? go.GetComponent<CanvasGroup>() : null;
		if (!go || !go.activeInHierarchy || visible && g != null && g.alpha == 0)
			yield break;
		yield return go;
		foreach (Transform child in go.transform)
			foreach (GameObject o in Walk(child.gameObject, visible))
				yield return o;
	}

	/// <summary>
	/// Returns the first active object with this name that carries a T. A same-named object without
	/// T does not stop the search.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		return All().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	static string Run(List<string> w)
	{
		string cmd = w[0];
		float x, y;
		switch (cmd)
		{
			case "tap":
				if (w.Count < 2) return "tap NAME";
				// Only interactable buttons qualify, so a disabled duplicate does not hide an
				// enabled button with the same name.
				Button b = All().Where(g => g.name == w[1]).Select(g => g.GetComponent<Button>()).FirstOrDefault(c => c != null && c.interactable);
				if (b == null)
					return Find<Button>(w[1]) != null ? "button \"" + w[1] + "\" is not interactable" : "no active button \"" + w[1] + "\"";
				// The click is wrapped in a touch marked as over UI, held for one Step. Together
				// with the frame after the switch, a tap costs two frames.
				Input.TouchDown(Vector2.zero, overUI: true);
				b.onClick.Invoke();
				Engine.Step();
				Input.TouchUp();
				break;
			case "type":
				if (w.Count < 2) return "type NAME TEXT";
				InputField field = Find<InputField>(w[1]);
				if (field == null) return "no active input field \"" + w[1] + "\"";
				// The remaining words are joined by single spaces. With no text the field is
				// cleared.
				field.text = string.Join(" ", w.Skip(2));
				break;
			case "slide":
				Slider slider = w.Count > 1 ? Find<Slider>(w[1]) : null;
				if (slider == null) return "no active slider \"" + (w.Count > 1 ? w[1] : "") + "\"";
				if (!Num(w, 2, out x)) return "bad number";
				slider.value = x;
				break;
			case "touch":
			case "move":
				// Both touch and move need two numbers, x then y.
				if (!Num(w, 1, out x) || !Num(w, 2, out y)) return "bad number";
				if (cmd == "touch") Input.TouchDown(new Vector2(x, y));
				else Input.TouchMove(new Vector2(x, y));
				break;
			case "release":
				Input.TouchUp();
				break;
			case "key":
				if (w.Count < 2) return "key NAME";
				Input.PressButton(w[1]);
				break;
			case "wait":
				// Seconds become frames at 60 per second: wait 1.5 runs 90 frames. It returns
				// early, so no extra frame is added.
				if (!Num(w, 1, out x) || x < 0) return "bad number";
				Frames((int)Math.Round(x * 60));
				return null;
			case "show":
				if (w.Count < 2)
				{
					// Lists the active scene and every enabled Text on visible objects, one per
					// line.
					Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
					foreach (GameObject g in All(true))
						foreach (Text t in g.GetComponents<Text>())
							if (t.enabled)
								Console.WriteLine("  " + g.name + ": " + Esc(t.text));
					return null;
				}
				GameObject o = All().FirstOrDefault(g => g.name == w[1]);
				if (o == null) return "no active object \"" + w[1] + "\"";
				Show(o, "");
				return null;
			default:
				return "unknown command \"" + cmd + "\"";
		}
		// Each acting command ends with one frame, so the next command sees its effect.
		Frames(1);
		return null;
	}

	/// <summary>
	/// Newlines are escaped so each entry stays on one output line. Null prints as empty.
	/// </summary>
	static string Esc(string s)
	{
		return (s ?? "").Replace("\n", "\\n");
	}

	static string Col(Color c)
	{
		return string.Format(Inv, "({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
	}

	static void Show(GameObject go, string indent)
	{
		StringBuilder sb = new StringBuilder(indent + go.name);
		// World position is printed only for objects without a RectTransform.
		if (!(go.transform is RectTransform))
			sb.Append(string.Format(Inv, " pos=({0:0.##},{1:0.##})", go.transform.position.x, go.transform.position.y));
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Text t) sb.Append(" text=\"" + Esc(t.text) + "\" color=" + Col(t.color));
			else if (c is Image i) sb.Append(" sprite=" + (i.sprite ? i.sprite.name : "none") + " color=" + Col(i.color) + (i.fillAmount < 1 ? string.Format(Inv, " fill={0:0.##}", i.fillAmount) : ""));
			else if (c is SpriteRenderer r) sb.Append(" sprite=" + (r.sprite ? r.sprite.name : "none") + " color=" + Col(r.color));
			else if (c is Slider s) sb.Append(string.Format(Inv, " value={0:0.##}", s.value));
			else if (c is InputField f) sb.Append(" input=\"" + f.text + "\"");
			else if (c is Button b) sb.Append(" interactable=" + b.interactable);
			else if (c is CanvasGroup g) sb.Append(string.Format(Inv, " alpha={0:0.##}", g.alpha));
			else if (c is AudioSource a) sb.Append(" clip=" + (a.clip ? a.clip.name : "none") + string.Format(Inv, " volume={0:0.##}", a.volume) + (a.isPlaying ? " playing" : ""));
			// Marks disabled Graphic or Selectable components. Other disabled components get no
			// mark.
			if (c is Behaviour h && !h.enabled && (c is Graphic || c is Selectable)) sb.Append(" (off)");
		}
		Console.WriteLine(sb);
		// Children are filtered by activeSelf, so an inactive child hides its subtree.
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf)
				Show(child.gameObject, indent + "  ");
	}
}
