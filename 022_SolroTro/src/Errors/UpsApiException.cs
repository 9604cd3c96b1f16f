/*
 * Raises an account-service error body as an exception whose text is the body's Message,
 * tolerating a null body.
 */
using System;

namespace SolroTro.src.Errors
{
    public class UpsApiException : Exception
    {
        public readonly UpsApiErrorResponse Error;

        public UpsApiException(UpsApiErrorResponse error)
            : base(error?.Message)
        {
            Error = error;
        }
    }
}
