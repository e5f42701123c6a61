// Stand-in for the engine's scene and prefab serialisation (UnityEngine): builds object trees from
// JSON ({name, tag, layer, active, position, rotation, scale, components: [{type, field: value}],
// children}) and deep-clones trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class ObjectTree
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>Builds the trees, sets every field once all objects exist, then wakes them unless
		/// they are prefab templates.</summary>
		internal static List<GameObject> Build(IEnumerable<JsonElement> trees, bool asset)
		{
			List<KeyValuePair<object, JsonElement>> built = new List<KeyValuePair<object, JsonElement>>();
			List<GameObject> roots = trees.Select(j => Node(j, null, asset, built)).ToList();
			foreach (var b in built) SetFields(b.Key, b.Value, roots);
			if (!asset) foreach (GameObject r in roots) Engine.Wake(r);
			return roots;
		}

		static GameObject Node(JsonElement j, Transform parent, bool asset, List<KeyValuePair<object, JsonElement>> built)
		{
			GameObject go = new GameObject(Str(j, "name", "GameObject"), false);
			if (parent != null) go.transform.SetParent(parent, false);
			else if (asset) go.asset = true;
			else Engine.roots.Add(go);
			go.tag = Str(j, "tag", "Untagged");
			JsonElement v;
			if (j.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (j.TryGetProperty("active", out v)) go.active = v.GetBoolean();
			if (j.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (j.TryGetProperty("rotation", out v)) go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
			if (j.TryGetProperty("scale", out v))
				go.transform.localScale = v.ValueKind == JsonValueKind.Number ? Vector3.one * v.GetSingle() : (Vector3)Convert(v, typeof(Vector3), null);
			if (j.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					Type t = FindType(c.GetProperty("type").GetString());
					// A built-in component that the object already has (its Transform, or one another
					// component requires) is filled in place.
					Component comp = go.GetComponent(t) != null && !typeof(MonoBehaviour).IsAssignableFrom(t) ? go.GetComponent(t) : go.Attach(t);
					built.Add(new KeyValuePair<object, JsonElement>(comp, c));
				}
			if (j.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Node(c, go.transform, asset, built);
			return go;
		}

		static string Str(JsonElement j, string name, string fallback)
		{
			JsonElement v;
			return j.TryGetProperty(name, out v) ? v.GetString() : fallback;
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			try { System.Reflection.Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.FullName == name || x.Name == name && typeof(Object).IsAssignableFrom(x));
			if (t == null) throw new ArgumentException("No type named " + name);
			return types[name] = t;
		}

		static MemberInfo Member(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetField(name, Fields) ?? t.GetProperty(name, Fields);
				if (m != null) return m;
			}
			return null;
		}

		static void SetFields(object target, JsonElement j, List<GameObject> roots)
		{
			foreach (JsonProperty p in j.EnumerateObject())
			{
				if (p.Name == "type") continue;
				MemberInfo m = Member(target.GetType(), p.Name);
				if (m == null) throw new ArgumentException(target.GetType().Name + " has no field " + p.Name);
				FieldInfo f = m as FieldInfo;
				if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, roots));
				else ((PropertyInfo)m).SetValue(target, Convert(p.Value, ((PropertyInfo)m).PropertyType, roots));
			}
		}

		static float[] Numbers(JsonElement v) { return v.EnumerateArray().Select(e => e.GetSingle()).ToArray(); }

		/// <summary>Turns a JSON value into a value of the field's type.</summary>
		internal static object Convert(JsonElement v, Type t, List<GameObject> roots)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt32());
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(object)) return v.ValueKind == JsonValueKind.Number ? (object)v.GetDouble() : v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(Quaternion))
			{
				if (v.ValueKind == JsonValueKind.Number) return Quaternion.Euler(0, 0, v.GetSingle());
				float[] e = Numbers(v);
				return Quaternion.Euler(e[0], e[1], e[2]);
			}
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Rect))
			{
				float[] n = Numbers(v).Concat(new float[] { 0, 0, 0, 0 }).ToArray();
				if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
				if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				return new Color(n[0], n[1], n[2], v.GetArrayLength() > 3 ? n[3] : 1);
			}
			if (t == typeof(AnimationCurve))
			{
				AnimationCurve curve = new AnimationCurve();
				foreach (JsonElement k in v.EnumerateArray()) curve.keys.Add(new Vector2(Numbers(k)[0], Numbers(k)[1]));
				return curve;
			}
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
			{
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					GameObject go = Resolve(v.GetString(), roots);
					return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
				}
				return Resources.Load(v.GetString(), t);
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, t.GetElementType(), roots), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(e, t.GetGenericArguments()[0], roots));
				return l;
			}
			object o = Activator.CreateInstance(t, true);
			SetFields(o, v, roots);
			return o;
		}

		/// <summary>Finds "/Root/Child/..." among the trees being built first, then among the loaded
		/// objects.</summary>
		static GameObject Resolve(string path, List<GameObject> roots)
		{
			GameObject go = GameObject.AlongPath((roots ?? new List<GameObject>()).Concat(Engine.roots.Where(g => !g.destroyed)), path).FirstOrDefault();
			if (go == null) throw new ArgumentException("Nothing at " + path);
			return go;
		}

		// ---------------------------------------------------------------- Instantiate

		/// <summary>Deep-clones the original's whole object; the clone's fields that referred inside
		/// the original point at the clone's parts.</summary>
		internal static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneNode(src, null, map, pairs);
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = src.transform.position;
			clone.transform.localRotation = src.transform.rotation;
			Engine.roots.Add(clone);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			Engine.Wake(clone);
			return (Object)map[original];
		}

		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, false);
			if (parent != null) go.transform.SetParent(parent, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.active;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children.ToList())
				if (!child.destroyed) CloneNode(child.gameObject, go.transform, map, pairs);
			return go;
		}

		/// <summary>As the engine's serialiser does, a serialised string, array, list or [Serializable]
		/// class left null starts empty.</summary>
		internal static void SerializedDefaults(object o)
		{
			for (Type t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Public and [SerializeField] fields that are readonly are filled in here too,
					// whereas Unity's serialiser leaves readonly fields out.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, string.Empty);
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(o, Activator.CreateInstance(ft));
				}
		}

		static readonly object Skip = new object();

		/// <summary>Copies what the engine would serialise: public fields and [SerializeField] ones.</summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Public and [SerializeField] fields that are readonly are copied into the
					// clone here too, whereas Unity's serialiser skips readonly fields, so a
					// clone's readonly field keeps whatever its own constructor gave it there.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					object v = CopyValue(f.GetValue(src), f.FieldType, map);
					if (v != Skip) f.SetValue(dst, v);
				}
		}

		static object CopyValue(object v, Type t, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object r;
			if (v is Object) return map.TryGetValue(v, out r) ? r : v;
			if (typeof(Delegate).IsAssignableFrom(t) || v is IDictionary) return Skip;
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v, copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), a.GetType().GetElementType(), map), i);
				return copy;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(CopyValue(e, v.GetType().GetGenericArguments()[0], map));
				return l;
			}
			if (!v.GetType().IsDefined(typeof(SerializableAttribute), false)) return Skip;
			object o = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, o, v.GetType(), map);
			return o;
		}
	}
}
