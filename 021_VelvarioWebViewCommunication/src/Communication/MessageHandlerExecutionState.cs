/*
 * Pairs a raw message with the handler that should receive it, so both can travel as the single
 * state object that SynchronizationContext.Post passes to ExecuteWebMessageHandler.
 */
namespace Velvario.WebViewCommunication.Communication
{
    class MessageHandlerExecutionState
    {
        public readonly string Message;
        public readonly CommunicationManager.InteropMessageHandlerDelegate MessageHandler;
        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        MessageHandlerExecutionState(string message, CommunicationManager.InteropMessageHandlerDelegate messageHandler)
        {
            Message = message;
            MessageHandler = messageHandler;
        }

        public static MessageHandlerExecutionState Create(string message, CommunicationManager.InteropMessageHandlerDelegate messageHandler)
        {
            var state = new MessageHandlerExecutionState(message, messageHandler);
            return state;
        }
    }
}
