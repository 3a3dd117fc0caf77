// Stand-in for NGUI's UIPanel, UIDrawCall, UIRoot and UIScrollView (NGUI 3.x): they keep their
// alpha, depth and clipping values; nothing is drawn or scrolled.
using UnityEngine;

public class UIPanel : UIRect
{
	float panelAlpha = 1f;
	int panelDepth;
	Vector4 clipRegion;
	Vector2 offset;

	public override float alpha { get { return panelAlpha; } set { panelAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return panelDepth; } set { panelDepth = value; } }
	public Vector4 baseClipRegion { get { return clipRegion; } set { clipRegion = value; } }
	public Vector2 clipOffset { get { return offset; } set { offset = value; } }
	public Vector4 finalClipRegion { get { return new Vector4(clipRegion.x + offset.x, clipRegion.y + offset.y, clipRegion.z, clipRegion.w); } }

	public void SortWidgets() { }

	// The first panel on the object or above it.
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
			foreach (UIPanel p in t.gameObject.GetComponents<UIPanel>()) return p;
		return null;
	}
}

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue;

	public static void ReleaseInactive() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIScrollView : MonoBehaviour
{
	public void UpdatePosition() { }
	public void UpdateScrollbars() { }
}
