// Stand-in for NGUI's widgets (NGUI 3.x, global namespace): UIRect, UIWidget, UIBasicSprite,
// UISprite, UITexture and UILabel. Nothing is drawn; each keeps what it would show.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color widgetColor = Color.white;
	Pivot widgetPivot = Pivot.Center;
	int widgetWidth = 100, widgetHeight = 100, widgetDepth;

	// Set by NGUI when the widget is drawn; nothing is drawn here.
	public UIDrawCall drawCall { get { return null; } }

	public Color color { get { return widgetColor; } set { widgetColor = value; } }
	public override float alpha { get { return widgetColor.a; } set { widgetColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return widgetDepth; } set { widgetDepth = value; } }
	public int width { get { return widgetWidth; } set { widgetWidth = value < 2 ? 2 : value; } }
	public int height { get { return widgetHeight; } set { widgetHeight = value < 2 ? 2 : value; } }
	public Pivot pivot { get { return widgetPivot; } set { widgetPivot = value; } }
	public Vector2 localSize { get { return new Vector2(widgetWidth, widgetHeight); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// Does nothing here; NGUI's version rounds the widget's local position to whole units.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	// The widget's rectangle in its own space, from its pivot and size.
	public Bounds CalculateBounds()
	{
		int p = (int)widgetPivot;
		float left = -(p % 3) * 0.5f * widgetWidth;
		float bottom = -(2 - p / 3) * 0.5f * widgetHeight;
		return new Bounds(new Vector3(left + widgetWidth * 0.5f, bottom + widgetHeight * 0.5f, 0f), new Vector3(widgetWidth, widgetHeight, 0f));
	}
}

public abstract class UIBasicSprite : UIWidget
{
	float fill = 1f;

	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	UIAtlas spriteAtlas;
	string sprite;

	public UIAtlas atlas { get { return spriteAtlas; } set { spriteAtlas = value; } }
	public string spriteName { get { return sprite; } set { sprite = value; } }
}

public class UITexture : UIBasicSprite
{
	Texture texture;
	Material textureMaterial;

	public Texture mainTexture { get { return texture; } set { texture = value; } }
	public Material material { get { return textureMaterial; } set { textureMaterial = value; } }

	public override void MakePixelPerfect()
	{
		if (texture != null && texture.width > 0 && texture.height > 0) SetDimensions(texture.width, texture.height);
	}
}

public class UILabel : UIWidget
{
	string labelText = "";
	int labelFontSize = 16;
	FontStyle labelFontStyle;
	Font font;
	bool upper;

	public string text { get { return labelText; } set { labelText = value ?? ""; } }
	public int fontSize { get { return labelFontSize; } set { labelFontSize = value; } }
	public FontStyle fontStyle { get { return labelFontStyle; } set { labelFontStyle = value; } }
	public Font trueTypeFont { get { return font; } set { font = value; } }
	public bool upperCase { get { return upper; } set { upper = value; } }
}
