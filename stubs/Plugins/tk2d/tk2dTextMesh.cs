// Stands in for 2D Toolkit's text mesh and font data (the project's modified tk2d: AllTextMeshes and
// DontAutoswitchFont); the text mesh keeps text, colors, anchor, scale and font; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}

public class tk2dTextMesh : MonoBehaviour
{
	static readonly List<tk2dTextMesh> all = new List<tk2dTextMesh>();

	public bool DontAutoswitchFont;
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] Color _color2 = Color.white;
	[SerializeField] bool _useGradient;
	[SerializeField] TextAnchor _anchor;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] tk2dFontData _font;

	public static List<tk2dTextMesh> AllTextMeshes
	{
		get
		{
			all.RemoveAll(t => t == null);
			return all;
		}
	}

	public string text { get { return _text; } set { _text = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Color color2 { get { return _color2; } set { _color2 = value; } }
	public bool useGradient { get { return _useGradient; } set { _useGradient = value; } }
	public TextAnchor anchor { get { return _anchor; } set { _anchor = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public tk2dFontData font { get { return _font; } set { _font = value; } }

	void Awake()
	{
		if (!all.Contains(this))
			all.Add(this);
	}

	void OnEnable()
	{
		Awake();
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	// No font metrics here: the text is not wrapped.
	public string FormatText(string unformattedString)
	{
		return unformattedString;
	}

	public void Commit()
	{
	}
}
