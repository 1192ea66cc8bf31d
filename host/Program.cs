// The start: plays Unity's part for the game. Registers the scenes, loads "Start" as the player's first scene, then
// runs frames and reads typed commands from standard input, one per line:
//   call Type.Method [args]   a public method of the live component of that type, or a static one; a pointer event may be left out
//                             or given as the drag's movement x y
//   click NAME[#n]            the n-th active Button named NAME fires onClick; with no such button, a tap on NAME
//   wait SECONDS              runs frames of game time, 50 a second
//   show [NAME]               prints the loaded scene's active objects with the texts they display
//   quit
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Engine.Boot("Start");
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Run(line, Console.Out)) break;
		}
		return 0;
	}

	/// <summary>Runs one command; false when it asks to quit.</summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (words[0])
			{
				case "call": Call(rest, output); break;
				case "click": Click(rest, output); break;
				case "wait": Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture)); break;
				case "show": output.Write(Show(rest)); break;
				case "quit": Application.Quit(); return false;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e)
		{
			output.WriteLine("command failed: " + (e.InnerException ?? e).Message);
		}
		return true;
	}

	static void Call(string text, TextWriter output)
	{
		string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int dot = parts[0].LastIndexOf('.');
		string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
		Type type = FindType(typeName);
		if (type == null) { output.WriteLine("no type " + typeName); return; }
		string[] args = parts.Skip(1).ToArray();
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
			.Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional && p.ParameterType != typeof(PointerEventData)) <= args.Length && m.GetParameters().Sum(p => p.ParameterType == typeof(PointerEventData) ? 2 : 1) >= args.Length)
			.OrderBy(m => Math.Abs(m.GetParameters().Length - args.Length)).FirstOrDefault();
		if (method == null) { output.WriteLine("no method " + parts[0] + " taking " + args.Length + " argument(s)"); return; }
		object target = null;
		if (!method.IsStatic)
		{
			target = Live(type);
			if (target == null) { output.WriteLine("no active " + typeName + " in the loaded scenes"); return; }
		}
		var ps = method.GetParameters();
		int next = 0;
		object[] values = ps.Select(p => p.ParameterType == typeof(PointerEventData) && next + 1 < args.Length ? new PointerEventData(EventSystem.current) { delta = new Vector2(float.Parse(args[next++], CultureInfo.InvariantCulture), float.Parse(args[next++], CultureInfo.InvariantCulture)) }
			: next < args.Length ? Convert(args[next++], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : Default(p.ParameterType)).ToArray();
		object result = method.Invoke(target, values);
		if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
		else if (method.ReturnType != typeof(void)) output.WriteLine(result ?? "null");
	}

	static Type FindType(string name) =>
		AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Game" || a.GetName().Name == "Stubs")
			.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

	static object Default(Type t)
	{
		if (t == typeof(PointerEventData)) return new PointerEventData(EventSystem.current);
		return t.IsValueType ? Activator.CreateInstance(t) : null;
	}

	static object Convert(string text, Type t)
	{
		if (t == typeof(string)) return text;
		if (t.IsEnum) return Enum.Parse(t, text, true);
		if (typeof(Component).IsAssignableFrom(t)) return FindActive(text)?.GetComponent(t);
		if (t == typeof(GameObject)) return FindActive(text);
		return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
	}

	static GameObject FindActive(string name, int index = 1) =>
		Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(g => g.name == name).Skip(index - 1).FirstOrDefault();

	static void Click(string text, TextWriter output)
	{
		string name = text;
		int n = 1;
		int hash = text.LastIndexOf('#');
		if (hash > 0) { name = text.Substring(0, hash); n = int.Parse(text.Substring(hash + 1)); }
		Button button = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Button>()).Where(b => b.name == name && b.isActiveAndEnabled).Skip(n - 1).FirstOrDefault();
		if (button != null)
		{
			if (!button.interactable) output.WriteLine(name + " is not interactable");
			else button.onClick.Invoke();
			return;
		}
		// No button of that name: a tap on the object (its pointer handlers) and on the screen.
		GameObject target = FindActive(name, n);
		var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
		Input.SetMouseButton(0, true);
		if (target != null) foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		if (target != null)
		{
			foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
			foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		}
		Engine.Frame();
	}

	/// <summary>The live component of this type: an active one, else one on a switched-off object of the loaded scenes, as a
	/// button wired in the scene reaches it.</summary>
	public static UnityEngine.Object Live(Type type) =>
		UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() ?? Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(type.IsInstanceOfType);

	/// <summary>The active objects of the loaded scenes, indented by depth, with the texts they show.</summary>
	public static string Show(string name)
	{
		var sb = new StringBuilder();
		var roots = string.IsNullOrEmpty(name) ? Engine.Roots.Where(r => r.activeInHierarchy) : new[] { FindActive(name) }.Where(g => g != null && g.activeInHierarchy);
		sb.AppendLine("[scene " + Engine.ActiveScene.name + "]");
		foreach (var root in roots) Show(root.transform, 0, sb);
		return sb.ToString();
	}

	/// <summary>Prints the object if it shows something (a text, a button, a slider, a bar, a bike's turn, its parts' colours) or holds something that does; not
	/// when scaled to nothing with no animation playing to grow it (a panel closed that way).</summary>
	static void Show(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero && t.GetComponent<Animation>()?.isPlaying != true) return;
		string label = t.name;
		bool shows = false;
		var text = t.GetComponent<Text>();
		if (text != null && text.enabled && text.text.Length > 0) { label += " \"" + text.text.Replace("\n", " ") + "\""; shows = true; }
		var tmp = t.GetComponent<TMPro.TMP_Text>();
		if (tmp != null && tmp.text.Length > 0) { label += " \"" + tmp.text + "\""; shows = true; }
		var slider = t.GetComponent<Slider>();
		if (slider != null) { label += " [" + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]"; shows = true; }
		var image = t.GetComponent<Image>();
		if (image != null && image.type == Image.Type.Filled) { label += " [" + (int)Math.Round(image.fillAmount * 100) + "%]"; shows = true; }
		if (t.GetComponent<BikeBuilder>() != null) { label += " [turned " + (int)Math.Round(Mathf.DeltaAngle(0, t.localEulerAngles.z)) + "°]"; shows = true; }
		var part = t.GetComponent<Renderer>();
		if (part != null && part.enabled && t.GetComponentInParent<BikeBuilder>() != null) { label += " [" + string.Join(" ", part.materials.Select(m => "#" + ColorUtility.ToHtmlStringRGB(m.color))) + "]"; shows = true; }
		var button = t.GetComponent<Button>();
		if (button != null) { label += button.interactable ? " (button)" : " (button, off)"; shows = true; }
		var below = new StringBuilder();
		foreach (Transform child in t) Show(child, depth + 1, below);
		if (!shows && below.Length == 0) return;
		sb.Append(' ', depth * 2).AppendLine(label);
		sb.Append(below);
	}
}
