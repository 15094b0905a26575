// The host: builds the scene, runs the frame loop following the clock, and takes the screen and touch input as
// commands from standard input: show, click PATH, type PATH TEXT, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	internal const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		GameScene.Build();
		var input = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) input.Add(line);
			input.CompleteAdding();
		}) { IsBackground = true }.Start();

		var clock = Stopwatch.StartNew();
		double frameEnd = 0;
		while (!FrameLoop.QuitRequested)
		{
			if (input.TryTake(out string command))
			{
				if (!Commands.Run(command, Console.Out)) break;
			}
			else if (input.IsCompleted) break;
			frameEnd += FrameTime;
			FrameLoop.Step(FrameTime);
			double wait = frameEnd - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
		return 0;
	}
}

/// <summary>The screen and touch input of the host, one command a line.</summary>
public static class Commands
{
	/// <summary>Runs one command; false when it asks to quit.</summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		switch (parts[0])
		{
			case "quit":
				return false;
			case "show":
				output.Write(Show());
				break;
			case "wait":
				float seconds = parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1f;
				// A person waiting: frames follow the clock, so the server's answers arrive meanwhile.
				var clock = Stopwatch.StartNew();
				for (int frame = 1; frame * Program.FrameTime <= seconds; frame++)
				{
					FrameLoop.Step(Program.FrameTime);
					double wait = frame * Program.FrameTime - clock.Elapsed.TotalSeconds;
					if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				break;
			case "click":
				output.WriteLine(parts.Length > 1 ? Click(string.Join(" ", parts.Skip(1))) : "click PATH");
				break;
			case "type":
				output.WriteLine(parts.Length > 2 ? Type(parts[1], parts[2]) : "type PATH TEXT");
				break;
			default:
				output.WriteLine("commands: show, click PATH, type PATH TEXT, wait SECONDS, quit");
				break;
		}
		return true;
	}

	/// <summary>The active windows, each with its labels and what can be clicked or typed in, by path.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (IcWindow window in UnityEngine.Object.FindObjectsOfType<IcWindow>())
		{
			sb.AppendLine("window " + window.GetName() + (window.IsLoaded() ? "" : " (not loaded)"));
			ShowContent(window.transform, sb);
		}
		// Panels that the screens put straight on the UI root from a prefab (item information and the like), and the
		// scene's own pieces beside the windows under the UI camera's anchors (message box, register log).
		IcCommonUIManager common = IcCommonUIManager.Instance;
		if (common != null)
			foreach (Transform panel in common.transform)
			{
				if (!panel.gameObject.activeInHierarchy) continue;
				if (panel.GetComponent<Camera>() == null)
				{
					if (OnScreen(panel))
					{
						sb.AppendLine("panel " + panel.name);
						ShowContent(panel, sb);
					}
					continue;
				}
				foreach (Transform anchor in panel)
					foreach (Transform piece in anchor)
						if (piece.gameObject.activeInHierarchy && piece.GetComponent<IcWindow>() == null && piece.GetComponent<IcMessageQueue>() == null
							&& OnScreen(piece))
						{
							sb.AppendLine("panel " + piece.name);
							ShowContent(piece, sb);
						}
			}
		IcMessageQueue queue = CGameWorld.GetUIManager() == null ? null : CGameWorld.GetUIManager().MessageQueue;
		if (queue != null)
			foreach (IcMessageQueueNode node in queue.GetComponentsInChildren<IcMessageQueueNode>())
				sb.AppendLine("message " + node.content);
		return sb.ToString();
	}

	/// <summary>Whether the piece shows anything: a label with text, an input or something to click.</summary>
	static bool OnScreen(Transform root)
	{
		return root.GetComponentsInChildren<UILabel>().Any(l => l.enabled && l.text.Length > 0)
			|| root.GetComponentsInChildren<Transform>().Any(t => t.GetComponent<UIInput>() != null || Clickable(t.gameObject));
	}

	static void ShowContent(Transform root, StringBuilder sb)
	{
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
			if (label.enabled && label.text.Length > 0) sb.AppendLine("  label " + PathOf(label.transform) + ": " + label.text);
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			if (t.GetComponent<UIInput>() != null) sb.AppendLine("  input " + PathOf(t) + ": " + t.GetComponent<UIInput>().text);
			else if (Clickable(t.gameObject)) sb.AppendLine("  button " + PathOf(t));
		}
	}

	static bool Clickable(GameObject go)
	{
		return go.GetComponent<UIEventListener>() != null || go.GetComponent<UIButton>() != null || go.GetComponent<UICheckbox>() != null
			|| go.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);
	}

	/// <summary>A touch on the object: its scripts get OnClick, unless its collider is off, as NGUI's camera would do.</summary>
	public static string Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no active object " + path;
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) return path + " is disabled";
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return "clicked " + path;
	}

	public static string Type(string path, string text)
	{
		GameObject go = Find(path);
		UIInput input = go == null ? null : go.GetComponent<UIInput>();
		if (input == null) return "no input at " + path;
		input.text = text;
		return "typed into " + path;
	}

	/// <summary>The object's path from its root. Rows made from one template share a name: the second and later of
	/// such siblings get "#n" (n counting from 1 among them), as in "opponents/arenaitem(Clone)#3".</summary>
	public static string PathOf(Transform t)
	{
		string step = t.name;
		if (t.parent != null)
		{
			int n = 0;
			foreach (Transform sibling in t.parent)
			{
				if (sibling.name == t.name) n++;
				if (sibling == t) break;
			}
			if (n > 1) step += "#" + n;
		}
		return t.parent == null ? step : PathOf(t.parent) + "/" + step;
	}

	/// <summary>The active object at a path as PathOf writes it, or null.</summary>
	public static GameObject Find(string path)
	{
		string[] steps = path.Split('/');
		Transform at = null;
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (root.parent == null && root.name == steps[0] && root.gameObject.activeInHierarchy) { at = root; break; }
		for (int i = 1; i < steps.Length && at != null; i++)
		{
			string name = steps[i];
			int want = 1, mark = name.LastIndexOf('#');
			if (mark > 0 && int.TryParse(name.Substring(mark + 1), out int n) && n > 0) { want = n; name = name.Substring(0, mark); }
			Transform next = null;
			foreach (Transform child in at)
				if (child.name == name && --want == 0) { next = child; break; }
			at = next;
		}
		return at != null && at.gameObject.activeInHierarchy ? at.gameObject : null;
	}
}
