/*
 * Modal editor for one custom field's new name that records the result in a staged list shared
 * with the caller instead of in the project. The constructor takes the list, field id, class type,
 * row text and default title. OkButtonClicked checks the name against the project's names and the
 * other staged names, then either replaces this field's staged entry in place or appends a new
 * one. A blank name, or one equal to the default title, is staged as an empty string, meaning a
 * reset to the default title.
 */
using Foundation;
using AppKit;
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register ("RenameFieldDialog")]
	public class RenameFieldDialog : NSWindowController
	{
		/// <summary>
		/// The caller's list, changed in place; the caller reads it after showDialog returns.
		/// </summary>
		List<Tuple<int, ClassType, string>> modifiedCustomFields;
		string currentCustomField;
		int id;
		ClassType currentClassType;
		string defaultValue;

		public RenameFieldDialog (List<Tuple<int, ClassType, string>> mcfs, string currentCustomField, int id, ClassType type, string defaultValue) : base ("RenameFieldDialog")
		{
			modifiedCustomFields = mcfs;
			this.id = id;
			currentClassType = type;
			this.defaultValue = defaultValue;
			// Strips the last " (default title)" suffix from the row text, so "Budget (Text1)"
			// becomes "Budget". Text without "(" is kept whole.
			int i = currentCustomField.LastIndexOf("(");
			if(i != -1)
			{
				this.currentCustomField = currentCustomField.Substring(0, i).Trim();
			}
			else
			{
				this.currentCustomField = currentCustomField;
			}
		}

		public RenameFieldDialog (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RenameFieldDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			SetLanguage ();

			okButton.Activated += OkButtonClicked;
			cancelButton.Activated += (sender, e) => this.Close();

			// Pre-fills the editor with the current user name.
			newNameTextField.StringValue = currentCustomField;
		}

		void SetLanguage ()
		{
			cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary ["kCancel"].ToString ());
			okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary ["kOK"].ToString ());
			Window.Title = AppDelegate.lang.HPVDictionary["kRenameField"].ToString ();
			newNameLabel.StringValue = string.Format(AppDelegate.lang.ValueForKey("kNewName"), currentCustomField);

		}

		/// <summary>
		/// Reports whether any project custom field on the given side already has exactly this
		/// name; the comparison is case-sensitive.
		/// </summary>
		bool CheckTextAlreadyUsed (string text, ValdeTra.Support.Collections.SortedList list)
		{
			foreach (var item in list)
			{
				if (((CustomField)item.Value).Name.Equals(text))
					return true;
			}
			return false;
		}

		void OkButtonClicked (object sender, EventArgs e)
		{
            // Closes without staging anything when the trimmed text is unchanged, or when the
            // field still has its default title and the text is blank; the && is grouped before
            // the ||.
            if(currentCustomField.Equals(newNameTextField.StringValue.Trim()) || currentCustomField.Equals(defaultValue) && string.IsNullOrEmpty(newNameTextField.StringValue.Trim()))
            {
                Close();
                return;
            } 

			// Cuts names longer than 50 characters down to 50 before any check.
			if (newNameTextField.StringValue.Length > 50)
				newNameTextField.StringValue = newNameTextField.StringValue.Substring(0, 50);
			bool isEmpty = false;
			bool addToList = true;
			bool hasChange = false;
			bool changed = false;

			// An empty name or the default title counts as a reset.
			if (string.IsNullOrEmpty(newNameTextField.StringValue) || defaultValue.Equals(newNameTextField.StringValue))
			{
				isEmpty = true;
				addToList = false;
			}
			if (!isEmpty)
			{
				hasChange = CheckTextAlreadyUsed(newNameTextField.StringValue, currentClassType == ClassType.Task ? Global.app.mFile.Task_Custom_Fields : Global.app.mFile.Resource_Custom_Fields);
				// After this alert hasChange remains true, so the staged-list loop is skipped and
				// the method reaches Close.
				if (hasChange)
				{
					addToList = false;
					var msg = new NSAlert ()
					{
						MessageText = Global.lang.ValueForKey("kCustomFieldNameAlreadyUsed"),
					};
					msg.RunSheetModal (Window);
				}
			}

			if (!hasChange)
			{
				for (int i = 0; i < modifiedCustomFields.Count; i++)
				{
					var customFields = modifiedCustomFields[i];
					// The loop checks entries in list order and stops at the first match. If
					// another field on the same side already has this staged name, an alert is
					// shown and nothing is staged; because hasChange is false, the method then
					// returns with the dialog still open.
					if (customFields.Item1 != id && customFields.Item2 == currentClassType && customFields.Item3.Equals(newNameTextField.StringValue) && !isEmpty)
					{
						addToList = false;
						var msg = new NSAlert ()
						{
							MessageText = Global.lang.ValueForKey("kCustomFieldNameAlreadyUsed"),
						};
						msg.RunSheetModal (Window);
						break;
					}
					// An existing entry for this field is replaced at the same index, because
					// tuples cannot be changed.
					if (customFields.Item1 == id && customFields.Item2 == currentClassType && !isEmpty)
					{
						addToList = false;
	                    hasChange = true;
						customFields = new Tuple<int, ClassType, string>(customFields.Item1, customFields.Item2, newNameTextField.StringValue);
						modifiedCustomFields.RemoveAt(i);
						modifiedCustomFields.Insert(i, customFields);
						break;
					}
					// A reset of a field that already has a staged entry blanks that entry;
					// changed stops a second blank entry from being appended below.
					if (customFields.Item1 == id && customFields.Item2 == currentClassType && isEmpty)
					{
						addToList = false;
						hasChange = true;
						changed = true;
						customFields = new Tuple<int, ClassType, string>(customFields.Item1, customFields.Item2, "");
						modifiedCustomFields.RemoveAt(i);
						modifiedCustomFields.Insert(i, customFields);
						break;
					}
				}
			}

			// No entry exists for this field, so a new one is appended, either with the name or,
			// for a reset, with an empty string.
			if (addToList)
			{
				hasChange = true;
				modifiedCustomFields.Add(new Tuple<int, ClassType, string>(id, currentClassType, newNameTextField.StringValue));
			}
			else if(isEmpty && !changed)
			{
                hasChange = true;
				modifiedCustomFields.Add(new Tuple<int, ClassType, string>(id, currentClassType, ""));
			}
			else if(!hasChange)
			{
				return;
			}

            Close();
		}

		/// <summary>
		/// Blocks in a modal loop until WindowWillClose calls StopModal, then hides the window.
		/// </summary>
		public void showDialog ()
		{
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		// notification that dialog closed
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSTextField newNameLabel { get; set; }

		[Outlet]
		NSTextField newNameTextField { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and nulls it.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
			if (newNameTextField != null) {
				newNameTextField.Dispose ();
				newNameTextField = null;
			}
			if (newNameLabel != null) {
				newNameLabel.Dispose ();
				newNameLabel = null;
			}
		}
	}
}
