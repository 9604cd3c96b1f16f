namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Records what a page of a print document paints, to be replayed on the Quartz context of the
	/// printer.
	/// </summary>
	internal class NCGGraphics2D : MacGraphicsRecorder
	{
	}
}
