/*
 * Translates macOS key-down events into Shortcut values, matches them against the shortcuts of a
 * document's ribbon buttons, and formats shortcuts as symbol strings for display.
 * ExecuteButtonAction builds a Shortcut from the event and tries the fixed item-information
 * shortcut first. It then clicks the first ribbon button whose shortcut equals it.
 * GetShortcutString turns the same fields into text such as "(⌘ + ⇧ + S)".
 */
using System;
using System.Collections.Generic;
using Velvario.ProjectMac.TellMeMore;
using Foundation;
using AppKit;
using static ValdeTra.src.util.RibbonButtonItemsManager;



namespace Velvario.ProjectMac
{
	public static class ShortcutsHelper
	{
		/// <summary>
		/// Shift plus F2 with the function-key flag set, displayed as "(⇧ + Fn + F2)"; it only acts
		/// in resource views.
		/// </summary>
		public static Shortcut ItemInformationShorcut = new Shortcut() { Functional = FunctionalKeys.F2, NeedsFunctionalPress = true, Shift = true };
		public static bool ExecuteButtonAction(MyDocument document, NSEvent keyEvent)
		{
			var keyDown = CreateShortcutInstanceBasedOnKeydownAction(keyEvent);
			// A key press without Command, Option or Shift is not treated as a shortcut, and the
			// method returns false to the caller.
			if (keyDown != null && !keyDown.Control && !keyDown.Alt && !keyDown.Shift) {
				return false;
			}
			if (keyDown.Equals(ItemInformationShorcut) && TellMeControlHelper.IsResourceView(document))
			{
				document.ShowResourceInformation();
				return true;
			}

			var ribbonButtons = RibbonButton.GetAllInstancesForDocument(document);
			foreach (var ribbonButton in ribbonButtons)
			{
				// An exception from one button is ignored and the search moves on to the next
				// button.
				try
				{
					if (ribbonButton.ButtonProperties == null)
						continue;
					if (ribbonButton.ButtonProperties.Shortcut == null)
						continue;
					if (ribbonButton.ButtonProperties.Shortcut.Equals(keyDown))
					{
						((NSControl)ribbonButton).PerformClick(document);
						return true;
					}
				}
				catch
				{
				}
			}
			return false;
		}

		public static Shortcut CreateShortcutInstanceBasedOnKeydownAction(NSEvent keyEvent)
		{
			var output = new Shortcut()
			{
				Control = keyEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask),
				Alt = keyEvent.ModifierFlags.HasFlag(NSEventModifierMask.AlternateKeyMask),
				Shift = keyEvent.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask),
			};

			switch (keyEvent.KeyCode)
			{
				case 122:
					output.Functional = FunctionalKeys.F1;
					break;
				case 120:
					output.Functional = FunctionalKeys.F2;
					break;
				case 99:
					output.Functional = FunctionalKeys.F3;
					break;
				case 118:
					output.Functional = FunctionalKeys.F4;
					break;
				case 96:
					output.Functional = FunctionalKeys.F5;
					break;
				case 97:
					output.Functional = FunctionalKeys.F6;
					break;
				case 98:
					output.Functional = FunctionalKeys.F7;
					break;
				case 100:
					output.Functional = FunctionalKeys.F8;
					break;
				case 101:
					output.Functional = FunctionalKeys.F9;
					break;
				case 109:
					output.Functional = FunctionalKeys.F10;
					break;
				case 103:
					output.Functional = FunctionalKeys.F11;
					break;
				case 111:
					output.Functional = FunctionalKeys.F12;
					break;
				case 123:
					output.Functional = FunctionalKeys.LeftArrow;
					break;
				case 124:
					output.Functional = FunctionalKeys.RightArrow;
					break;
				case 126:
					output.Functional = FunctionalKeys.UpArrow;
					break;
				case 125:
					output.Functional = FunctionalKeys.DownArrow;
					break;
				case 116:
					output.Functional = FunctionalKeys.PageUp;
					break;
				case 121:
					output.Functional = FunctionalKeys.PageDown;
					break;
				case 115:
					output.Functional = FunctionalKeys.Home;
					break;
				case 119:
					output.Functional = FunctionalKeys.End;
					break;
				case 53:
					output.Functional = FunctionalKeys.Escape;
					break;
				default:
					// Unlisted key codes leave Functional unset and use the typed character,
					// without modifiers applied, as the key.
					output.Key = keyEvent.CharactersIgnoringModifiers;
					break;
			}

			// Set only when the Functional value, read as an integer, lies between 1 and 12
			// inclusive.
			output.NeedsFunctionalPress = ((int)output.Functional >= 1 && (int)output.Functional <= 12);

			return output;
		}
		/// <summary>
		/// Parts always come in the order Command, Option, Shift, Fn, special key, then the
		/// upper-cased character key. Command+Option with key "p" gives "(⌘ + ⌥ + P)". A null
		/// shortcut gives an empty string without parentheses.
		/// </summary>
		public static string GetShortcutString(Shortcut shortcut)
		{
			if (shortcut == null)
			{
				return "";
			}

			var keyParts = new List<string>();
			if (shortcut.Control) {
				keyParts.Add("⌘");
			}
			if (shortcut.Alt) {
				keyParts.Add("⌥");
			}
			if (shortcut.Shift) {
				keyParts.Add("⇧");
			}
			if (shortcut.NeedsFunctionalPress) {
				keyParts.Add("Fn");
			}
			if (shortcut.Functional != FunctionalKeys.None) {
				switch (shortcut.Functional)
				{
					case FunctionalKeys.LeftArrow:
						keyParts.Add("←");
						break;
					case FunctionalKeys.RightArrow:
						keyParts.Add("→");
						break;
					case FunctionalKeys.UpArrow:
						keyParts.Add("↑");
						break;
					case FunctionalKeys.DownArrow:
						keyParts.Add("↓");
						break;
					case FunctionalKeys.PageUp:
						keyParts.Add("⇞");
						break;
					case FunctionalKeys.PageDown:
						keyParts.Add("⇟");
						break;
					case FunctionalKeys.Home:
						keyParts.Add("↖");
						break;
					case FunctionalKeys.End:
						keyParts.Add("↘");
						break;
					case FunctionalKeys.Escape:
						keyParts.Add("⎋");
						break;
					case FunctionalKeys.Backspace:
						keyParts.Add("⌫");
						break;
					default:
						// Other special keys, such as function keys, appear by their enum name,
						// e.g. "F5".
						keyParts.Add(shortcut.Functional.ToString());
						break;
				}
			}

			if (!string.IsNullOrEmpty(shortcut.Key)) {
				keyParts.Add(shortcut.Key.ToUpper());
			}

			return "(" + string.Join(" + ", keyParts) + ")";
		}
	}
}
