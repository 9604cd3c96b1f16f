/*
 * Shows one division's name and a two-column team-member grid (name, email), either to create a
 * new division or to edit an existing one's members, chosen by the isForAddDivision constructor
 * flag. AwakeFromNib does all setup: it sets which controls are visible, builds the grid from the
 * name-sorted subscription team members, wires the buttons, sets the localized text and, when
 * editing, fills in the name. Editing a grid cell resolves the typed text to a known team member
 * and writes that member's name and email into the row. The email column of every row is the
 * member list sent to the divisions client. ShowDialog runs a modal session that ends when the
 * window closes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using SolroTro;
using System.Collections.Generic;
using SolroTro.src.Models.Divisions;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using SolroTro.src;
using SolroTro.Models;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Unify.Divisions {
	[Register ("DivisionInformationDialog")]
	public class DivisionInformationDialog : NSWindowController {

		/// <summary>
		/// Set only by the parameterized constructor, so it is null when the window comes from a
		/// handle or XIB; InitializeCellsForTeamMembersGrid and the projects button check for that.
		/// </summary>
		DivisionInformation _divisionInformation;
		/// <summary>
		/// Picks create or edit mode: it decides which controls SetUI shows, which OK handler is
		/// wired, which titles are used and whether SetData runs.
		/// </summary>
		bool _isForAddDivision;
		/// <summary>
		/// True only for admins; it sets whether the grid, its headers and its cells accept edits.
		/// </summary>
		bool _isGridEditable;

		public Action OnDivisionCreated;
		public Action OnDivisionEdited;
		public Action OnClosed;

		/// <summary>
		/// Set while a create is awaiting, so further clicks on Create are ignored until it
		/// finishes or throws.
		/// </summary>
		private bool m_DisableCreate;

		#region Constructors

		// Called when created from unmanaged code
		public DivisionInformationDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DivisionInformationDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// The fields set here are read later by AwakeFromNib, when the named nib loads.
		/// </summary>
		public DivisionInformationDialog(DivisionInformation divisionInformation, bool isForAddDivision = false)
			: base ("DivisionInformationDialog")
		{
			_divisionInformation = divisionInformation;
			_isForAddDivision = isForAddDivision;
		}

		private void Initialize () 
		{

		}

		#endregion

		/// <summary>
		/// SetUpTeamMembersGrid must run before anything reads the grid's headerContent, because it
		/// builds the column definitions that InitializeCellsForTeamMembersGrid copies.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetUI();
			SetUpTeamMembersGrid();
			SetButtonActions();
			SetLanguage();

			if (!_isForAddDivision)
			{
				// Only edit mode has an existing name to show; in create mode the field stays
				// empty and editable.
				SetData();
			}

			removeButton.Enabled = UPSHelper.Instance.IsAdmin();
		}

		private void SetData()
		{
			nameTextField.StringValue = _divisionInformation.Name;
		}

		private void SetUI()
		{
			// Create mode hides the projects button. Edit mode locks the name field, so only the
			// member list can change.
			if (_isForAddDivision)
			{
				projectsButton.Hidden = true;
			}
			else
			{
				nameTextField.Enabled = false;
				nameTextField.Editable = false;
			}
		}

        /// <summary>
        /// Starts empty and stays empty when there are no subscription team members; its order
        /// matches the suggestion lists, which the editingEnded handler relies on.
        /// </summary>
        private SolroTro.SubscriptionResponse.TeamMember[] _teamMembers = new SolroTro.SubscriptionResponse.TeamMember[] { };


        private void SetUpTeamMembersGrid()
		{
			_isGridEditable = UPSHelper.Instance.IsAdmin();

			if (UPSHelper.Instance.TeamMembers != null)
			{
				_teamMembers = UPSHelper.Instance.TeamMembers.OrderBy(tm => tm.Name).ToArray();
			}

			teamMembersGrid.CanEdit = _isGridEditable;
			teamMembersGrid.canReorderRowsByDraggingColumn = -1;
			teamMembersGrid.canResizeColumns = false;
			teamMembersGrid.canReorderColumns = false;
			teamMembersGrid.canSelectCells = true;
			teamMembersGrid.canSelectMultipleCells = false;
			teamMembersGrid.canSelectColumns = false;
			teamMembersGrid.canSelectMultipleCells = false;

			teamMembersGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			teamMembersGrid.headerContent = new List<GridCellViewModelPackage>();

			var columnName = new GridCellViewModelPackage();
			columnName.text = MyDocument.ValueForKeyWithoutAmp("kDivisionInfo_TeamMembersList_Name");
			// Both suggestion lists come from the same sorted array, so index i in either list
			// refers to _teamMembers[i].
			columnName.ItemList = _teamMembers.Select(tm => tm.Name).ToList();
			columnName.isEditable = _isGridEditable;
			columnName.dataType = ValdeTra.Mpp.MPPFieldType.STRING;
			columnName.isListStrict = false;

			var columnEmail = new GridCellViewModelPackage();
			columnEmail.text = MyDocument.ValueForKeyWithoutAmp("kDivisionInfo_TeamMembersList_Email");
			columnEmail.ItemList = _teamMembers.Select(tm => tm.Email).ToList();
			columnEmail.isEditable = _isGridEditable;
			columnEmail.dataType = ValdeTra.Mpp.MPPFieldType.STRING;
			columnEmail.isListStrict = false;

			// 20 points are taken off the scroll view width and the rest is split 40/60; for
			// example, a width of 520 gives 500, so the columns are 200 and 300.
			var gridWidth = teamMembersGrid.EnclosingScrollView.Frame.Width - 20;

			columnName.width = (int)(gridWidth * 40 / 100);
			columnEmail.width = (int)(gridWidth * 60 / 100);

			teamMembersGrid.RowHeight = 26;

			teamMembersGrid.headerContent.Add(columnName);
			teamMembersGrid.headerContent.Add(columnEmail);

			teamMembersGrid.headerHeight = 22;

			teamMembersGrid.headerContent.ForEach(header => {
				header.textAlignment = 1;
				header.isEditable = _isGridEditable;
			});

			// Accepts only text that matches a known team member. An empty value is ignored, and a
			// match fills both columns of the row.
			teamMembersGrid.editingEnded += (row, column, newValue) => {
				if (string.IsNullOrEmpty(newValue))
				{
					return;
				}

				bool isValueFromListFound = false;

				// Only the name list is searched for an exact match, so a complete email typed in
				// column 1 is still found, but through the prefix search below.
				int dataIndex = teamMembersGrid.headerContent[0].ItemList.IndexOf(newValue);

				//newValue is in the List (name or email)
				if (dataIndex != -1)
				{
					isValueFromListFound = true;
				}
				else if (column == 1)  //users can type an email
				{
					// The prefix match ignores case, so typing "jo" in the email column matches
					// "John@…".
					isValueFromListFound = _teamMembers.Any(tm => tm.Email.StartsWith(newValue, StringComparison.InvariantCultureIgnoreCase));
				}
				else  //users can type a name
				{
					isValueFromListFound = _teamMembers.Any(tm => tm.Name.StartsWith(newValue, StringComparison.InvariantCultureIgnoreCase));
				}

				if (!isValueFromListFound)
				{
					ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisionInfo_TeamMembersList_OnlyExistins"), NSAlertStyle.Informational);
					return;
				}

				SolroTro.SubscriptionResponse.TeamMember teamMember = null;
				if (dataIndex == -1)
				{
					// Takes the first prefix match in name order. For example, with "Joan" and
					// "John" listed, typing "Jo" resolves to Joan.
					var teamMember2 = _teamMembers.FirstOrDefault(tm => (column == 1) ? tm.Email.StartsWith(newValue, StringComparison.InvariantCultureIgnoreCase) : tm.Name.StartsWith(newValue, StringComparison.InvariantCultureIgnoreCase));
					if (teamMember2 == null) return;
					teamMember = teamMember2;
				}
				else
					teamMember = _teamMembers[dataIndex];


				if (teamMember == null)
				{
					return;
				}

				// The check compares emails case-sensitively against every row, including this
				// row's current value, so choosing the member a row already holds leaves it
				// unchanged.
				if (TeamMemberWasAlreadyAdded(teamMember.Email)) return;

				// After the typed value is stored, both cells are overwritten with the resolved
				// member, so the row holds a full name and email and not the typed prefix.
				teamMembersGrid.SetValueForCell(row, column, newValue, null);

				teamMembersGrid.gridContent[row][0].text = teamMember.Name;
				teamMembersGrid.gridContent[row][1].text = teamMember.Email;

				teamMembersGrid.ReloadData();
			};

			// Replaces the empty gridContent assigned above and calls Populate, even when there is
			// no division and so no rows.
			InitializeCellsForTeamMembersGrid();
		}

		/// <summary>
		/// string.Equals here is ordinal and case-sensitive, so emails that differ only in case
		/// count as different members.
		/// </summary>
		private bool TeamMemberWasAlreadyAdded(string newEmail)
		{
			string[] emails = GetTeamMemberEmails();

			foreach (string email in emails)
			{
				if (string.Equals(email, newEmail))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Builds one row per existing member, with cell 0 for the name and cell 1 for the email;
		/// GetTeamMemberEmails depends on the email being at index 1. Each cell shares its header's
		/// ItemList and width.
		/// </summary>
		private void InitializeCellsForTeamMembersGrid()
		{
			teamMembersGrid.gridContent = new List<List<GridCellViewModelPackage>>();

			if (_divisionInformation != null)
			{
				foreach (var member in _divisionInformation.Members)
				{
					List<GridCellViewModelPackage> row = new List<GridCellViewModelPackage>();
					
					for (int i = 0; i < 2; i++)
					{
						GridCellViewModelPackage cell = new GridCellViewModelPackage();

						cell.mppItem = member;
						// This true is overwritten in the switch below by _isGridEditable, which
						// is the value that takes effect.
						cell.isEditable = true;

						row.Add(cell);

						switch (i)
						{
							case 0:
							{
								cell.text = member.Name;
								cell.dataType = ValdeTra.Mpp.MPPFieldType.STRING;
								cell.ItemList = teamMembersGrid.headerContent[0].ItemList;
								cell.isListStrict = false;
								cell.isEditable = _isGridEditable;
								cell.width = teamMembersGrid.headerContent[0].width;

								break;
							}
							case 1:
							{
								cell.text = member.Email;
								cell.dataType = ValdeTra.Mpp.MPPFieldType.STRING;
								cell.ItemList = teamMembersGrid.headerContent[1].ItemList;
								cell.isListStrict = false;
								cell.isEditable = _isGridEditable;
								cell.width = teamMembersGrid.headerContent[1].width;

								break;
							}
						}
					}

					teamMembersGrid.gridContent.Add(row);
				}
			}

			teamMembersGrid.Populate();
		}

		private void SetButtonActions()
		{
			cancelButton.Activated += (object sender, EventArgs e) => { Close(); };

			if (_isForAddDivision)
			{
				okButton.Activated += ButtonCreateActivated;
			}
			else
			{
				okButton.Activated += ButtonOkActivated;
			}

			// Checks access before anything closes, so a refused division leaves the dialog open
			// with a message.
			projectsButton.Activated += (object sender, EventArgs e) => {
				if (_divisionInformation == null) return;

				if (!UPSHelper.Instance.CanAccessDivision(_divisionInformation.Name))
				{
					ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKey("kDivision_AccessDeniedMsg"), _divisionInformation.Name), NSAlertStyle.Informational);
					return;
				}

				Close();

				if (OnClosed != null)
				{
					OnClosed();
				}

				// When the division has no FolderId, the ID is built from its Id and Name in the
				// "##DIV##{Id}##{Name}" pattern.
				string folderId = _divisionInformation.FolderId ?? string.Format("##DIV##{0}##{1}", _divisionInformation.Id, _divisionInformation.Name);

				var appDelegate = (NSApplication.SharedApplication.Delegate as AppDelegate);
				appDelegate.OpenFromCloud("drive365", folderId);
			};

			removeButton.Activated += (object sender, EventArgs e) => {
				// Deletes only when the grid reports a selection; with the grid not editable, the
				// remove button is disabled already.
				if (teamMembersGrid.GetSelectedCells() != null)
				{
					teamMembersGrid.PerformDelete();
				}
			};

			helpButton.Activated += (object sender, EventArgs e) => { MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (364)); };
		}

		private void SetLanguage()
		{
			if (_isForAddDivision)
			{
				Window.Title = MyDocument.GetRibbonText("kAddNewDivision_Title");
				okButton.Title = MyDocument.GetRibbonText("kAddNewDivision_Create");
			}
			else
			{
				Window.Title = MyDocument.GetRibbonText("kDivisionInfo_Title");
				projectsButton.Title = MyDocument.GetRibbonText("kDivisionInfo_Projects");
				okButton.Title = MyDocument.GetRibbonText("kOK");
			}

			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
			helpButton.Title = MyDocument.GetRibbonText("kHelp");
			removeButton.Title = MyDocument.GetRibbonText("kDivisionInfo_Remove");
			nameLabel.StringValue = MyDocument.GetRibbonText("kDivisionInfo_Name");
			teamMembersLabel.StringValue = MyDocument.GetRibbonText("kDivisionInfo_TeamMembers");
		}

		/// <summary>
		/// The flag is reset in finally, so after an exception from PerformCreateDivision the
		/// Create button works again.
		/// </summary>
		private async void ButtonCreateActivated(object sender, EventArgs e)
		{
			if (m_DisableCreate) return;

			m_DisableCreate = true;
			try
			{
				await PerformCreateDivision();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				m_DisableCreate = false;
			}
		}

		private void ButtonOkActivated (object sender, EventArgs e)
		{
			if (!MacUtils.isInternetAvailable(true)) { var noInternetDialog = new NSAlert() { MessageText = "You need internet connection for this option" }; noInternetDialog.RunModal(); return; }

			// Read before the save; rows deleted with the remove button are not in this list.
			var memberEmails = GetTeamMemberEmails();

			// The dialog closes and OnDivisionEdited fires only once the members are saved; a
			// refused or failed call keeps it open with a message.
			bool saved = false;
			try
			{
				// An exception is swallowed, so a thrown error and a false return both end in the
				// same message and the dialog stays open.
				saved = UPSHelper.Instance.DivisionsClient.SetMembers(_divisionInformation.Id, memberEmails);
			}
			catch (Exception)
			{
			}

			if (!saved)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
				return;
			}

			Close();

			if (OnDivisionEdited != null)
			{
				OnDivisionEdited();
			}
		}

		/// <summary>
		/// Checks run in order: internet, a blank name, a length over 200, then letters, digits and
		/// whitespace only. For example, "Sales-EU" fails on the hyphen and "Sales EU 2" passes.
		/// </summary>
		private async Task PerformCreateDivision()
		{
			if (!MacUtils.isInternetAvailable(true)) { var noInternetDialog = new NSAlert() { MessageText = "You need internet connection for this option" }; noInternetDialog.RunModal(); return; }
			string newName = nameTextField.StringValue;

			if (string.IsNullOrEmpty(newName))
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kAddNewDivision_BlankNameError"), NSAlertStyle.Informational);
				return;
			}

			if (newName.Length > 200)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kAddNewDivision_NameTooLongError"), NSAlertStyle.Informational);
				return;
			}

			if (!newName.All(c => Char.IsLetterOrDigit(c) || Char.IsWhiteSpace(c)))
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kAddNewDivision_NameFormatError"), NSAlertStyle.Informational);
				return;
			}

			var client = UPSHelper.Instance.DivisionsClient;

			try
			{
				var createResult = await client.CreateDivisionAsync(newName);

				// A null result returns without a message, and the dialog stays open.
				if (createResult == null) return;

				var memberEmails = GetTeamMemberEmails();

				// Members are sent only when rows exist; a refused save is reported, and the new
				// division still stands. Divisions are then fetched again so the caller sees the new
				// one when OnDivisionCreated runs.
				if (memberEmails.Length > 0)
				{
					if (!client.SetMembers(createResult.Id, memberEmails))
						ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
				}

				// Runs even when the member save was refused, since the division itself was
				// created.
				await UPSHelper.Instance.FetchDivisions();

				Close();

				if (OnDivisionCreated != null)
				{
					OnDivisionCreated();
				}
			}
			catch (DivisionApiException)
			{
				//This could occur if there's already a division with the same name
				ErrorHandler.ShowMessage("The division could not be created. Please check that a division with the same name does not already exist!", NSAlertStyle.Informational);
			}
		}

		/// <summary>
		/// The result has one entry per grid row, in display order, taken from cell 1; a row that
		/// was never filled contributes whatever text that cell holds.
		/// </summary>
		private string[] GetTeamMemberEmails()
		{
			string[] memberEmails = new string[teamMembersGrid.gridContent.Count];

			for (int i = 0; i < teamMembersGrid.gridContent.Count; i++)
			{
				string email = teamMembersGrid.gridContent[i][1].text;

				memberEmails[i] = email;
			}

			return memberEmails;
		}

		//WINDOW RELATED

		public void ShowDialog()
		{
			// The loop keeps going while running is true or the session reports Continue.
			// WindowWillClose clears running and stops the modal, which lets it end.
			running = true;
			session = NSApplication.SharedApplication.BeginModalSession(this.Window);

			int response = (int)NSModalResponse.Continue;
			while (running || response == (int)NSModalResponse.Continue)
			{
				response = (int)NSApplication.SharedApplication.RunModalSession(session);

				// Runs the default run loop between session checks, so window events and async
				// continuations are processed while the dialog is up.
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}

			NSApplication.SharedApplication.EndModalSession(session);
		}

		#region stuff for show dialog method

		/// <summary>
		/// The handle returned by BeginModalSession; EndModalSession needs the same value.
		/// </summary>
		private nint session;
		private bool running;

		#endregion

		/// <summary>
		/// Closing by any path (Cancel, Close() after success, the window's close button) comes
		/// through here, which is the only place running is set to false.
		/// </summary>
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			running = false;
			NSApplication.SharedApplication.StopModal();
		}

		[Outlet]
		private NSButton cancelButton { get; set; }

		[Outlet]
		private NSButton helpButton { get; set; }

		[Outlet]
		private NSTextField nameLabel { get; set; }

		[Outlet]
		private NSTextField nameTextField { get; set; }

		[Outlet]
		private NSButton okButton { get; set; }

		[Outlet]
		private NSButton projectsButton { get; set; }

		[Outlet]
		private NSButton removeButton { get; set; }

		[Outlet]
		private EditableGrid teamMembersGrid { get; set; }

		[Outlet]
		private NSTextField teamMembersLabel { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null, so each outlet is released at most
		/// once.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (helpButton != null)
			{
				helpButton.Dispose();
				helpButton = null;
			}

			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (nameLabel != null)
			{
				nameLabel.Dispose();
				nameLabel = null;
			}

			if (nameTextField != null)
			{
				nameTextField.Dispose();
				nameTextField = null;
			}

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			if (projectsButton != null)
			{
				projectsButton.Dispose();
				projectsButton = null;
			}

			if (removeButton != null)
			{
				removeButton.Dispose();
				removeButton = null;
			}

			if (teamMembersGrid != null)
			{
				teamMembersGrid.Dispose();
				teamMembersGrid = null;
			}

			if (teamMembersLabel != null)
			{
				teamMembersLabel.Dispose();
				teamMembersLabel = null;
			}
		}
	}
}
