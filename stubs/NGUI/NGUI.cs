// Stand-in for the NGUI widget kit: the widgets, tweens, grid and helpers that src/ calls. Nothing
// is drawn; a tween moves its value over its duration, and the events that a scene's buttons and
// tweens would send come from the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> items = new List<T>();
	public int size => items.Count;
	public T this[int i] { get => items[i]; set => items[i] = value; }
	public void Add(T item) => items.Add(item);
	public void Clear() => items.Clear();
	public void RemoveAt(int index) => items.RemoveAt(index);
	public int IndexOf(T item) => items.IndexOf(item);
	public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISpriteData
{
	public string name;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) => spriteList.FirstOrDefault(s => s.name == name);
	public BetterList<string> GetListOfSprites()
	{
		var list = new BetterList<string>();
		foreach (UISpriteData s in spriteList) list.Add(s.name);
		return list;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public static class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
}

public class UIScrollView : MonoBehaviour { }

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>The active children, in order.</summary>
	public List<Transform> GetChildList() => transform.children.Where(t => t.gameObject != null && t.gameObject.activeSelf).ToList();

	/// <summary>Lays the children out in one column.</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		// Always lays the children out in one column at -i * cellHeight, while NGUI's UIGrid
		// follows its arrangement (horizontal by default), maxPerLine and sorting.
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	protected float factor;
	bool playing;

	public void ResetToBeginning() { factor = 0f; Apply(0f); }
	public void PlayForward() { playing = true; enabled = true; }

	void Update()
	{
		if (!playing) return;
		// A linear, one-pass tween: unlike NGUI's UITweener, this stub has no delay, animation
		// curve, loop or ping-pong style, and it fires no onFinished.
		factor = duration <= 0 ? 1f : Mathf.Clamp01(factor + Time.deltaTime / duration);
		Apply(factor);
		if (factor >= 1f) playing = false;
	}

	protected abstract void Apply(float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float t) => transform.localPosition = Vector3.Lerp(from, to, t);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float t) => transform.localScale = Vector3.Lerp(from, to, t);
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override void Apply(float t)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
	}
}

public static class NGUITools
{
	/// <summary>A copy of prefab under parent, in parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.layer = parent.layer;
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (obj is GameObject go)
		{
			// Taken out of its parent at once, so a grid no longer lists it.
			go.transform.SetParent(null);

		}
		Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		foreach (Transform child in t.children.ToArray()) Destroy(child.gameObject);
	}
}
