using CoreGraphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Rasterizes glyph runs on a <see cref="QuartzBitmapSurface"/>; <see cref="jhjj"/> is the image
	/// of the last run, released by <see cref="nGjj"/>.
	/// </summary>
	internal sealed class KGjj : QuartzBitmapSurface
	{
		internal KGjj(hAxb owner, double resolution)
			: base(owner, resolution)
		{
		}

		internal CGImage jhjj
		{
			get
			{
				return m_Image;
			}
		}

		internal void nGjj()
		{
			ReleaseResources();
		}
	}
}
