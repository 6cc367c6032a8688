// Stand-in for the sprite UI plug-in (EZ GUI style): SpriteText keeps its text, colour and size values; a label with a text key loads its line from the text bank.
using UnityEngine;

public class SpriteText : MonoBehaviour, ITextLoadable
{
	public int textKey;	// the line of the text bank the label shows (0: its own text)
	public string text = "";
	public Color color = Color.white;
	public Color m_glowColor = Color.clear;
	public float characterSize = 16f;
	public float maxWidth;
	public Rect ClippingRect;
	public bool glowOn;
	public bool isGlowText;
	public Material m_glowMaterial;
	public TextAsset font;
	public Material fontMaterial;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	// the label's line from the global text bank when it starts, and from the bank given when the language changes
	protected virtual void Start() { if (UIManager.textBankGlobal != null) InitTextFromTable(UIManager.textBankGlobal); }

	public void InitTextFromTable(IUITextBank textbank)
	{
		if (textKey != 0) textbank.LoadText(textKey, line => Text = line);
	}

	public Color Color { get { return color; } set { SetColor(value); } }

	public void SetColor(Color c) { color = c; }

	// width in pixels of the longest line, one characterSize per character
	public float TotalWidth
	{
		get
		{
			float w = 0f;
			foreach (string line in text.Split('\n')) w = Mathf.Max(w, line.Length * characterSize);
			return w;
		}
	}

	// the text box: maxWidth wide when set (lines wrap), else as wide as the text
	public Vector2 PixelSize
	{
		get
		{
			if (maxWidth <= 0f) return new Vector2(TotalWidth, text.Split('\n').Length * characterSize);
			int lines = 0;
			foreach (string line in text.Split('\n')) lines += Mathf.Max(1, Mathf.CeilToInt(line.Length * characterSize / maxWidth));
			return new Vector2(maxWidth, lines * characterSize);
		}
	}

	// shrinks the characters until the text fits the width, never below minSize
	public void ReduceText(float width, float minSize)
	{
		while (characterSize > minSize && TotalWidth > width) characterSize = Mathf.Max(minSize, characterSize - 1f);
	}

	public void SetFont(TextAsset newFont, Material mat) { font = newFont; fontMaterial = mat; }

	public void SetupGlow() { glowOn = m_glowColor.a > 0f; }

	public void Hide(bool tf)
	{
		if (renderer != null) renderer.enabled = !tf;
	}

}
