// Stand-in for the EZ GUI plug-in's SpriteText (a text label) and SpriteFont (a bitmap font read from its
// description file). The label keeps its text, colour, size, spacing, anchor, font and hidden state;
// nothing is drawn, but the renderer's bounds follow the text's measured size and anchor.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }
	public enum Alignment_Type { Left, Center, Right }

	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	public float characterSpacing = 1f;
	public float lineSpacing = 1.1f;
	public float maxWidth;
	public bool multiline = true;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public TextAsset font;
	[SerializeField] bool hidden;
	[NonSerialized] SpriteFont spriteFont;

	public string Text { get { return text; } set { text = value ?? ""; UpdateMesh(); } }
	/// <summary>The text without its inline colour tags ([#RRGGBB]).</summary>
	public string PlainText { get { return Regex.Replace(text, @"\[#[0-9A-Fa-f]{6}([0-9A-Fa-f]{2})?\]", ""); } }

	public Color Color { get { return color; } set { SetColor(value); } }
	public void SetColor(Color c) { color = c; }

	public float CharacterSpacing { get { return characterSpacing; } set { characterSpacing = value; UpdateMesh(); } }
	public void SetCharacterSize(float size) { characterSize = size; UpdateMesh(); }
	public void SetLineSpacing(float spacing) { lineSpacing = spacing; UpdateMesh(); }

	public Anchor_Pos Anchor { get { return anchor; } set { SetAnchor(value); } }
	public void SetAnchor(Anchor_Pos a) { anchor = a; UpdateMesh(); }
	public void SetAlignment(Alignment_Type a) { }

	SpriteFont Font { get { return spriteFont ?? (font != null ? spriteFont = SpriteFont.For(font) : null); } }
	public void SetFont(SpriteFont f, Material m)
	{
		spriteFont = f;
		if (renderer != null)
			renderer.sharedMaterial = m;
		UpdateMesh();
	}
	public void SetFont(TextAsset f, Material m)
	{
		font = f;
		SetFont(f != null ? SpriteFont.For(f) : null, m);
	}

	public void Hide(bool hide)
	{
		hidden = hide;
		if (renderer != null)
			renderer.enabled = !hide;
	}
	public bool IsHidden() { return hidden; }

	void Awake()
	{
		if (hidden && renderer != null)
			renderer.enabled = false;
		UpdateMesh();
	}

	/// <summary>Re-measures the text: the renderer covers its lines around the anchor point.</summary>
	public void UpdateMesh()
	{
		if (renderer == null)
			return;
		string[] lines = PlainText.Split('\n');
		float w = 0f;
		foreach (string line in lines)
			w = Math.Max(w, Font != null ? Font.Width(line, characterSize, characterSpacing) : line.Length * characterSize * 0.6f * characterSpacing);
		float h = characterSize * (1f + (lines.Length - 1) * lineSpacing);
		int a = (int)anchor;
		renderer.localBounds = new Bounds(new Vector3((1 - a % 3) * w / 2f, (a / 3 - 1) * h / 2f, 0f), new Vector3(w, h, 0f));
	}
}

/// <summary>A bitmap font from its text description: "common lineHeight=N" and "char id=C xadvance=N" lines.</summary>
public class SpriteFont
{
	static readonly Dictionary<TextAsset, SpriteFont> loaded = new Dictionary<TextAsset, SpriteFont>();
	readonly Dictionary<int, float> advances = new Dictionary<int, float>();
	public float lineHeight = 1f;

	public SpriteFont(TextAsset description)
	{
		foreach (string line in description.text.Split('\n'))
		{
			Dictionary<string, string> v = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(line, "(\\w+)=(\"[^\"]*\"|\\S+)"))
				v[m.Groups[1].Value] = m.Groups[2].Value.Trim('"');
			string tag = line.Trim().Split(' ')[0];
			if (tag == "common" && v.ContainsKey("lineHeight"))
				lineHeight = Math.Max(1f, Number(v["lineHeight"]));
			else if (tag == "char" && v.ContainsKey("id") && v.ContainsKey("xadvance"))
				advances[(int)Number(v["id"])] = Number(v["xadvance"]);
		}
	}

	static float Number(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	internal static SpriteFont For(TextAsset description)
	{
		SpriteFont f;
		if (!loaded.TryGetValue(description, out f))
			loaded[description] = f = new SpriteFont(description);
		return f;
	}

	/// <summary>The width of a line at a character size (the height of a line), in world units.</summary>
	public float Width(string line, float size, float spacing)
	{
		float w = 0f, adv;
		foreach (char c in line)
			w += (advances.TryGetValue(c, out adv) ? adv : lineHeight * 0.6f) * spacing;
		return w * size / lineHeight;
	}
}
