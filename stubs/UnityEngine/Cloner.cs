// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Instantiate: clones an object tree with its components and their field values. References into the cloned tree are
// remapped to the clones; other references are kept. Fields of the game's own classes are copied as Unity serializes
// them (public or [SerializeField], not [NonSerialized]); the engine/UI stand-ins' own classes copy all their fields.
#pragma warning disable SYSLIB0050 // Unity's serializer reads the same flags
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!Object.IsNativeAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null) return CloneAsset(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);

			Transform rt = root.m_Transform;
			Vector3 wp = src.m_Transform.position; Quaternion wr = src.m_Transform.rotation;
			if (parent != null)
			{
				rt.m_Parent = parent;
				parent.m_Children.Add(rt);
				if (worldStays) { rt.rotation = wr; rt.position = wp; }
			}
			if (pos.HasValue) rt.position = pos.Value;
			if (rot.HasValue) rt.rotation = rot.Value;

			if (!root.m_IsAsset && EngineHost.s_SceneBuilding == 0 && root.activeInHierarchy) EngineHost.ActivateTree(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.m_Transform.CopyStateFrom(src.m_Transform);
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = EngineHost.NewComponent(go, c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				map[c] = nc;
			}
			foreach (var ch in src.m_Transform.m_Children)
			{
				GameObject cc = CloneTree(ch.m_GameObject, map);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		// a non-GameObject asset (Sprite, Material, ...): a copy of its fields
		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
			CopyFields(original, copy, map);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool stub = t.Assembly == s_StubAssembly;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!stub)
					{
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
						if (!IsSerializable(f.FieldType)) continue;
					}
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool IsSer(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }
		static bool IsPlain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }
		static bool IsSystem(Type t) { string n = t.Namespace ?? ""; return n == "System" || n.StartsWith("System."); }

		// what Unity's serializer keeps for a field of the game's code
		static bool IsSerializable(Type t)
		{
			if (IsPlain(t) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Assembly == s_StubAssembly || IsSer(t);
			return t.IsClass && !t.IsAbstract && IsSer(t) && !IsSystem(t) && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null field stays null; Unity's serializer has no null for custom serializable
			// classes and would give a new default instance.
			if (v == null) return null;
			Type t = v.GetType();
			if (IsPlain(t)) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Delegate) return null;
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (arr.Rank != 1) return arr.Clone();
				var na = Array.CreateInstance(et, arr.Length);
				if (!typeof(Delegate).IsAssignableFrom(et))
					for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
					foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType)
			{
				if (t.Assembly == s_StubAssembly || IsSystem(t) || depth > 10) return v;
				object boxed = v;
				CopyFields(v, boxed, map, depth + 1);
				return boxed;
			}
			// plain classes: serializable ones of the game or the stand-ins are copied by value, others shared
			if (depth < 10 && !IsSystem(t) && (IsSer(t) || t.Assembly == s_StubAssembly) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				// Two fields that share one object get one shared copy through the map; Unity
				// serializes such objects inline, so each field would get its own copy.
				if (map.TryGetValue(v, out object done)) return done;
				object copy = Activator.CreateInstance(t, true);
				map[v] = copy;
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
