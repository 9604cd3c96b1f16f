/*
 * A modal dialog that levels only the resources the user checks in an outline list. AwakeFromNib
 * fills a ResourcesListDataSource with one node per work resource, each node keeping its Resource
 * in Tag. The same data source is handed to the outline view and to its delegate. Select All and
 * Select None change the nodes' states and reload the view. On OK the checked resources become the
 * LevelingOptions for MPPFile.LevelProject and their names go into the activity history. The
 * caller is then told, the window closes, and the result is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    [Register("LevelResourcesDialog")]
    public class LevelResourcesDialog : NSWindowController
    {
        #region Private Variables
        private MPPFile _mppFile;
        private MyDocument _document;
        /// <summary>
        /// Created together with the controller, so it already exists before AwakeFromNib adds
        /// rows. The outline view and its delegate both read from this one instance.
        /// </summary>
        private ResourcesListDataSource _dataSource = new ResourcesListDataSource();
        #endregion

        #region Public Variables
        public Action OKButtonWasPressed;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public LevelResourcesDialog(NativeHandle handle) : base(handle)
        {
        }

        public LevelResourcesDialog(MPPFile mppFile, MyDocument myDocument) : base("LevelResourcesDialog")
        {
            _mppFile = mppFile;
            _document = myDocument;
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LevelResourcesDialog(NSCoder coder) : base(coder)
        {
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // One unchecked row per named work resource, in project order.
            foreach (Resource resource in _mppFile.GetAllResources().Cast<Resource>().Where(r => !r.IsNull && r.IsWork()))
                _dataSource.Nodes.Add(new ResourcesListNode(resource.Name, NodeState.UnChecked) { Tag = resource });
            resourcesOutlineView.DataSource = _dataSource;
            resourcesOutlineView.Delegate = new ResourcesListDelegate(_dataSource);
            resourcesOutlineView.ReloadData();

            // The data source changes only the node states; ReloadData is needed for the check
            // boxes to show the change.
            selectAllButton.Activated += (sender, e) => { _dataSource.SelectAll(); resourcesOutlineView.ReloadData(); };
            selectNoneButton.Activated += (sender, e) => { _dataSource.SelectNone(); resourcesOutlineView.ReloadData(); };
            cancelButton.Activated += (sender, e) => { this.Close(); };
            okButton.Activated += (sender, e) => { OkButtonPressed(); };
            helpButton.Activated += (sender, e) => { ResourceLevelingUtils.OpenHelpLink(); };
            SetLanguage();
        }

        /// <summary>
        /// Levels the checked resources, records their names, notifies the caller and closes; the
        /// result is shown after the window is gone.
        /// </summary>
        void OkButtonPressed()
        {
            // Rows are read in list order, so resources are levelled and logged in project order.
            // With no row checked, the list is empty and is passed on as it is.
            List<Resource> resources = _dataSource.Nodes.Where(node => node.State == NodeState.Checked).Select(node => (Resource)node.Tag).ToList();
            LevelingResult result = _mppFile.LevelProject(new LevelingOptions(resources));
            // Only resource names are logged here, where the level-all dialog logs task unique
            // IDs.
            _mppFile.UserActivityHistory.AddLevelResourcesActivity(resources.Select(resource => resource.Name).ToList());

            OKButtonWasPressed?.Invoke();
            // Closing leads to WindowWillClose, which stops the modal session begun in ShowDialog.
            this.Close();

            ResourceLevelingUtils.ShowLevelingResult(_mppFile, result);
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kResourceLveling_ResourceLeveling");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            levelLabel.StringValue = MyDocument.GetRibbonText("kResourceLveling_LevelResource");
            selectAllButton.Title = MyDocument.GetRibbonText("kEdit_SelectAll");
            selectNoneButton.Title = MyDocument.GetRibbonText("kExportExcel_ClearAll");
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.MakeFirstResponder(Window.ContentView);
            Tracking.Track_DialogOpened(GetType().Name);
        }

        #region Modal Dialog Code
        public void ShowDialog()
        {
            // The rights check comes before any window work, so without resource levelling nothing
            // is shown.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.resourceLeveling)) { return; }
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Designer generated code
#pragma warning disable 0169
#pragma warning disable 0649
        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        AppKit.NSTextField levelLabel { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSOutlineView resourcesOutlineView { get; set; }

        [Outlet]
        AppKit.NSButton selectAllButton { get; set; }

        [Outlet]
        AppKit.NSButton selectNoneButton { get; set; }
#pragma warning restore 0169
#pragma warning restore 0649
        #endregion
    }
}
