using AppKit;
using Nevron.Nov.Presentation;
using System;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// <see cref="IDisposable"/> scope which publishes the native event currently being processed and its receiver
	/// for the duration of a using block.
	/// </summary>
	internal class NativeEventScope : IDisposable
	{
		internal NSEvent Event;
		internal btjj Receiver;

		internal NativeEventScope(btjj receiver, NSEvent nativeEvent)
		{
			Receiver = receiver;
			Event = nativeEvent;

			MacUIService.Instance.CurrentEventScope = this;
		}
		public void Dispose()
		{
			MacUIService.Instance.CurrentEventScope = null;
		}
	}
}
