// Working replacement for iTween: a component added to the target GameObject that tweens its transform, or a
// value sent to an "onupdate" method, over the engine clock; callbacks go by SendMessage; removed when done.
using System;
using System.Collections;
using UnityEngine;
using StubTweening;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	float duration, delay, elapsed;
	Func<float, float> ease;
	LoopType loop;
	bool local, started, dead, backward;
	object from, to;
	Quaternion startRot;
	Vector3 amount, moved;
	System.Random shake;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "valueto", args); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "moveto", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotateto", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scaleto", args); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, "scaleby", args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punchscale", args); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, "shakerotation", args); }

	/// <summary>Stops every iTween of the object where it stands.</summary>
	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	internal static void Launch(GameObject target, string kind, Hashtable args)
	{
		if (!target) return;
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		// A newer tween of the same channel replaces an older one; a looping or punch/shake one is put back first.
		foreach (iTween old in target.GetComponents<iTween>())
			if (old != t && !old.dead && old.Channel() == t.Channel() && kind != "valueto")
			{
				if (old.started && (old.loop != LoopType.none || old.kind == "punchscale" || old.kind == "shakerotation")) old.Rewind();
				old.Dispose();
			}
		// Only "time" sets the length, and a "speed" argument is ignored. iTween derives the time
		// from the speed.
		t.duration = t.Number("time", 1f);
		t.delay = t.Number("delay", 0f);
		t.ease = Easing.Get(args["easetype"] == null ? "easeOutExpo" : args["easetype"].ToString());
		if (args["looptype"] != null) Enum.TryParse(args["looptype"].ToString(), true, out t.loop);
		t.local = args["islocal"] is bool && (bool)args["islocal"];
	}

	string Channel() { return kind.StartsWith("move") ? "move" : kind.Contains("scale") ? "scale" : kind.Contains("rotat") ? "rotate" : kind; }

	float Number(string key, float fallback) { object v = args[key]; return Easing.IsNumber(v) ? Convert.ToSingle(v) : fallback; }

	Vector3 Vector(string key, Vector3 fallback)
	{
		if (args[key] is Vector3) return (Vector3)args[key];
		return new Vector3(Number("x", fallback.x), Number("y", fallback.y), Number("z", fallback.z));
	}

	void Dispose() { dead = true; Destroy(this); }

	void Update()
	{
		if (dead) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		// No "onstart" callback is ever sent here, while iTween calls it when the tween begins.
		if (!started) { started = true; Begin(); }
		float p = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		Apply(backward ? 1f - p : p);
		if (p < 1f) return;
		if (loop == LoopType.none) Dispose();
		else
		{
			elapsed = Mathf.Max(0f, elapsed - delay - duration);
			if (loop == LoopType.pingPong) backward = !backward; else Rewind();
		}
		Send("oncomplete", args["oncompleteparams"]);
	}

	void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
			case "valueto":
				from = args["from"]; to = args["to"];
				if (Easing.IsNumber(from) && Easing.IsNumber(to)) { from = Convert.ToSingle(from); to = Convert.ToSingle(to); }
				break;
			// Only a Vector3 "position" is read. A Transform given as the position falls through
			// to the x, y and z keys, while iTween moves to that Transform's position.
			case "moveto": from = local ? tr.localPosition : tr.position; to = Vector("position", (Vector3)from); break;
			case "moveby": amount = Vector("amount", Vector3.zero); moved = Vector3.zero; break;
			case "scaleto": from = tr.localScale; to = Vector("scale", tr.localScale); break;
			case "scaleby": from = tr.localScale; to = Vector3.Scale(tr.localScale, Vector("amount", Vector3.one)); break;
			case "punchscale": from = tr.localScale; amount = Vector("amount", Vector3.zero); break;
			case "rotateto":
				Vector3 a = local ? tr.localEulerAngles : tr.eulerAngles, b = Vector("rotation", a);
				from = a;
				to = new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
				break;
			case "rotateby": startRot = tr.localRotation; amount = Vector("amount", Vector3.zero) * 360f; break;
			// The shake is seeded with the component's instance ID, so it repeats the same way for
			// that instance. iTween draws from Unity's Random instead.
			case "shakerotation": startRot = tr.localRotation; amount = Vector("amount", Vector3.zero); shake = new System.Random(GetInstanceID()); break;
		}
	}

	void Apply(float p)
	{
		float e = ease(p);
		Transform tr = transform;
		switch (kind)
		{
			case "valueto": Send("onupdate", Easing.Lerp(from, to, e)); break;
			case "moveto":
				Vector3 v = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, e);
				if (local) tr.localPosition = v; else tr.position = v;
				break;
			case "moveby":
				// Moved step by step along its own axes, as Translate does, so a moving parent carries it.
				tr.localPosition += tr.localRotation * (amount * e - moved);
				moved = amount * e;
				break;
			case "scaleto":
			case "scaleby": tr.localScale = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, e); break;
			case "rotateto":
				Vector3 r = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, e);
				if (local) tr.localEulerAngles = r; else tr.eulerAngles = r;
				break;
			case "rotateby": tr.localRotation = startRot * Quaternion.Euler(amount * e); break;
			case "punchscale": tr.localScale = (Vector3)from + amount * Easing.Punch(p); break;
			case "shakerotation":
				Vector3 s = new Vector3(Shake(), Shake(), Shake());
				tr.localRotation = p >= 1f ? startRot : startRot * Quaternion.Euler(Vector3.Scale(amount, s) * (1f - p));
				break;
		}
	}

	float Shake() { return (float)shake.NextDouble() * 2f - 1f; }

	/// <summary>Puts the target back where this tween started.</summary>
	void Rewind() { if (kind == "shakerotation") transform.localRotation = startRot; else if (kind != "valueto") Apply(0f); }

	void Send(string key, object value)
	{
		string method = args[key] as string;
		GameObject receiver = args[key + "target"] as GameObject ?? gameObject;
		if (method != null && receiver) receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
