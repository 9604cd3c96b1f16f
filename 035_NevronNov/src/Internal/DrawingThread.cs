using System.Threading;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The native drawing thread; each member hands on to
	/// <see cref="NativeDrawingThread"/>.
	/// </summary>
	internal static class DrawingThread
	{
		internal static AutoResetEvent Execute(ThreadedQuartzGraphics item)
		{
			return NativeDrawingThread.Execute(item);
		}

		internal static void Enqueue(MacPaintCacheItem cacheItem)
		{
			NativeDrawingThread.Enqueue(cacheItem);
		}

		internal static void EnterDrawingLock(bool skipLock)
		{
			NativeDrawingThread.EnterDrawingLock(skipLock);
		}

		internal static void ExitDrawingLock(bool skipLock)
		{
			NativeDrawingThread.ExitDrawingLock(skipLock);
		}
	}
}
