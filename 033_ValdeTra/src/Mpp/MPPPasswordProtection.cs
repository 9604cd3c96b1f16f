using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Base of the password checks: the password that opened the file, empty when none did.
    /// </summary>
    [Serializable]
    public abstract class MPPPasswordProtection
    {
        protected string _PassProtected = "";

        public string PassProtected
        {
            get { return _PassProtected; }
        }
    }
}
