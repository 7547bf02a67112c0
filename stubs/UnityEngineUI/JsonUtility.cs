// Stand-in of UnityEngine.JsonUtility: a plain replacement that lets the project's code run; not the real library.
// As Unity's: public fields (and [SerializeField] ones) of the class, nested serializable classes/structs, arrays and List<T>,
// enums as numbers; a key missing from the text or of another kind leaves the field as it was. Properties are not used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			object obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			// Malformed text makes JsonNode.Parse throw a JsonException here, where Unity throws
			// an ArgumentException.
			JsonObject root = JsonNode.Parse(json) as JsonObject;
			if (root == null) throw new ArgumentException("JSON must represent an object type.");
			Fill(root, objectToOverwrite);
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
			}
		}

		static void Fill(JsonObject node, object target)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				JsonNode v;
				if (!node.TryGetPropertyValue(f.Name, out v)) continue;
				bool ok;
				object value = Read(v, f.FieldType, f.GetValue(target), out ok);
				if (ok) f.SetValue(target, value);
			}
		}

		static object Read(JsonNode v, Type t, object current, out bool ok)
		{
			ok = true;
			try
			{
				JsonValue jv = v as JsonValue;
				if (t == typeof(string))
				{
					if (jv != null && jv.GetValueKind() == JsonValueKind.String) return jv.GetValue<string>();
					ok = false; return null;
				}
				if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(Number(jv)));
				if (t == typeof(bool))
				{
					if (jv != null && (jv.GetValueKind() == JsonValueKind.True || jv.GetValueKind() == JsonValueKind.False)) return jv.GetValue<bool>();
					ok = false; return null;
				}
				if (t.IsPrimitive || t == typeof(decimal))
				{
					if (t == typeof(char)) { string s = jv.GetValue<string>(); return s.Length > 0 ? s[0] : '\0'; }
					return Convert.ChangeType(Number(jv), t, CultureInfo.InvariantCulture);
				}
				if (t.IsArray)
				{
					JsonArray a = v as JsonArray;
					if (a == null) { ok = false; return null; }
					Type et = t.GetElementType();
					Array arr = Array.CreateInstance(et, a.Count);
					for (int i = 0; i < a.Count; i++) { bool eok; object e = Read(a[i], et, null, out eok); if (eok) arr.SetValue(e, i); }
					return arr;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					JsonArray a = v as JsonArray;
					if (a == null) { ok = false; return null; }
					Type et = t.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(t);
					foreach (JsonNode n in a) { bool eok; object e = Read(n, et, null, out eok); list.Add(eok ? e : (et.IsValueType ? Activator.CreateInstance(et) : null)); }
					return list;
				}
				JsonObject o = v as JsonObject;
				if (o == null || typeof(Object).IsAssignableFrom(t)) { ok = false; return null; }
				// Any class or struct is filled here, whatever its attributes, while Unity's
				// serializer handles only nested types marked [Serializable].
				object target = current ?? Activator.CreateInstance(t, true);
				Fill(o, target);
				return target;
			}
			catch (Exception)
			{
				ok = false;
				return null;
			}
		}

		static double Number(JsonValue jv)
		{
			if (jv.GetValueKind() == JsonValueKind.String) return double.Parse(jv.GetValue<string>(), CultureInfo.InvariantCulture);
			return jv.GetValue<double>();
		}

		static JsonNode Write(object value, Type t)
		{
			if (value == null) return t == typeof(string) ? JsonValue.Create("") : null;
			if (value is string s) return JsonValue.Create(s);
			if (value is bool b) return JsonValue.Create(b);
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
			if (value is float fl) return JsonValue.Create(fl);
			if (value is double d) return JsonValue.Create(d);
			if (t.IsPrimitive || value is decimal) return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
			if (value is IList list)
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				JsonArray a = new JsonArray();
				foreach (object e in list) a.Add(Write(e, et));
				return a;
			}
			if (value is Object uo) return new JsonObject { ["instanceID"] = uo.GetInstanceID() };
			// Fields of any class or struct are written here, while Unity writes nested types only
			// when they are marked [Serializable].
			JsonObject o = new JsonObject();
			foreach (FieldInfo f in Fields(t)) o[f.Name] = Write(f.GetValue(value), f.FieldType);
			return o;
		}
	}
}
