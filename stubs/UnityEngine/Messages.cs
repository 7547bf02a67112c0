// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Unity's messages (Awake, Start, Update, OnDestroy, SendMessage targets, Invoke targets): found by name, public or not,
// declared on the class or a base, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// argCount: 0 or 1; with 1, a method without parameters is also accepted (as SendMessage does)
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out MethodInfo m)) return m;
				m = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				{
					MethodInfo zero = null, one = null;
					foreach (var mi in t.GetMethods(Flags))
					{
						if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
						int n = mi.GetParameters().Length;
						if (n == 0) zero = mi; else if (n == 1) one = mi;
					}
					m = argCount == 0 ? zero : (one ?? zero);
				}
				s_Cache[key] = m;
				return m;
			}
		}

		// calls a message without arguments; exceptions are reported and swallowed, as Unity logs them
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(mb, null); }
			catch (Exception e) { EngineHost.Report(e); return null; }
		}

		internal static object CallReturning(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name, arg == null ? 0 : 1);
			if (m == null) m = Find(mb.GetType(), name, 1);
			if (m == null) return null;
			var ps = m.GetParameters();
			return m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
		}

		// SendMessage/Invoke: true when a receiver was found
		internal static bool SendTo(MonoBehaviour mb, string name, object arg, bool noArgs = false)
		{
			MethodInfo m = Find(mb.GetType(), name, noArgs ? 0 : 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object v = arg;
				if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
				else if (v != null && !ps[0].ParameterType.IsInstanceOfType(v))
				{
					try { v = Convert.ChangeType(v, ps[0].ParameterType); } catch { }
				}
				args = new[] { v };
			}
			try
			{
				object r = m.Invoke(mb, args);
				if (r is System.Collections.IEnumerator it && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(it);
			}
			catch (Exception e) { EngineHost.Report(e); }
			return true;
		}
	}
}
