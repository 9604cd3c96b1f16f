using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Base of the password checks: the password that opened the file; null while none has.
    /// </summary>
    [Serializable]
    public abstract class MPPPasswordProtection
    {
        protected string _PassProtected;

        public string PassProtected
        {
            get { return _PassProtected; }
        }
    }
}
