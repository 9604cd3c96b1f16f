/*
 * Search field for the command table. Text changes are passed on through SearchFieldChanged.
 * Return and Escape become SearchFieldEditingEnded(true) and SearchFieldEditingEnded(false). Up
 * and Down go to the table's TableViewSourceCustom to move the best option. ExecuteShorctut
 * handles Escape and Command-A/V/X/C itself, and paste and cut raise SearchFieldChanged just as
 * typing does. TablewView must be set before any key event arrives.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("TellMeSearchField")]
	public class TellMeSearchField : NSSearchField
	{
		NSTableView _tablewView;
		public Action<string> SearchFieldChanged;
		public Action<bool> SearchFieldEditingEnded;

		public TellMeSearchField(NativeHandle handle) : base(handle)
		{
			Init();
		}		

		[Export("initWithCoder:")]
		public TellMeSearchField(NSCoder coder) : base(coder)
		{
			Init();
		}

		public TellMeSearchField()
		{
			Init();
		}

		public NSTableView TablewView { get => _tablewView; set => _tablewView = value; }

		public void Init()
		{
			// All three constructors call Init, so each instance subscribes once to Changed.
			Changed += (s, e) =>
			{
				SearchFieldChanged?.Invoke(StringValue);
			};
		}

		public override void KeyUp(NSEvent theEvent)
		{
			// Keys are ignored unless the table's data source is a TableViewSourceCustom.
			var tableDataSource = _tablewView.DataSource as TableViewSourceCustom;
			if (tableDataSource == null)
			{
				return;
			}

			if (theEvent.KeyCode == 0x24) //RETURN 0x24
			{
				SearchFieldEditingEnded?.Invoke(true);
			}
			else if (theEvent.KeyCode == 53) //esc 53
			{
				SearchFieldEditingEnded?.Invoke(false);
			}
			else if (theEvent.KeyCode == 125) //Down
			{
				tableDataSource.MoveDownBestOption();
			}
			else if (theEvent.KeyCode == 126) //up
			{
				tableDataSource.MoveUpBestOption();
			}
		}

		public void PasteText()
		{
			var pasteboardString = NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString);
			// A pasted string replaces the whole text rather than being inserted at the cursor. An
			// empty or missing pasteboard string clears the field.
			if (!string.IsNullOrEmpty(pasteboardString))
			{
				StringValue = pasteboardString;
			}
			else
			{
				StringValue = "";
			}
			SearchFieldChanged?.Invoke(StringValue);
		}

		public void CopyText()
		{		
			// With no field editor the range is empty, so nothing is copied.
			var selectedText = CurrentEditor?.SelectedRange ?? new NSRange(0, 0);
			if (selectedText.Length > 0)
			{
				var textToCopy = StringValue.Substring((int)selectedText.Location, (int)selectedText.Length);
				var pasteboard = NSPasteboard.GeneralPasteboard;
				pasteboard.ClearContents();
				pasteboard.SetStringForType(textToCopy, NSPasteboard.NSPasteboardTypeString);
			}
		}

		public bool ExecuteShorctut(NSEvent keyEvent)
		{
			// 0x35 is 53, the same Escape code that KeyUp checks.
			if (keyEvent.KeyCode == 0x35)
			{
				SearchFieldEditingEnded?.Invoke(false);
				return true;
			}
			if (keyEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask))
			{
				// Upper-casing makes Command-a and Command-A behave the same.
				var keyFlag = keyEvent.CharactersIgnoringModifiers.ToUpper();
				if (keyFlag == "A")
				{
					SelectText(this);
					return true;
				}
				else if (keyFlag == "V")
				{
					PasteText();
					return true;
				}
				else if (keyFlag == "X")
				{
					CopyText();
					var cutRange = CurrentEditor?.SelectedRange ?? new NSRange(0, 0);
					// Cut copies the selection first and then removes it. For example, the text
					// "project" with a selection at 1 of length 3 leaves "pect".
					StringValue = StringValue.Remove((int)cutRange.Location, (int)cutRange.Length);
					SearchFieldChanged?.Invoke(StringValue);
					return true;
				}
				else if (keyFlag == "C")
				{
					CopyText();
					return true;
				}
			}
			// Returning false lets the caller handle any key not covered here.
			return false;
		}
	}
}
