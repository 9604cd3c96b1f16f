// Stands in for Apple's Foundation framework (Apple events: NSAppleEventManager, NSAppleEventDescriptor) on this host: handlers are kept, events come only when sent.
using System;
using System.Collections.Generic;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public enum AEEventClass : uint
	{
		Internet = 0x4755524c,
		AppleEvent = 0x61657674,
	}

	public enum AEEventID : uint
	{
		GetUrl = 0x4755524c,
		OpenDocuments = 0x6f646f63,
	}

	[Register ("NSAppleEventDescriptor", true)]
	public class NSAppleEventDescriptor : NSObject
	{
		readonly Dictionary<uint, NSAppleEventDescriptor> parameters = new Dictionary<uint, NSAppleEventDescriptor> ();

		public NSAppleEventDescriptor (string stringValue = null)
		{
			StringValue = stringValue;
		}

		public static NSAppleEventDescriptor DescriptorWithString (string str) => new NSAppleEventDescriptor (str);

		public string StringValue { get; }

		public NSAppleEventDescriptor ParamDescriptorForKeyword (uint keyword) => parameters.TryGetValue (keyword, out var value) ? value : null;

		public void SetParamDescriptorforKeyword (NSAppleEventDescriptor descriptor, uint keyword) => parameters [keyword] = descriptor;
	}

	[Register ("NSAppleEventManager", true)]
	public class NSAppleEventManager : NSObject
	{
		readonly Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> handlers = new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> ();

		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager ();

		public void SetEventHandler (NSObject handler, Selector handleEventSelector, AEEventClass handlerEventClass, AEEventID handleEventID) => handlers [(handlerEventClass, handleEventID)] = (handler, handleEventSelector);

		public void RemoveEventHandler (AEEventClass handlerEventClass, AEEventID handleEventID) => handlers.Remove ((handlerEventClass, handleEventID));

		// Calls the handler's method exported under the selector, as an event of that class would.
		public bool DispatchRawAppleEvent (AEEventClass eventClass, AEEventID eventID, NSAppleEventDescriptor theEvent, NSAppleEventDescriptor replyEvent)
		{
			if (!handlers.TryGetValue ((eventClass, eventID), out var target))
				return false;
			var (handler, selector) = target;
			foreach (var method in handler.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (method.GetCustomAttribute<ExportAttribute> ()?.Selector == selector.Name) {
					method.Invoke (handler, new object [] { theEvent, replyEvent });
					return true;
				}
			}
			return false;
		}
	}
}
