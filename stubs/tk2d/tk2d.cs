// Stand-in for the 2D toolkit (tk2d): sprites and text meshes keep what they are told to show, the UI
// items raise their events and send their messages, and the layouts keep and set bounds. Nothing is
// drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour, IMeshSize
{
	public string spriteName = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
	public void SetSprite(string name) { spriteName = name; }
	Vector2 IMeshSize.MeshSize { get { return new Vector2(Size.x * scale.x, Size.y * scale.y); } }
	protected virtual Vector2 Size { get { return new Vector2(100, 100); } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(100, 100);
	protected override Vector2 Size { get { return dimensions; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dRadialSprite : tk2dBaseSprite
{
	public float Value;
}

public class tk2dFontData : UnityEngine.Object { }

public class tk2dSpriteCollectionFont { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour, IMeshSize
{
	/// <summary>Width of one character at scale 1.</summary>
	public const float Advance = 30, LineHeight = 50;

	public string text = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.MiddleCenter;
	public int maxChars = 30;
	public int wordWrapWidth;
	public tk2dFontData font;

	public void Commit() { }

	/// <summary>Characters times a fixed advance, times the scale.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string s)
	{
		return new Bounds(Vector3.zero, new Vector3(s.Length * Advance * scale.x, LineHeight * scale.y, 0));
	}

	Vector2 IMeshSize.MeshSize { get { return GetEstimatedMeshBoundsForString(text).size; } }
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera instance;
	public int nativeResolutionWidth = 1920;
	public int nativeResolutionHeight = 1080;

	/// <summary>The camera that woke last and is still there.</summary>
	public static tk2dCamera Instance { get { return instance; } }
	public Rect ScreenExtents { get { return new Rect(-nativeResolutionWidth / 2f, -nativeResolutionHeight / 2f, nativeResolutionWidth, nativeResolutionHeight); } }

	void Awake() { instance = this; }
}

/// <summary>A touchable item: raises its events and sends its messages to its target.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = string.Empty;
	public string SendMessageOnReleaseMethodName = string.Empty;
	public string SendMessageOnClickMethodName = string.Empty;

	public event Action OnDown, OnRelease, OnClick;
	bool pressed;

	public void Press()
	{
		pressed = true;
		Raise(OnDown, SendMessageOnDownMethodName);
	}

	/// <summary>A release after a press over the item is also a click.</summary>
	public void Release()
	{
		bool click = pressed;
		pressed = false;
		if (click) Raise(OnClick, SendMessageOnClickMethodName);
		Raise(OnRelease, SendMessageOnReleaseMethodName);
	}

	public void SimulateClick()
	{
		Press();
		Release();
	}

	/// <summary>What a handler throws is logged, and the input goes on.</summary>
	void Raise(Action e, string method)
	{
		try { if (e != null) e(); }
		catch (Exception x) { Debug.LogException(x); }
		Send(sendMessageTarget, method, this);
	}

	/// <summary>Sends a UI control's message to its target, when both are set.</summary>
	internal static void Send(GameObject target, string method, object control)
	{
		if (target != null && !string.IsNullOrEmpty(method))
			target.SendMessage(method, control, SendMessageOptions.RequireReceiver);
	}
}

/// <summary>A slider: its value changes by its up and down buttons or by code.</summary>
public class tk2dUIScrollbar : MonoBehaviour
{
	public tk2dUIItem upButton, downButton;
	public float buttonUpDownScrollDistance = 0.1f;
	public GameObject sendMessageTarget;
	public string SendMessageOnScrollMethodName = string.Empty;
	public event Action<tk2dUIScrollbar> OnScroll;
	float percent;

	void Awake()
	{
		if (upButton != null) upButton.OnClick += () => Value -= buttonUpDownScrollDistance;
		if (downButton != null) downButton.OnClick += () => Value += buttonUpDownScrollDistance;
	}

	public float Value
	{
		get { return percent; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == percent) return;
			percent = value;
			if (OnScroll != null) OnScroll(this);
			tk2dUIItem.Send(sendMessageTarget, SendMessageOnScrollMethodName, this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value) { percent = Mathf.Clamp01(value); }
}

/// <summary>A scrolled area over the layouts under its content container; the value moves the
/// content through the visible length.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	public Axes scrollAxes = Axes.YAxis;
	public GameObject contentContainer;
	public float VisibleAreaLength = 800;
	public GameObject sendMessageTarget;
	public string SendMessageOnScrollMethodName = string.Empty;
	public float ContentLength;
	public event Action<tk2dUIScrollableArea> OnScroll;
	float percent;

	public float Value
	{
		get { return percent; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == percent) return;
			SetScrollPercentWithoutEvent(value);
			if (OnScroll != null) OnScroll(this);
			tk2dUIItem.Send(sendMessageTarget, SendMessageOnScrollMethodName, this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value)
	{
		percent = Mathf.Clamp01(value);
		float offset = percent * Math.Max(0, ContentLength - VisibleAreaLength);
		Vector3 p = contentContainer.transform.localPosition;
		contentContainer.transform.localPosition = scrollAxes == Axes.XAxis ? new Vector3(-offset, p.y, p.z) : new Vector3(p.x, offset, p.z);
	}

	/// <summary>The extent, along the scroll axis, of the active layouts in the content.</summary>
	public float MeasureContentLength()
	{
		List<float> ends = new List<float>();
		foreach (tk2dUILayout l in contentContainer.GetComponentsInChildren<tk2dUILayout>())
		{
			if (l.gameObject == contentContainer) continue;
			Matrix4x4 m = l.transform.localToWorldMatrix;
			Vector3 a = m.MultiplyPoint(l.bMin), b = m.MultiplyPoint(l.bMax);
			ends.Add(scrollAxes == Axes.XAxis ? a.x : a.y);
			ends.Add(scrollAxes == Axes.XAxis ? b.x : b.y);
		}
		return ends.Count == 0 ? 0 : ends.Max() - ends.Min();
	}
}

/// <summary>A check box: a click on its item flips it.</summary>
public class tk2dUIToggleControl : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = string.Empty;
	bool on;

	void Awake()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		if (item != null) item.OnClick += () => IsOn = !IsOn;
	}

	public bool IsOn
	{
		get { return on; }
		set
		{
			if (value == on) return;
			on = value;
			tk2dUIItem.Send(sendMessageTarget, SendMessageOnToggleMethodName, this);
		}
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}

/// <summary>A box in its own space, from bMin to bMax.</summary>
public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin = new Vector3(-50, -50, 0), bMax = new Vector3(50, 50, 0);
	public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

	/// <summary>Moves the layout so its corners sit at the given world points.</summary>
	public void SetBounds(Vector3 pMin, Vector3 pMax)
	{
		Vector3 min = transform.localToWorldMatrix.MultiplyPoint(bMin);
		transform.position += new Vector3(pMin.x - min.x, pMin.y - min.y, 0);
		Vector3 max = transform.worldToLocalMatrix.MultiplyPoint(pMax);
		bMax = new Vector3(max.x, max.y, bMax.z);
		Refresh();
	}

	public void Refresh() { DoChildLayout(); }

	protected virtual void DoChildLayout() { }
}

public class tk2dUILayoutContainer : tk2dUILayout
{
	protected Vector2 innerSize = Vector2.zero;

	public void AddLayout(tk2dUILayout layout, tk2dUILayoutItem item)
	{
		item.layout = layout;
		item.gameObj = layout.gameObject;
		layoutItems.Add(item);
		layout.transform.parent = transform;
	}
}

[Serializable]
public class tk2dUILayoutItem
{
	public bool fixedSize;
	public float fillPercentage = -1;
	public float sizeProportion = 1;
	public tk2dUILayout layout;
	public GameObject gameObj;

	public static tk2dUILayoutItem FixedSizeLayoutItem() { return new tk2dUILayoutItem { fixedSize = true }; }
}

/// <summary>Plays the UI's one-shot sounds through its AudioSource.</summary>
[RequireComponent(typeof(AudioSource))]
public class tk2dUIAudioManager : MonoBehaviour
{
	static tk2dUIAudioManager instance;

	/// <summary>The manager there is, or a new one.</summary>
	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
			return instance;
		}
	}

	public void Play(AudioClip clip) { GetComponent<AudioSource>().PlayOneShot(clip); }
}
