using System;

namespace Nevron.Nov.Internal
{
    /// <summary>
    /// Base class for objects disposed once, either explicitly or by the finalizer. Derived classes
    /// release their resources in OnDispose.
    /// </summary>
    abstract class NMacMenuItemChanger : IDisposable
    {
        #region Fields

        private bool m_Disposed;
        private bool m_DisposeOnMainThread;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public NMacMenuItemChanger()
        {
            
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~NMacMenuItemChanger()
        {
            if (!m_Disposed)
            {
                // When run from the finalizer, OnDispose is called with false.
                m_DisposeOnMainThread = true;
                OnDispose(false);
                m_Disposed = true;
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            // After Dispose or finalization both flags are true, so later calls do nothing.
            if (!m_DisposeOnMainThread || !m_Disposed)
            {
                m_DisposeOnMainThread = true;
                OnDispose(true);
                m_Disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// When overridden in a derived class disposes this object.
        /// </summary>
        protected abstract void OnDispose(bool ended);

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether this object has been disposed.
        /// </summary>
        public bool Disposed
        {
            get { return m_DisposeOnMainThread; }
        }

        /// <summary>
        /// Gets whether this object has been disposed on the main thread.
        /// </summary>
        public bool DisposedOnMainThread
        {
            get { return m_DisposeOnMainThread; }
        }

        #endregion
    }
}
