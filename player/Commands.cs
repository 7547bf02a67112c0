using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	// The typed commands of the start: scene, tree, click, type, call, wait, quit. Tests run the same commands.
	public class Commands
	{
		readonly Action<double> wait;
		public bool Quit;

		// wait runs frames for the given seconds
		public Commands(Action<double> wait)
		{
			this.wait = wait;
		}

		/// <summary>
		/// Every input line gets exactly one reply line. A blank line gives an empty reply, and any
		/// exception becomes an "error: ..." reply, so one bad command never ends the command loop.
		/// </summary>
		public string Run(string line)
		{
			line = line.Trim();
			if (line.Length == 0)
				return "";
			// This splits at the first space only, so the rest keeps its inner spaces. For
			// example, "type Canvas/Name hello world" becomes "type" and "Canvas/Name hello
			// world".
			string[] parts = line.Split(new[] { ' ' }, 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
				case "scene":
					return SceneManager.GetActiveScene().name;
				case "tree":
					return Tree(rest);
				case "click":
					return Click(rest);
				case "type":
					return Type(rest);
				case "call":
					return Call(rest);
				case "wait":
					// The invariant culture makes "0.5" parse the same whatever the machine's
					// locale.
					wait(double.Parse(rest, CultureInfo.InvariantCulture));
					return "ok";
				case "quit":
					Quit = true;
					return "bye";
				default:
					return "unknown command: " + parts[0];
				}
			}
			catch (Exception e)
			{
				// Call invokes methods through reflection, which wraps their exceptions, so the
				// reply shows the inner exception instead.
				return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		// Finds an object by path from the scene's roots, inactive ones too. A part "Name[i]" is the i-th object of that
		// name among its siblings (list cells share their prefab's name).
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			List<Transform> level = EngineHost.SceneRoots().Where(r => r != null).Select(r => r.transform).ToList();
			Transform cur = null;
			foreach (string part in parts)
			{
				string name = part;
				int index = 0;
				int open = part.LastIndexOf('[');
				// The check open > 0 needs a name before the bracket. "Cell[2]" gives name "Cell"
				// and index 2. If the bracket does not hold a number, the whole part is matched as
				// a name with index 0.
				if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
					name = part.Substring(0, open);
				// The index counts only siblings with the same name, in child order, so "Cell[2]"
				// is the third "Cell".
				cur = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
				if (cur == null)
					return null;
				level = Enumerable.Range(0, cur.childCount).Select(i => cur.GetChild(i)).ToList();
			}
			return cur == null ? null : cur.gameObject;
		}

		static GameObject Need(string path)
		{
			GameObject go = Find(path);
			if (go == null)
				throw new ArgumentException("no object at " + path);
			return go;
		}

		string Tree(string path)
		{
			StringBuilder sb = new StringBuilder();
			if (path.Length > 0)
				Print(Need(path).transform, 0, sb);
			else
				foreach (GameObject root in EngineHost.SceneRoots())
					if (root != null)
						Print(root.transform, 0, sb);
			return sb.ToString().TrimEnd();
		}

		static void Print(Transform t, int depth, StringBuilder sb)
		{
			GameObject go = t.gameObject;
			sb.Append(' ', depth * 2).Append(go.name);
			if (!go.activeSelf)
				sb.Append(" (inactive)");
			List<string> comps = new List<string>();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null || c is Transform)
					continue;
				string s = c.GetType().Name;
				if (c is Text)
					s += " \"" + ((Text)c).text + "\"";
				else if (c is InputField)
					s += " \"" + ((InputField)c).text + "\"";
				else if (c is Toggle)
					s += ((Toggle)c).isOn ? " on" : " off";
				comps.Add(s);
			}
			if (comps.Count > 0)
				sb.Append(" [").Append(string.Join(", ", comps)).Append("]");
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++)
				Print(t.GetChild(i), depth + 1, sb);
		}

		static string Click(string path)
		{
			GameObject go = Need(path);
			// Find also reaches inactive objects, so they are refused here rather than clicked.
			if (!go.activeInHierarchy)
				return "inactive: " + path;
			// The order is Button first, then Toggle, then pointer-click handlers; only the first
			// kind found is used.
			Button b = go.GetComponent<Button>();
			if (b != null)
			{
				if (!b.IsInteractable())
					return "not interactable: " + path;
				b.onClick.Invoke();
				return "clicked";
			}
			Toggle tg = go.GetComponent<Toggle>();
			if (tg != null)
			{
				if (!tg.interactable)
					return "not interactable: " + path;
				// Setting isOn raises the toggle's value-changed listeners just as a real click
				// does.
				tg.isOn = !tg.isOn;
				return tg.isOn ? "on" : "off";
			}
			bool done = false;
			foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
			{
				h.OnPointerClick(new PointerEventData(EventSystem.current));
				done = true;
			}
			return done ? "clicked" : "nothing to click at " + path;
		}

		static string Type(string rest)
		{
			// The path ends at the first space, so it cannot hold spaces. The text is everything
			// after that space, spaces included, and is empty when there is none.
			int sp = rest.IndexOf(' ');
			string path = sp < 0 ? rest : rest.Substring(0, sp);
			string text = sp < 0 ? "" : rest.Substring(sp + 1);
			InputField f = Need(path).GetComponent<InputField>();
			if (f == null)
				return "no input field at " + path;
			f.text = text;
			// onEndEdit is raised so listeners see the new text as if the user had finished
			// editing.
			f.onEndEdit.Invoke(f.text);
			return "typed";
		}

		static string Call(string rest)
		{
			// The form is "call path Component.Method arg...". Arguments are split on spaces, so
			// one argument cannot hold a space.
			string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject go = Need(a[0]);
			string[] cm = a[1].Split('.');
			Component comp = go.GetComponents<Component>().FirstOrDefault(c => c != null && c.GetType().Name == cm[0]);
			if (comp == null)
				return "no component " + cm[0] + " at " + a[0];
			string[] args = a.Skip(2).ToArray();
			// DeclaredOnly with the walk up BaseType also finds private methods of base classes.
			// The first method with the right name and argument count wins, so overloads differ
			// here only by count.
			for (Type t = comp.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != cm[1] || m.GetParameters().Length != args.Length)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] vals = new object[args.Length];
					for (int i = 0; i < args.Length; i++)
						vals[i] = Convert(args[i], ps[i].ParameterType);
					object r = m.Invoke(m.IsStatic ? null : comp, vals);
					return r == null ? "called" : r.ToString();
				}
			}
			return "no method " + a[1] + " with " + args.Length + " arguments";
		}

		/// <summary>
		/// A GameObject argument is looked up as a path and is null when nothing is there. Other
		/// types use invariant-culture conversion.
		/// </summary>
		static object Convert(string s, Type t)
		{
			if (t == typeof(string))
				return s;
			if (t.IsEnum)
				return Enum.Parse(t, s);
			if (t == typeof(GameObject))
				return Find(s);
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}
}
