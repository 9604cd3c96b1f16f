using CoreGraphics;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Graphics over the Quartz context of a paint device, such as a printed page.
	/// </summary>
	internal class NPaintDeviceGraphics : QuartzGraphics
	{
		internal NPaintDeviceGraphics(CGContext context, double nativeResolution, bool applyDeviceScaling)
			: base(context, nativeResolution, applyDeviceScaling)
		{
		}

		internal ENSmoothingMode SmoothingMode;

		internal void BeginPaint()
		{
			Ad();
		}

		internal void EndPaint()
		{
			YC();
		}
	}
}
