// Stand-in for the animation timeline plug-in (AnimatorTimeline, AMEventKey): the "AnimatorData"
// object holds the scene's takes; a playing take fires its event keys through SendMessage as game
// time passes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AMEventKey
{
	public float time;
	public GameObject target;
	public string method;
	public object argument;
}

[Serializable]
public class AMTake
{
	public string name;
	public List<AMEventKey> keys = new List<AMEventKey>();
}

public class AnimatorData : MonoBehaviour
{
	public List<AMTake> takes = new List<AMTake>();
	AMTake playing;
	bool loop;
	float elapsed;
	int next;

	public void Play(string take, bool loop)
	{
		playing = takes.First(t => t.name == take);
		this.loop = loop;
		elapsed = 0;
		next = 0;
	}

	public void Stop() { playing = null; }

	void Update()
	{
		if (playing == null) return;
		elapsed += Time.deltaTime;
		AMTake take = playing;
		List<AMEventKey> keys = take.keys.OrderBy(k => k.time).ToList();
		while (playing == take && next < keys.Count && keys[next].time <= elapsed)
		{
			AMEventKey k = keys[next++];
			k.target.SendMessage(k.method, k.argument, SendMessageOptions.RequireReceiver);
		}
		if (playing == take && next >= keys.Count)
		{
			if (loop) { elapsed = 0; next = 0; }
			else playing = null;
		}
	}
}

public static class AnimatorTimeline
{
	static AnimatorData Data { get { return GameObject.Find("AnimatorData").GetComponent<AnimatorData>(); } }

	public static void Play(string take, bool loop) { Data.Play(take, loop); }
	public static void Stop() { Data.Stop(); }
}
