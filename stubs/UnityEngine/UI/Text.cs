// Stand-in for UnityEngine.UI.Text, UnityEngine.TextGenerator and UnityEngine.UIVertex (Unity UI), with a fixed-width text layout.
// Every character, spaces and '\n' included, takes FixedWidthLayout.Advance(fontSize) in x; each
// line is centred on the text's pivot and the lines are stacked downwards around it, one fontSize
// apart. preferredWidth is the widest line. cachedTextGenerator holds a quad (4 verts: top-left,
// top-right, bottom-right, bottom-left) per character of the current text, in canvas pixels (local
// units times the parent Canvas's scaleFactor, as Unity's generator gives them), and characterCount
// is text length + 1 as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
	}

	public class TextGenerator
	{
		readonly List<UIVertex> _verts = new List<UIVertex>();
		int _characterCount;

		public int characterCount { get { return _characterCount; } }
		public IList<UIVertex> verts { get { return _verts; } }

		internal void Populate(string text, int fontSize, float scaleFactor)
		{
			_verts.Clear();
			text = text ?? string.Empty;
			_characterCount = text.Length + 1;
			float advance = UI.FixedWidthLayout.Advance(fontSize);
			string[] lines = text.Split('\n');
			float top = lines.Length * fontSize * 0.5f;
			for (int l = 0; l < lines.Length; l++)
			{
				// A '\n' ends every line but the last; it gets an empty quad where the line ends.
				int count = lines[l].Length + (l < lines.Length - 1 ? 1 : 0);
				float x = -lines[l].Length * advance * 0.5f;
				for (int c = 0; c < count; c++)
				{
					float w = c < lines[l].Length ? advance : 0f;
					AddQuad(x, x + w, top, top - fontSize, scaleFactor);
					x += w;
				}
				top -= fontSize;
			}
		}

		void AddQuad(float left, float right, float top, float bottom, float s)
		{
			_verts.Add(new UIVertex { position = new Vector3(left * s, top * s, 0) });
			_verts.Add(new UIVertex { position = new Vector3(right * s, top * s, 0) });
			_verts.Add(new UIVertex { position = new Vector3(right * s, bottom * s, 0) });
			_verts.Add(new UIVertex { position = new Vector3(left * s, bottom * s, 0) });
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>The fixed-width rule shared by Text and TMP_Text.</summary>
	internal static class FixedWidthLayout
	{
		public static float Advance(float fontSize)
		{
			return fontSize * 0.5f;
		}

		public static float Width(string text, float fontSize)
		{
			int widest = 0;
			foreach (string line in (text ?? string.Empty).Split('\n'))
			{
				widest = line.Length > widest ? line.Length : widest;
			}
			return widest * Advance(fontSize);
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;

		public float preferredWidth { get { return FixedWidthLayout.Width(text, fontSize); } }

		/// <summary>The layout of the current text, made on each read (a fresh generator, so copies
		/// made by Instantiate never share one).</summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				TextGenerator generator = new TextGenerator();
				generator.Populate(text, fontSize, CanvasScale());
				return generator;
			}
		}

		float CanvasScale()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas != null)
				{
					return canvas.scaleFactor;
				}
			}
			return 1f;
		}
	}
}
