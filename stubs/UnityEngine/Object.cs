// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject and the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame; a null or destroyed object is ignored.</summary>
		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			// For a child object, this marks its root as kept. Unity applies DontDestroyOnLoad
			// only to root objects and warns for others.
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return ObjectTree.Instantiate(original); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class ScriptableObject : Object { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		/// <summary>A prefab template: never active in the hierarchy and never found.</summary>
		[NonSerialized] internal bool asset;
		[NonSerialized] internal bool keep;
		[NonSerialized] Transform trans;
		string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			if (register) Engine.roots.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return objectTag; } set { objectTag = value; } }
		/// <summary>
		/// Any integer is kept as the layer here. Unity accepts only layers 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && active && (trans.parent == null ? !asset : trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			if (activeInHierarchy) Engine.Activate(c);
			return c;
		}

		/// <summary>Adds a component and those it requires, without waking it.</summary>
		internal Component Attach(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) Attach(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			ObjectTree.SerializedDefaults(c);
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return trans.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components).OfType<T>().ToArray();
		}

		/// <summary>An active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			IEnumerable<GameObject> first = name.StartsWith("/") ? Engine.roots.Where(g => !g.destroyed) : Engine.AllObjects();
			return AlongPath(first, name).FirstOrDefault(g => g.activeInHierarchy);
		}

		/// <summary>The objects at a path of names, starting from those of the first name among the
		/// given objects; inactive ones included.</summary>
		internal static IEnumerable<GameObject> AlongPath(IEnumerable<GameObject> first, string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject g in first.Where(g => g.name == parts[0]))
			{
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null) yield return t.gameObject;
			}
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awoken, onEnableCalled, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (go.activeInHierarchy) Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Messages.Find(GetType(), methodName).Invoke(this, null), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate));
		}
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == this && i.method == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException. Unity throws a
		/// UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal IEnumerable<Transform> Subtree()
		{
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform t in c.Subtree())
					yield return t;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			bool was = go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(go);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (!go.asset) Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
			}
			if (!go.asset) Engine.ActivationChanged(go, was);
		}

		/// <summary>A child by name, or a descendant by a path of names; inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}

	/// <summary>Never present on the stand-in's objects: the scripts' tk2d objects use Transform.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
