// Stand-in for the Unity engine: UI graphics (text and images). They hold what scripts set; the
// host prints the active texts.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		/// <summary>
		/// Empty in this stub; Unity resizes the graphic to its content's native size.
		/// </summary>
		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = string.Empty;
		public int fontSize { get; set; } = 14;

		/// <summary>
		/// The text laid out: each line of the text is a line, with no wrapping.
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			// Made fresh from the raw text on each read, counting only line breaks; Unity's comes
			// from the last layout, wrapping included.
			get { return new TextGenerator(text); }
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public bool preserveAspect { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Mask : UIBehaviour
	{
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty in this stub; Unity rebuilds the layout under the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize = 0,
			ScaleWithScreenSize = 1,
			ConstantPhysicalSize = 2
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight = 0,
			Expand = 1,
			Shrink = 2
		}

		public ScaleMode uiScaleMode { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode { get; set; }
		public float matchWidthOrHeight { get; set; }
		public float referencePixelsPerUnit { get; set; } = 100f;
	}
}

namespace UnityEngine
{
	public class TextGenerator
	{
		internal TextGenerator(string text)
		{
			lineCount = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
			characterCountVisible = string.IsNullOrEmpty(text) ? 0 : text.Replace("\n", string.Empty).Replace(" ", string.Empty).Length;
		}

		public int characterCountVisible { get; private set; }
		public int lineCount { get; private set; }
	}
}
