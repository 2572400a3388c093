/*
 * Declares TextMeshPro's shared enums, small data structs and interfaces for rebuildable text
 * elements and tweened values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum CaretPosition
	{
		None,
		Left,
		Right
	}

	public enum Compute_DistanceTransform_EventTypes
	{
		Processing,
		Completed
	}

	public interface ITextElement
	{
		Material sharedMaterial { get; }

		void Rebuild(CanvasUpdate update);
		int GetInstanceID();
	}

	/// <summary>
	/// Internal, so only code in the same assembly can implement or use it.
	/// </summary>
	internal interface ITweenValue
	{
		void TweenValue(float floatPercentage);
		bool ignoreTimeScale { get; }
		float duration { get; }
		bool ValidTarget();
	}

	public enum MaskingOffsetMode
	{
		Percentage,
		Pixel
	}

	public enum MaskingTypes
	{
		MaskOff,
		MaskHard,
		MaskSoft
	}

	[System.Serializable]
	public struct TMP_FontWeights
	{
		public TMP_FontAsset regularTypeface;
		public TMP_FontAsset italicTypeface;
	}

	public struct TMP_PageInfo
	{
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float ascender;
		public float baseLine;
		public float descender;
	}

	public struct TMP_SpriteInfo
	{
		public int spriteIndex;
		public int characterIndex;
		public int vertexIndex;
	}

	public enum TMP_TextElementType
	{
		Character,
		Sprite
	}

	public struct TagAttribute
	{
		public int startIndex;
		public int length;
		public int hashCode;
	}

	public enum TagType
	{
		/// <summary>
		/// Values are distinct powers of two, so each occupies its own bit, though no Flags
		/// attribute is declared.
		/// </summary>
		None = 0,
		NumericalValue = 1,
		StringValue = 2,
		ColorValue = 4
	}

	public enum TagUnits
	{
		Pixels,
		FontUnits,
		Percentage
	}

	public enum TextOverflowModes
	{
		Overflow,
		Ellipsis,
		Masking,
		Truncate,
		ScrollRect,
		Page
	}

	public enum TextRenderFlags
	{
		/// <summary>
		/// Only two values are named: 0 for DontRender and 255 for Render.
		/// </summary>
		DontRender = 0,
		Render = 255
	}

	public enum TextureMappingOptions
	{
		Character,
		Line,
		Paragraph,
		MatchAspect
	}

	public enum VertexSortingOrder
	{
		Normal,
		Reverse,
		Depth
	}

	/// <summary>
	/// Locates a parsed tag's value in the source text by start index and length, alongside hash
	/// codes of the tag name and value.
	/// </summary>
	public struct XML_TagAttribute
	{
		public int nameHashCode;
		public TagType valueType;
		public int valueStartIndex;
		public int valueDecimalIndex;
		public int valueLength;
		public int valueHashCode;
	}
}
