// Stands in for Apple's Intents framework (Siri intents and their responses) on this host.
using System;
using Foundation;
using ObjCRuntime;

namespace Intents
{
	[Register ("INIntent", true)]
	public class INIntent : NSObject
	{
		protected INIntent (NSObjectFlag t) : base (t)
		{
		}

		protected internal INIntent (NativeHandle handle) : base (handle)
		{
		}

		public new virtual NativeHandle ClassHandle => base.ClassHandle;

		public virtual string IdentifierString { get; } = Guid.NewGuid ().ToString ();
	}

	[Register ("INIntentResponse", true)]
	public class INIntentResponse : NSObject
	{
		protected INIntentResponse (NSObjectFlag t) : base (t)
		{
		}

		protected internal INIntentResponse (NativeHandle handle) : base (handle)
		{
		}

		public new virtual NativeHandle ClassHandle => base.ClassHandle;
	}

	[Register ("INStringResolutionResult", true)]
	public class INStringResolutionResult : NSObject
	{
	}

	[Register ("INBooleanResolutionResult", true)]
	public class INBooleanResolutionResult : NSObject
	{
	}
}
