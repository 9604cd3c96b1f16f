using System;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Base of the native resources of the Mac integration: <see cref="Dispose"/> releases them once
	/// through <see cref="db"/>.
	/// </summary>
	internal abstract class CGjj : IDisposable
	{
		public void Dispose()
		{
			if (m_Disposed)
				return;

			m_Disposed = true;
			db(true);
			GC.SuppressFinalize(this);
		}

		protected abstract void db(bool disposing);

		private bool m_Disposed;
	}
}
