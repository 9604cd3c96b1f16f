// Stands in for Apple's IntentsUI framework (the add and edit voice shortcut sheets) on this host: a sheet shows nothing; its delegate is told what the user chose when that is fired.
using System;
using AppKit;
using Foundation;
using Intents;

namespace IntentsUI
{
	public interface IINUIAddVoiceShortcutViewControllerDelegate : ObjCRuntime.INativeObject
	{
		void DidFinish (INUIAddVoiceShortcutViewController controller, INVoiceShortcut voiceShortcut, NSError error);
		void DidCancel (INUIAddVoiceShortcutViewController controller);
	}

	public interface IINUIEditVoiceShortcutViewControllerDelegate : ObjCRuntime.INativeObject
	{
		void DidUpdate (INUIEditVoiceShortcutViewController controller, INVoiceShortcut voiceShortcut, NSError error);
		void DidDelete (INUIEditVoiceShortcutViewController controller, NSUuid deletedVoiceShortcutIdentifier);
		void DidCancel (INUIEditVoiceShortcutViewController controller);
	}

	[Register ("INUIAddVoiceShortcutViewController", true)]
	public class INUIAddVoiceShortcutViewController : NSViewController
	{
		public INUIAddVoiceShortcutViewController (INShortcut shortcut)
		{
			Shortcut = shortcut;
		}

		public INShortcut Shortcut { get; }

		public IINUIAddVoiceShortcutViewControllerDelegate Delegate { get; set; }
	}

	[Register ("INUIEditVoiceShortcutViewController", true)]
	public class INUIEditVoiceShortcutViewController : NSViewController
	{
		public INUIEditVoiceShortcutViewController (INVoiceShortcut voiceShortcut)
		{
			VoiceShortcut = voiceShortcut;
		}

		public INVoiceShortcut VoiceShortcut { get; }

		public IINUIEditVoiceShortcutViewControllerDelegate Delegate { get; set; }
	}
}
