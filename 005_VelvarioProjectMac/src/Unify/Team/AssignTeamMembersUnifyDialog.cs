/*
 * Lets the user tick team members to assign to a task and then writes the result back to it. The
 * table lists the cached team, with a member pre-ticked when its email matches a resource already
 * on the task. AssignTableDataSource owns the row array and AssignTableDelegate builds the cells,
 * reading and toggling rows by index, so the array order must equal the displayed order. The
 * dialog keeps one sort descriptor and re-applies it whenever rows are replaced. Assign merges the
 * ticked members into the project pool, then rebuilds the task's resource-names field. ShowDialog
 * runs a modal session that ends when the window closes.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using SolroTro;
using SolroTro.Models;
using SolroTro.Funks;
using System.Collections.Generic;
using MPPTypes = ValdeTra.Mpp;
using ValdeTra.Mpp;
using System.Linq;


namespace Velvario.ProjectMac.Unify.Team
{
	#region AssignTableDataSource

	/// <summary>
	/// Holds the rows in display order; every row index the table or delegate passes in maps
	/// straight into _items, so sorting reorders the array itself.
	/// </summary>
	public class AssignTableDataSource : NSTableViewDataSource
	{
		AssignTableItem[] _items;

		/// <summary>
		/// Raised after a header-click re-sort and reload, so the owner can remember the new
		/// descriptor.
		/// </summary>
		public Action OnSortDescriptorChanged;

		public AssignTableDataSource(AssignTableItem [] teamMembersList)
		{
			_items = teamMembersList;
		}

        /// <summary>
        /// Needs at least one descriptor, since index 0 is read; only the keys "email" and "name"
        /// sort, by the member's Email or Name.
        /// </summary>
        public void Sort(NSSortDescriptor[] sortDescriptors)
        {
			string key = sortDescriptors [0].Key;
			bool ascending = sortDescriptors [0].Ascending;

			AssignTableItem[] sortedItems = null;

			if (key == "email") {				
				if (ascending) {
					sortedItems = _items.OrderBy (teamMember => teamMember.TeamMember.Email).ToArray ();
				} else {
					sortedItems = _items.OrderByDescending (teamMember => teamMember.TeamMember.Email).ToArray ();
				}
            } else if (key == "name" ) {
				if (ascending) {
					sortedItems = _items.OrderBy (teamMember => teamMember.TeamMember.Name).ToArray ();
				} else {
					sortedItems = _items.OrderByDescending (teamMember => teamMember.TeamMember.Name).ToArray ();
				}
			}

			// A null result means an unknown key, so the current order is kept.
			if (sortedItems != null) {
				_items = sortedItems;
			}
        }

		public override void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
		{
			// The selected item is captured before sorting because the row it sits at is about to
			// change.
			AssignTableItem selectedTableItem = tableView.SelectedRow >= 0 ? _items[(int)tableView.SelectedRow] : null;

			var sortDescriptors = tableView.SortDescriptors;

			Sort (sortDescriptors);
            tableView.ReloadData();

			if (OnSortDescriptorChanged != null) {
				OnSortDescriptorChanged ();
			}

			if (selectedTableItem == null) {
				return;
			}

			// Finds the item's new position by reference; e.g. if the selected item moved from row
			// 0 to row 3, the loop stops with newSelectedRow at 3.
			int newSelectedRow = 0;

            bool found = false;
			foreach ( var item in _items ) {
				if ( item == selectedTableItem ) {
					found = true;
					break;
				}
				newSelectedRow++;
			}

			if ( found ) {
				// Passing false replaces the selection instead of extending it.
				tableView.SelectRow (newSelectedRow, false);
			}

        }

		public override nint GetRowCount (NSTableView tableView)
		{
			return _items.Length;
		}

		/// <summary>
		/// Replaces the rows without sorting; LoadTeamData re-sorts and reloads afterwards.
		/// </summary>
		public void UpdateTeamMembersList ( AssignTableItem [] teamMembersList ) {
			_items = teamMembersList;
        }

		public SubscriptionResponse.TeamMember [] GetCheckedMembers () {
			return
				_items.Where(item => item.Checked)
					  .Select(item => item.TeamMember)
					  .ToArray();
        }

		public AssignTableItem GetTableItem (int index) {
			return _items [index];
        }

		/// <summary>
		/// Toggles rather than sets, so each checkbox click flips the stored state once.
		/// </summary>
		public void SetItemChecked (int index) {
			_items [index].Checked = !_items [index].Checked;
        }
    }

	#endregion

	/// <summary>
	/// One table row: a team member and whether it is ticked for assignment.
	/// </summary>
	public class AssignTableItem {
		public bool Checked;
		public SubscriptionResponse.TeamMember TeamMember;
	}

	#region AssignTableDelegate

	/// <summary>
	/// The name column shows a checkbox titled with the member's name, and the email column shows a
	/// read-only, borderless label.
	/// </summary>
	public class AssignTableDelegate : NSTableViewDelegate
    {
		private const string EMAIL_COLUMN_ID = "emailColID";
		private const string NAME_COLUMN_ID = "nameColID";

		readonly AssignTableDataSource _dataSource;

		public AssignTableDelegate (AssignTableDataSource dataSource)
		{
			_dataSource = dataSource;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// The column title is the reuse identifier; when nothing comes back, a cell is built
			// according to the column identifier.
			var view = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);

			if (view == null) {				
				view = new NSTableCellView();

				if (tableColumn.Identifier == NAME_COLUMN_ID) {
					var chk = new NSButton ( new CGRect(10,10,201,20));
					chk.SetButtonType(NSButtonType.Switch);
					chk.Font = NSFont.SystemFontOfSize(16);
					view.AddSubview(chk);
				} else if (tableColumn.Identifier == EMAIL_COLUMN_ID) {
					view.TextField = new NSTextField(new CGRect(10, 10, 313, 20));
					view.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
					view.TextField.Font = NSFont.SystemFontOfSize(16);
					view.AddSubview(view.TextField);
					view.Identifier = tableColumn.Title;

					view.TextField.BackgroundColor = NSColor.Clear;
					view.TextField.Bordered = false;
					view.TextField.Selectable = false;
					view.TextField.Editable = false;
				}
			}

			// Content is set on every call, for reused and new cells alike, from the item now at
			// this row, so it follows any re-sort.
			if (tableColumn.Identifier == NAME_COLUMN_ID) {
				((NSButton)view.Subviews[0]).Title = _dataSource.GetTableItem((int)row).TeamMember.Name;
				((NSButton)view.Subviews[0]).State = _dataSource.GetTableItem((int)row).Checked ? NSCellStateValue.On : NSCellStateValue.Off;
				((NSButton)view.Subviews[0]).Activated += delegate {
					// The captured row index decides which item toggles, namely whatever sits at
					// that row in _items when clicked.
					_dataSource.SetItemChecked ((int)row);
				};
			} else if (tableColumn.Identifier == EMAIL_COLUMN_ID) {
				view.TextField.StringValue = _dataSource.GetTableItem((int)row).TeamMember.Email;
			}

			return view;
		}
	}

	#endregion

	[Register("AssignTeamMembersUnifyDialog")]
	public partial class AssignTeamMembersUnifyDialog : NSWindowController
    {		
		Task _task;
		/// <summary>
		/// Resources on the task when the dialog opened, null entries included;
		/// GetFinalResourcesList uses it to avoid appending a member twice.
		/// </summary>
		List<Resource> _resourcesList;
		AssignTableDataSource _assignDataSource;

		public Action OnResourcesAssigned;

		/// <summary>
		/// Modal session handle; WindowWillClose clears running to end ShowDialog's loop.
		/// </summary>
		nint session;
		bool running;

		/// <summary>
		/// Current sort, name ascending at first; replaced when the user clicks a header so later
		/// reloads keep it.
		/// </summary>
		NSSortDescriptor _sortDescriptor = new NSSortDescriptor ("name", true);

		#region Constructors

		// Called when created from unmanaged code
		public AssignTeamMembersUnifyDialog (NativeHandle handle) : base(handle)
        {
			Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
		public AssignTeamMembersUnifyDialog (NSCoder coder) : base(coder)
        {
			Initialize();
		}

		/// <summary>
		/// Only this constructor sets _task, which every load in AwakeFromNib reads.
		/// </summary>
		public AssignTeamMembersUnifyDialog (Task task) : base("AssignTeamMembersUnifyDialog")
		{
			_task = task;
        }

        void Initialize()
        {
        }

        #endregion

		#region Lifecycle

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Asks for fresh team members ahead of LoadTeamData, which reads the cached
			// TeamMembers.
			UPSHelper.Instance.RefreshTeamMembers ();
			SetLanguage();

			SetButtonActions();

			// The data source must exist before LoadTeamData hands it rows.
			SetAssignTable();

			LoadTeamData ();

			GetResourcesFromAssignments ();
		}

		#endregion

		#region Data fetch

		void LoadTeamData()
		{
			try {
				// Emails of resources already on the task; null assignments, null resources and
				// blank emails are skipped.
				var assignedResourceEmails =
					_task.ResourceAssignments
						.Cast<ResourceAssignment>()
						.ToList()
						.Where(ra => ra != null && ra.Resource != null && !String.IsNullOrEmpty(ra.Resource.EmailAddress))
						.Select(ra => ra.Resource.EmailAddress)
						.ToArray();

				// A member starts ticked when its email equals one of those emails exactly; a null
				// team list gives an empty table.
				var teamMembersList =
					(UPSHelper.Instance.TeamMembers ?? new SubscriptionResponse.TeamMember [0])
						.Select(tm => new AssignTableItem {
							Checked = assignedResourceEmails.Any(email => email == tm.Email),
							TeamMember = tm
						})
						.ToArray();

				_assignDataSource.UpdateTeamMembersList(teamMembersList);

				SortTableData();
				assignTableView.ReloadData();
			}
			catch (Exception) {
				// Any failure while reading assignments or members is shown as the connectivity
				// message, and the table keeps its previous rows.
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
			}
		}

		void SetAssignTable()
		{
			_assignDataSource = new AssignTableDataSource(new AssignTableItem[0]);
			_assignDataSource.OnSortDescriptorChanged += OnSortDescriptionChanged;
			assignTableView.DataSource = _assignDataSource;
			assignTableView.Delegate = new AssignTableDelegate(_assignDataSource);

			// Sorting the still-empty source here also puts the descriptor on the table so the
			// header shows it.
			SortTableData ();
		}

		private void SortTableData() {
			var sortDescriptors = new NSSortDescriptor[] {
				_sortDescriptor
			};

			_assignDataSource.Sort (sortDescriptors);

			assignTableView.SortDescriptors = sortDescriptors;
		}

		void OnSortDescriptionChanged()
		{
			// Keeps only the primary descriptor, which SortTableData re-applies after LoadTeamData
			// replaces the rows.
			_sortDescriptor = assignTableView.SortDescriptors[0];
		}

		#endregion

		#region UI

		void SetLanguage()
		{
			Window.Title = MyDocument.GetRibbonText("kAssignTeamMembers");
			addNewMemberButton.Title = MyDocument.GetRibbonText("TgfDlg_ManageTeamMembers_AddNewMember");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
			assignButton.Title = MyDocument.GetRibbonText("kAssign");
			helpButton.Title = MyDocument.GetRibbonText("kHelp");
        }

		void SetButtonActions()
		{
			cancelButton.Activated += delegate { Close(); };

			// Opens the member editor with empty fields and the default role; a completed add
			// reloads the table so the new member appears.
			addNewMemberButton.Activated += delegate {
				var emptyTeamMemberInfo = new GetTeamMembersInfoResponse.TeamMemberInfo() {
					Email = string.Empty,
					Name = string.Empty,
					Role = TeamMemberInformationViewController.GetDefaultRole()
				};

				var dlg = new TeamInformationDialog(emptyTeamMemberInfo, true);

				dlg.OnTeamMemberAdded += delegate {
					// refresh member's content
					LoadTeamData();
				};

				dlg.ShowDialog();				
			};
			
			assignButton.Activated += ButtonAssignActivated;

			helpButton.Activated += delegate {
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(200));
			};
		}

		void ButtonAssignActivated(object sender, EventArgs e)
		{
			var teamMembers = _assignDataSource.GetCheckedMembers();

			// Prepare list of team members for merge pool
			List<PoolResource> teamPoolResources =
				teamMembers
					.Select(member => new PoolResource(String.IsNullOrEmpty(member.Name) ? member.Email : member.Name, member.Email, true))
					.ToList();

			// Each ticked member becomes a pool resource named by its name, or by its email when
			// the name is empty; if the check is not OK, the result selects the message key and
			// nothing is changed.
			var mergePoolCheckResult = _task.ParentFile.MergePoolCheck(teamPoolResources, false);
			if (mergePoolCheckResult != MPPTypes.MPPFile.MergePoolCheckResult.OK) {
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey(_mergePoolCheckErrorMessages[mergePoolCheckResult]), NSAlertStyle.Informational);
				return;
			}

			_task.ParentFile.MergePool (teamPoolResources, false);

			// Built after MergePool, then written as the task's whole resource-names value.
			string assignedList = GetFinalResourcesList(teamPoolResources, _task);

			_task.SetField(Column.TASK_RESOURCE_NAMES, assignedList);

			if (OnResourcesAssigned != null) {
				OnResourcesAssigned();
			}

			Close();			
		}
            		
		/// <summary>
		/// Returns a comma-joined list of existing assignments that are kept, followed by ticked
		/// members not already on the task.
		/// </summary>
		string GetFinalResourcesList(List<PoolResource> teamMembers, Task task)
		{
			List<string> finalResourceList = new List<string>();

			foreach (ResourceAssignment assignment in task.ResourceAssignments)
			{
				Resource res = assignment.Resource;

				if (res != null)
				{
					// check if exists
					bool resFoundInTeamMembers = teamMembers.Any(teamMember => teamMember.Name == res.Name && teamMember.Email == res.EmailAddress);

					// An existing resource is kept if it matches a ticked member by name and
					// email, or is not a team member at all; an assigned team member whose row was
					// unticked fails both and is dropped.
					if (resFoundInTeamMembers || !UPSHelper.Instance.IsTeamMember(res))
					{
						// check if full 100% assignment
						string resString = res.Name;
						if (assignment.Units.Percent != new decimal(100))
						{
							// Work resources show the percent, others the percent over 100; e.g.
							// 50% gives "[50]" for a work resource and "[0.5]" otherwise.
							resString += string.Format("[{0}]", res.IsWork() ? assignment.Units.Percent : assignment.Units.Percent / 100);
						}

						finalResourceList.Add(resString);
					}
				}
			}

			foreach (PoolResource teamMember in teamMembers)
			{
				// Members already on the task at open time were handled in the first loop, so they
				// are skipped here.
				if (_resourcesList.Any(resource => resource != null && resource.Name == teamMember.Name && resource.EmailAddress == teamMember.Email))                    
					continue;

				finalResourceList.Add(teamMember.Name);
			}
						
			return String.Join(",", finalResourceList);
		}

		private static readonly IReadOnlyDictionary<MPPTypes.MPPFile.MergePoolCheckResult, string> _mergePoolCheckErrorMessages = new Dictionary<MPPTypes.MPPFile.MergePoolCheckResult, string> {
			{ MPPTypes.MPPFile.MergePoolCheckResult.Empty,		"kResource_Import_CheckEmpty" },
			{ MPPTypes.MPPFile.MergePoolCheckResult.Format,	"kResource_Export_CheckFormat" },
			{ MPPTypes.MPPFile.MergePoolCheckResult.Duplicate,	"kResource_Import_CheckDuplicate" }
		};

		/// <summary>
		/// Snapshot taken before any change in this dialog; entries can be null.
		/// </summary>
		void GetResourcesFromAssignments()
		{
			_resourcesList = new List<Resource> ();
			foreach ( ResourceAssignment assigment in _task.ResourceAssignments ) {
				_resourcesList.Add( assigment.Resource );
            }
        }

		#endregion

		#region Modal Dialog

		/// <summary>
		/// Runs the modal session by hand: each pass lets the session process events and then runs
		/// the current run loop, until the window closes or the session stops returning Continue.
		/// </summary>
		public void ShowDialog()
		{
			running = true;

			session = NSApplication.SharedApplication.BeginModalSession(Window);

			nint code = (nint)(long)NSModalResponse.Continue;

			while (running && code == (nint)(long)NSModalResponse.Continue)
			{
				code = (nint)NSApplication.SharedApplication.RunModalSession(session);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}

			NSApplication.SharedApplication.EndModalSession(session);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Clearing the flag ends ShowDialog's loop, which then ends the session.
			running = false;
		}

		#endregion
	}
}
