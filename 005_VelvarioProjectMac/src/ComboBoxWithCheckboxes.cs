/*
 * A text field whose dropdown popover lists names as checkable rows, mainly used to pick the
 * resources and team members assigned to a task. The resource-picker constructor builds a
 * name-to-resource map from project resources plus subscription team members, and turns it into
 * the sorted name-to-checked list behind the table. Row clicks and checkbox toggles write back
 * into that list and report the row through rowChanged. Hovering a row can open a floating
 * work-schedule panel beside the popover, and ending an edit merges typed team-member names into
 * the project's resource pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.PMO.WorkSchedule;
using AlveTra;
using SolroTro;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
	[Foundation.Register("ComboBoxWithCheckboxes")]
	public class ComboBoxWithCheckboxes : TextFieldWithDropdown
	{
		/// <summary>
		/// Name-to-checked map; its sorted key order is the row order of the table and of
		/// completion lookups.
		/// </summary>
		private SortedList<string, bool> _items;
		private NSTableView listView;
		private string[] m_EmailByIndex = new string[0];
		/// <summary>
		/// Maps each listed name to its resource and team-member data; every key in items must be
		/// present here, because building a row indexes it directly.
		/// </summary>
		private Dictionary<string, ResourceInfo> ResourcesDictionary;
		private Task _currentTask;
		private ValdeTra.Support.Collections.ArrayList _allResources;
		public readonly bool IsResourcePicker = false;
		/// <summary>
		/// The setter reloads the table and resizes the popover to the popup view, but writes
		/// through the indexer (items[name] = x) skip this and need their own ReloadData.
		/// </summary>
		public SortedList<string, bool> items
		{
			get
			{
				return _items;
			}

			set
			{
				_items = value;
				listView.ReloadData();
				popover.ContentViewController.PreferredContentSize = popupView.Frame.Size;
				popover.ContentSize = popupView.Frame.Size;
			}
		}

		/// <summary>
		/// Reads and writes the callback on the table's MyDelegate, so it only works after init has
		/// installed that delegate.
		/// </summary>
		public Action<int> rowChanged {
			get
			{
				return (listView.Delegate as MyDelegate).rowActivated;
			}

			set
			{
				(listView.Delegate as MyDelegate).rowActivated = value;
			}
		}

		/// <summary>
		/// Table used only in resource-picker mode; it tracks the mouse so hovering a row can show
		/// that person's work schedule.
		/// </summary>
		public class TableView : NSTableView
		{
			private NSTrackingArea m_TrackingArea;
			public ComboBoxWithCheckboxes Combobox { get; set; }

			public TableView(CGRect rect) : base(rect)
			{
				SetupTrackingArea();
			}

			private void SetupTrackingArea()
			{
				m_TrackingArea = new NSTrackingArea(Frame,
						               (NSTrackingAreaOptions.MouseEnteredAndExited |
						                NSTrackingAreaOptions.ActiveAlways |
						                NSTrackingAreaOptions.MouseMoved |
						                NSTrackingAreaOptions.InVisibleRect), this, null);
				AddTrackingArea(m_TrackingArea);
			}

			public override void MouseEntered(NSEvent theEvent)
			{
				base.MouseEntered(theEvent);
			}

			/// <summary>
			/// Each move converts the window point into table coordinates and finds the row under
			/// it; GetRow gives -1 over empty space, which hides the panel.
			/// </summary>
			public override void MouseMoved(NSEvent theEvent)
			{
				base.MouseMoved(theEvent);
				if (NSApplication.SharedApplication.MainWindow == null)
					return;

				var locationInTableView = ConvertPointFromView(theEvent.LocationInWindow, null);
				var row = GetRow(locationInTableView);

				ShowWorkScheduleFloatingPanel((int)row);
			}

			public override void MouseExited(NSEvent theEvent)
			{
				base.MouseExited(theEvent);
				// The session id is captured now so the delayed close can tell whether the panel
				// was reopened in the meantime.
				var sessionId = WorkScheduleFloatingPanelManager.Instance.SessionId;
				// The 200 ms delay gives the mouse time to move from the table onto the panel; the
				// continuation runs on the UI context because it touches AppKit.
				System.Threading.Tasks.Task.Delay(200).ContinueWith((task) =>
				{
					CloseWorkScheduleFloatingPanel(sessionId);
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}

			/// <summary>
			/// The panel is shown only for a row whose name maps to a team member with an email,
			/// and only if it fits beside the popover inside the main window; otherwise it is
			/// hidden, and any exception also hides it.
			/// </summary>
			private void ShowWorkScheduleFloatingPanel(int row)
			{
				if (!Global.app.CanUseTeamScheduling())
					return;

				try
				{
					var workScheduleManager = WorkScheduleFloatingPanelManager.Instance;
					if (row == -1)
					{
						workScheduleManager.Hide();
						return;
					}
					var rowView = GetRowView(row, false);
					if (rowView == null)
					{
						workScheduleManager.Hide();
						return;
					}

					// A name missing from the map returns here without hiding, so a panel already
					// open stays as it is.
					if (!Combobox.ResourcesDictionary.TryGetValue(Combobox.items.Keys[row], out var resourceInfo))
						return;

					if (!resourceInfo.IsTeamMember || string.IsNullOrEmpty(resourceInfo.EmailAddress))
					{
						workScheduleManager.Hide();
						return;
					}

					var mainWindow = Window.ParentWindow;
					// The panel must fit in the main window's width left over after the popover's
					// own width, and in its full height.
					var fitsHorizontally = workScheduleManager.Width <= mainWindow.Frame.Width - Window.Frame.Width;
					var fitsVertically = workScheduleManager.Height <= mainWindow.Frame.Height;
					if (fitsHorizontally && fitsVertically)
					{
						var windowFrame = mainWindow.ConvertRectFromScreen(Window.Frame);
						var rowFrame = rowView.ConvertPointToView(rowView.Bounds.Location, null);
						var location = Window.ConvertPointToScreen(rowFrame);
						var mainWindowLocation = mainWindow.ConvertPointFromScreen(location);
						// The panel first goes right of the popover, its top level with the row's
						// origin. Example: main width 1000, popover at x 700 and 200 wide, panel
						// 300 wide gives x 900, which overflows (1200 > 1000), so x becomes 700 −
						// 300 = 400.
						var x = (float)windowFrame.Right;
						var y = (float)(mainWindowLocation.Y - workScheduleManager.Height);

						if(x + workScheduleManager.Width > mainWindow.Frame.Width)
							x = (float)windowFrame.X - workScheduleManager.Width;

						// Clamps y to [0, main height − panel height]; with height 800, panel 300
						// and y −50, y becomes 0.
						y = Math.Max(Math.Min(y, (float)mainWindow.Frame.Height - workScheduleManager.Height), 0f);

						if (x >= 0)
						{
							workScheduleManager.SetTeamMemberEmail(resourceInfo.EmailAddress);
							var currentProject = AppDelegate.Instance.GetCurrentProject();
							if (currentProject != null)
							{
								var task = Combobox._currentTask;
								// The schedule date is the task's start when the task has one,
								// else the project start.
								var date = currentProject.ProjectHeader.StartDate;
								if (task != null && task.Start != null)
								{
									date = task.Start.Date;
								}
								workScheduleManager.SetDate(date);
							}
							workScheduleManager.ShowAt(x, y);
						}
						else
						{
							workScheduleManager.Hide();
						}
					}
					else
					{
						workScheduleManager.Hide();
					}
				}
				catch (Exception)
				{
					WorkScheduleFloatingPanelManager.Instance.Hide();
				}
			}

			/// <summary>
			/// Closes only if no newer session started since the close was scheduled and the mouse
			/// is not over the panel.
			/// </summary>
			static void CloseWorkScheduleFloatingPanel(Guid sessionId)
			{
				if (sessionId != WorkScheduleFloatingPanelManager.Instance.SessionId)
				{
					return;
				}
				if (WorkScheduleFloatingPanelManager.Instance.IsMouseOver())
					return;
				WorkScheduleFloatingPanelManager.Instance.Hide();
			}
		}

		public class ResourceInfo
		{
			public ValdeTra.Mpp.Resource Resource { get; set; }
			public bool IsTeamMember { get; set; }
			public string EmailAddress { get; set; }
		}

		/// <summary>
		/// Keeps the popover open while the mouse is over the visible schedule panel, so the user
		/// can move into it, and hides the panel once the popover closes.
		/// </summary>
		public class ResourceNamesPickerPopoverDelegate : NSPopoverDelegate
		{
			[Foundation.Export("popoverShouldClose:")]
			public bool ShouldClose(NSPopover popover)
			{
				var workScheduleManager = WorkScheduleFloatingPanelManager.Instance;
				if (workScheduleManager.IsVisible() && workScheduleManager.IsMouseOver())
				{
					return false;
				}

				return true;
			}

			[Foundation.Export("popoverDidClose:")]
			public void DidClose(Foundation.NSNotification notification)
			{
				WorkScheduleFloatingPanelManager.Instance.Hide();
			}


		}

		public ComboBoxWithCheckboxes()
		{
			init();
		}


		public ComboBoxWithCheckboxes(CGRect frame) : base(frame)
		{
			init();
		}

		/// <summary>
		/// This constructor skips init, so listView and popupView stay unset until AwakeFromNib
		/// runs init.
		/// </summary>
		public ComboBoxWithCheckboxes(ObjCRuntime.NativeHandle handle) : base(handle)
		{

		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			init();
		}

		/// <summary>
		/// IsResourcePicker is set before init because init chooses the hover-tracking TableView
		/// from it; the task and resource list are stored so the refresh button can rebuild the
		/// list later.
		/// </summary>
		public ComboBoxWithCheckboxes(CGRect frame, Task currentTask, ValdeTra.Support.Collections.ArrayList allResources) : base(frame)
		{
			IsResourcePicker = true;

			init();

			_currentTask = currentTask;
			_allResources = allResources;

			InitalizeResourceAndList(currentTask, allResources);
		}

		/// <summary>
		/// Rebuilds the map and replaces items with a new list, so any check state not derived from
		/// the task's assignments is lost.
		/// </summary>
		private void InitalizeResourceAndList(Task currentTask, ValdeTra.Support.Collections.ArrayList allResources)
		{
			// Keys are resource names; a repeated name keeps its first resource and resources
			// without a name are left out.
			ResourcesDictionary = allResources.Count > 0 ?
											allResources.Cast<ValdeTra.Mpp.Resource>().Where(r => r != null && r.Name != null).GroupBy(r => r.Name).ToDictionary(g => g.Key, g =>
						{
							var resource = g.First();
							return new ResourceInfo
							{
								Resource = resource,
								IsTeamMember = UPSHelper.Instance.IsTeamMember(resource),
								EmailAddress = resource?.EmailAddress?.ToLower()
							};
						}) : new Dictionary<string, ResourceInfo>();

			// Adds subscription team members whose email matches no project resource, keyed by
			// name, or by email when the name is empty; a name that is already a key is skipped.
			if (UPSHelper.Instance.IsLoggedIn() && UPSHelper.Instance.SubscriptionResponse != null && UPSHelper.Instance.SubscriptionResponse.TeamMembers != null)
			{
				foreach (var teamMember in UPSHelper.Instance.SubscriptionResponse.TeamMembers)
				{
					if (ResourcesDictionary.Values.FirstOrDefault(r => r.Resource != null && r.Resource.EmailAddress == teamMember.Email) != null)
						continue;

					if (string.IsNullOrEmpty(teamMember.Name) || !ResourcesDictionary.ContainsKey(teamMember.Name))
					{
						var resourceName = string.IsNullOrEmpty(teamMember.Name)
							? teamMember.Email
							: teamMember.Name;
						// Guards the email fallback key, which may already be taken.
						if(!ResourcesDictionary.ContainsKey(resourceName))
						{
							var resource = new ResourceInfo
							{
								Resource = null,
								IsTeamMember = true,
								EmailAddress =  teamMember.Email.ToLower()
							};
							ResourcesDictionary.Add(resourceName, resource);
						}
					}
				}
			}
			var orderedResourceNamesEnumerable = ResourcesDictionary.Keys.OrderBy(resourceName => resourceName);
			SortedList<string, bool> orderdTeamMemberKeyValues = new SortedList<string, bool>();
			LinkedList<string> resourceEmails = new LinkedList<string>();
			foreach (var resourceName in orderedResourceNamesEnumerable)
			{
				var resourceInfo = ResourcesDictionary[resourceName];
				var resource = resourceInfo.Resource;
				// A row starts checked only when it has a project resource and the task has an
				// assignment with that resource's name; entries from the subscription alone start
				// unchecked.
				orderdTeamMemberKeyValues.Add(resourceName, currentTask != null && resource != null && IsTaskHavingResource(currentTask, resource));
			}

			items = orderdTeamMemberKeyValues;
			DataSource = new ComboBoxDataSource(this);

			m_EmailByIndex = resourceEmails.ToArray();

			// The keep-open popover delegate is installed only for logged-in users on an active
			// business plan.
			if (UPSHelper.Instance.IsLoggedIn() && UPSHelper.Instance.IsActiveBusinessPlan())
			{
				popover.Delegate = new ResourceNamesPickerPopoverDelegate();
			}
		}

		private bool IsTaskHavingResource(Task currentTask, ValdeTra.Mpp.Resource resource)
		{
			// Matches by name, not by object, so any resource with the same name counts as
			// assigned.
			return currentTask.ResourceAssignments.Cast<ValdeTra.Mpp.ResourceAssignment>().Any(resourceAssignment => resourceAssignment.ResourceName == resource.Name);
		}

		/// <summary>
		/// Builds the popup: a 200×360 container holding a 200×300 list at y 60, two 28-high
		/// buttons at y 1 and 30, and a divider at y 58.
		/// </summary>
		private void init()
		{
			Completes = true;
			UsesDataSource = true;
			var scrollView = new NSScrollView(new CGRect(0, 60, 200, 300))
			{
				BackgroundColor = NSColor.White,
			};
			if (IsResourcePicker)
			{
				listView = new TableView(new CGRect(0, 0, 200, 300))
				{
					BackgroundColor = NSColor.White,
					GridStyleMask = NSTableViewGridStyle.None,
					HeaderView = null,
					Combobox = this,
				};
			}
			else 
			{
				listView = new NSTableView(new CGRect(0, 0, 200, 300))
				{
					BackgroundColor = NSColor.White,
					GridStyleMask = NSTableViewGridStyle.None,
					HeaderView = null
				};
			}


			var column = new NSTableColumn("") { Editable = false, Width = 200, ResizingMask = NSTableColumnResizing.Autoresizing };
			listView.AddColumn(column);
			listView.DataSource = new MyDataSource(this);
			listView.Delegate = new MyDelegate(this);
			listView.RefusesFirstResponder = true;
			scrollView.DocumentView = listView;

			var popupContainer = new CustomBackgroundNSView(new CGRect(0, 0, 200, 360));
			popupContainer.backgroundColor = NSColor.White;
			var addNewTeamMemberButton = new AddNewTeamMemberButton(new CGRect(1, 1, 198, 28));
			addNewTeamMemberButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			// After the add dialog returns the new member's email, the list is rebuilt from the
			// file's current resources, earlier check states are copied back for names that still
			// exist, and the new member, if found by email, is checked and reported.
			addNewTeamMemberButton.Activated += (sender, e) =>
			{
				Tracking.Track_Click_AddTeamMember(Tracking.AddTeamMemberSources.TeamMemberColumnDropdown);
				var email = (NSApplication.SharedApplication.Delegate as AppDelegate).ShowAddNewTeamMemberDialog();
				// Holds the old list object; the rebuild assigns a new one, so this copy keeps the
				// previous check states.
				var currentSavedItems = items;
				InitalizeResourceAndList(_currentTask, Global.app.mFile.GetAllResources());

				foreach (var keyPair in currentSavedItems)
				{
					if (items.ContainsKey(keyPair.Key))
					{
						items[keyPair.Key] = keyPair.Value;
					}
				}

				if (UPSHelper.Instance.TeamMembers != null)
				{
					foreach (var teamMember in UPSHelper.Instance.TeamMembers)
					{
						if (teamMember.Email == email)
						{
							if (items.ContainsKey(teamMember.Name))
							{
								items[teamMember.Name] = true;
								listView.ReloadData();
								rowChanged?.Invoke(items.IndexOfKey(teamMember.Name));
							}
							break;
						}
					}
				}
			};

			var refreshTeamMembersButton = new RefreshTeamMembersButton(new CGRect(1, 30, 198, 28));
			refreshTeamMembersButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			refreshTeamMembersButton.Activated += (sender, e) =>
			{
				Tracking.Track_Click_RefreshTeamMembers();
				UPSHelper.Instance.RefreshTeamMembers();
				// Refreshing rebuilds from the stored resource list, so checks return to the
				// task's assignments.
				InitalizeResourceAndList(_currentTask, _allResources);
				listView.ReloadData();
			};

			//new Horizontal line
			var lineView = new NSView(new CGRect(1, 58, 198, 1));
			lineView.WantsLayer = true;
			lineView.Layer.BackgroundColor = NSColor.Gray.CGColor;


			scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			listView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			if (!AppDelegate.Enterprise)
			{
				popupContainer.AddSubview(addNewTeamMemberButton);
				popupContainer.AddSubview(refreshTeamMembersButton);
				popupContainer.AddSubview(lineView);
			}
			else
			{
				// With no buttons shown, the list takes the whole container.
				scrollView.Frame = popupContainer.Frame;
			}
			popupContainer.AddSubview(scrollView);

			popupView = popupContainer;
		}

		/// <summary>
		/// Imported names are handled first, while completion is still on; completion and the data
		/// source are then switched off before the base handling.
		/// </summary>
		public override void DidEndEditing(Foundation.NSNotification notification)
		{
			HandleImportedTeamMembers();
			Completes = false;
			UsesDataSource = false;
			base.DidEndEditing(notification);
		}

		/// <summary>
		/// Checks the typed text if it equals a listed name, then, when team members exist, splits
		/// it on commas and collects pool resources for listed names with no project resource, to
		/// merge after the pool check passes.
		/// </summary>
		private void HandleImportedTeamMembers()
		{
			if (ResourcesDictionary == null || ResourcesDictionary.Count == 0)
				return;

				var newTeamMemberResources = new List<ValdeTra.Mpp.PoolResource>();
			if (items.ContainsKey(StringValue))
			{
				items[StringValue] = true;
			}
			var teamMembers = UPSHelper.Instance.TeamMembers;
			if (teamMembers != null && teamMembers.Length > 0)
			{
				// Example: "Ann, Bob" splits into "Ann" and " Bob", trimmed below to "Bob"; pieces
				// not in the map are ignored.
				var importedTeamMembers = StringValue.Split(",").ToList();
				importedTeamMembers.ForEach(resourceName =>
				{
					ResourceInfo resourceInfo = null;
					resourceName = resourceName.Trim();
					if (!ResourcesDictionary.TryGetValue(resourceName, out resourceInfo))
						return;

					if (resourceInfo.Resource == null)
					{
						// The email is looked up by team-member name first, then by treating the
						// piece itself as an email, since such entries may be keyed by email.
						var email = teamMembers.FirstOrDefault(tm => tm.Name == resourceName)?.Email;
						if (email == null)
						{
							var teamMember = teamMembers.FirstOrDefault(tm => tm.Email == resourceName);
							email = teamMember?.Email ?? string.Empty;
						}
						if (string.IsNullOrEmpty(email))
							return;

						newTeamMemberResources.Add(new ValdeTra.Mpp.PoolResource(resourceName, email, true));
					}
				});

				string errorKey = string.Empty;
				var mergePoolCheckResult = Global.app.mFile.MergePoolCheck(newTeamMemberResources, false);
				// Duplicate, Empty and Format results each map to a localized warning, and the
				// merge is skipped.
				switch(mergePoolCheckResult)
				{
					case ValdeTra.Mpp.MPPFile.MergePoolCheckResult.Duplicate:
						errorKey = "kResource_Import_CheckDuplicate";
						break;
					case ValdeTra.Mpp.MPPFile.MergePoolCheckResult.Empty:
						errorKey = "kResource_Import_CheckEmpty";
						break;
					case ValdeTra.Mpp.MPPFile.MergePoolCheckResult.Format:
						errorKey = "kResource_Export_CheckFormat";
						break;
				}

				if(!string.IsNullOrEmpty(errorKey))
				{
					ErrorHandler.ShowMessage(Global.app.mFile.Lang.ValueForKey(errorKey), NSAlertStyle.Warning);
					return;
				}

				Global.app.mFile.MergePool(newTeamMemberResources);
			}
		}

		public class CustomCellView : NSTableCellView
		{
			public CustomCellView() : base()
			{

			}
		}

		class MyDataSource : NSTableViewDataSource
		{
			ComboBoxWithCheckboxes combo;

			public MyDataSource(ComboBoxWithCheckboxes combo)
			{
				this.combo = combo;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return combo.items == null ? 0 : combo.items.Count;
			}
		}

		class ComboBoxDataSource : NSComboBoxDataSource
		{
			public ComboBoxWithCheckboxes _control;

			public ComboBoxDataSource(ComboBoxWithCheckboxes control)
			{
				_control = control;
			}

			/// <summary>
			/// Reports no items, so the combo box's own list stays empty; the names are only used
			/// for completion.
			/// </summary>
			public override nint ItemCount(NSComboBox comboBox)
			{
				return 0;
			}

			public override Foundation.NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
			{
				return new Foundation.NSString(_control.items.Keys[(int)index]);
			}

			public override nint IndexOfItem(NSComboBox comboBox, string value)
			{
				return _control.items.Keys.IndexOf(value);
			}

			/// <summary>
			/// Completes with the first name in sorted order that starts with the typed text,
			/// case-sensitive first, then ignoring case. Example: with "Alan" and "alice", "al"
			/// gives "alice", while "AL" gives "Alan".
			/// </summary>
			public override string CompletedString(NSComboBox comboBox, string uncompletedString)
			{
				var list = _control.items.Keys.ToList();
				if(list != null && list.Count > 0)
				{
					string firstMatch = list.FirstOrDefault(n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCulture)) ?? string.Empty;
					if (firstMatch == string.Empty)
					{
						return list.FirstOrDefault(n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCultureIgnoreCase)) ?? string.Empty;
					}

					return firstMatch;
				}

				return string.Empty;
			}
		}

		class MyDelegate : NSTableViewDelegate
		{
			ComboBoxWithCheckboxes combo;

			public Action<int> rowActivated;

			public MyDelegate(ComboBoxWithCheckboxes combo)
			{
				this.combo = combo;
			}

			/// <summary>
			/// Builds a fresh cell on every call: checkbox at x 0, icon at x 20, and a 160-wide
			/// read-only name at x 40.
			/// </summary>
			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				NSView cell = new CustomCellView();

				NSButton checkBoxButton = new NSButton(new CGRect(0, 0, 20, 20));
				checkBoxButton.SetButtonType(NSButtonType.Switch);
				checkBoxButton.State = combo.items.Values[(int)row] ? NSCellStateValue.On : NSCellStateValue.Off;
				// The handler captures this row's index, so a later reload with a different list
				// must rebuild the cell, which ReloadData does.
				checkBoxButton.Activated += (sender, e) =>
				{
					combo.items[combo.items.Keys[(int)row]] = checkBoxButton.State == NSCellStateValue.On;
					if (rowActivated != null)
					{
						rowActivated((int)row);
					}
				};

				cell.AddSubview(checkBoxButton);

				var imageView = new NSImageView(new CGRect(20, 0, 20, 20));
				var resource = combo.ResourcesDictionary[combo.items.Keys[(int)row]].Resource;
				// The team-member icon shows for entries with no project resource, which come only
				// from the subscription, and for resources marked as team members.
				if (resource == null || UPSHelper.Instance.IsTeamMember(resource))
				{
					imageView.Image = MacUtils.loadImageFromBundle("Images/teamMemberIconTGF.png");
				}
				cell.AddSubview(imageView);

				var textField = new NSTextField(new CGRect(40, 0, 160, 20))
				{
					StringValue = combo.items.Keys[(int)row],
					Editable = false,
					Bordered = false,
					Bezeled = false,
					DrawsBackground = false
				};
				cell.AddSubview(textField);

				cell.AutoresizingMask = NSViewResizingMask.WidthSizable;

				return cell;
			}

			/// <summary>
			/// Selecting a row flips its check state, reports it, and reloads so the checkbox shows
			/// the new value; deselection (row −1) does nothing.
			/// </summary>
			public override void SelectionDidChange(Foundation.NSNotification notification)
			{
				if (combo.listView.SelectedRow < 0)
					return;
				combo.items[combo.items.Keys[(int)combo.listView.SelectedRow]] = !combo.items.Values[(int)combo.listView.SelectedRow];
				if (rowActivated != null)
				{
					rowActivated((int)combo.listView.SelectedRow);
				}
				combo.listView.ReloadData();
			}
		}
	}
}
