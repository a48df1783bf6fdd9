// Stand-in for iTween (tweening): a component on the target moves, turns, scales or shakes it over the time, then sends onComplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeOutBounce }

	enum Kind { Move, Rotate, Scale, Shake }

	Kind kind;
	Vector3 from, to;
	Quaternion fromRotation;
	float time, elapsed;
	EaseType ease;
	string onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Hashtable a = Keys(args);
		Launch(target, Kind.Move, t.position, Given(a, t.position), a);
	}

	// Called every frame: moves part of the way to the position, time being the time to get there.
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Hashtable a = Keys(args);
		float k = Mathf.Clamp01(Time.deltaTime / Convert.ToSingle(a["time"]));
		t.position = t.position + (Given(a, t.position) - t.position) * k;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Hashtable a = Keys(args);
		Launch(target, Kind.Scale, t.localScale, Given(a, t.localScale), a);
	}

	// Amounts in whole turns about the object's own axes.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Hashtable a = Keys(args);
		Launch(target, Kind.Rotate, Vector3.zero, Given(a, Vector3.zero) * 360f, a);
	}

	// Amounts in degrees about the object's own axes.
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Hashtable a = Keys(args);
		Launch(target, Kind.Rotate, Vector3.zero, Given(a, Vector3.zero), a);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, target.transform.localPosition, amount, Hash("time", time));
	}

	// The arguments with their names read in any case; Given and Launch take them so.
	static Hashtable Keys(Hashtable args)
	{
		return new Hashtable(args, StringComparer.OrdinalIgnoreCase);
	}

	static Vector3 Given(Hashtable a, Vector3 v)
	{
		if (a.ContainsKey("x")) v.x = Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y")) v.y = Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z")) v.z = Convert.ToSingle(a["z"]);
		return v;
	}

	static void Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, Hashtable a)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.fromRotation = target.transform.localRotation;
		tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		tween.ease = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.linear;
		tween.onComplete = (string)a["oncomplete"];
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		bool done = elapsed >= time;
		Apply(done ? 1f : Ease(elapsed / time));
		if (!done) return;
		if (onComplete != null) gameObject.SendMessage(onComplete);
		Destroy(this);
	}

	void Apply(float e)
	{
		switch (kind)
		{
		case Kind.Move: transform.position = from + (to - from) * e; break;
		case Kind.Scale: transform.localScale = from + (to - from) * e; break;
		case Kind.Rotate: transform.localRotation = fromRotation * Quaternion.Euler(to * e); break;
		case Kind.Shake:
			// The shake fades out over the time; at the end the position is restored.
			Vector3 r = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
			transform.localPosition = from + r * (e < 1f ? 1f - elapsed / time : 0f);
			break;
		}
	}

	float Ease(float t)
	{
		switch (ease)
		{
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
		case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
		case EaseType.easeOutBounce:
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}
}
