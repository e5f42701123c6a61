// Stand-in for the engine's built-in components (UnityEngine): camera, renderers, colliders and
// rigidbodies with plain overlap physics, animation, audio and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				GameObject g = Engine.AllObjects().FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled);
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}

	/// <summary>Implemented by the components that give a renderer its size.</summary>
	internal interface IMeshSize
	{
		Vector2 MeshSize { get; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		/// <summary>Centred on the object, sized by its sprite or text and its scale.</summary>
		public Bounds bounds
		{
			get
			{
				IMeshSize m = gameObject.GetComponent<IMeshSize>();
				Vector2 s = m == null ? Vector2.zero : m.MeshSize;
				Vector3 l = transform.lossyScale;
				// These bounds have zero depth and are centred on the transform position. Unity's
				// bounds enclose the rendered mesh itself, wherever it lies.
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody2D>() != null) return t.GetComponent<Rigidbody2D>();
				return null;
			}
		}

		internal Vector3 Center { get { return transform.localToWorldMatrix.MultiplyPoint(offset); } }
		internal Vector2 Scale { get { Vector3 l = transform.lossyScale; return new Vector2(Math.Abs(l.x), Math.Abs(l.y)); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { return radius * Math.Max(Scale.x, Scale.y); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Vector2 Half { get { return new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2); } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;

		/// <summary>
		/// This adds force / mass to velocity at once, like an impulse. Unity's default Force mode
		/// scales that change by the physics time step.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force / mass; }
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Transform transform;
		public Collider2D collider;
		public Rigidbody2D rigidbody;
	}

	/// <summary>Overlap tests only: colliders that begin to overlap send their enter messages.</summary>
	public static class Physics2D
	{
		static HashSet<int> ignored = new HashSet<int>();
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		internal static void Clear() { ignored.Clear(); touching.Clear(); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignored.Add(key);
			else ignored.Remove(key);
		}

		static bool Ignored(int a, int b) { return ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

		internal static void Simulate(float dt)
		{
			List<GameObject> objects = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
			// Bodies move by velocity alone, with no gravity, drag, turning by angularVelocity or
			// push-back on contact, all of which Unity's physics applies.
			foreach (Rigidbody2D rb in objects.SelectMany(g => g.components).OfType<Rigidbody2D>())
				if (rb.velocity != Vector2.zero) rb.transform.position += (Vector3)(rb.velocity * dt);
			List<Collider2D> colliders = objects.SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			List<Tuple<Collider2D, Collider2D>> entered = new List<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb || Ignored(a.gameObject.layer, b.gameObject.layer) || !Overlap(a, b)) continue;
					Tuple<Collider2D, Collider2D> pair = Tuple.Create(a, b);
					now.Add(pair);
					if (!touching.Contains(pair)) entered.Add(pair);
				}
			touching = now;
			foreach (Tuple<Collider2D, Collider2D> p in entered)
			{
				if (p.Item1.isTrigger || p.Item2.isTrigger)
				{
					Notify(p.Item1, "OnTriggerEnter2D", p.Item2);
					Notify(p.Item2, "OnTriggerEnter2D", p.Item1);
				}
				else
				{
					Notify(p.Item1, "OnCollisionEnter2D", Hit(p.Item2));
					Notify(p.Item2, "OnCollisionEnter2D", Hit(p.Item1));
				}
			}
		}

		static Collision2D Hit(Collider2D other)
		{
			return new Collision2D { gameObject = other.gameObject, transform = other.transform, collider = other, rigidbody = other.attachedRigidbody };
		}

		static void Notify(Collider2D c, string message, object arg)
		{
			if (c.destroyed) return;
			Messages.Send(c.gameObject, message, arg);
			Rigidbody2D rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Messages.Send(rb.gameObject, message, arg);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a);
			Vector3 ca = a.Center, cb = b.Center;
			if (a is CircleCollider2D && b is CircleCollider2D)
			{
				float r = ((CircleCollider2D)a).WorldRadius + ((CircleCollider2D)b).WorldRadius;
				return (ca.x - cb.x) * (ca.x - cb.x) + (ca.y - cb.y) * (ca.y - cb.y) <= r * r;
			}
			Vector2 hb = ((BoxCollider2D)b).Half;
			if (a is CircleCollider2D)
			{
				float dx = Math.Max(Math.Abs(ca.x - cb.x) - hb.x, 0), dy = Math.Max(Math.Abs(ca.y - cb.y) - hb.y, 0);
				float r = ((CircleCollider2D)a).WorldRadius;
				return dx * dx + dy * dy <= r * r;
			}
			Vector2 ha = ((BoxCollider2D)a).Half;
			return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying;

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		/// <summary>
		/// This only sets isPlaying and always returns true. Unity's Play returns false when no
		/// default clip is set.
		/// </summary>
		public bool Play() { isPlaying = true; return true; }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; keeps what it was told to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying;
		/// <summary>Every clip played once through PlayOneShot, in order.</summary>
		public List<AudioClip> oneShots = new List<AudioClip>();

		/// <summary>
		/// isPlaying stays true until Stop whatever loop says, while in Unity it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}
}
