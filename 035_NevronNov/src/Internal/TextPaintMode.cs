namespace Nevron.Nov.Internal
{
	/// <summary>
	/// How text is painted; <see cref="GlyphOutlines"/> paints the glyph outlines as paths instead of
	/// rasterized glyph bitmaps.
	/// </summary>
	internal enum TextPaintMode
	{
		GlyphOutlines = 1,
	}
}
