namespace Nevron.Nov.Internal
{
	/// <summary>
	/// How text is painted; <see cref="Exjj"/> paints the glyph outlines as paths instead of
	/// rasterized glyph bitmaps.
	/// </summary>
	internal enum Cxjj
	{
		Exjj = 1,
	}
}
