// Small stand-in for the NGUI UI plug-in: tweens that move a value linearly from `from` to `to`,
// the callbacks they fire when done, and the unscaled clock they run on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// Calls the target's parameterless method, private ones too; a destroyed target is skipped.
	public void Execute()
	{
		if (target == null) return;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			((Action)Delegate.CreateDelegate(typeof(Action), target, m))();
			return;
		}
		Debug.LogError("EventDelegate: no method " + methodName + "() on " + target.GetType().Name);
	}

	// Callbacks may change the list while it runs; the ones present at the start are called.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	bool forward = true;
	bool finished;
	float waited;

	protected abstract void OnUpdate(float factor);

	// Instantiate copies the list by reference; each tween keeps its own, as a clone should.
	void Awake() { onFinished = onFinished != null ? new List<EventDelegate>(onFinished) : new List<EventDelegate>(); }

	// Enabling a tween that has run to its end plays it again; otherwise it goes on from where it
	// is. The delay counts from the enabling.
	void OnEnable()
	{
		if (finished) { finished = false; factor = forward ? 0f : 1f; }
		waited = 0f;
	}

	void Update()
	{
		float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (waited < delay)
		{
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
		}
		float step = duration > 0f ? dt / duration : 1f;
		factor += forward ? step : -step;
		if (style == Style.Loop)
		{
			if (factor > 1f) factor -= Mathf.Floor(factor);
			else if (factor < 0f) factor += Mathf.Ceil(-factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f) { factor = 2f - factor; forward = false; }
			else if (factor < 0f) { factor = -factor; forward = true; }
			factor = Mathf.Clamp01(factor);
		}
		else if (forward ? factor >= 1f : factor <= 0f)
		{
			factor = forward ? 1f : 0f;
			OnUpdate(factor);
			finished = true;
			// Disabled before the callbacks, so a callback may start the tween again.
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		OnUpdate(factor);
	}

	// Puts the tween at its start for the current direction and applies that value.
	public void ResetToBeginning()
	{
		factor = forward ? 0f : 1f;
		finished = false;
		waited = 0f;
		OnUpdate(factor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		return tween;
	}
	protected void Restart()
	{
		forward = true;
		ResetToBeginning();
		enabled = true;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = t.value; t.to = scale;
		t.Restart();
		return t;
	}
}

// Fades the UIWidget or UIPanel on the same object; without one the value is only kept.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float kept = 1f;
	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : kept; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; else kept = value; }
	}
	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value; t.to = alpha;
		t.Restart();
		return t;
	}
}

// Tints the UIWidget on the same object; without one the value is only kept.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color kept = Color.white;
	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : kept; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; else kept = value; }
	}
	protected override void OnUpdate(float f) { value = Color.Lerp(from, to, f); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor t = Begin<TweenColor>(go, duration);
		t.from = t.value; t.to = color;
		t.Restart();
		return t;
	}
}
