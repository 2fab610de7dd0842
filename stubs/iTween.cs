// A small working replacement for the iTween library: the tweens that src/ starts, each run as a
// component on the tweened object over the engine stand-in's frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeOutCirc }

	string kind;
	Hashtable args;
	float begin;
	float length;
	bool running;
	Vector3 from;
	Vector3 to;

	// Keys are read whatever their case.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("a", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, "fade", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	// The object jumps to the given scale and tweens back to the one it had.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 scale = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		args["scale"] = scale;
		Launch(target, "scale", args);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			Destroy(tween);
		}
	}

	// A new tween ends the one of the same kind already on the object, waiting or running.
	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.kind == kind)
			{
				Destroy(tween);
			}
		}
		iTween added = target.AddComponent<iTween>();
		added.kind = kind;
		added.args = args;
		added.begin = Time.time + added.Number("delay");
	}

	float Number(string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	void Update()
	{
		if (Time.time < begin)
		{
			return;
		}
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (!running)
		{
			running = true;
			length = Number("time");
			if (kind == "move")
			{
				from = transform.position;
				to = args["position"] is GameObject place ? place.transform.position : (Vector3)args["position"];
				if (args.ContainsKey("speed"))
				{
					length = Vector3.Distance(from, to) / Number("speed");
				}
			}
			else if (kind == "scale")
			{
				from = transform.localScale;
				to = (Vector3)args["scale"];
			}
			else
			{
				from.x = kind == "fade" ? sprite.color.a : Number("from");
				to.x = Number(kind == "fade" ? "a" : "to");
			}
		}

		float done = length > 0f ? Math.Min(1f, (Time.time - begin) / length) : 1f;
		Vector3 now = from + (to - from) * Ease(done);
		if (kind == "move")
		{
			transform.position = now;
		}
		else if (kind == "scale")
		{
			transform.localScale = now;
		}
		else if (kind == "fade")
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, now.x);
		}
		else
		{
			Send("onupdate", now.x);
		}

		if (done == 1f)
		{
			Send("oncomplete", null);
			Destroy(this);
		}
	}

	// The message goes to its target object, or to the tweened object where none is given.
	void Send(string key, object value)
	{
		if (args.ContainsKey(key))
		{
			((GameObject)(args[key + "target"] ?? gameObject)).SendMessage((string)args[key], value);
		}
	}

	float Ease(float t)
	{
		switch (args["easetype"])
		{
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutCirc:
				return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			default:
				return t;
		}
	}
}
