/*
 * Immutable pairing of raw message JSON with its handler. It is bundled into one object so it fits
 * through SynchronizationContext.Post's single state argument to ExecuteWebMessageHandler.
 */
namespace CylaNex.ReportDesigner.Communication
{
	internal class MessageHandlerExecutionState
	{
		public readonly string Message;

		public readonly CommunicationManager.InteropMessageHandlerDelegate MessageHandler;

		private MessageHandlerExecutionState(string message, CommunicationManager.InteropMessageHandlerDelegate messageHandler)
		{
			Message = message;
			MessageHandler = messageHandler;
		}

		public static MessageHandlerExecutionState Create(string message, CommunicationManager.InteropMessageHandlerDelegate messageHandler)
		{
			var result = new MessageHandlerExecutionState(message, messageHandler);
			return result;
		}
	}
}
