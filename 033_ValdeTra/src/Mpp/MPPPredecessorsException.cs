/*
 * Exception for a predecessor link error: its base message is the enum name of the kind, and
 * GetPredecessorExceptionMessage looks up alert text for the kind by key in the given Lang.
 */
using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Thrown when predecessors typed or pasted for a task cannot be linked.
    /// </summary>
    public class MPPPredecessorsException : Exception
    {
        private readonly MPPPredecessorExceptionType m_type;

        public MPPPredecessorsException(MPPPredecessorExceptionType type)
            : base(type.ToString())
        {
            m_type = type;
        }

        public MPPPredecessorExceptionType ExceptionType
        {
            get { return m_type; }
        }

        public string GetPredecessorExceptionMessage(Lang lang)
        {
            switch (m_type)
            {
                case MPPPredecessorExceptionType.None:
                    return "";
                case MPPPredecessorExceptionType.InvalidId:
                    return lang.ValueForKey("kTask_Predecessor_IvanlidID_Alert");
                // All kinds except None and InvalidId, and their aliases, share one generic alert.
                default:
                    return lang.ValueForKey("kTask_Predecessor_Generic_Alert");
            }
        }
    }
}
