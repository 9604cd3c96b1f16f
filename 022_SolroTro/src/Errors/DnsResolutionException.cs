/*
 * Exception that wraps another one and uses the inner exception's message as its own.
 */
using System;

namespace SolroTro.src.Errors
{
    public class DnsResolutionException : Exception
    {
        public DnsResolutionException(Exception innerException)
            : base(innerException?.Message, innerException)
        {

        }
    }
}
