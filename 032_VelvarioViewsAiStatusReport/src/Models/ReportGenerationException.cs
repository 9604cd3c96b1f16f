using System;

namespace Velvario.Views.AiStatusReport.Models
{
    /// <summary>
    /// A report the service refused; ErrorCode is its HTTP status code.
    /// </summary>
    public class ReportGenerationException : Exception
    {
        public int ErrorCode { get; }

        public ReportGenerationException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
