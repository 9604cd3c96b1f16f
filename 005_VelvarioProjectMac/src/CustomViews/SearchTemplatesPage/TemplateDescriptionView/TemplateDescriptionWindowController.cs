/*
 * Shows one template at a time from a list, with previous and next navigation, and gathers a start
 * date, a global-settings flag and a set of team member emails before creating a project.
 * AwakeFromNib sets the images and tooltips, hides or disables the team and settings controls,
 * wires every button handler and fills in the first template. The Create handler passes the
 * current template and the gathered choices to the document's NewFromTemplate and then closes.
 * ShowDialog runs the window in an AppKit modal session, and Close stops that modal loop. The
 * email set is seeded from UPSHelper's team members and replaced only when TeamDialog reports OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.Unify.Team;
using SolroTro;
using SolroTro.Funks;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage.TemplateDescriptionView
{
	[Register ("TemplateDescriptionWindowController")]
	public class TemplateDescriptionWindowController : NSWindowController
	{
		/// <summary>
		/// Only the three-argument constructor sets this. The date picker code reads mppFile
		/// settings from it, so it must be set before AwakeFromNib runs.
		/// </summary>
		MyDocument _document;
		List<TemplateBox> _templates;
		/// <summary>
		/// Always an element of _templates. Navigation finds its position again with IndexOf on
		/// each step, which returns the first equal entry.
		/// </summary>
		TemplateBox _currentTemplate;
		/// <summary>
		/// Starts empty, so a label drawn before the team is loaded shows a count of 0.
		/// </summary>
		HashSet<string> _teamMembersEmails = new HashSet<string> ();
		// used in case when window should be modal
		nint session;
		bool running;

		/// <summary>
		/// Throws if no template was given, as with the parameterless constructor.
		/// </summary>
		public string CurrentTemplateName => _currentTemplate.Title;
		public string CurrentTemplateMppUrl => _currentTemplate.MppUrl;

		/// <summary>
		/// Null while the team checkbox is off, so the Create handler then passes no member
		/// selection. Otherwise this returns the live set and not a copy.
		/// </summary>
		public HashSet<string> SelectedTeamMembers {
			get {
				if (teamCheckBox.State == NSCellStateValue.On) {
					return _teamMembersEmails;
				} 
				return null;
			}
		}

		public bool UseGlobalSettings {
			get {
				return globalSettingsCheckBox.State == NSCellStateValue.On;
			}
		}

		/// <summary>
		/// Reading this also rewrites the picker text as a side effect, through GetDateFromPicker.
		/// </summary>
		public DateTime StartDate {
			get {
				return GetDateFromPicker ();
			}
		}

		public TemplateDescriptionWindowController (NativeHandle handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public TemplateDescriptionWindowController (NSCoder coder) : base (coder)
		{
		}

		public TemplateDescriptionWindowController () : base ("TemplateDescriptionWindow")
		{
		}

		/// <summary>
		/// currentTemplatePosition must be a valid index into templates, or the indexer throws.
		/// </summary>
		public TemplateDescriptionWindowController (List<TemplateBox> templates, int currentTemplatePosition, MyDocument document) : base ("TemplateDescriptionWindow")
		{
			_templates = templates;
			_currentTemplate = _templates[currentTemplatePosition];
			_document = document;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			ContentView.backgroundColor = NSColor.White;

			closeButton.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/close.png");
			nextButton.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/rightArrow.png");
			previousButton.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/leftArrow.png");
			globalSettingsInfo.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/information.png");
			teamMembersInfo.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/information.png");
			createButton.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/New/createTemplate.png");

			teamMembersInfo.ToolTip = "Select the team members you want to be in your new project.";
			globalSettingsInfo.ToolTip = "Apply global settings in your new project. Business subscription is needed.";

			HideControlsIfEnterprise ();

			InitActions ();
			// Must come after InitActions and before RefreshNextPreviousButtons, which both rely
			// on _currentTemplate being set. At this point the label still shows "0/N", because
			// the email set is only seeded further down.
			InitializeTemplateData ();
			RefreshNextPreviousButtons ();
			UpdateLabelTeamMembers ();
			InitializeDatePicker ();

			globalSettingsCheckBox.State = NSCellStateValue.Off;

			// Global settings can only be ticked on a business team.
			if (!UPSHelper.Instance.IsTeamTypeBusiness ()) {
				globalSettingsCheckBox.Enabled = false;
			}

			if (UPSHelper.Instance.TeamMembers == null) {
				teamMembersButton.Enabled = false;
				teamCheckBox.Enabled = false;
				teamCheckBox.State = NSCellStateValue.Off;
			} else {
				// Every team member is selected by default. For example, with 5 members the label
				// reads "5/5 team members".
				_teamMembersEmails = new HashSet<string> (UPSHelper.Instance.TeamMembers.Select (t => t.Email));
				UpdateLabelTeamMembers ();
			}

			Window.TitlebarAppearsTransparent = true;
			Window.BackgroundColor = NSColor.White;
		}

		void InitActions ()
		{
			globalSettingsInfo.Activated += (sender, e) => {
				MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (ExternalFunkLinkBuilder.FunkId.Business_subscription));
			};

			teamMembersInfo.Activated += (sender, e) => {
				MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (ExternalFunkLinkBuilder.FunkId.Creating_team_in_UPS));
			};

			// The member picker button is enabled only while the team checkbox is on.
			teamCheckBox.Activated += (sender, e) => {
				if (teamCheckBox.State == NSCellStateValue.Off) {
					teamMembersButton.Enabled = false;
				} else {
					teamMembersButton.Enabled = true;
				}
			};

			teamMembersButton.Activated += (sender, e) => {
				// The dialog opens with the current selection. Cancelling it leaves
				// _teamMembersEmails unchanged.
				var teamDialog = new TeamDialog (false, _teamMembersEmails, false);
				teamDialog.OKButtonWasPressed += () => {
					_teamMembersEmails = new HashSet<string> (teamDialog.GetCheckedTeamMembers ().Select (t => t.Email));
					UpdateLabelTeamMembers ();
				};
				teamDialog.ShowDialog ();
			};

			closeButton.Activated += (sender, e) => {
				Close ();
			};

			// Next is hidden on the last template, so the index stays in range. For example, with
			// 3 templates at index 1 this moves to index 2, and RefreshNextPreviousButtons then
			// hides Next.
			nextButton.Activated += (sender, e) => {
				_currentTemplate = _templates[_templates.IndexOf (_currentTemplate) + 1];

				InitializeTemplateData ();
				RefreshNextPreviousButtons ();
			};

			previousButton.Activated += (sender, e) => {
				_currentTemplate = _templates[_templates.IndexOf (_currentTemplate) - 1];

				InitializeTemplateData ();
				RefreshNextPreviousButtons ();
			};

			// If _document is null, nothing is created but the window still closes.
			// SelectedTeamMembers is null when the team checkbox is off.
			createButton.Activated += (sender, e) => {
				_document?.NewFromTemplate (_currentTemplate.Title, _currentTemplate.MppUrl, StartDate, globalSettingsCheckBox.State == NSCellStateValue.On, SelectedTeamMembers, _currentTemplate.IsOnline);
				Close ();
			};

			if (AppDelegate.IsMojaveOrHigher) {
				createButton.ContentTintColor = NSColor.Black;
				createButton.WantsLayer = true;
				createButton.Layer.BorderColor = NSColor.Black.CGColor;
			}
		}

		void HideControlsIfEnterprise ()
		{
			// Inside this branch every assignment sets Hidden to true. Outside it, nothing is
			// touched.
			if (AppDelegate.Enterprise) {
				globalSettingsCheckBox.Hidden = AppDelegate.Enterprise;
				teamCheckBox.Hidden = AppDelegate.Enterprise;
				teamMembersInfo.Hidden = AppDelegate.Enterprise;
				globalSettingsInfo.Hidden = AppDelegate.Enterprise;
				teamMembersButton.Hidden = AppDelegate.Enterprise;
			}
		}

		void InitializeDatePicker ()
		{
			// The start date is today at the document's default start time. For example, a default
			// of 08:30 gives today at 08:30.
			DateTime value = DateTime.Today;
			value = value.AddHours (_document.mppFile.DateTimeSettings.DefaultStartTimeAsDate.Hour);
			datePicker.DateTime = value.AddMinutes (_document.mppFile.DateTimeSettings.DefaultStartTimeAsDate.Minute);

			// The display format is taken from the document's default date view pattern.
			string _dateFormat = ((ValdeTra.Mpp.DateFormat)_document.mppFile.OptionsViewDate.Patterns[_document.mppFile.OptionsViewDate.Default]).ToString ();
			// At first the field shows the localized "today" text rather than a formatted date.
			datePicker.StringValue = MyDocument.GetRibbonText ("kAutoFilter_Today");
			datePicker.showsClock = false;
			// The typed text is parsed in the current culture. If parsing fails, the previous
			// DateTime is kept and the text is rewritten in the document's format.
			datePicker.EditingEnded += (sender, e) => {
				DateTime dateFromDatePicker;
				if (DateTime.TryParse (datePicker.StringValue, out dateFromDatePicker)) {
					datePicker.DateTime = dateFromDatePicker;
				}

				datePicker.StringValue = datePicker.DateTime.ToString (_dateFormat);
				datePicker.ClosePopover ();
			};

			datePicker.changedValueInPicker += (newDate, shouldClosePicker) => {
				datePicker.StringValue = datePicker.DateTime.ToString (_dateFormat);
				datePicker.ClosePopover ();
			};
		}

		/// <summary>
		/// Works the same way as the EditingEnded handler, so reading StartDate also normalizes any
		/// text typed but not yet committed.
		/// </summary>
		DateTime GetDateFromPicker ()
		{
			DateTime dateFromDatePicker;
			string _dateFormat = ((ValdeTra.Mpp.DateFormat)_document.mppFile.OptionsViewDate.Patterns[_document.mppFile.OptionsViewDate.Default]).ToString ();
			if (DateTime.TryParse (datePicker.StringValue, out dateFromDatePicker)) {
				datePicker.DateTime = dateFromDatePicker;
			}
			datePicker.StringValue = datePicker.DateTime.ToString (_dateFormat);

			return datePicker.DateTime;
		}

		/// <summary>
		/// The label shows selected/total, for example "2/5 team members". It shows "0/0" when
		/// there is no team.
		/// </summary>
		void UpdateLabelTeamMembers ()
		{
			if (UPSHelper.Instance.TeamMembers == null) {
				teamMembersButton.AttributedTitle = new NSAttributedString ("0/0 team members", new NSStringAttributes {
					Font = MacUtils.getFont ("Segoe UI", 11.0F, true, false, false),
					ForegroundColor = AppDelegate.themeColor,
					ParagraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Left },
				});
			} else {
				teamMembersButton.AttributedTitle = new NSAttributedString ($"{_teamMembersEmails.Count}/{UPSHelper.Instance.TeamMembers.Length} team members", new NSStringAttributes {
					Font = MacUtils.getFont ("Segoe UI", 11.0F, true, false, false),
					ForegroundColor = AppDelegate.themeColor,
					ParagraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Left },
				});
			}
		}

		/// <summary>
		/// Previous is hidden at the first position and Next at the last. With a single template,
		/// both buttons are hidden.
		/// </summary>
		void RefreshNextPreviousButtons ()
		{
			previousButton.Hidden = _templates.IndexOf (_currentTemplate) <= 0;
			nextButton.Hidden = _templates.IndexOf (_currentTemplate) >= _templates.Count - 1;
		}

		void InitializeTemplateData ()
		{
			// An online template shows its title, while any other template shows its MppUrl
			// instead.
			if (_currentTemplate.IsOnline) {
				titleLabel.StringValue = _currentTemplate.Title;
			} else {
				titleLabel.StringValue = _currentTemplate.MppUrl;
			}
			descriptionLabel.StringValue = _currentTemplate.Template_Description;
			if (_currentTemplate.Image != null) {
				// The image is drawn at a size of 500 by 375 points.
				templateImageView.Image = new NSImage (_currentTemplate.Image.CGImage, new CGSize (500, 375));
			} 
		}

		public void ShowDialog ()
		{
			Window.Center ();
			running = true;
			// RunModalSession processes pending modal events and returns Continue until StopModal
			// is called. Close calls StopModal, which ends this loop.
			session = NSApplication.SharedApplication.BeginModalSession (Window);
			var response = (int)NSModalResponse.Continue;
			while (running && response == (int)NSModalResponse.Continue) {
				response = (int)NSApplication.SharedApplication.RunModalSession (session);
				// Blocks until an input source fires on the run loop, so the loop does not spin
				// idle between events.
				NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
			}

			NSApplication.SharedApplication.EndModalSession (session);
		}

		public override void Close ()
		{
			base.Close ();
			// Stops the modal session started by ShowDialog as well as closing the window.
			NSApplication.SharedApplication.StopModal ();
		}

		/// <summary>
		/// Casts the base window to the nib's window class, and throws if it is a different type.
		/// </summary>
		public new TemplateDescriptionWindow Window {
			get { return (TemplateDescriptionWindow)base.Window; }
		}

		#pragma warning disable 169, 67

		[Outlet]
		AppKit.NSButton closeButton { get; set; } 

		[Outlet]
		CustomBackgroundNSView ContentView { get; set; } 

		[Outlet]
		AppKit.NSButton createButton { get; set; } 

		[Outlet]
		DatePickerDropDown datePicker { get; set; } 

		[Outlet]
		AppKit.NSTextField descriptionLabel { get; set; } 

		[Outlet]
		AppKit.NSButton globalSettingsCheckBox { get; set; } 

		[Outlet]
		AppKit.NSButton globalSettingsInfo { get; set; } 

		[Outlet]
		AppKit.NSButton nextButton { get; set; } 

		[Outlet]
		AppKit.NSButton previousButton { get; set; } 

		[Outlet]
		AppKit.NSTextField startDateLabel { get; set; } 

		[Outlet]
		AppKit.NSButton teamCheckBox { get; set; } 

		[Outlet]
		AppKit.NSButton teamMembersButton { get; set; } 

		[Outlet]
		AppKit.NSButton teamMembersInfo { get; set; } 

		[Outlet]
		AppKit.NSImageView templateImageView { get; set; } 

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (closeButton != null) {
				closeButton.Dispose ();
				closeButton = null;
			}

			if (ContentView != null) {
				ContentView.Dispose ();
				ContentView = null;
			}

			if (createButton != null) {
				createButton.Dispose ();
				createButton = null;
			}

			if (descriptionLabel != null) {
				descriptionLabel.Dispose ();
				descriptionLabel = null;
			}

			if (globalSettingsCheckBox != null) {
				globalSettingsCheckBox.Dispose ();
				globalSettingsCheckBox = null;
			}

			if (globalSettingsInfo != null) {
				globalSettingsInfo.Dispose ();
				globalSettingsInfo = null;
			}

			if (nextButton != null) {
				nextButton.Dispose ();
				nextButton = null;
			}

			if (previousButton != null) {
				previousButton.Dispose ();
				previousButton = null;
			}

			if (startDateLabel != null) {
				startDateLabel.Dispose ();
				startDateLabel = null;
			}

			if (teamCheckBox != null) {
				teamCheckBox.Dispose ();
				teamCheckBox = null;
			}

			if (teamMembersButton != null) {
				teamMembersButton.Dispose ();
				teamMembersButton = null;
			}

			if (teamMembersInfo != null) {
				teamMembersInfo.Dispose ();
				teamMembersInfo = null;
			}

			if (templateImageView != null) {
				templateImageView.Dispose ();
				templateImageView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (datePicker != null) {
				datePicker.Dispose ();
				datePicker = null;
			}
		}
	}
}
