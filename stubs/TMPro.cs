// Stand-in for TextMesh Pro (TMPro): a text component that holds its text, colour, font and
// alignment; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
	}

	public enum TextAlignmentOptions { TopLeft, Center, BottomLeft, BottomRight }

	public class TextMeshProUGUI : Graphic
	{
		public string text = "";
		public TMP_FontAsset font;
		public TextAlignmentOptions alignment;
	}
}
