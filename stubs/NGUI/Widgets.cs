// Replaces NGUI's widgets: UIWidget, UILabel, UISprite, UITexture, UIPanel, UIAtlas, UIFont, UIAnchor, UIRoot.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// Snaps the widget to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	internal static string Quote(string s) { return "\"" + s.Replace("\n", "\\n") + "\""; }
}

public class UILabel : UIWidget, IScreenText
{
	public string text = "";
	public int fontSize = 16;

	public int lineWidth
	{
		get { return width; }
		set { width = value; }
	}

	// What the player reads: the text without its colour and style markup.
	public string ScreenText
	{
		get { return !enabled || string.IsNullOrEmpty(text) ? null : "label " + Quote(NGUIText.StripSymbols(text)); }
	}

	// The game's own addition: a new object carrying a label that sizes itself to its text.
	public static UILabel Create(string text, Color color, int fontSize, Pivot pivot = Pivot.Left)
	{
		return Create(new GameObject("label"), text, color, fontSize, pivot);
	}

	// The game's own addition: a label on the given object that sizes itself to its text.
	public static UILabel Create(GameObject go, string text, Color color, int fontSize, Pivot pivot = Pivot.Left)
	{
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		label.color = color;
		label.fontSize = fontSize;
		label.pivot = pivot;
		// Latin characters are half as wide as the font size, others as wide.
		string[] lines = NGUIText.StripSymbols(text).Split('\n');
		int w = 0;
		foreach (string line in lines)
		{
			int lw = 0;
			foreach (char c in line) lw += c < 0x2E80 ? (fontSize + 1) / 2 : fontSize;
			w = Mathf.Max(w, lw);
		}
		label.width = w;
		label.height = lines.Length * fontSize;
		return label;
	}
}

public class UISprite : UIWidget, IScreenText
{
	public UIAtlas atlas;
	public string spriteName = "";

	public string ScreenText { get { return !enabled || string.IsNullOrEmpty(spriteName) ? null : "sprite " + Quote(spriteName); } }
}

public class UITexture : UIWidget, IScreenText
{
	public Texture mainTexture;
	public Material material;
	// The game's own addition: whether the texture is unloaded with the widget (shared ones are kept).
	public bool IsDestroy = true;

	public string ScreenText { get { return !enabled || mainTexture == null ? null : "texture " + Quote(mainTexture.name); } }

	// Takes the texture's own size.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}

	void OnDestroy()
	{
		if (IsDestroy && mainTexture != null) Resources.UnloadAsset(mainTexture);
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int sortingOrder;
	// Clip region: centre x, y and size z, w in the panel's space; clipOffset moves it while scrolling.
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
}

public class UIAtlas : MonoBehaviour
{
	// The names of the sprites that the atlas holds.
	public List<string> spriteNames = new List<string>();
}

public class UIFont : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }
