// Stand-in for the NGUI UI library, not NGUI itself: widgets, panels, the root, the grid, AddChild and
// the tweens, with only the members the project calls. Nothing is drawn; the example prints the screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int width = 100;
	public int height = 24;
	public Color color;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public Vector2 clipOffset;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualHeight = 720;

	void Awake () { list.Add(this); }
	void OnDestroy () { list.Remove(this); }
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// Lays the children out in a row, cellWidth apart.
	public void Reposition ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0, 0);
		}
	}
}

public class UICenterOnChild : MonoBehaviour { }

public static class NGUITools
{
	// A copy of the template, placed under the parent at its origin.
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}

/// <summary>
/// Moves a value from where it was at Begin to its target over duration seconds, after delay; on
/// arrival it sets current and calls each finished callback once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	float elapsed;
	List<Action> onFinished = new List<Action>();

	public void AddOnFinished (Action callback) { onFinished.Add(callback); }

	protected abstract void Sample (float factor);

	// Reuses the object's tween of this kind, or adds one.
	protected static T Begin<T> (GameObject go, float duration) where T : UITweener, new()
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float factor = duration > 0 ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		Sample(factor);
		if (factor < 1f) return;
		// A callback may begin this tween again, so it is stopped and its list emptied first.
		enabled = false;
		List<Action> callbacks = onFinished;
		onFinished = new List<Action>();
		current = this;
		foreach (Action callback in callbacks) callback();
		current = null;
	}
}

public class TweenTransform : UITweener
{
	Vector3 from;
	Transform to;

	// To the target's position; the target shares the tweened object's parent.
	public static TweenTransform Begin (GameObject go, float duration, Transform to)
	{
		TweenTransform tween = Begin<TweenTransform>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = to;
		return tween;
	}

	protected override void Sample (float factor) { transform.localPosition = Vector3.Lerp(from, to.localPosition, factor); }
}

public class TweenAlpha : UITweener
{
	float from, to;

	// Of the object's widget.
	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = go.GetComponent<UIWidget>().alpha;
		tween.to = alpha;
		return tween;
	}

	protected override void Sample (float factor) { GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	Vector3 from, to;

	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}

	protected override void Sample (float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
	Vector3 from, to;

	public static TweenRotation Begin (GameObject go, float duration, Quaternion rotation)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation.eulerAngles;
		tween.to = rotation.eulerAngles;
		return tween;
	}

	protected override void Sample (float factor)
	{
		Vector3 angles = Vector3.Lerp(from, to, factor);
		transform.localRotation = Quaternion.Euler(angles.x, angles.y, angles.z);
	}
}
