/*
 * Shows a modal list of group names that match the active view's item type (tasks or resources)
 * and switches the document to the chosen group. AwakeFromNib translates the captions, builds a
 * GroupDataSource over the document's groups, selects the first row and wires the buttons.
 * showDialog checks the user's rights and then runs the window modally. Cancel and Apply both call
 * Close, and WindowWillClose stops the modal loop so showDialog can go on to hide the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;


namespace Velvario.ProjectMac
{	
	[Register ("MoreGroupsWindow")]
	public partial class MoreGroupsWindow : NSWindowController
	{
        /// <summary>
        /// Only the MyDocument constructor sets this. AwakeFromNib and showDialog both use it, so a
        /// window built through the handle or coder constructors has it null.
        /// </summary>
        MyDocument document;

        public MoreGroupsWindow (MyDocument document) : base ("MoreGroupsWindow")
        {
            Initialize ();

            this.document = document;
        }
		
		// Called when created from unmanaged code
		public MoreGroupsWindow (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MoreGroupsWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

        public void SetLanguage()
        {
            // For English the nib's own texts stay. Any other language replaces the title, label
            // and button captions with dictionary texts.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                this.Window.Title = AppDelegate.lang.HPVDictionary["kFRMMoreGroups"].ToString();
                groupsTextLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMMoreGroups"].ToString();

                applyButton.Title = MyDocument.GetRibbonText("kApply");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.Window.Center();

            SetLanguage();

            // The flag comes from the active view, so a resource view lists only resource groups.
            // Row 0 is selected so Apply has a target whenever the list is not empty.
            groupsList.DataSource = new GroupDataSource(document,document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.TASKS);
            groupsList.SelectRow(0,false);

            cancelButton.Activated += (sender, e)=> 
            {
                Close();
            };

            applyButton.Activated+= (sender, e) =>
            {
                // SelectedRow is -1 when no row is selected, for example when the list is empty,
                // and Apply then does nothing.
                if (groupsList.SelectedRow < 0)
                    return;
                // The window closes first, which ends the modal loop. The selected row indexes
                // groups directly, which works because the table draws its rows from that same
                // sorted list.
                Close();
                document.ChangesWereMade = true;
                document.SwitchToGroup((groupsList.DataSource as GroupDataSource).groups[(int)groupsList.SelectedRow],true);
                // After the switch, only screens that implement INewScreen are refilled.
                if (document.CurrentScreen is INewScreen)
                    document.FillScreen(true);
            };

            helpBtn.Activated+= (sender, e) =>
            {
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(132));
            };

        }

        public void showDialog()
        {
            // Without the group right, the dialog is never shown.
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.group))
                return;

            // Blocks until StopModal runs in WindowWillClose. After that the window is ended as a
            // sheet and hidden.
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            NSApplication.SharedApplication.EndSheet(this.Window);
            this.Window.OrderOut (this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Holds the sorted names of one item type's groups. The groups list is both the table's
        /// row source and the list the Apply handler indexes by row.
        /// </summary>
        public class GroupDataSource : NSTableViewDataSource
        {
            MyDocument document;

            bool isTasksView;

            public void SetTypeTasks(bool isTasksView)
            {
                this.isTasksView = isTasksView;
                refreshGroups();
            }

            public List<string> groups = new List<string>();

            public GroupDataSource(MyDocument document, bool isTasksView)
            {
                this.document = document;

                SetTypeTasks(isTasksView);
            }

            /// <summary>
            /// Rebuilds the list from scratch. For example, task groups "Zeta" and "Alpha" plus a
            /// resource group "Beta" give ["Alpha", "Zeta"] in a tasks view. Duplicate names are
            /// kept.
            /// </summary>
            void refreshGroups()
            {
                groups.Clear();
                foreach (ValdeTra.Mpp.Group group in document.mppFile.Groups)
                {
                    if(group.Type == (isTasksView?ValdeTra.Mpp.ClassType.TASKS:ValdeTra.Mpp.ClassType.RESOURCES))
                        groups.Add(group.Name);
                }

                groups.Sort();
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return groups.Count;
            }

            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Every column gets the same name string for a given row.
                return new NSString(groups[(int)row]);
            }
        }
	}
}
