/*
 * Drives the stub engine from typed commands. The constructor resets the engine on a device
 * folder, registers every scene, attaches PhoneSide and loads the first scene. Execute turns each
 * line into a label edit, key press, message send, wait or level load, and most of these run one
 * Step so the effect shows at once. Step advances the engine by FrameTime and, when RealTime is
 * set, sleeps off the rest of the frame. Find resolves slash paths against active scene objects,
 * and Show and ShowObject print what those objects hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Stubs;
using UnityEngine;

/// <summary>
/// The engine's part that a person drives: typed commands become the events that a scene's
/// buttons, tweens, animations, keys and physics would send.
/// </summary>
public class Host
{
	/// <summary>
	/// Seconds per frame given to Engine.Step; Wait divides by it, so at 1/60 a wait of 0.5 runs 30
	/// frames.
	/// </summary>
	public float FrameTime = 1f / 60f;
	/// <summary>Frames run at real-time pace (the example); tests step as fast as they can.</summary>
	public bool RealTime;

	public Host(string deviceFolder, string scene)
	{
		Engine.Reset(deviceFolder);
		// Scenes.RegisterAll must run before LoadScene so the named scene has a builder to load.
		Scenes.RegisterAll();
		PhoneSide.Attach();
		Engine.LoadScene(scene);
	}

	public void Step()
	{
		long start = Environment.TickCount64;
		Engine.Step(FrameTime);
		if (RealTime)
		{
			// Milliseconds left in the frame. At 1/60 the budget is (int)16.67 = 16 ms, so a 5 ms
			// step sleeps 11; a step longer than the budget gives zero or less and no sleep.
			int left = (int)(FrameTime * 1000) - (int)(Environment.TickCount64 - start);
			if (left > 0) Thread.Sleep(left);
		}
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public string Execute(string line)
	{
		// At most two parts, the command word and the rest, so arguments keep their inner spaces;
		// a blank line yields no words and prints nothing.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			// Up to three words: object path, method name and one optional argument that may
			// itself contain spaces.
			case "click": return Click(rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
			case "type":
			{
				// No RemoveEmptyEntries, so the text after the first space is kept as typed; "type
				// Name" with no text clears the label.
				string[] parts = rest.Split(' ', 2);
				UILabel label = Find(parts[0])?.GetComponent<UILabel>();
				if (label == null) return "no label " + parts[0];
				// No Step follows, so scripts only see the new text on the next frame that runs.
				label.text = parts.Length > 1 ? parts[1] : "";
				return "";
			}
			case "key":
				// Case-insensitive, so "key escape" matches KeyCode.Escape; one frame then runs
				// with the key pressed.
				if (!Enum.TryParse(rest, true, out KeyCode key)) return "no key " + rest;
				Engine.PressKey(key);
				Step();
				return "";
			case "trigger": return Trigger(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			case "wait":
				// Invariant culture, so "0.5" parses the same on every locale; text that is not a
				// number throws FormatException.
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "load":
				Application.LoadLevel(rest);
				Step();
				return "";
			case "show": return rest.Length == 0 ? Show() : ShowObject(rest);
			default: return "unknown command " + words[0];
		}
	}

	public void Wait(float seconds)
	{
		// Rounds to whole frames: 0.5 s at 1/60 gives 30 steps, and anything under half a frame
		// gives none.
		for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step();
	}

	/// <summary>The active object of that name; "a/b" names b under a.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		// Matching starts from the last name, so "a/b" finds an active b with a as any ancestor,
		// not only as its parent; the first match in SceneObjects order wins.
		return Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, names, names.Length - 1));
	}

	static bool Matches(Transform t, string[] names, int i)
	{
		// Names are checked from last to first: names[i] must be t's own name, and names[i-1] must
		// match some ancestor higher up. For "Root/Panel/Label", the object must be Label with a
		// Panel above it and a Root above that.
		if (t.name != names[i]) return false;
		if (i == 0) return true;
		for (Transform p = t.parent; p != null; p = p.parent)
			if (Matches(p, names, i - 1)) return true;
		return false;
	}

	/// <summary>A disabled button sends nothing; otherwise the object, or the nearest parent that has the method, receives it.</summary>
	string Click(string[] args)
	{
		if (args.Length < 2) return "usage: click OBJECT METHOD [ARG]";
		GameObject go = Find(args[0]);
		if (go == null) return "no active object " + args[0];
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return args[0] + " is disabled";
		object[] arg = args.Length > 2 ? new object[] { args[2] } : Array.Empty<object>();
		// Tries the object and then each parent in turn; the first one that Engine.Send reports as
		// a receiver gets the message, and a frame runs. Only a UIButton on the named object
		// itself can block the click.
		for (Transform t = go.transform; t != null; t = t.parent)
			if (Engine.Send(t.gameObject, args[1], arg)) { Step(); return ""; }
		return "no receiver for " + args[1];
	}

	string Trigger(string[] args)
	{
		if (args.Length < 1) return "usage: trigger OBJECT [OTHER]";
		GameObject go = Find(args[0]);
		// With one name, the other party is GameGlobals.playerCar, so "trigger CheckPoint3" acts
		// as the player's car entering that checkpoint.
		GameObject other = args.Length > 1 ? Find(args[1]) : GameGlobals.playerCar;
		if (go == null || other == null) return "no active object " + (go == null ? args[0] : args[1]);
		Collider mine = go.GetComponent<Collider>(), theirs = other.GetComponent<Collider>();
		if (mine == null || theirs == null) return "no collider";
		// As in Unity, if either collider is a trigger, both sides get OnTriggerEnter with the
		// other's collider. Two solid colliders instead get OnCollisionEnter with a Collision
		// naming the other collider.
		if (mine.isTrigger || theirs.isTrigger)
		{
			Engine.Send(go, "OnTriggerEnter", theirs);
			Engine.Send(other, "OnTriggerEnter", mine);
		}
		else
		{
			Engine.Send(go, "OnCollisionEnter", new Collision { collider = theirs });
			Engine.Send(other, "OnCollisionEnter", new Collision { collider = mine });
		}
		Step();
		return "";
	}

	/// <summary>The screen: each active object's label text and sprite.</summary>
	public static string Show()
	{
		var sb = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		foreach (GameObject g in Engine.SceneObjects.Where(g => g.activeInHierarchy))
		{
			UILabel label = g.GetComponent<UILabel>();
			UISprite sprite = g.GetComponent<UISprite>();
			UIButton button = g.GetComponent<UIButton>();
			bool panel = g.GetComponent<UIPanel>() != null;
			// Only objects with a label, sprite, button or panel are listed.
			if (label == null && sprite == null && button == null && !panel) continue;
			sb.Append(Path(g.transform));
			if (panel) sb.Append(" (panel)");
			// Newlines are escaped so each object stays on one output line.
			if (label != null) sb.Append(": \"" + label.text.Replace("\n", "\\n") + "\"");
			if (sprite != null) sb.Append(" [sprite " + sprite.spriteName + ", " + sprite.color + "]");
			if (button != null && !button.isEnabled) sb.Append(" (disabled)");
			sb.Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// Builds the full path from the root, such as "UI Root/uiPanelMain/x", which Find accepts
	/// back.
	/// </summary>
	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	/// <summary>The public fields of the object's components, each renderer's colour and whether each sound plays.</summary>
	public static string ShowObject(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no active object " + path;
		var sb = new StringBuilder(Path(go.transform) + " tag=" + go.tag + " position=" + go.transform.position + "\n");
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			sb.Append("  " + c.GetType().Name + ":");
			// Only public instance fields are listed, not properties, which is why the renderer
			// colour and audio isPlaying are added by hand below.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				sb.Append(" " + f.Name + "=" + Describe(f.GetValue(c)));
			if (c is Renderer renderer) sb.Append(" color=" + renderer.material.color);
			if (c is AudioSource audio) sb.Append(" isPlaying=" + audio.isPlaying);
			sb.Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// The null check uses UnityEngine.Object equality, so a destroyed object that is still
	/// referenced prints null. Floats print with at most two decimals, so 1/3 prints as 0.33, and
	/// arrays print element by element.
	/// </summary>
	static string Describe(object v) => v switch
	{
		null => "null",
		UnityEngine.Object o => o == null ? "null" : o.name,
		float f => f.ToString("0.##", CultureInfo.InvariantCulture),
		Array a => "[" + string.Join(", ", a.Cast<object>().Select(Describe)) + "]",
		_ => v.ToString(),
	};
}
