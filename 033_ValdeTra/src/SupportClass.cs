using System.Linq;
using System;
using System.IO;

/// <summary>
/// Helpers for writing an exception's stack trace to a text writer.
/// </summary>
internal class SupportClass
{
    /// <summary>
    /// Writes the exception stack trace to the received stream
    /// </summary>
    /// <param name="throwable">Exception to obtain information from</param>
    /// <param name="stream">Output sream used to write to</param>
    internal static void WriteStackTrace(Exception throwable, TextWriter stream)
    {
        // Only the stack trace is written, not the message or exception type; the writer is
        // flushed at once.
        stream.Write(throwable.StackTrace);
        stream.Flush();
    }
}
