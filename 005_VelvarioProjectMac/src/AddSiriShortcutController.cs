/*
 * Lets the user record a Siri voice phrase for one of two app shortcuts. AddToSiriButtonAction
 * wraps the matching intent from ArtificialShortcutsDefinition in an INShortcut, shows the system
 * add-voice-shortcut controller as a modal window and makes this controller its delegate. The add
 * and edit delegate callbacks then close that window when the user finishes, deletes or cancels.
 */
using System;
using Foundation;
using AppKit;
using Intents;
using IntentsUI;


namespace Velvario.ProjectMac
{        
	public class AddSiriShortcutController : NSViewController, IINUIAddVoiceShortcutViewControllerDelegate, IINUIEditVoiceShortcutViewControllerDelegate
	{                   
		public enum SiriShortcuts
		{
			OpenProject = 0,
			ShowProjectStatus = 1
		};

		public AddSiriShortcutController () 
		{
			
		}
		
		public void AddToSiriButtonAction (SiriShortcuts shortcut)
		{                        
			// ShowProjectStatus maps to the Status intent; any other value, OpenProject included,
			// maps to Open.
			var viewController = new INUIAddVoiceShortcutViewController (shortcut == SiriShortcuts.ShowProjectStatus ? new INShortcut ((INIntent)ArtificialShortcutsDefinition.Status) : new INShortcut ((INIntent)ArtificialShortcutsDefinition.Open));
			// The delegate is set before presenting so the finish and cancel callbacks reach this
			// controller.
			viewController.Delegate = this;
			this.PresentViewControllerAsModalWindow (viewController);            
		}

		public void DidFinish (INUIAddVoiceShortcutViewController controller, INVoiceShortcut voiceShortcut, NSError error)
		{
			// On error the error is only written to the console and the method returns, so the
			// window is not closed here.
			if (error != null) 
			{
				// 	Handle failure
				Console.WriteLine ("err: {0}", error);
				return;
			}
			CloseINUIAddVoiceShortcutViewController (controller);
		}

		public void DidCancel (INUIAddVoiceShortcutViewController controller)
		{
			// no voice shortcut was created    
			controller.View.Window.Close ();
		}

		public void DidUpdate (INUIEditVoiceShortcutViewController controller, INVoiceShortcut voiceShortcut, NSError error)
		{
			if (error != null) 
			{
				// 	Handle failure
				Console.WriteLine ("err: {0}", error);
				return;
			}
			CloseINUIAddVoiceShortcutViewController (controller);
		}

		public void DidDelete (INUIEditVoiceShortcutViewController controller, NSUuid deletedVoiceShortcutIdentifier)
		{
			CloseINUIAddVoiceShortcutViewController (controller);
		}

		public void DidCancel (INUIEditVoiceShortcutViewController controller)
		{
			// no shortcut was updated
			controller.View.Window.Close ();
		}

		/// <summary>
		/// Takes the base NSViewController so both the add and edit callbacks can close their
		/// hosting window through it.
		/// </summary>
		private void CloseINUIAddVoiceShortcutViewController (NSViewController viewController)
		{            
			viewController.View.Window.Close ();
		}
	}
}
