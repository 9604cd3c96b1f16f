// Stands in for Nevron.Nov.NTrace: trace messages of the toolkit go to the debug output.
using System;
using System.Diagnostics;

namespace Nevron.Nov
{
    public static class NTrace
    {
        public static void WriteLine(string message)
        {
            Debug.WriteLine(message);
        }

        public static void WriteException(string message, Exception exception)
        {
            Debug.WriteLine(message + ": " + exception);
        }
    }
}
