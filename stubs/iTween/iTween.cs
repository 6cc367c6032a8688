// Stand-in for the iTween tweening library: each tween is a component on its target, run by the engine's frame clock.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutQuart, easeInOutCirc, easeOutBounce, easeInOutSine, EaseInSine, EaseOutSine, IOSpline }

	enum Kind { Value, Move, Scale, Shake }

	Kind m_kind;
	Hashtable m_args;
	/// <summary>
	/// Tweens with no easetype run linearly in this stub, whereas iTween's default ease is
	/// easeOutExpo.
	/// </summary>
	EaseType m_ease = EaseType.linear;
	float m_time, m_delay, m_elapsed;
	bool m_started, m_done;
	float m_fromValue, m_toValue;
	Vector3 m_from, m_to;
	Vector3[] m_path;
	Quaternion m_startRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd number of arguments silently drops the last one here, whereas iTween's Hash logs
		// an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, Hash("amount", amount, "time", time)); }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null) return;
		if (kind != Kind.Value)
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.m_kind == kind) old.Finish();
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = new Hashtable();
		foreach (DictionaryEntry e in args) tween.m_args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		tween.m_time = tween.Has("time") ? Convert.ToSingle(tween.m_args["time"]) : 1f;
		tween.m_delay = tween.Has("delay") ? Convert.ToSingle(tween.m_args["delay"]) : 0f;
		object ease = tween.m_args["easetype"];
		if (ease is EaseType) tween.m_ease = (EaseType)ease;
		else if (ease is string)
		{
			EaseType parsed;
			if (Enum.TryParse((string)ease, true, out parsed)) tween.m_ease = parsed;
		}
	}

	bool Has(string key) { return m_args.ContainsKey(key) && m_args[key] != null; }

	void Update()
	{
		if (m_done) return;
		float dt = Time.deltaTime;
		if (!m_started)
		{
			if (m_delay > 0f)
			{
				m_delay -= dt;
				if (m_delay > 0f) return;
				dt = -m_delay;
			}
			Begin();
			if (m_done) return;
		}
		m_elapsed += dt;
		float p = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(p);
		if (p >= 1f && !m_done)
		{
			Finish();
			Callback("oncomplete");
		}
	}

	void Begin()
	{
		m_started = true;
		switch (m_kind)
		{
			case Kind.Value:
				m_fromValue = Convert.ToSingle(m_args["from"]);
				m_toValue = Convert.ToSingle(m_args["to"]);
				break;
			case Kind.Move:
				m_from = transform.position;
				if (Has("path")) m_path = PathFrom(m_args["path"], m_from);
				else m_to = Has("position") ? (Vector3)m_args["position"] : m_from;
				break;
			case Kind.Scale:
				m_from = transform.localScale;
				m_to = Has("scale") ? (Vector3)m_args["scale"] : m_from;
				break;
			case Kind.Shake:
				m_startRotation = transform.rotation;
				m_to = (Vector3)m_args["amount"];
				break;
		}
		Callback("onstart");
	}

	void Apply(float p)
	{
		float e = Ease(m_ease, p);
		switch (m_kind)
		{
			case Kind.Value:
				float v = m_fromValue + (m_toValue - m_fromValue) * e;
				GameObject target = Target("onupdate");
				if (Has("onupdate") && target != null) target.SendMessage((string)m_args["onupdate"], v, SendMessageOptions.DontRequireReceiver);
				return;
			case Kind.Move:
				Vector3 pos = m_path != null ? Interp(m_path, e) : Vector3.LerpUnclamped(m_from, m_to, e);
				if (m_path != null && Has("orienttopath") && (bool)m_args["orienttopath"])
				{
					Vector3 ahead = Interp(m_path, Mathf.Min(1f, e + 0.05f));
					if ((ahead - pos).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(ahead - pos);
				}
				transform.position = pos;
				break;
			case Kind.Scale:
				transform.localScale = Vector3.LerpUnclamped(m_from, m_to, e);
				break;
			case Kind.Shake:
				float left = 1f - p;
				transform.rotation = p >= 1f ? m_startRotation : m_startRotation * Quaternion.Euler(
					UnityEngine.Random.Range(-m_to.x, m_to.x) * left, UnityEngine.Random.Range(-m_to.y, m_to.y) * left, UnityEngine.Random.Range(-m_to.z, m_to.z) * left);
				break;
		}
		Callback("onupdate");
	}

	GameObject Target(string callback)
	{
		object t = m_args[callback + "target"];
		return t is GameObject ? (GameObject)t : gameObject;
	}

	void Callback(string callback)
	{
		if (!Has(callback)) return;
		GameObject target = Target(callback);
		if (target == null) return;
		if (m_args.ContainsKey(callback + "params")) target.SendMessage((string)m_args[callback], m_args[callback + "params"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)m_args[callback], SendMessageOptions.DontRequireReceiver);
	}

	void Finish()
	{
		if (m_done) return;
		m_done = true;
		Destroy(this);
	}

	public static void Stop(GameObject target) { Stop(target, false); }
	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null) return;
		foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>() : target.GetComponents<iTween>())
			tween.Finish();
	}
	public static void Pause(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.enabled = false;
	}
	public static void Resume(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.enabled = true;
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}
	public static Vector3 PointOnPath(Transform[] path, float percent) { return Interp(PathFrom(path, Vector3.zero), percent); }
	/// <summary>
	/// This stub draws nothing. When iTween's DrawPath is called from OnDrawGizmos, it draws a
	/// curved path through the transforms with gizmos.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) { }

	// the path's points, led by the start position when the object is not already at the first point
	static Vector3[] PathFrom(object path, Vector3 start)
	{
		Vector3[] points;
		if (path is Transform[])
		{
			Transform[] nodes = (Transform[])path;
			points = new Vector3[nodes.Length];
			for (int i = 0; i < nodes.Length; i++) points[i] = nodes[i].position;
		}
		else points = (Vector3[])((Vector3[])path).Clone();
		if (points.Length == 0) return new Vector3[] { start };
		return points;
	}

	// Catmull-Rom spline through the points, the end points mirrored as outer controls
	static Vector3 Interp(Vector3[] nodes, float t)
	{
		int n = nodes.Length;
		if (n == 1) return nodes[0];
		Vector3[] pts = new Vector3[n + 2];
		Array.Copy(nodes, 0, pts, 1, n);
		pts[0] = nodes[0] + (nodes[0] - nodes[1]);
		pts[n + 1] = nodes[n - 1] + (nodes[n - 1] - nodes[n - 2]);
		int sections = n - 1;
		t = Mathf.Clamp01(t);
		int cur = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		float u = t * sections - cur;
		Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case EaseType.EaseInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.IOSpline: return t * t * (3f - 2f * t);
			default: return t;
		}
	}
}
