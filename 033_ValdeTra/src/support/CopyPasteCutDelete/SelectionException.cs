/*
 * Exception subtype carrying an optional message, with no data or behaviour of its own.
 */
using System;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class SelectionException : Exception
    {
        public SelectionException()
        {
        }

        public SelectionException(string message)
            : base(message)
        {
        }
    }
}
