using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: registers the scene builders, loads the first scene, runs frames at 60 a second
/// and carries out typed commands between them.
/// </summary>
public class GameHost
{
	public const float FrameTime = 1f / 60f;

	readonly TextWriter output;
	readonly List<(int frame, Action action)> timers = new List<(int, Action)>();
	int frame, waitUntil;

	public GameHost(TextWriter output)
	{
		this.output = output;
	}

	public bool Quit { get { return Application.isQuitting; } }
	public bool Waiting { get { return frame < waitUntil; } }

	/// <summary>Registers the scenes (menuScene is build index 0, levelScene 1) and loads the first.</summary>
	public void Start()
	{
		Engine.Reset();
		Assets.Create();
		Debug.sink = output.WriteLine;
		SceneManager.Register("menuScene", MenuScene.Build);
		SceneManager.Register("levelScene", LevelScene.Build);
		SceneManager.LoadScene(0);
	}

	/// <summary>One frame, then any hold whose time is up is released.</summary>
	public void Step()
	{
		Engine.Frame(FrameTime);
		frame++;
		foreach (var t in timers.Where(t => t.frame <= frame).ToList())
		{
			timers.Remove(t);
			t.action();
		}
	}

	/// <summary>Runs frames until a wait or hold is over (tests use it instead of the clock).</summary>
	public void Settle()
	{
		while ((Waiting || timers.Count > 0) && !Quit) Step();
	}

	static int Frames(string seconds)
	{
		return Math.Max(1, (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / FrameTime));
	}

	void Hold(string control, string[] args, int secondsArg)
	{
		Input.Set(control, true);
		timers.Add((frame + (args.Length > secondsArg ? Frames(args[secondsArg]) : 1), () => Input.Set(control, false)));
	}

	/// <summary>Carries out one typed command.</summary>
	public void Execute(string line)
	{
		string[] args = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return;
		try
		{
			Run(args);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			output.WriteLine("? " + line + ": " + e.Message);
		}
		catch (Exception e)
		{
			// A script that throws in a UI handler is logged and the game goes on, as in Unity.
			Debug.LogException(e);
		}
	}

	void Run(string[] args)
	{
		string rest = args.Length > 1 ? string.Join(" ", args.Skip(1)) : "";
		switch (args[0])
		{
			case "click": Click(Resolve(rest)); break;
			case "type": TypeText(args); break;
			case "toggle": Find<Toggle>(args[1]).isOn = args[2] == "on"; break;
			case "slide": Find<Slider>(args[1]).value = float.Parse(args[2], CultureInfo.InvariantCulture); break;
			case "select": Find<Dropdown>(args[1]).value = int.Parse(args[2]); break;
			case "key": Hold("key:" + Enum.Parse(typeof(KeyCode), args[1], true), args, 2); break;
			case "button": Hold("button:" + args[1], args, 2); break;
			case "axis": Axis(args); break;
			case "mouse": Mouse(args); break;
			case "hover": Hover(rest); break;
			case "drag": Drag(args); break;
			case "wait": waitUntil = frame + Frames(args[1]); break;
			case "show": Show(Resolve(rest)); break;
			case "ls": List(rest); break;
			case "quit": Application.Quit(); break;
			default: output.WriteLine("? unknown command " + args[0] + " (click, type, toggle, slide, select, key, button, axis, mouse, hover, drag, wait, show, ls, quit)"); break;
		}
	}

	void TypeText(string[] args)
	{
		InputField field = Find<InputField>(args[1]);
		field.text = args.Length > 2 ? args[2] : "";
		field.onEndEdit.Invoke(field.text);
	}

	void Axis(string[] args)
	{
		string[] parts = args[2].Split(' ');
		Input.SetAxis(args[1], float.Parse(parts[0], CultureInfo.InvariantCulture));
		int frames = parts.Length > 1 ? Frames(parts[1]) : 1;
		timers.Add((frame + frames, () => Input.SetAxis(args[1], 0)));
	}

	void Mouse(string[] args)
	{
		string[] parts = args[2].Split(' ');
		Input.mousePosition = new Vector3(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(parts[0], CultureInfo.InvariantCulture), 0);
		if (parts.Length > 1) Hold("mouse:" + parts[1], new string[0], 1);
	}

	/// <summary>
	/// An object by its path from a root ("Canvas/MainMenu/Quit"), active or not; "Name#2" is the second of
	/// several siblings with that name.
	/// </summary>
	public static GameObject Resolve(string path)
	{
		IEnumerable<GameObject> level = Engine.Roots();
		GameObject found = null;
		foreach (string part in path.Trim('/').Split('/'))
		{
			string[] nameAndIndex = part.Split('#');
			found = level.Where(g => g.name == nameAndIndex[0]).Skip(nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) - 1 : 0).FirstOrDefault();
			if (found == null) throw new ArgumentException("no object at " + path);
			level = found.transform.Cast<Transform>().Select(t => t.gameObject);
		}
		return found;
	}

	static T Find<T>(string path) where T : Component
	{
		T c = Resolve(path).GetComponent<T>();
		if (c == null) throw new ArgumentException(path + " has no " + typeof(T).Name);
		return c;
	}

	void Click(GameObject target)
	{
		if (!target.activeInHierarchy) { output.WriteLine(Path(target) + " is not shown"); return; }
		Button button = target.GetComponent<Button>();
		if (button != null && !button.interactable) output.WriteLine(Path(target) + " is not interactable");
		// As Unity does, every click handler on the object gets the click (a button presses itself).
		var data = new PointerEventData { position = Input.mousePosition };
		foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
	}

	void Hover(string path)
	{
		GameObject target = Resolve(path);
		var data = new PointerEventData { position = Input.mousePosition };
		foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
		timers.Add((frame + 1, () =>
		{
			foreach (IPointerExitHandler h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
		}));
	}

	/// <summary>
	/// drag FROM TO: begin, drag and end on the source, drop on the target. Onto a drop target the pointer is at the
	/// mouse position; onto anything else (a place in a row) it is carried from FROM to just past TO's middle.
	/// </summary>
	void Drag(string[] args)
	{
		string[] paths = string.Join(" ", args.Skip(1)).Split(' ');
		GameObject from = Resolve(paths[0]), to = Resolve(paths[1]);
		// As in Unity, only a shown object with a drag handler can be dragged.
		if (!from.activeInHierarchy || from.GetComponents<IDragHandler>().Length == 0) { output.WriteLine(Path(from) + " cannot be dragged"); return; }
		var data = new PointerEventData { position = Input.mousePosition, pointerDrag = from };
		bool carried = to.GetComponents<IDropHandler>().Length == 0;
		Vector3 start = from.transform.position, end = to.transform.position;
		if (carried) data.position = start;
		foreach (IPointerDownHandler h in from.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
		foreach (IBeginDragHandler h in from.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
		if (carried) data.position = end + (end - start).normalized;
		foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(data);
		foreach (IDropHandler h in to.GetComponents<IDropHandler>()) h.OnDrop(data);
		foreach (IEndDragHandler h in from.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
	}

	static string Path(GameObject g)
	{
		Transform parent = g.transform.parent;
		IEnumerable<GameObject> siblings = parent == null ? Engine.Roots() : parent.Cast<Transform>().Select(t => t.gameObject);
		var same = siblings.Where(x => x.name == g.name).ToList();
		string name = same.Count > 1 ? g.name + "#" + (same.IndexOf(g) + 1) : g.name;
		return parent == null ? name : Path(parent.gameObject) + "/" + name;
	}

	/// <summary>What a person would read off an object: its state and the values of its UI parts.</summary>
	public static string Describe(GameObject g)
	{
		var parts = new List<string> { Path(g), g.activeInHierarchy ? "shown" : "hidden" };
		// Where a thing in the world is (the ship, the units); UI parts have no place in it.
		if (!(g.transform is RectTransform)) parts.Add("at=" + g.transform.position);
		foreach (Component c in g.GetComponents<Component>())
		{
			if (c is Text text) parts.Add("text=\"" + text.text + "\"");
			else if (c is InputField input) parts.Add("input=\"" + input.text + "\"");
			else if (c is Slider slider) parts.Add("value=" + slider.value.ToString(CultureInfo.InvariantCulture));
			else if (c is Toggle toggle) parts.Add(toggle.isOn ? "on" : "off");
			else if (c is Dropdown dropdown) parts.Add("selected=" + dropdown.value + (dropdown.options.Count > dropdown.value ? " \"" + dropdown.options[dropdown.value].text + "\"" : ""));
			else if (c is Button button) parts.Add((button.interactable ? "button" : "button(disabled)") + " \"" + button.GetComponentInChildren<Text>(true)?.text + "\"");
			else if (c is AudioSource audio) parts.Add("audio clip=" + (audio.clip == null ? "none" : audio.clip.name) + " volume=" + audio.volume.ToString("0.00", CultureInfo.InvariantCulture) + (audio.isPlaying ? " playing" : ""));
		}
		return string.Join(" ", parts);
	}

	void Show(GameObject g)
	{
		output.WriteLine(Describe(g));
		if (g.GetComponent<Button>() != null) return;
		foreach (Transform child in g.transform)
			foreach (Text t in child.GetComponents<Text>()) output.WriteLine("  " + child.name + ": \"" + t.text + "\"");
	}

	void List(string path)
	{
		IEnumerable<GameObject> items = path == "" ? Engine.Roots() : Resolve(path).transform.Cast<Transform>().Select(t => t.gameObject);
		foreach (GameObject g in items) output.WriteLine(Describe(g));
	}

	/// <summary>The real-time loop: 60 frames a second, commands from the reader between frames.</summary>
	public void Run(TextReader input)
	{
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string l;
			while ((l = input.ReadLine()) != null) lines.Add(l);
			lines.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!Quit)
		{
			string line;
			if (!Waiting && lines.TryTake(out line))
			{
				// A command, then a moment for the game to answer before the next, as a person types.
				waitUntil = frame + 2;
				Execute(line);
			}
			if (lines.IsCompleted && !Waiting && timers.Count == 0) break;
			Step();
			int sleep = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
	}
}
