// Stand-in for the NGUI UI library's widgets (UIWidget, UILabel, UISprite, UIAtlas, UIFont): state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public float relative;
		public int absolute;

		public void Set(float rel, float abs) { relative = rel; absolute = Mathf.FloorToInt(abs + 0.5f); }
	}

	public Color color = new Color(1f, 1f, 1f, 1f);
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// For the host: own alpha times the alpha of every widget above it (NGUI fades children with their parent).
	public float finalAlpha
	{
		get
		{
			float a = alpha;
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIWidget w = t.GetComponent<UIWidget>();
				if (w != null) a *= w.alpha;
			}
			return a;
		}
	}

	// Nothing is drawn here, so there is nothing to redraw, and no anchor has a target to follow.
	public void MarkAsChanged() { }
	public void UpdateAnchors() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color gradientTop = new Color(1f, 1f, 1f, 1f);
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color effectColor = new Color(0f, 0f, 0f, 1f);
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int x, width;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UIFont : MonoBehaviour
{
}
