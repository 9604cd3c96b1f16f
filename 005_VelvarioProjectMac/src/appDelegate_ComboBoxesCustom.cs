/*
 * Two dropdown text fields whose popovers list people to pick. ComboBoxWithTeamMembers lists the
 * names of team members whose email matches no resource in the open project file, and keeps them
 * in its items property. ComboBoxWithResources lists the project's resources merged with team
 * members who have no resource, keyed by name in a dictionary and mirrored in a sorted name list.
 * In each class a setup method builds three things: the combo box data source used for typed
 * completion, a table view inside a scroll view for the popover and, outside enterprise builds,
 * add and refresh buttons that rebuild the list. Row selection in the table reaches callers
 * through a callback property stored on the table's delegate.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using System.Collections.Generic;
using CollaborationService.Shared;
using System.Linq;
using SolroTro;
using Exceptionless;
using System.Dynamic;
using AlveTra;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Dropdown field offering team members who are not yet resources in the project; the popover
	/// table and the completion data source both read the items list.
	/// </summary>
	[Register ("ComboBoxWithTeamMembers")]
	public class ComboBoxWithTeamMembers : TextFieldWithDropdown
	{
		#region Definitions
		#region Private members

		/// <summary>
		/// Names shown in the popover. It stays null until items is set, and the parameterless and
		/// handle constructors never set it.
		/// </summary>
		private List<string> _items;
		private NSTableView listView;
		/// <summary>
		/// Resource being edited; only its email is used, passed to the add-member dialog.
		/// </summary>
		private ValdeTra.Mpp.Resource _resource;
		#endregion

		#region Private methods

		/// <summary>
		/// Names are grouped and sorted, and a member is listed only if no project resource has the
		/// same email. Two members sharing a name both appear when neither has a resource, so a
		/// name can repeat. Returns an empty list when there are no team members or none has a
		/// name.
		/// </summary>
		private List<string> CreateList ()
		{
			var teamMembers = UPSHelper.Instance.TeamMembers?.Where(tm => !string.IsNullOrEmpty(tm.Name));
			if (teamMembers == null || teamMembers.Count () == 0) {
				return new List<string> ();
			} 

			var resourceNames = new List<string>();
			foreach (var group in teamMembers.GroupBy(tm => tm.Name).OrderBy(g => g.Key)) {
				if (!string.IsNullOrEmpty (group.Key)){
                    foreach (var teamMember in group) {
						// Example: members Ann (a@x) and Ben (b@x), with a project resource whose
						// email is b@x, yield just ["Ann"].
						if (
								!string.IsNullOrEmpty(teamMember.Name) &&
								 !Global.app.mFile.GetAllResources().Any(r => ((ValdeTra.Mpp.Resource)r).EmailAddress == teamMember.Email)
							)	{
							resourceNames.Add (teamMember.Name);
						}
					}
				}
			}
			return resourceNames;
		}
		#endregion

		#region Public methods

		public ComboBoxWithTeamMembers ()
		{
			init ();
		}

		/// <summary>
		/// _resource must be set before init so the add button's handler can read it. items is
		/// assigned after init because its setter uses listView and the popover.
		/// </summary>
		public ComboBoxWithTeamMembers (CGRect frame, ValdeTra.Mpp.Resource currentResource) : base(frame)
		{
			_resource = currentResource;
			init ();
			this.items = CreateList ();
		}

		/// <summary>
		/// The native-handle path does no setup; init runs later in AwakeFromNib.
		/// </summary>
		public ComboBoxWithTeamMembers (NativeHandle handle) : base(handle)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			init ();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Setting items reloads the table and sizes the popover to the popup view, so init must
		/// already have created listView and set popupView.
		/// </summary>
		public List<string> items {
			get {
				return this._items;
			}
			set {
				this._items = value;
				listView.ReloadData ();
				this.popover.ContentViewController.PreferredContentSize = this.popupView.Frame.Size;
				this.popover.ContentSize = this.popupView.Frame.Size;
			}
		}

        /// <summary>
        /// The callback is stored on the table's delegate, not here, so init must have run and
        /// installed a MyDelegate.
        /// </summary>
        public Action<int> rowChanged {
			get {
				return (listView.Delegate as MyDelegate).rowActivated;
			}
			set {
				(listView.Delegate as MyDelegate).rowActivated = value;
			}
		}
        #endregion
        #endregion

        #region SubClassesDefinitions

        #region ComboBoxDataSource

        private class ComboBoxDataSource : NSComboBoxDataSource {
			public ComboBoxWithTeamMembers _control;

			public ComboBoxDataSource (ComboBoxWithTeamMembers control) : base ()
			{
				this._control = control;
			}

			/// <summary>
			/// Zero items keeps the combo box's own list empty, so choices appear only in the
			/// popover table. This source still serves completion and lookups.
			/// </summary>
			public override nint ItemCount (NSComboBox comboBox)
			{
				return 0;
			}

			public override NSObject ObjectValueForItem (NSComboBox comboBox, nint index)
			{
				return (NSString)_control.items [(int)index];
			}

			/// <summary>
			/// Returns -1 when the value is not in items.
			/// </summary>
			public override nint IndexOfItem (NSComboBox comboBox, string value)
			{
				return _control.items.IndexOf (value);
			}

			/// <summary>
			/// Prefers a case-sensitive prefix match, then a case-insensitive one, else returns an
			/// empty string. Example: with items ["Anna", "anton"], typing "an" gives "anton"; "AN"
			/// matches nothing case-sensitively and gives "Anna".
			/// </summary>
			public override string CompletedString (NSComboBox comboBox, string uncompletedString)
			{

				var list = _control.items;
				if (list != null && list.Count > 0) {
					var value = list.FirstOrDefault (n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCulture)) ?? "";
					if (value == "") {
						return list.FirstOrDefault (n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCultureIgnoreCase)) ?? "";
					} else {
						return value;
					}
				} else {
					return "";
				}
			}
		}
		#endregion
			
		#region MyDataSource

		private class MyDataSource : NSTableViewDataSource
		{
			private ComboBoxWithTeamMembers combo;

			public MyDataSource (ComboBoxWithTeamMembers combo)
			{
				this.combo = combo;
			}

			/// <summary>
			/// Null items, as before the first assignment, shows an empty table.
			/// </summary>
			public override nint GetRowCount (NSTableView tableView)
			{
				if (combo.items == null) {
					return 0;
				}
				return combo.items.Count;
			}
		}

		#endregion

		#region MyDelegate

		private class MyDelegate : NSTableViewDelegate
		{
			private ComboBoxWithTeamMembers combo;
            public Action<int> rowActivated;

			public MyDelegate (ComboBoxWithTeamMembers combo)
			{
				this.combo = combo;
			}

			/// <summary>
			/// Each row is built fresh: a 20×20 icon at the left edge and a 180-wide read-only
			/// label starting at x 20, together filling the 200-wide column.
			/// </summary>
			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var ret = new NSTableCellView ();

				var img = new NSImageView (new CGRect (0, 0, 20, 20));
				img.Image = MacUtils.loadImageFromBundle ("Images/teamMemberIconTGF.png");
				ret.AddSubview (img);

				var str = new NSTextField (new CGRect (20, 0, 180, 20)) {
					StringValue = combo.items [(int)row],
					Editable = false,
					Bordered = false,
					Bezeled = false,
					DrawsBackground = false,
				};
				ret.AddSubview (str);
				ret.AutoresizingMask = NSViewResizingMask.WidthSizable;

				return ret;
			}

			/// <summary>
			/// Passes the table's selected row index, which is -1 when nothing is selected.
			/// </summary>
			public override void SelectionDidChange (NSNotification notification)
			{
				if (rowActivated != null) {
					this.rowActivated(((int)combo.listView.SelectedRow));
				}
			}
        }
		#endregion
		#endregion

		#region Setup 

		/// <summary>
		/// Builds the popover content as a 200×260 background. The scroll view is 200 tall and
		/// starts at y 60. Below it sit the add button at y 1, the refresh button at y 30 and a
		/// one-point separator at y 58. Completion and data-source mode are switched on here.
		/// </summary>
		private void init ()
		{
			Completes = true;
			UsesDataSource = true;
			DataSource = (new ComboBoxDataSource(this));


			var scrollView = new NSScrollView (new CGRect (0,60,200,200));
			scrollView.BackgroundColor = NSColor.White;
			listView = new NSTableView (new CGRect (0, 0, 200, 200));
			listView.BackgroundColor = NSColor.White;
			listView.GridStyleMask = NSTableViewGridStyle.None;
			listView.HeaderView = null;
			listView.AddColumn (new NSTableColumn ("") {
				Width = 200,
				ResizingMask = NSTableColumnResizing.Autoresizing,
			});
			listView.DataSource = new MyDataSource (this);
			listView.Delegate = new MyDelegate (this);
			listView.RefusesFirstResponder = true;
			scrollView.DocumentView = listView;

			var backgroundView = new CustomBackgroundNSView (new CGRect (0, 0, 200, 260));
			backgroundView.backgroundColor = NSColor.White;

			var addTeamMemberButton = new AddNewTeamMemberButton (new CGRect (1, 1, 198, 28));
			addTeamMemberButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			addTeamMemberButton.Activated += (sender, e) => {
                Tracking.Track_Click_AddTeamMember(Tracking.AddTeamMemberSources.TaskComboBox);
                // The dialog gets the typed text and the current resource's email, and returns an
                // email used below to pick the new member.
                var email = (NSApplication.SharedApplication.Delegate as AppDelegate).ShowAddNewTeamMemberDialog(this.StringValue, _resource?.EmailAddress);
				// Rebuilding items also reloads the table. The field then takes the name of the
				// first team member whose email equals the returned one.
				items = CreateList ();
                
				if (UPSHelper.Instance.TeamMembers != null) {
					foreach (var tm in UPSHelper.Instance.TeamMembers) {
						if (tm.Email == email) {
							this.StringValue = tm.Name;
							return;
						}
					}
				}
			};

			var refreshTeamMemberButton = new RefreshTeamMembersButton(new CGRect(1, 30, 198, 28));
			refreshTeamMemberButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			refreshTeamMemberButton.Activated += (sender, e) => {
                Tracking.Track_Click_RefreshTeamMembers(Tracking.RefreshTeamMembersSources.TaskComboBox);
                // Team members are refreshed before the list is rebuilt so CreateList reads the
                // updated members.
                UPSHelper.Instance.RefreshTeamMembers();
				items = CreateList ();
				listView.ReloadData ();
			};

			var separatorLine = new NSView (new CGRect (1, 58, 198, 1));
			separatorLine.WantsLayer = true;
			separatorLine.Layer.BackgroundColor = NSColor.Gray.CGColor;

			scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			listView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;

			// Enterprise builds get no buttons or separator, only the list.
			if (!AppDelegate.Enterprise)
			{
				backgroundView.AddSubview(addTeamMemberButton);
				backgroundView.AddSubview(refreshTeamMemberButton);
				backgroundView.AddSubview(separatorLine);
			}
			else
			{
				// The popover includes scroll elements, so set the scroll elements to contain the backgound.
				scrollView.Frame = backgroundView.Frame;
			}

			backgroundView.AddSubview (scrollView);

			this.popupView = backgroundView;

		}

		/// <summary>
		/// Completion and data-source mode are turned off before the base handler runs; within this
		/// class only init turns them back on.
		/// </summary>
		public override void DidEndEditing (NSNotification notification)
		{
			Completes = false;
			UsesDataSource = false;

			base.DidEndEditing (notification);
        }
        #endregion
    }

	/// <summary>
	/// Dropdown field listing the project's resources plus, when logged in, team members without a
	/// resource, sorted by name, with a team icon on rows that are team members.
	/// </summary>
	[Register ("ComboBoxWithResources")]
	public class ComboBoxWithResources : TextFieldWithDropdown
	{
		#region Definitions

# region Private members

		/// <summary>
		/// Maps each name to its resource; a null value marks a team member with no resource.
		/// </summary>
		private Dictionary<string, ValdeTra.Mpp.Resource> m_ResourcesDictionary = 
			new Dictionary<string, ValdeTra.Mpp.Resource>();
		/// <summary>
		/// Sorted keys of m_ResourcesDictionary. The same list instance is shared with both data
		/// sources and is only cleared and refilled, never replaced, so a table reload sees the new
		/// names.
		/// </summary>
		private List<string> m_OrderedResourceNames = new List<string>();
		private NSTableView m_ListView;
		private ValdeTra.Mpp.Resource m_Resource;
		/// <summary>
		/// Resources passed to the constructor. It is empty for nib-loaded instances, whose list
		/// then holds team members only.
		/// </summary>
		private ArrayList m_AllResources = new ArrayList();
#endregion

# region Private methods
		/// <summary>
		/// Same filter as ComboBoxWithTeamMembers.CreateList: named team members, sorted by name,
		/// with no project resource of the same email.
		/// </summary>
		private List<string> CreateList ()
		{
			var teamMembers = UPSHelper.Instance.TeamMembers?.Where(tm => !string.IsNullOrEmpty(tm.Name));
			if (teamMembers == null || teamMembers.Count () == 0) {
				return new List<string> ();
			} 

			var resourceNames = new List<string>();
			foreach (var group in teamMembers.GroupBy(tm => tm.Name).OrderBy(g => g.Key)) {
				if (!string.IsNullOrEmpty (group.Key)){
					foreach (var teamMember in group) {
						if (
								!string.IsNullOrEmpty(teamMember.Name) &&
								 !Global.app.mFile.GetAllResources().Any(r => ((ValdeTra.Mpp.Resource)r).EmailAddress == teamMember.Email)
							) {
							resourceNames.Add (teamMember.Name);
						}
					}
				}
			}
			return resourceNames;
		}
#endregion
		#region Private SubClasses

		/// <summary>
		/// Holds a reference to the shared name list, so refills show up without a new instance.
		/// </summary>
		private class ComboBoxDataSource : NSComboBoxDataSource {
			public readonly List<string> m_ResourceNames;

			public ComboBoxDataSource (List<string> resourceNames) : base ()
			{
				m_ResourceNames = resourceNames;
			}

			/// <summary>
			/// Zero keeps the combo box's own list empty; the choices appear in the popover table.
			/// </summary>
			public override nint ItemCount (NSComboBox comboBox)
			{
				return 0;
			}

			public override NSObject ObjectValueForItem (NSComboBox comboBox, nint index)
			{
				return new NSString (m_ResourceNames[(int)index]);
			}

			public override nint IndexOfItem (NSComboBox comboBox, string value)
			{
				return m_ResourceNames.IndexOf (value);
			}

			/// <summary>
			/// Same completion rule as the other combo: a case-sensitive prefix match first, then a
			/// case-insensitive one, else an empty string.
			/// </summary>
			public override string CompletedString (NSComboBox comboBox, string uncompletedString)
			{

				var list = m_ResourceNames;
				if (list != null && list.Count > 0) {
					var value = list.FirstOrDefault (n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCulture)) ?? "";
					if (value == "") {
						return list.FirstOrDefault (n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCultureIgnoreCase)) ?? "";
					} else {
						return value;
					}
				} else {
					return "";
				}
			}
		}
		private class TableViewDataSource : NSTableViewDataSource
		{
			private readonly List<string> m_ResourceNames;

			public TableViewDataSource (List<string> resourceNames)
			{
				m_ResourceNames = resourceNames;
			}

			public override nint GetRowCount (NSTableView tableView)
			{
				if (m_ResourceNames == null) {
					return 0;
				}
				return m_ResourceNames.Count;
			}
		}

		private class TableViewDelegate : NSTableViewDelegate
		{
			public Action<int> RowActivated;
			private readonly ComboBoxWithResources m_ComboBoxWithResources;

			public TableViewDelegate (ComboBoxWithResources comboBoxWithResources)
			{
				m_ComboBoxWithResources = comboBoxWithResources;
			}

			/// <summary>
			/// The icon is added only when IsTeamMember is true for the row, so plain resources
			/// show just the label at x 20.
			/// </summary>
			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var ret = new NSTableCellView ();

				var img = new NSImageView (new CGRect (0, 0, 20, 20));
				img.Image = MacUtils.loadImageFromBundle ("Images/teamMemberIconTGF.png");

				if (m_ComboBoxWithResources.IsTeamMember((int)row)) {
					ret.AddSubview (img);
				}

				var str = new NSTextField (new CGRect (20, 0, 180, 20)) {
					StringValue = m_ComboBoxWithResources.GetResourceNameAtIndex((int)row),
					Editable = false,
					Bordered = false,
					Bezeled = false,
					DrawsBackground = false,
				};
				ret.AddSubview (str);
				ret.AutoresizingMask = NSViewResizingMask.WidthSizable;

				return ret;
			}

			/// <summary>
			/// Reports the selected row, or -1 when none is selected.
			/// </summary>
			public override void SelectionDidChange (NSNotification notification)
			{
				if (RowActivated != null) {
					this.RowActivated(((int)m_ComboBoxWithResources.m_ListView.SelectedRow));
				}
			}
		}
#endregion
#endregion

#region Public methods
		/// <summary>
		/// Selects the row with that name, replacing any selection; an unknown name leaves the
		/// selection unchanged.
		/// </summary>
		public void SelectResource (string resourceName) {
			if (m_OrderedResourceNames.Exists (rn => rn == resourceName)) {
				m_ListView.SelectRow ((nint)m_OrderedResourceNames.IndexOf (resourceName), false);
			}
		}

		/// <summary>
		/// Returns false for an out-of-range index, a null name or a name missing from the
		/// dictionary. A null dictionary value, meaning a team member added without a resource,
		/// counts as a team member; otherwise UPSHelper decides for the resource.
		/// </summary>
		public bool IsTeamMember (int index) {
			if (index < 0 || index >= m_OrderedResourceNames.Count ()) {
				return false;
			}
			var resourceName = m_OrderedResourceNames.ElementAt (index);
			if (resourceName == null) {
				return false;
			}

			ValdeTra.Mpp.Resource res = null;
			if (! m_ResourcesDictionary.TryGetValue (resourceName, out res)) {
				return false;
			}
			return res == null || UPSHelper.Instance.IsTeamMember (res);
		}

		/// <summary>
		/// No bounds check: the index must be from 0 to the list count minus one.
		/// </summary>
		public string GetResourceNameAtIndex (int index) {
			return m_OrderedResourceNames[index];
		}
#endregion
#region Setup
		
		/// <summary>
		/// Rebuilds in three steps: the dictionary, then the sorted names, then a fresh completion
		/// data source.
		/// </summary>
		private void InitalizeResourceAndList () {
			// Keys are resource names; a repeated name keeps its first resource and resources
			// without a name are left out.
			m_ResourcesDictionary = m_AllResources.Count > 0 ?
				m_AllResources.Cast<ValdeTra.Mpp.Resource>().Where(r => r != null && r.Name != null).GroupBy(r => r.Name).ToDictionary(g => g.Key, g => g.First()) :
				new Dictionary<string, ValdeTra.Mpp.Resource>();

			// People without a resource are added only when logged in with team members in the
			// subscription. Example: resources Bob (b@x) and Carl, with members Bob (b@x), Dana
			// (d@x) and an unnamed e@x, give keys Bob, Carl, Dana and e@x; the last two map to
			// null.
			if (UPSHelper.Instance.IsLoggedIn() && UPSHelper.Instance.SubscriptionResponse != null && UPSHelper.Instance.SubscriptionResponse.TeamMembers != null) {
				foreach (var teamMember in UPSHelper.Instance.SubscriptionResponse.TeamMembers) {
					var resource = m_ResourcesDictionary.Values.FirstOrDefault(r => r != null && r.EmailAddress == teamMember.Email);
					// A member is skipped if a resource has the same email or if its name is
					// already a key. An empty name falls back to the email as the key.
					if (resource == null && (string.IsNullOrEmpty(teamMember.Name) || ! m_ResourcesDictionary.ContainsKey(teamMember.Name))) {
						var key = string.IsNullOrEmpty(teamMember.Name) ? teamMember.Email : teamMember.Name;
						m_ResourcesDictionary.Add(key, resource); // Configure without a resource.
					}
				}
			}

			// The list is refilled in place so the data sources holding it stay current.
			m_OrderedResourceNames.Clear();
			m_OrderedResourceNames.AddRange(m_ResourcesDictionary.Keys.OrderBy(resourceName => resourceName));
			DataSource = new ComboBoxDataSource (m_OrderedResourceNames);
		}

		/// <summary>
		/// InitalizeResourceAndList must run first because it fills the name list that the data
		/// sources and table read. Layout: a 200×320 background, a scroll view 260 tall from y 60,
		/// and the buttons and separator below it.
		/// </summary>
		private void Initialize () {
			
			InitalizeResourceAndList ();
			Completes = true;
			UsesDataSource = true;
			DataSource = (new ComboBoxDataSource (m_OrderedResourceNames));


			var scrollView = new NSScrollView (new CGRect (0,60,200,260));
			scrollView.BackgroundColor = NSColor.White;
			m_ListView = new NSTableView (new CGRect (0, 0, 200, 260));
			m_ListView.BackgroundColor = NSColor.White;
			m_ListView.GridStyleMask = NSTableViewGridStyle.None;
			m_ListView.HeaderView = null;
			m_ListView.AddColumn (new NSTableColumn ("") {
				Width = 200,
				ResizingMask = NSTableColumnResizing.Autoresizing,
			});
			m_ListView.DataSource = new TableViewDataSource (m_OrderedResourceNames);
			m_ListView.Delegate = new TableViewDelegate (this);
			m_ListView.RefusesFirstResponder = true;
			scrollView.DocumentView = m_ListView;

			var backgroundView = new CustomBackgroundNSView (new CGRect (0, 0, 200, 320));
			backgroundView.backgroundColor = NSColor.White;

			var addTeamMemberButton = new AddNewTeamMemberButton (new CGRect (1, 1, 198, 28));
			addTeamMemberButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			addTeamMemberButton.Activated += (sender, e) => {

				Tracking.Track_Click_AddTeamMember(Tracking.AddTeamMemberSources.ResourceComboBox);

				// The dialog opens with empty fields and returns an email used below to find the
				// new member.
				var email = (NSApplication.SharedApplication.Delegate as AppDelegate).ShowAddNewTeamMemberDialog("", "");

				// The dictionary and names are rebuilt from current team members before the table
				// reloads.
				InitalizeResourceAndList ();
				m_ListView.ReloadData ();
				if (UPSHelper.Instance.TeamMembers != null) {
					foreach (var tm in UPSHelper.Instance.TeamMembers) {
						
						if (tm.Email == email) {
							// Stops without a callback if that member's name is not in the list,
							// for example when the member is keyed by email or already has a
							// resource.
							if (! m_OrderedResourceNames.Contains (tm.Name)) {
								break;
							}
							// Reports the new member's row through the same callback that a table
							// selection uses.
							this.RowChanged?.Invoke (m_OrderedResourceNames.IndexOf (tm.Name));
							return;
						}
					}
				}
			};

			var refreshTeamMemberButton = new RefreshTeamMembersButton(new CGRect(1, 30, 198, 28));
			refreshTeamMemberButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			refreshTeamMemberButton.Activated += (sender, e) => {
                Tracking.Track_Click_RefreshTeamMembers(Tracking.RefreshTeamMembersSources.ResourceComboBox);
                // Refreshing first lets the rebuild read the updated team members.
                UPSHelper.Instance.RefreshTeamMembers();
				InitalizeResourceAndList ();
				m_ListView.ReloadData ();
			};

			var separatorLine = new NSView (new CGRect (1, 58, 198, 1));
			separatorLine.WantsLayer = true;
			separatorLine.Layer.BackgroundColor = NSColor.Gray.CGColor;

			scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			m_ListView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;

			// Outside enterprise builds the buttons and separator sit below the list.
			if (!AppDelegate.Enterprise)
			{
				backgroundView.AddSubview(addTeamMemberButton);
				backgroundView.AddSubview(refreshTeamMemberButton);
				backgroundView.AddSubview(separatorLine);
			}
			else {
				// Size the scroll view to fill the whole background; there is no button area.
				scrollView.Frame = backgroundView.Frame;
			}

			backgroundView.AddSubview (scrollView);

			this.popupView = backgroundView;
			UpdatePopoverWidth();
		}

		/// <summary>
		/// Sets both the preferred and the actual content size to the full popup view size, height
		/// included.
		/// </summary>
		private void UpdatePopoverWidth() {
			popover.ContentViewController.PreferredContentSize = popupView.Frame.Size;
			popover.ContentSize = popupView.Frame.Size;
		}
		/// <summary>
		/// Resources must be stored before Initialize, which builds the list from them.
		/// </summary>
		public ComboBoxWithResources (ArrayList allResources) : base() {
			m_AllResources = allResources;
			Initialize();
		}
		/// <summary>
		/// No setup here; AwakeFromNib later runs Initialize with an empty resource list.
		/// </summary>
		public ComboBoxWithResources (NativeHandle handle) : base(handle) {}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Initialize ();
		}

		/// <summary>
		/// Completion and data-source mode are turned off before the base handler runs; within this
		/// class only Initialize turns them back on.
		/// </summary>
		public override void DidEndEditing (NSNotification notification)
		{
			Completes = false;
			UsesDataSource = false;

			base.DidEndEditing (notification);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The callback is stored on the table delegate, so it is valid only after Initialize has
        /// created m_ListView.
        /// </summary>
        public Action<int> RowChanged {
			get {
				return (m_ListView.Delegate as TableViewDelegate).RowActivated;
			}
			set {
				(m_ListView.Delegate as TableViewDelegate).RowActivated = value;
			}
		}
        #endregion
    }
}
