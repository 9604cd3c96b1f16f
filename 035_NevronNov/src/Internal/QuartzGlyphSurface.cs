using CoreGraphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Rasterizes glyph runs on a <see cref="QuartzBitmapSurface"/>; <see cref="Image"/> is the image
	/// of the last run, released by <see cref="ReleaseImage"/>.
	/// </summary>
	internal sealed class QuartzGlyphSurface : QuartzBitmapSurface
	{
		internal QuartzGlyphSurface(hAxb owner, double resolution)
			: base(owner, resolution)
		{
		}

		internal CGImage Image
		{
			get
			{
				return m_Image;
			}
		}

		internal void ReleaseImage()
		{
			ReleaseResources();
		}
	}
}
