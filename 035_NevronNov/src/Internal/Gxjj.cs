using System.Threading;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The native drawing thread under its short names; each member hands on to
	/// <see cref="NativeDrawingThread"/>.
	/// </summary>
	internal static class Gxjj
	{
		internal static AutoResetEvent hxjj(rCKj item)
		{
			return NativeDrawingThread.Execute(item);
		}

		internal static void jxjj(txKj cacheItem)
		{
			NativeDrawingThread.Enqueue(cacheItem);
		}

		internal static void lxjj(bool skipLock)
		{
			NativeDrawingThread.EnterDrawingLock(skipLock);
		}

		internal static void nxjj(bool skipLock)
		{
			NativeDrawingThread.ExitDrawingLock(skipLock);
		}
	}
}
