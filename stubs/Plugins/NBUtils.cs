// Stand-in for the NB helper library: time strings, button "attract" pulsing, screen rects, logging,
// the app version, and NBRunner, the hidden object that delivers service answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NBUtils
{
	/// <summary>Two units at most: "2d 03h", "1h 05m", "15m 00s", "45s". Negative counts as 0.</summary>
	public static string secondsToString(long seconds)
	{
		long s = Math.Max(0, seconds);
		if (s >= 86400) return (s / 86400) + "d " + (s % 86400 / 3600).ToString("00") + "h";
		if (s >= 3600) return (s / 3600) + "h " + (s % 3600 / 60).ToString("00") + "m";
		if (s >= 60) return (s / 60) + "m " + (s % 60).ToString("00") + "s";
		return s + "s";
	}

	class Pulse { public Vector3 scale; public float t; }
	static Dictionary<GameObject, Pulse> pulses = new Dictionary<GameObject, Pulse>();

	/// <summary>
	/// Called each frame while the object should draw the eye: its scale pulses around the scale it
	/// had when attract began (strong: 15%, else 8%); phase offsets the beat by quarter cycles.
	/// </summary>
	public static void Attract(GameObject go, bool strong, int phase)
	{
		if (go == null) return;
		Pulse p;
		if (!pulses.TryGetValue(go, out p))
		{
			pulses[go] = p = new Pulse { scale = go.transform.localScale };
		}
		p.t += Time.unscaledDeltaTime;
		float k = 1f + (strong ? 0.15f : 0.08f) * Mathf.Abs(Mathf.Sin(p.t * Mathf.PI * 1.5f + phase * Mathf.PI / 4f));
		go.transform.localScale = p.scale * k;
	}

	/// <summary>Puts the scale back as it was before Attract; nothing if it was not attracting.</summary>
	public static void UnAttract(GameObject go)
	{
		Pulse p;
		if (go == null || !pulses.TryGetValue(go, out p)) return;
		go.transform.localScale = p.scale;
		pulses.Remove(go);
	}

	/// <summary>The rect's screen area: size times lossy scale, placed at its position less pivot.</summary>
	public static Rect RectTransformToScreenSpace(RectTransform rt)
	{
		Vector2 size = Vector2.Scale(rt.rect.size, rt.lossyScale);
		Vector3 pos = rt.position;
		return new Rect(pos.x - size.x * rt.pivot.x, pos.y - size.y * rt.pivot.y, size.x, size.y);
	}

	public static void Log(string msg) { Debug.Log(msg); }
}

public static class AppUtil
{
	public static string VersionString() { return Application.version; }
}

/// <summary>
/// Runs queued service answers on a frame after the request, as a server's reply would arrive.
/// </summary>
public class NBRunner : MonoBehaviour
{
	static NBRunner instance;
	static List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

	public static void Later(Action a)
	{
		if (instance == null)
		{
			queue.Clear(); // answers owed to a torn-down scene are dropped
			GameObject go = new GameObject("NB Services");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<NBRunner>();
		}
		queue.Add(new KeyValuePair<int, Action>(Time.frameCount, a));
	}

	void Update()
	{
		List<KeyValuePair<int, Action>> due = queue.FindAll(q => q.Key < Time.frameCount);
		queue.RemoveAll(q => q.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> q in due) q.Value();
	}
}
