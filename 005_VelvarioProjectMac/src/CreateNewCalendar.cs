/*
 * Runs a modal dialog that adds a base calendar to an MPPFile, either as a new base calendar or as
 * a copy of an existing one, and then reports it through CalendarWasAdded. AwakeFromNib localizes
 * the texts, fills the combo with the file's base calendars and wires the buttons. The radio
 * action and the combo handler share CreateNewBaseCalendarIsSelected, which decides the mode the
 * OK handler uses and how the name is prefilled. showDialog blocks in RunModalForWindow until
 * closing the window reaches WindowWillClose, which stops the modal loop.
 */
using System;

using AppKit;
using Foundation;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
	[Register("CreateNewCalendar")]
	public class CreateNewCalendar : NSWindowController
	{
		/// <summary>
		/// True while the new-base-calendar radio is chosen. It is switched off again when a
		/// calendar is picked in the combo.
		/// </summary>
		private bool CreateNewBaseCalendarIsSelected;
		
		public Action<MPXCalendar> CalendarWasAdded;
		/// <summary>
		/// Prefixes used to propose names. SetLanguage may replace them with localized text plus a
		/// trailing space.
		/// </summary>
		private string calendarText = "Calendar ";
		private string copyOfText = "Copy of ";

        MPPFile _mppFile;

		public CreateNewCalendar() : base("CreateNewCalendar")
		{
		}

		public CreateNewCalendar(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize(); 
		}

		[Export("initWithCoder:")]
		public CreateNewCalendar(NSCoder coder) : base(coder)
		{
			Initialize(); 
		}

		/// <summary>
		/// The only constructor that sets _mppFile, which AwakeFromNib and the OK handler both
		/// read.
		/// </summary>
		public CreateNewCalendar(MPPFile mppFile) : base("CreateNewCalendar")
		{
			_mppFile = mppFile; 
		}

		private void Initialize()
		{
		}

		bool BaseCalendarNameAlreadyUsed(string calendarName)
		{
			// The comparison ignores case under the current culture, so "calendar 1" clashes with
			// "Calendar 1".
			return _mppFile.BaseCalendars.Exists(calendar => ((MPXCalendar)calendar).Name.Equals(calendarName, StringComparison.CurrentCultureIgnoreCase));
		}

		private void SetLanguage()
		{
			// For "En" the outlet texts and the default prefixes above are left untouched.
			if (AppDelegate.lang.ShortLanguage != "En")
			{
				nameLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTaskInfo_Name");
				calendarLabel.StringValue = AppDelegate.lang.ValueForKey("kTools_Options_Calendar").ToLower();
				okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kOK"));
				cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel"));
				Window.Title = AppDelegate.lang.ValueForKey("kCreateNewBaseCalendar");
				makeACopyOf.Title = AppDelegate.lang.ValueForKey("kMakeACopyOfCalendar");
				newBaseCalendar.Title = AppDelegate.lang.ValueForKey("kCreateNewBaseCalendar");
				calendarText = AppDelegate.lang.ValueForKey("kTools_Options_Calendar") + " ";
				copyOfText = AppDelegate.lang.ValueForKey("kCopyOf") + " ";
				helpBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kHelp"));
			}
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(GetType().Name);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetLanguage();

			var baseCalendars = _mppFile.BaseCalendars;

			List<String> calendarStrings = new List<String>();
			_mppFile.BaseCalendars.ForEach(calendar =>
			{
				calendarStrings.Add(((MPXCalendar)calendar).Name);
			});

			calendarComboBox.items = calendarStrings;
			((NSTextField)calendarComboBox).BackgroundColor = NSColor.White;

			// With no base calendars the combo and name stay empty, and the OK path makes a new
			// base calendar, there being none to copy.
			if (baseCalendars != null && baseCalendars.Count > 0)
			{
				// Preselects the first base calendar and proposes the copy prefix plus its name.
				calendarComboBox.StringValue = baseCalendars[0].ToString();
				calendarName.StringValue = copyOfText + baseCalendars[0].ToString();
			}

			calendarComboBox.SelectionChanged += (sender, e) =>
			{
				if (CreateNewBaseCalendarIsSelected)
				{
					CreateNewBaseCalendarIsSelected = false;
					makeACopyOf.State = NSCellStateValue.On;
				}
				calendarName.StringValue = copyOfText + baseCalendars[(int)calendarComboBox.SelectedIndex]?.ToString();
			};

			cancelButton.Activated += (object sender, EventArgs e) =>
			{
				Close();
			};

			okButton.Activated += (object sender, EventArgs e) =>
			{
				// Moving first responder to the content view ends editing in the name field, so
				// StringValue below holds the typed text.
				Window.MakeFirstResponder(Window.ContentView);

				MPXCalendar newCalendar;

				string newCalendarName = calendarName.StringValue;
				if (string.IsNullOrWhiteSpace(newCalendarName))
				{
					NSAlert alert = new NSAlert()
					{
						MessageText = AppDelegate.lang.HPVDictionary["kChangeWorkingTime_EmptyNameWarning"].ToString()
					};
					alert.RunModal();
					return;
				}
				if (BaseCalendarNameAlreadyUsed(newCalendarName))
				{
					// The message template carries a $NAME$ placeholder, which is filled with the
					// rejected name.
					string warning = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename_Msg"].ToString();
					NSAlert alert = new NSAlert()
					{
						MessageText = warning.Replace("$NAME$", newCalendarName)
					};
					alert.RunModal();
					return;
				}

				// A fresh calendar is made when that radio is on or there is nothing to copy. With
				// no combo selection (index -1), the first calendar is copied, matching the
				// initial prefill. Otherwise the selected calendar is copied.
				if (CreateNewBaseCalendarIsSelected || baseCalendars.Count == 0)
				{
					newCalendar = _mppFile.AddBaseCalendar(newCalendarName);
				}
				else if (calendarComboBox.SelectedIndex == -1 && baseCalendars.Count > 0)
				{
					newCalendar = _mppFile.AddCopyOfBaseCalendar((MPXCalendar)baseCalendars[0], newCalendarName); 
				}
				else
				{
					newCalendar = _mppFile.AddCopyOfBaseCalendar((MPXCalendar)baseCalendars[(int)calendarComboBox.SelectedIndex], newCalendarName);
				}
				// Listeners get the calendar before Close, which ends the modal loop through
				// WindowWillClose.
				CalendarWasAdded?.Invoke(newCalendar);
				Close();
			};

			helpBtn.Activated += (object sender, EventArgs e) =>
			{
				MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(65));
			};
		}

		/// <summary>
		/// Returns one more than the largest number N among names of the form calendarText + N. For
		/// example, "Calendar 1", "Calendar 3" and "Standard" give 4. With no such names it returns
		/// 1.
		/// </summary>
		int GetNextIndexForBaseCalendars()
		{
			int highestIndex = 0;
			foreach (MPXCalendar baseCalendar in _mppFile.BaseCalendars)
			{
				int tempBaseCalIndex;
				if (baseCalendar.Name.StartsWith(calendarText, StringComparison.Ordinal) && int.TryParse(baseCalendar.Name.Replace(calendarText, ""), out tempBaseCalIndex))
				{
					if (tempBaseCalIndex > highestIndex)
					{
						highestIndex = tempBaseCalIndex;
					}
				}
			}
			return ++highestIndex;
		}

		public void showDialog()
		{
			// Blocks until StopModal is called from WindowWillClose, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		//--------------------------------------------(outlets and actions below)--------------------------------------------//

		#region Outlets

		[Outlet]
		StrictComboBox calendarComboBox { get; set; }

		[Outlet]
		NSTextField calendarLabel { get; set; }

		[Outlet]
		NSTextField calendarName { get; set; }

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton helpBtn { get; set; }

		[Outlet]
		NSButton makeACopyOf { get; set; }

		[Outlet]
		NSTextField nameLabel { get; set; }

		[Outlet]
		NSButton newBaseCalendar { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		#endregion Outlets

		#region Actions

		[Action("RadioButtonChanged:")]
		private void RadioButtonChanged(NSObject sender)
		{
			if (newBaseCalendar.State == NSCellStateValue.On)
			{
				// Only a change of mode rewrites the name, so clicking an already selected radio
				// keeps what the user typed.
				if (!CreateNewBaseCalendarIsSelected)
				{
					CreateNewBaseCalendarIsSelected = true;
					calendarName.StringValue = calendarText + GetNextIndexForBaseCalendars();
				}
			}
			else
			{
				if (CreateNewBaseCalendarIsSelected)
				{
					CreateNewBaseCalendarIsSelected = false;
					// Back in copy mode, the name follows whatever the combo currently shows.
					calendarName.StringValue = copyOfText + calendarComboBox.StringValue;
				}
			}
		}

		#endregion Actions

		/// <summary>
		/// Disposes each outlet and clears its reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (calendarComboBox != null)
			{
				calendarComboBox.Dispose();
				calendarComboBox = null;
			}

			if (calendarLabel != null)
			{
				calendarLabel.Dispose();
				calendarLabel = null;
			}

			if (calendarName != null)
			{
				calendarName.Dispose();
				calendarName = null;
			}

			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (makeACopyOf != null)
			{
				makeACopyOf.Dispose();
				makeACopyOf = null;
			}

			if (nameLabel != null)
			{
				nameLabel.Dispose();
				nameLabel = null;
			}

			if (newBaseCalendar != null)
			{
				newBaseCalendar.Dispose();
				newBaseCalendar = null;
			}

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}
		}
	}
}
