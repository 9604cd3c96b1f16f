/*
 * Names the two message kinds carried in InteropMessage.Type.
 */
namespace Velvario.WebViewCommunication.Communication
{
    public static class InteropMessageTypes
    {
        public const string CommandCall = "CommandCall";

        public const string CommandCallResult = "CommandCallResult";
    }
}
