// Stand-in for TextMesh Pro's TMPro.TMP_Text, TMPro.TextMeshProUGUI and TMPro.TMP_FontAsset.
// The other TMPro types stay in src/TMPro/TMPro_Types.cs. Text keeps its string and colour;
// preferredWidth follows the same fixed-width rule as UnityEngine.UI.Text (widest line).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public string text = string.Empty;
		public float fontSize = 36f;

		public float preferredWidth { get { return FixedWidthLayout.Width(text, fontSize); } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_FontAsset : ScriptableObject
	{
	}
}
