// Stands in for iTween (the Hashtable-driven tweening library): one iTween component per tween on the tweened
// object, run in the frames over game time, ending exactly at the target, with onstart/onupdate/oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these ease names exist here. Real iTween has many more (easeInOutQuad, spring, punch
	/// and others), and a string naming one of those falls back to easeOutExpo in Launch.
	/// </summary>
	public enum EaseType { linear, easeInQuad, easeInCubic, easeInQuart, easeInExpo, easeInOutCubic, easeOutSine, easeOutCubic, easeOutQuart, easeOutExpo, easeOutBounce, easeOutElastic }

	static readonly List<iTween> running = new List<iTween>();

	string kind;            // "moveto", "moveadd", "rotateto", "rotateadd", "scaleto", "scalefrom", "valueto", "lookto"
	Hashtable args;
	EaseType ease;
	float delay, time, elapsed, lastReal;
	bool started, stopped, ignoreTimeScale, isLocal;
	Space space;
	object fromValue;       // ValueTo: the "from" value, gives the type sent to onupdate
	float[] from, to;
	Vector3 applied;        // the part of an add tween done so far
	Vector3[] path;
	Vector3 lookStart;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "moveadd"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotateto"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotateadd"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), "scaleto"); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scalefrom"); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), "scalefrom"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "valueto"); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { Launch(target, Hash("looktarget", looktarget, "time", time), "lookto"); }

	// Turns a step toward the rotation each call (called every frame by the caller).
	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		Transform tr = target.transform;
		Vector3 cur = tr.rotation.eulerAngles;
		float k = time <= 0 ? 1 : Math.Clamp(Time.deltaTime / time, 0f, 1f);
		tr.rotation = Quaternion.Euler(cur + (Shortest(cur, rotation) - cur) * k);
	}

	public static void Stop() { StopWhere(t => true); }
	public static void Stop(GameObject target) { StopWhere(t => t.gameObject == target); }
	public static void Stop(GameObject target, string type) { StopWhere(t => t.gameObject == target && t.kind.StartsWith(type.ToLowerInvariant())); }
	public static void StopByName(string name) { StopWhere(t => Equals(t.args["name"], name)); }

	static void StopWhere(Predicate<iTween> match)
	{
		foreach (iTween t in running.ToArray())
		{
			if (t == null)
				running.Remove(t);
			else if (match(t))
				t.End();
		}
	}

	static void Launch(GameObject target, Hashtable h, string kind)
	{
		if (target == null)
			return;
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in h)
		{
			object v = e.Value;
			if (v is int || v is double || v is long)
				v = Convert.ToSingle(v);
			a[e.Key.ToString().ToLowerInvariant()] = v;
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		// Only time and delay set the timing. Real iTween also takes speed (turned into a time
		// from the distance) and looptype (loop, pingPong), which this stub ignores, so every
		// tween runs once over time seconds.
		t.time = a["time"] is float tm ? tm : 1f;
		t.delay = a["delay"] is float d ? d : 0f;
		t.isLocal = a["islocal"] is bool l && l;
		t.ignoreTimeScale = a["ignoretimescale"] is bool i && i;
		t.space = a["space"] is Space s ? s : Space.Self;
		object et = a["easetype"];
		t.ease = et is EaseType ee ? ee : et is string es && Enum.TryParse(es, true, out EaseType ep) ? ep : EaseType.easeOutExpo;
		t.lastReal = Time.realtimeSinceStartup;
		running.Add(t);
	}

	void Update()
	{
		if (stopped)
			return;
		float dt = Time.deltaTime;
		if (ignoreTimeScale)
		{
			dt = Time.realtimeSinceStartup - lastReal;
			lastReal = Time.realtimeSinceStartup;
		}
		elapsed += dt;
		if (!started)
		{
			if (elapsed + 1e-4f < delay)
				return;
			elapsed = Math.Max(0, elapsed - delay);
			started = true;
			Begin();
			Callback("onstart", null);
			if (stopped)
				return;
		}
		bool done = elapsed + 1e-4f >= time;
		object value = Apply(done ? 1f : elapsed / time, done);
		Callback("onupdate", value);
		if (done && !stopped)
		{
			stopped = true;
			running.Remove(this);
			Callback("oncomplete", null);
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		running.Remove(this);
	}

	void End()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	void Begin()
	{
		// A newer tween of the same kind takes over the object.
		if (kind != "valueto")
			StopWhere(t => t != this && t.started && t.gameObject == gameObject && t.kind.Substring(0, 4) == kind.Substring(0, 4));
		Transform tr = transform;
		Vector3 f = Vector3.zero, g;
		switch (kind)
		{
			case "moveto":
				f = isLocal ? tr.localPosition : tr.position;
				if (args["path"] is Vector3[] p && p.Length > 0)
				{
					List<Vector3> nodes = new List<Vector3>(p);
					if ((nodes[0] - f).sqrMagnitude > 1e-8f)
						nodes.Insert(0, f);
					path = nodes.ToArray();
				}
				g = XYZ(Vec("position", f, t => isLocal ? t.localPosition : t.position));
				break;
			case "rotateto":
			case "lookto":
				f = (isLocal ? tr.localRotation : tr.rotation).eulerAngles;
				g = kind == "lookto" ? Quaternion.LookRotation(Vec("looktarget", f, t => t.position) - tr.position).eulerAngles
					: XYZ(Vec("rotation", f, t => t.rotation.eulerAngles));
				g = Shortest(f, g);
				break;
			case "scaleto":
				f = tr.localScale;
				g = XYZ(Vec("scale", f, t => t.localScale));
				break;
			case "scalefrom":
				g = tr.localScale;
				f = XYZ(Vec("scale", g, t => t.localScale));
				tr.localScale = f;
				break;
			case "valueto":
				fromValue = args["from"] ?? 0f;
				from = Comps(fromValue);
				to = Comps(args["to"] ?? fromValue);
				return;
			default: // moveadd, rotateadd
				g = XYZ(Vec("amount", f, null));
				break;
		}
		from = new[] { f.x, f.y, f.z };
		to = new[] { g.x, g.y, g.z };
		lookStart = tr.rotation.eulerAngles;
	}

	object Apply(float t, bool done)
	{
		float e = done ? 1f : Ease(ease, t);
		float[] c = new float[from.Length];
		for (int i = 0; i < c.Length; i++)
			c[i] = done ? to[i] : from[i] + (to[i] - from[i]) * e;
		if (kind == "valueto")
			return Make(fromValue, c);
		Transform tr = transform;
		Vector3 v = c.Length == 3 ? new Vector3(c[0], c[1], c[2]) : Vector3.zero;
		switch (kind)
		{
			case "moveto":
				// With a path, the object moves along straight segments between the nodes at
				// constant speed, whereas real iTween follows a smooth curve through them;
				// orienttopath is also ignored here.
				if (path != null)
					tr.position = done ? path[path.Length - 1] : PathPoint(e);
				else if (isLocal)
					tr.localPosition = v;
				else
					tr.position = v;
				break;
			case "moveadd":
				tr.Translate(v - applied, space);
				applied = v;
				break;
			case "rotateadd":
				Vector3 d = v - applied;
				tr.Rotate(d.x, d.y, d.z, space);
				applied = v;
				break;
			case "rotateto":
			case "lookto":
				if (isLocal)
					tr.localRotation = Quaternion.Euler(v);
				else
					tr.rotation = Quaternion.Euler(v);
				break;
			default:
				tr.localScale = v;
				break;
		}
		object look = args["looktarget"];
		if (kind.StartsWith("move") && look != null)
		{
			Vector3 point = look is Transform lt ? lt.position : (Vector3)look;
			Vector3 goal = Shortest(lookStart, Quaternion.LookRotation(point - tr.position).eulerAngles);
			tr.rotation = Quaternion.Euler(lookStart + (goal - lookStart) * Math.Min(1f, t));
		}
		return null;
	}

	void Callback(string key, object value)
	{
		object cb = args[key];
		if (cb == null)
			return;
		object arg = value ?? args[key + "params"];
		if (cb is Action<object> action)
		{
			action(arg);
			return;
		}
		GameObject target = args[key + "target"] as GameObject;
		if (target == null)
			target = gameObject;
		if (target != null)
			target.SendMessage(cb.ToString(), arg, SendMessageOptions.DontRequireReceiver);
	}

	Vector3 Vec(string key, Vector3 fallback, Func<Transform, Vector3> ofTransform)
	{
		object o = args[key];
		if (o is Vector3 v)
			return v;
		if (o is Transform t && ofTransform != null)
			return ofTransform(t);
		return fallback;
	}

	Vector3 XYZ(Vector3 v)
	{
		if (args["x"] is float x) v.x = x;
		if (args["y"] is float y) v.y = y;
		if (args["z"] is float z) v.z = z;
		return v;
	}

	Vector3 PathPoint(float e)
	{
		float total = 0;
		for (int i = 1; i < path.Length; i++)
			total += (path[i] - path[i - 1]).magnitude;
		float dist = Math.Clamp(e, 0f, 1f) * total;
		for (int i = 1; i < path.Length; i++)
		{
			float len = (path[i] - path[i - 1]).magnitude;
			if (dist <= len && len > 0)
				return path[i - 1] + (path[i] - path[i - 1]) * (dist / len);
			dist -= len;
		}
		return path[path.Length - 1];
	}

	static Vector3 Shortest(Vector3 from, Vector3 to)
	{
		return new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
	}

	static float DeltaAngle(float a, float b)
	{
		float d = ((b - a) % 360f + 540f) % 360f - 180f;
		return d;
	}

	static float[] Comps(object o)
	{
		if (o is Vector3 v) return new[] { v.x, v.y, v.z };
		if (o is Vector2 w) return new[] { w.x, w.y };
		if (o is Color c) return new[] { c.r, c.g, c.b, c.a };
		if (o is Rect r) return new[] { r.x, r.y, r.width, r.height };
		return new[] { Convert.ToSingle(o) };
	}

	static object Make(object like, float[] c)
	{
		if (like is Vector3) return new Vector3(c[0], c[1], c[2]);
		if (like is Vector2) return new Vector2(c[0], c[1]);
		if (like is Color) return new Color(c[0], c[1], c[2], c[3]);
		if (like is Rect) return new Rect(c[0], c[1], c[2], c[3]);
		return c[0];
	}

	static float Ease(EaseType type, float t)
	{
		float u = 1 - t;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeInExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u;
			case EaseType.easeOutSine: return MathF.Sin(t * MathF.PI / 2);
			case EaseType.easeOutCubic: return 1 - u * u * u;
			case EaseType.easeOutQuart: return 1 - u * u * u * u;
			case EaseType.easeOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case EaseType.easeOutElastic: return t <= 0 ? 0 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1;
			default: return 1 - MathF.Pow(2, -10 * t); // easeOutExpo
		}
	}
}
