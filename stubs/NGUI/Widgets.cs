// Small stand-in for the NGUI UI plug-in: widgets, panel and atlas as plain values, written from
// the game's calls. Nothing is drawn; sizes, colours and sprite names are only kept.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// Anchors are kept, not applied: nothing is laid out against the screen.
	public class AnchorPoint { public int absolute; }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public abstract float alpha { get; set; }

	// The nearest rect above this one; null when no ancestor holds one.
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	// Pixel-perfect sizing needs the sprite's pixels; the stand-in keeps the size it has.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	// No font metrics: the printed text is taken to fill the widget.
	public Vector2 printedSize { get { return new Vector2(width, height); } }
}

public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
	public Material material;
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public Vector4 baseClipRegion;
	public bool hasChanged;

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UISpriteData
{
	public string name = "";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public Texture texture = new Texture();
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	// A name the atlas does not hold gets a blank sprite, so callers never see null.
	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList) if (s.name == name) return s;
		return new UISpriteData { name = name };
	}
}
