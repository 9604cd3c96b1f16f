/*
 * Type values; a CommandCallResult clears its handler after the first delivery.
 */
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Communication
{
    public static class InteropMessageTypes
  {
    public const string CommandCall = "CommandCall";

    public const string CommandCallResult = "CommandCallResult";
  }
}
