using System;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Base of the native resources of the Mac integration: <see cref="Dispose()"/> releases them once
	/// through <see cref="Dispose(bool)"/>.
	/// </summary>
	internal abstract class NativeResource : IDisposable
	{
		public void Dispose()
		{
			if (m_Disposed)
				return;

			m_Disposed = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected abstract void Dispose(bool disposing);

		private bool m_Disposed;
	}
}
