// Stands in for Apple's Intents framework (Siri intents and their responses) on this host.
using System;
using Foundation;
using ObjCRuntime;

namespace Intents
{
	[Register ("INIntent", true)]
	public class INIntent : NSObject
	{
		public INIntent ()
		{
		}

		protected INIntent (NSObjectFlag t) : base (t)
		{
		}

		protected internal INIntent (NativeHandle handle) : base (handle)
		{
		}

		public new virtual NativeHandle ClassHandle => base.ClassHandle;

		public virtual string IdentifierString { get; } = Guid.NewGuid ().ToString ();

		public virtual string SuggestedInvocationPhrase { get; set; }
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

	[Register ("INIntentResolutionResult", true)]
	public class INIntentResolutionResult : NSObject
	{
		internal INIntentResolutionResult (string outcome, object value = null)
		{
			Outcome = outcome;
			Value = value;
		}

		// What the resolution says: success, disambiguation, confirmation, needsValue, notRequired or unsupported.
		public string Outcome { get; }

		public object Value { get; }
	}

	[Register ("INStringResolutionResult", true)]
	public class INStringResolutionResult : INIntentResolutionResult
	{
		INStringResolutionResult (string outcome, object value = null) : base (outcome, value)
		{
		}

		public static INStringResolutionResult GetSuccess (string resolvedString) => new INStringResolutionResult ("success", resolvedString);
		public static INStringResolutionResult GetDisambiguation (string [] stringsToDisambiguate) => new INStringResolutionResult ("disambiguation", stringsToDisambiguate);
		public static INStringResolutionResult GetConfirmationRequired (string stringToConfirm) => new INStringResolutionResult ("confirmation", stringToConfirm);
		public static INStringResolutionResult NeedsValue => new INStringResolutionResult ("needsValue");
		public static INStringResolutionResult NotRequired => new INStringResolutionResult ("notRequired");
		public static INStringResolutionResult Unsupported => new INStringResolutionResult ("unsupported");
	}

	[Register ("INBooleanResolutionResult", true)]
	public class INBooleanResolutionResult : INIntentResolutionResult
	{
		INBooleanResolutionResult (string outcome, object value = null) : base (outcome, value)
		{
		}

		public static INBooleanResolutionResult GetSuccess (bool resolvedValue) => new INBooleanResolutionResult ("success", resolvedValue);
		public static INBooleanResolutionResult GetConfirmationRequired (NSNumber valueToConfirm) => new INBooleanResolutionResult ("confirmation", valueToConfirm);
		public static INBooleanResolutionResult NeedsValue => new INBooleanResolutionResult ("needsValue");
		public static INBooleanResolutionResult NotRequired => new INBooleanResolutionResult ("notRequired");
		public static INBooleanResolutionResult Unsupported => new INBooleanResolutionResult ("unsupported");
	}

	[Register ("INShortcut", true)]
	public class INShortcut : NSObject
	{
		public INShortcut (INIntent intent)
		{
			Intent = intent;
		}

		public INShortcut (NSUserActivity userActivity)
		{
			UserActivity = userActivity;
		}

		public INIntent Intent { get; }
		public NSUserActivity UserActivity { get; }
	}

	[Register ("INVoiceShortcut", true)]
	public class INVoiceShortcut : NSObject
	{
		internal INVoiceShortcut (string invokationPhrase, INShortcut shortcut)
		{
			InvocationPhrase = invokationPhrase;
			Shortcut = shortcut;
		}

		public NSUuid Identifier { get; } = new NSUuid ();
		public string InvocationPhrase { get; }
		public INShortcut Shortcut { get; }
	}

	// No voice shortcut has been recorded on this host.
	[Register ("INVoiceShortcutCenter", true)]
	public class INVoiceShortcutCenter : NSObject
	{
		public static INVoiceShortcutCenter SharedCenter { get; } = new INVoiceShortcutCenter ();

		/// <summary>
		/// The handler runs at once on the caller's thread here. The Intents framework calls it
		/// later, on a queue of its own.
		/// </summary>
		public void GetAllVoiceShortcuts (Action<INVoiceShortcut [], NSError> completionHandler) => completionHandler (new INVoiceShortcut [0], null);
	}
}
