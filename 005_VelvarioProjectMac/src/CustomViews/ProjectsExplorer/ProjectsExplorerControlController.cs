using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using PrinoZa;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.ContextMenus.ContextMenusForProjectsExplorer;
using Velvario.ProjectMac.Dialogs.ProjectsExplorer;
using Velvario.ProjectMac.Dialogs.SaveMpp.SaveOptions;
using Velvario.ProjectMac.VelvarioTracking;
using SolroTro;
using WebKit;
using static PrinoZa.CloudUtils;
using Task = System.Threading.Tasks.Task;

namespace Velvario.ProjectMac.CustomViews.ProjectsExplorer {
    [Register("ProjectsExplorerControlController")]
    public class ProjectsExplorerControlController : NSViewController {
        /// <summary>
        /// Raised after each listing. IsFirstTime marks the initial load of the dialog.
        /// </summary>
        public class ContentLoadedArgs {
            public bool IsFirstTime;
            public ContentLoadedArgs(bool isFirstTime) {
                IsFirstTime = isFirstTime;
            }
        }
        public string FolderName;
        private readonly bool _saveMode;
        private readonly CloudUtils.CloudStorage _cloudType;
        private readonly CloudStorageConsumer _consumer;
        public CloudStorageConsumer CloudConsumer {
            get {
                return _consumer;
            }
        }
        private string[] _extensions;
        private CloudItem SelectedCloudItem;
        private List<CloudItem> CurrentLevelContents;
        // don't rely upon the current table's sorting (ProjectsExplorerTableView) to determine the current sorting
        // this is a separate variable to explicitly keep track of the current sort.
        // The sort is needed to be known if a foreground search is to be performed,
        // or if the contents of a folder get refreshed in the background.
        // every time the data of a particular screen is refreshed (new folder enter or refresh button)
        // a sort is done silently in the background with the data present at that time.
        private CloudUtils.SortingLogic CurrentSortingLogic;
        public Stack<CloudItem> breadcrumbs = new Stack<CloudItem>();
        private bool _dashboardSubprojectMode;
        private bool _dashboardConfigMode;
        private string _defaultSaveExtension;
        private string _drive365OrganizationFolderId;
        private string currentFolderId;
        private Lang lang;
        internal NSWindowController _peDialog;
        private MyDocument _document;
        internal bool BackstageEmbedded = false;
        private string _searchLabel, _saveLabel, _projectCannotBeCreatedForbiddenMessage, _projectCannotBeCreatedMessage, _projectCannotBeDeletedMessage, _projectCannotBeRenamedMessage, _folderCannotBeCreatedMessage, _folderCannotBeRenamedMessage, _defaultNewProjectName, _defaultNewFolderName;
        public ProjectsExplorerControlController(NativeHandle handle) : base(handle) { Initialize(); }
        [Export("initWithCoder:")]
        public ProjectsExplorerControlController(NSCoder coder) : base(coder) { Initialize(); }
        public ProjectsExplorerControlController(CloudUtils.CloudStorage cloudType, CloudStorageConsumer consumer, MyDocument document, FileExtensions? ext, bool saveMode = false, bool dashboardConfigMode = false, bool dashboardSubprojectMode = false) : base("ProjectsExplorerControl", NSBundle.MainBundle) {
            Initialize();
            _cloudType = cloudType;
            _consumer = consumer;
            _document = document;
            _saveMode = saveMode;
            _dashboardConfigMode = dashboardConfigMode;
            _dashboardSubprojectMode = dashboardSubprojectMode;
            // An explicit extension set takes precedence. Otherwise the set follows the save and
            // dashboard modes.
            _extensions = ext != null ? CloudUtils.GetExtensions(ext.Value) : CloudUtils.GetExtensions(_saveMode, _dashboardConfigMode, _dashboardSubprojectMode);
            _defaultSaveExtension = CloudUtils.GetSaveExtension(_dashboardConfigMode);
            lang = Global.lang ?? AppDelegate.lang;
        }
        private void Initialize() {
        }
        /// <summary>
        /// The nib's root view, cast to the custom control type.
        /// </summary>
        public new ProjectsExplorerControl View { get { return (ProjectsExplorerControl)base.View; } }
        public override void ViewDidLoad() {
            base.ViewDidLoad();
        }
        public override void AwakeFromNib() {
            base.AwakeFromNib();
            loadingIndicator.UsesThreadedAnimation = true;
            ToggleContentVisibility(false);
            TranslateLabels();
			goUpButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoUpTemplate.png");
            goUpButton.ImagePosition = NSCellImagePosition.ImageOnly;
            var TableViewDataSource = new ProjectsExplorerDataSource(new List<CloudItem>());
            tableView.DataSource = TableViewDataSource;
            tableView.Delegate = new ProjectsExplorerTableDelegate(TableViewDataSource, tableView, this);
            tableView.DoubleClick += (sender, e) => GridRow_DoubleClick(sender, e);
            tableView.Menu = new ContextMenuForProjectsExplorer();
            tableView.Menu.Delegate = new ProjectsExplorerMenuDelegate(tableView.Menu, tableView, _cloudType, _saveMode);
            signOutButton.AttributedTitle = new NSAttributedString(
                signOutButton.Title,
                signOutButton.Font,
                AppDelegate.linkColor,
                underlineStyle: NSUnderlineStyle.Single,
                paragraphStyle: new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }
            );
            signOutButton.Alignment = NSTextAlignment.Center;

            searchField.Changed += SearchField_TextChanged;
            openSaveButton.Activated += (sender, e) => OpenSaveButton_Click(sender, e);
            closeButton.Activated += (sender, e) => CloseButton_Click(sender, e);
            signOutButton.Activated += (sender, e) => SignOut_Click(sender, e);
            goUpButton.Activated += (sender, e) => GoUp_MouseDown(sender, e);

            refreshFolderButton.Activated += (sender, e) => RefreshFolder(true);

            createFolderButton.Activated += (sender, e) => NewFolderButton_Click(sender, e);
            createProjectButton.Activated += (sender, e) => NewProjectButton_Click(sender, e);
            optionsButton.Hidden = !_saveMode;
            optionsButton.Activated += OptionsButton_Activated;
            navBar.Activated += (sender, e) => {
                if (AnotherMajorOperationGoingOn() || _cloudType == CloudUtils.CloudStorage.SharePoint)
                    return;
                // While the dialog is still opening a folder from a route, the crumbs would not
                // match the path items.
                if (_cloudType == CloudUtils.CloudStorage.Drive365 && (_peDialog as ProjectsExplorerDialog)?.OpeningFolderId != null) // deactivate when loading folder from route
                    return;
                // no item clicked or only one available in navBar
                if (navBar.ClickedPathItem == null || navBar.PathItems.Length <= 1 || breadcrumbs.Count <= 1)
                    return;
                var idx = -1;

                // if not found in navbar -> error
                for (int i = 0; i < navBar.PathItems.Length; i++)
                    if (navBar.PathItems[i].Title == navBar.ClickedPathItem.Title) {
                        idx = i;
                        break;
                    }
                // also disable if not found or if the current folder was clicked
                if (idx == -1 || idx == navBar.PathItems.Length - 1)
                    return;

                // Navigating to PathItems[idx] keeps idx+1 breadcrumbs: with 4 breadcrumbs and idx
                // 1, steps is 2, leaving the root and the target. The target is then popped below,
                // because DisplayNewContentsAndSetStates pushes the folder it loads.
                var steps = breadcrumbs.Count - idx - 1;
                for (int i = 0; i < steps; i++) breadcrumbs.Pop();
                navBar.PathItems = navBar.PathItems.SkipLast(steps).ToArray();
                FolderName = navBar.PathItems.Last().Title;
                // currentFolder.Id will be changed to the target Folder, and then poped
                EnterFolderViaNavbar(breadcrumbs.Pop().Id, false);
            };
            DisplayNewContentsAndSetStates();
        }


        /// <summary>
        /// An empty password removes the protection instead of storing an empty one.
        /// </summary>
        private void OptionsButton_Activated(object sender, EventArgs e) {
            try {

                var saveDialog = new SaveOptionsDialog(_document.mppFile, false);
                var result = saveDialog.ShowDialog();
                if (result == SaveOptionsDialog.Results.Ok) {
                    var paswd = saveDialog.Password;
                    _document.mppFile.PasswordProtection = paswd == "" ? null : paswd;
                }
            }
            catch (Exception exc) {
                new NSAlert() { MessageText = exc.ToString(), AlertStyle = NSAlertStyle.Critical }.RunModal();
            }
        }

        /// <summary>
        /// Only items with the listed extensions (and folders, depending on the consumer) are
        /// returned, based on open or save and dashboard mode.
        /// </summary>
        private List<CloudItem> RetrieveFoldersAndFiles(string folderId) {
            return _consumer.ListFilesInFolder(folderId, _extensions);
        }

        /// <summary>
        /// To be used after data is fetched fromt the new folder
        /// Resets necessary variables
        /// </summary>
        internal void DisplayNewContentsAndSetStates(string folderId = null, bool calledByNavBar = false, bool preserveSort = false) {
            DisableActionsDuringLoading();
            // First time means the initial load from AwakeFromNib. This is the only case with no
            // folder Id and no navigation call. It builds the nav bar from scratch and keeps the
            // current selection.
            var firstTime = folderId == null && !calledByNavBar;
            // clear the user selection whenever the content will actually change.
            try {
                if (!firstTime) {
                    searchField.PlaceholderString = _searchLabel + " " + navBar.PathItems.Last().Title;
                    ToggleContentVisibility(false);
                    if (!preserveSort) {
                        ExitSearch(true);
                    }
                } else {

                    InitNavBar();
                    searchField.PlaceholderString = _searchLabel + " " + _consumer.PickerName;
                }
                ApplyCloudSpecifics(firstTime, preserveSort);
                ApplySaveModeSpecifics(firstTime);
                ApplyDashboardSpecifics();
                ApplyViewerModeSpecifics();
                ApplyBackstageEmbeddedModeSpecifics();
                if (preserveSort) {
                    // With preserveSort the current column header is the source of truth. That
                    // covers a refresh after the user clicked a column, which the stored default
                    // in ApplyCloudSpecifics would otherwise overwrite.
                    CurrentSortingLogic = CloudUtils.GetSortingLogicFromKeyAndDirection(tableView.SortDescriptors[0].Key, tableView.SortDescriptors[0].Ascending);
                } else {
                    // first sortdescriptor (either name or date) will be given to tableview
                    // and upon completion of listing and sorting, it will be shown via cursor
                    var newTableSortDescriptor = (tableView.DataSource as ProjectsExplorerDataSource).GetSortDescriptorFromSortingLogic(CurrentSortingLogic);
                    // The table's descriptor is set before listing so that ListFoldersAndProjects
                    // sorts by it. This assumes the data source maps every SortingLogic to a
                    // descriptor, since SortDescriptors[0] is read later.
                    tableView.SortDescriptors = new NSSortDescriptor[] { newTableSortDescriptor };
                }

                // Folder-Id resolution and listing are network calls, so they run off the main
                // thread. Only the table refresh goes back to the main thread.
                Task.Run(() => {
                    try {
                        if (_cloudType == CloudUtils.CloudStorage.Drive365) {
                            if (string.IsNullOrEmpty(folderId)) {
                                folderId = _drive365OrganizationFolderId ?? GetDrive365OrganizationFolderId();
                            }
                        } else {
                            folderId = folderId ?? _consumer.getRootFolderId();
                        }
                        currentFolderId = folderId;
                        // Every load pushes the Id it resolves here, even when the listing below
                        // fails. All navigation pops the Id it passes in, before loading, to keep
                        // the stack balanced.
                        breadcrumbs.Push(new CloudItem() { Id = currentFolderId });
                        // if the target folder is a division subfolder of the Drive365 organization folder
                        // make the save folder its parent instead
                        if (folderId == null || folderId.StartsWith("##DIV##")) {
                            folderId = GetSaveFolderId();
                        }
                        ((ProjectsExplorerDataSource)tableView.DataSource).UpdateContents(RetrieveFoldersAndFiles(folderId));
                    } catch (Exception) {
                        BeginInvokeOnMainThread(() => {
                            ToggleContentVisibility(true);
                            ReenableActionsAfterLoading();
                        });
                        return;
                    }
                    BeginInvokeOnMainThread(() => ListFoldersAndProjects(firstTime, preserveSort));
                });
            } catch (Exception) {
                // can fail while switching between modes: Direct editing -> save mode -> Directo editing.
                ReenableActionsAfterLoading();
            }
        }
        public event EventHandler<ContentLoadedArgs> ContentLoaded;
        private void ListFoldersAndProjects(bool firstTime, bool preserveSort) {
            // Captured before any work, because ApplySort and ExitSearch can clear the field
            // asynchronously. A search text that survives a refresh keeps the create buttons
            // disabled.
            bool originalStringNotEmpty = preserveSort && searchField.StringValue != string.Empty;
            try {
                if (!firstTime) {
                    tableView.DeselectAll(this);
                    SelectedCloudItem = null;
                }
                // need to manually sort if calling this function directly
                // and not through GoToFolder
                if (!preserveSort) {
                    ((ProjectsExplorerDataSource)tableView.DataSource).Sort(tableView.SortDescriptors[0].Key, tableView.SortDescriptors[0].Ascending);
                    tableView.ReloadData();
                    // the first pass importantly needs to have the default sorting applied so that the table
                    // when showing the first result it does so with that being the basis.
                    // otherwise the search bar might get opened on top of a differently sorted table.
                    ToggleContentVisibility(true);
                } else {
                    ApplySort(CurrentSortingLogic);
                }
            } catch(Exception) {
            } finally {
                ReenableActionsAfterLoading(originalStringNotEmpty);
                ContentLoaded?.Invoke(this, new ContentLoadedArgs(firstTime));
            }
        }

        // if called with out of bounds, simply nothing will happen.
        // to be called from ProjectsExplorerDialog.cs
        internal void SelectItemByIndex(int index) {
            // GetFilesAndFolders is the displayed list, which is filtered while searching. The
            // index therefore refers to visible rows, not to the full folder contents.
            if (index < 0 || index >= ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders().Count) {
                return;
            }

            SelectedCloudItem = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders()[index];
            if (_saveMode && !SelectedCloudItem.isFolder) {
                textFieldSaveFileName.StringValue = SelectedCloudItem.Name;
            }
        }
        private void ApplySort(CloudUtils.SortingLogic newSortingLogic) {
            bool reapplySearch = searchField.StringValue != "";
            DisableActionsDuringLoading(reapplySearch);
            LinkedList<int> searchIndexList = null;
            // CurrentLevelContents is replaced by the displayed list before sorting. When a search
            // is active that list is already filtered, so the matches are recomputed against the
            // filtered, re-sorted items.
            Task.Run(() => { // task to avoid blocking during big sort. 
                try {
                    CurrentLevelContents = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
                    CloudUtils.ApplySort(ref CurrentLevelContents, newSortingLogic);
                    CurrentSortingLogic = newSortingLogic;
                    if (reapplySearch) {
                        // if it's in search mode, re-generate the list of matching indexes based on the current, searched
                        // results, so this can be applied below when updating the UI elements
                        // this can only be done over CurrentLevelContents, which contains the current backend sorted list
                        // of files/folders
                        searchIndexList = GetSearchMatchingIndexes(CurrentLevelContents, searchField.StringValue);
                    }
                } catch (Exception) {
                    // RefreshFolder re-enters the current folder from the breadcrumbs. The UI
                    // refresh below still runs, possibly with a null index list.
                    RefreshFolder();
                }
                BeginInvokeOnMainThread(() => RefreshUiRowsForSort(searchIndexList));
            });
        }
        /// <summary>
        /// For use after CurrentLevelContents has already been sorted in the cloud app level, 
        /// and the UI element needs to be refreshed with the new arrangement.
        /// </summary>
        private void RefreshUiRowsForSort(LinkedList<int> searchIndexList = null) {
            try {
                // prepare a new files/folders list for the table view.
                var filesAndFolders = new List<CloudItem>();

                // search logic
                LinkedListNode<int> currentSearchMatchingNode = searchIndexList?.First;
                var dataSource = ((ProjectsExplorerDataSource)tableView.DataSource);
                bool inSearchMode = searchIndexList != null;

                // clear any selection and the resulting preview window, and also the global selected item for the cloud explorer
                tableView.DeselectAll(this);
                SelectedCloudItem = null;

                // parse new indexes, if any.
                if (inSearchMode) {
                    // The matching indexes are ascending, so one walk over the contents with a
                    // moving list node picks the matches in order. For example, indexes {1,4} on 6
                    // items add items 1 and 4.
                    for (int idx = 0; idx < CurrentLevelContents.Count; idx++) {
                        try {
                            if (currentSearchMatchingNode?.Value == idx) {
                                filesAndFolders.Add(CurrentLevelContents[idx]);
                                currentSearchMatchingNode = currentSearchMatchingNode.Next;
                            }
                        }
                        catch {
                            // if level contents list was not properly updated, end and show the root folder as fallback.
                            RefreshFolder();
                            return;
                        }
                    }
                }
                // if not in search mode, no changes. Replace the list with a new one with the new order. Then reload table.

                dataSource.UpdateContents(inSearchMode ? filesAndFolders : CurrentLevelContents);
                tableView.ReloadData();
            } catch (Exception) {
            } finally {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading(searchIndexList != null);
                // The search flag is cleared only after the rows are drawn. Until then
                // AnotherMajorOperationGoingOn blocks navigation, which would otherwise pull the
                // data from under the search.
                searchPending = false;
            }
        }

        /// <summary>
        /// To call when table is on search mode.
        /// </summary>
        private void Search(string searchFragment) {
            if (searchFragment.Length == 0) {
                ExitSearch();
                return;
            }
            // The unfiltered contents are captured once, when the search starts. Later keystrokes
            // filter that same full list rather than the already filtered rows. ExitSearch nulls
            // it so that the next folder captures afresh.
            if (CurrentLevelContents == null) {
                CurrentLevelContents = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
            }
            DisableActionsDuringLoading(true);
            LinkedList<int> indexList = new LinkedList<int>();
            try {
                Task.Run(() => {
                    try {
                        // A failure here returns without re-enabling actions. searchPending then
                        // stays true until the next keystroke or ExitSearch resets it.
                        indexList = GetSearchMatchingIndexes(CurrentLevelContents, searchFragment);
                    } catch (Exception) {
                        // there are no real edge-case condition here since the contnets will never be empty, but rather
                        // since an exception has been trhown, it's most likely because the search backend class was already
                        // triggered at a time where the file contents were being overwritten and therefore rendered to null.
                        return;
                    }

                    BeginInvokeOnMainThread(() => {
                        // Results are applied only when the field still holds the searched text.
                        // Earlier keystrokes finishing late are dropped, so only the newest search
                        // reaches the table.
                        if (searchFragment == searchField.StringValue) {
                            RefreshUiRowsForSearch(indexList);
                            Tracking.Track_ProjectsExplorerSearch(searchFragment);
                        } else {
                            Search(searchField.StringValue);
                        }
                    });
                });
            } catch (Exception) {
            }
        }
        // kinda brother of DisplayNewContents, but tweaked to happen during search mode
        private void RefreshUiRowsForSearch(LinkedList<int> indexList) {
            // prepare a new files/folders list for the table view.
            LinkedListNode<int> currentSearchMatchingNode = indexList.First;
            var dataSource = ((ProjectsExplorerDataSource)tableView.DataSource);
            var filesAndFolders = new List<CloudItem>();
            try {
                // clear any selection and the resulting preview window, and also the global selected item for the cloud explorer
                tableView.DeselectAll(this);
                SelectedCloudItem = null;
                for (int idx = 0; idx < CurrentLevelContents.Count; idx++) {
                    try {
                        if (currentSearchMatchingNode?.Value == idx) {
                            filesAndFolders.Add(CurrentLevelContents[idx]);
                            currentSearchMatchingNode = currentSearchMatchingNode.Next;
                        }
                    }
                    catch {
                        // if level contents list was not properly updated, end and show the root folder as fallback.
                        RefreshFolder();
                        return;
                    }
                }
                dataSource.UpdateContents(filesAndFolders);
                tableView.ReloadData();
            } catch (Exception) {
                // recycle programs can acces this during restarts, like the others
            } finally {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading(true);
                searchPending = false;
            }
        }
        /// <summary>
        /// To call when table is in search mode, but only to trigger exit and refresh table.
        /// There are UI elements that need to be reloaded whne triggering this.
        /// This function won't be able to load a new complete folder, since there is no way
        /// to manage which folder/project was clicked on the table without mapping it into
        /// the search terms.
        /// </summary>
        private void ExitSearch(bool onlyUpdateSearchBar = false) {
            searchPending = false;
            // The work is queued on the main thread even when called from there. The field is then
            // cleared after the current event finishes, which can be after the next folder's
            // listing has started.
            Task.Run(() => {
                BeginInvokeOnMainThread(() => {
                    try {
                        // un-registering event to avoid double-calling this, quickly this way,
                        // instead of checking if search bar is in search mode; which would have been
                        // problematic during cloud folder change anyway since background tasks would complete out of order.
                        searchField.Changed -= SearchField_TextChanged;
                        searchField.StringValue = string.Empty;
                        searchField.Changed += SearchField_TextChanged;

                        // if I want to apply the values for when this exit happens when entering a new folder
                        // and therefore exiting search, from the data within the CurrentLevelContents
                        // this should be done at the table data source level, since the field is already
                        // being cleared, this needs to use CurrentLevelContents
                        if (!onlyUpdateSearchBar) {
                            try {
                                // Only the full list captured at search start is restored. It is
                                // re-sorted when the user changed the column during the search, so
                                // the table matches its header.
                                if (CurrentLevelContents != null) {
                                    var newSort = CloudUtils.GetSortingLogicFromKeyAndDirection(tableView.SortDescriptors[0].Key, tableView.SortDescriptors[0].Ascending);
                                    if (newSort != CurrentSortingLogic) {
                                        CurrentSortingLogic = newSort;
                                        CloudUtils.ApplySort(ref CurrentLevelContents, CurrentSortingLogic);
                                    }
                                    // UI element updated.
                                    ((ProjectsExplorerDataSource)tableView.DataSource).UpdateContents(CurrentLevelContents);
                                    tableView.ReloadData();
                                }
                            }
                            catch {
                                RefreshFolder();
                                return;
                            }
                        }
                    } catch (Exception) {
                        // avoid null potential NPE
                        return;
                    } finally {
                        // Always cleared, so that the next search or sort captures the contents of
                        // whatever folder is then shown.
                        CurrentLevelContents = null;
                        if (!onlyUpdateSearchBar) {
                            ReenableActionsAfterLoading();
                        }
                    }
                });
            });
        }
        /// <summary>
        /// During a search, navigation and refresh stay enabled so the user can keep typing and
        /// leave. Only item creation is disabled, because the table shows a filtered subset.
        /// </summary>
        private void DisableActionsDuringLoading(bool searchMode = false) {
            isInLoading = true;
            if (!searchMode) {
                searchField.Enabled = false;
                navBar.Enabled = false;
                refreshFolderButton.Enabled = false;
                goUpButton.Enabled = false;
                if (_peDialog != null) {
                    signOutButton.Enabled = false;
                }
            } else {
                createProjectButton.Enabled = createFolderButton.Enabled = false;
            }
        }
        /// <summary>
        /// isInLoading is cleared here. Callers that re-enable through RefreshFolder instead clear
        /// it themselves first, since the new load checks it.
        /// </summary>
        private void ReenableActionsAfterLoading(bool searchMode = false) {
            isInLoading = false;
            searchField.Enabled = true;
            navBar.Enabled = true;
            refreshFolderButton.Enabled = true;
            goUpButton.Enabled = true;
            if (!searchMode) {
                createProjectButton.Enabled = createFolderButton.Enabled = true;
            }
            if (_peDialog != null) {
                signOutButton.Enabled = true;
            }
        }
        /// <summary>
        /// To call during each new table rendering, all re-applies
        /// </summary>
        private void ApplyCloudSpecifics(bool firstTime, bool preserveSort = false) {
            if (!preserveSort) {
                // The sort chosen by the user and stored in the defaults wins over each cloud's
                // default. It is re-read on every new folder unless the sort is being preserved.
                if(int.TryParse(NSUserDefaults.StandardUserDefaults.StringForKey("ProjectExplorerSortingLogic"), out var value)) {
                    CurrentSortingLogic = (CloudUtils.SortingLogic)value;
                } else {
                    CurrentSortingLogic = CloudUtils.GetCloudDefaultSortingLogic(_cloudType);
                }
            }
            switch (_cloudType) {
                case CloudUtils.CloudStorage.BaseCamp:
                    if (!((BasecampConsumer)_consumer).HasSubfolderSupport())
                        createFolderButton.Hidden = true;
                    break;
                case CloudUtils.CloudStorage.Drive365:
                    goUpButton.Hidden = createFolderButton.Hidden = true;
                    // The controls are moved only once, on the first load. Repeating it would
                    // shift them again on every folder change.
                    if(firstTime) {
                        navBar.RemoveFromSuperview();
                        navBar.Frame = new CGRect(new CGPoint((int)goUpButton.Frame.Left, (int)navBar.Frame.Top), navBar.Frame.Size);
                        View.AddSubview(navBar);
                        navBar.RefusesFirstResponder = true;
                        userNameLabel.RemoveFromSuperview();
                        // The user name label is widened by the width of the hidden sign-out
                        // button, so it fills that space.
                        userNameLabel.Frame = new CGRect(new CGPoint((int)userNameLabel.Frame.Left, (int)userNameLabel.Frame.Top), new Size((int)userNameLabel.Frame.Size.Width + (int)signOutButton.Frame.Size.Width, (int)userNameLabel.Frame.Size.Height));
                        View.AddSubview(userNameLabel);
                        signOutButton.Hidden = true;
                    }
                    break;
                case CloudUtils.CloudStorage.SharePoint:
                    goUpButton.Hidden = createFolderButton.Hidden = true;
                    if(firstTime) {
                        navBar.RemoveFromSuperview();
                        navBar.Frame = new CGRect(new CGPoint((int)goUpButton.Frame.Left, (int)navBar.Frame.Top), navBar.Frame.Size);
                        View.AddSubview(navBar);
                        navBar.RefusesFirstResponder = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// To call during each new table rendering, all re-applies
        /// </summary>
        private void ApplySaveModeSpecifics(bool firstTime) {
            if (_saveMode) {
                createFolderButton.RemoveFromSuperview();
                createFolderButton.Frame = new CGRect(new CGPoint((int)createProjectButton.Frame.Left, (int)createProjectButton.Frame.Top), createFolderButton.Frame.Size);
                View.AddSubview(createFolderButton);
                createProjectButton.Hidden = true;
                labelSaveFileName.Hidden = false;
                textFieldSaveFileName.Hidden = false;
                openSaveButton.Title = _saveLabel;
                var _mppFile = _document.mppFile;
                var dialog = (_peDialog as ProjectsExplorerDialog);
                // The preferred name is replaced when it is still the generic placeholder, in
                // either the localized or the English form. The project tab name is used when
                // there is one.
                if (dialog.PreferredName == global::AlveTra.Global.lang?.ValueForKey("kProjectsExplorer_ProjectNameMPP") || dialog.PreferredName == "Project Name.mpp")
                    dialog.PreferredName = !string.IsNullOrEmpty(_mppFile.ProjectHeader.ProjectTab) ? _mppFile.ProjectHeader.ProjectTab + ".mpp" : global::AlveTra.Global.lang?.ValueForKey("kProjectsExplorer_ProjectNameMPP");
                // The handler is attached only once. The method runs on every folder change, and a
                // second attachment would fire twice per edit.
                if (firstTime) {
                    if (dialog != null && !string.IsNullOrWhiteSpace(dialog.PreferredName)) {
                        textFieldSaveFileName.StringValue = dialog.PreferredName;
                    }
                    textFieldSaveFileName.Changed += (sender, e) => TextBoxSaveFileNameOnTextChanged(sender, e);
                }
                textFieldSaveFileName.BecomeFirstResponder();
            } else { // when it's called for the first time (to initialize the gui instance and controller), it does not need to adjust the ui because they have already been positioned.
                if (firstTime) {
                    // in this block, shift the elements to adjust to lack of this element
                    panelCloudContentsScrollable.RemoveFromSuperview();
                    // In open mode there is no file-name row. The list is moved up and grown by
                    // one row height, and the header controls go down 3 points, to close that gap.
                    panelCloudContentsScrollable.Frame = new CGRect(new CGPoint((int)panelCloudContentsScrollable.Frame.Left, (int)panelCloudContentsScrollable.Frame.Top - (int)tableView.RowHeight - 5), new Size((int)panelCloudContentsScrollable.Frame.Size.Width, (int)panelCloudContentsScrollable.Frame.Size.Height + (int)tableView.RowHeight));
                    View.AddSubview(panelCloudContentsScrollable);

                    goUpButton.RemoveFromSuperview();
                    goUpButton.Frame = new CGRect(new CGPoint((int)goUpButton.Frame.Left, (int)goUpButton.Frame.Top - 3), goUpButton.Frame.Size);
                    View.AddSubview(goUpButton);

                    navBar.RemoveFromSuperview();
                    navBar.Frame = new CGRect(new CGPoint((int)navBar.Frame.Left, (int)navBar.Frame.Top - 3), navBar.Frame.Size);
                    View.AddSubview(navBar);

                    refreshFolderButton.RemoveFromSuperview();
                    refreshFolderButton.Frame = new CGRect(new CGPoint((int)refreshFolderButton.Frame.Left, (int)refreshFolderButton.Frame.Top - 3), refreshFolderButton.Frame.Size);
                    View.AddSubview(refreshFolderButton);

                    searchField.RemoveFromSuperview();
                    searchField.Frame = new CGRect(new CGPoint((int)searchField.Frame.Left, (int)searchField.Frame.Top - 3), searchField.Frame.Size);
                    View.AddSubview(searchField);
                }
            }
        }

        private void ApplyDashboardSpecifics() {
            if (!_dashboardConfigMode && !_dashboardSubprojectMode)
                return;
            createProjectButton.Hidden = true;
        }


        private void ApplyViewerModeSpecifics() {
            // Outside HPP mode the explorer is view-only, so both create buttons are hidden even
            // in save mode.
            if (!Global.HPPMode)
                createProjectButton.Hidden = createFolderButton.Hidden = true;
        }
        
        private void ApplyBackstageEmbeddedModeSpecifics() {
            if (!BackstageEmbedded)
                return;
            closeButton.Hidden = true;
        }

        
        /// <summary>
        /// To call refresh current folder: level up from the breadcrumb list automatically creates a level down.
        /// </summary>
        /// <param name="clickedByUser">If the call came from clicking a button, to properly evaluate some flags beforehand.</param>
        private void RefreshFolder(bool clickedByUser = false) {
            if (breadcrumbs.Count == 0)
                return;
            if (clickedByUser && AnotherMajorOperationGoingOn())
                return;
            // Popping the current folder and re-entering it with the same Id reloads it in place,
            // because the load pushes the Id back. preserveSort keeps the user's column sort
            // instead of the stored default.
            EnterFolderViaNavbar(breadcrumbs.Pop().Id, true);
        }




        
        private CloudItem GetCloudItemById(string folderId) {
            var filesAndFolders = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
            if (filesAndFolders == null || filesAndFolders.Count == 0)
                return null;
            return filesAndFolders.FirstOrDefault(item => item.Id == folderId);
        }
        private CloudItem GetCloudItemForDivisionFolder(string folderId) {
            if (folderId == null)
                return null;
            var subFoldersAndFiles = RetrieveFoldersAndFiles(_drive365OrganizationFolderId);
            // When the listing is null, "?.Count == 0" is false. Execution then reaches the
            // FirstOrDefault at the end and throws on null, so callers must be prepared to catch.
            if (subFoldersAndFiles?.Count == 0)
                return null;
            try {
                // Division folder created during default division assignment almost immediately, has it's Id = {prefix}
                if (folderId.StartsWith("##DIV##")) {
                    // "##DIV##7##Sales".Split("##") gives ["", "DIV", "7", "Sales"], so index 3 is
                    // the division name. A name containing "##" would be cut at its first
                    // occurrence.
                    var name = folderId.Split("##")[3];
                    return subFoldersAndFiles.FirstOrDefault(item => item.isDivisionFolder && item.Name == name);
                }
            } catch (Exception) {
            }
            // retrieved from list of subfolders
            return subFoldersAndFiles.FirstOrDefault(item => item.isDivisionFolder && item.Id == folderId);
        }
        /// <summary>
        /// Fetches info about the cloud item and then calls the other enter folder function.
        /// To be used when double-clicking another folder on the cloud explorer, or the ones directly under the user/supervisor/division folder.
        /// </summary>
        /// <param name="folderId"></param>
        public void EnterFolder(string folderId) {
            if (string.IsNullOrEmpty(folderId))
                return;
            try {
                CloudItem folder = null;
                // for Drive365 it's faster to fetch the folder Ids from already cached objects
                if(_cloudType == CloudUtils.CloudStorage.Drive365) {
                    folder = GetCloudItemById(folderId);
                } // for the other cloud apis, fetch the metadata again from the folder Ids (one web request, can be slow)
                else {
                    folder = _consumer.GetFileMetadata(folderId);
                }
                // if nothing is returned, do nothing
                if (folder == null)
                    return;
                SelectedCloudItem = folder;
                EnterFolder();
            }
            catch (Exception) {
            }
        }
        private void EnterFolder(CloudItem item = null) {
            item = item ?? SelectedCloudItem;
            // Opening a division folder needs access to that division. The check repeats in
            // EnterFolderViaNavbar because breadcrumb and refresh navigation skip this method.
            if (!item.isFolder || AnotherMajorOperationGoingOn()) {
                return;
            }
            // check if the user has access to the division being accessed
            if(_cloudType == CloudUtils.CloudStorage.Drive365) {
                var division = UPSHelper.Instance.Divisions.FirstOrDefault(d=>item.Id == GetDivisionFolderId(d));
                if(division != null && !UPSHelper.Instance.CanAccessDivision(division.Name)) {
                    ErrorHandler.ShowMessage(String.Format(AppDelegate.lang.ValueForKey("kDivision_AccessDeniedMsg"), division.Name));
                    return;
                }
            }
            var newPathItem = new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = item.Name };
            var oldPathItems = navBar.PathItems;
            navBar.PathItems = oldPathItems.Append(newPathItem).ToArray();
            // FolderName follows the last path item. Refresh and go-up re-read it from the nav
            // bar.
            FolderName = item.Name; // the title's type is readonly, hence not updated accordingly
            EnterFolderViaNavbar(item.Id);
        }
        private string GetDivisionFolderId(DivisionInformation division) {
            return division.FolderId ?? $"##DIV##{division.Id}##{division.Name}";
        }
        /// <summary>
        /// Main function all others call on to go to a new folder in the cloud editor
        /// </summary>
        /// <param name="folderId">Folder's id on the cloud (should be extracted beforehand for the newly clicked folder, only for the nav bar clicks it's known from the breadcrumb)</param>
        private void EnterFolderViaNavbar(string folderId, bool preserveSort = false) {
            if (AnotherMajorOperationGoingOn()) {
                return;
            }
            // check if the user has access to the division being accessed
            if(_cloudType == CloudUtils.CloudStorage.Drive365 && folderId != null) {
                var division = UPSHelper.Instance.Divisions.FirstOrDefault(d=>folderId == GetDivisionFolderId(d));
                if(division != null && !UPSHelper.Instance.CanAccessDivision(division.Name)) {
                    ErrorHandler.ShowMessage(String.Format(AppDelegate.lang.ValueForKey("kDivision_AccessDeniedMsg"), division.Name));
                    return;
                }
            }
            DisplayNewContentsAndSetStates(folderId, true, preserveSort);
        }
        // meant only for the dblclick item in contents list
        private void OpenProjectAndCloseDialog(CloudItem item = null) {
            item = item ?? SelectedCloudItem;
            if (item == null || item.isFolder || AnotherMajorOperationGoingOn()) {
                return;
            }
            (_peDialog as ProjectsExplorerDialog).SelectedFile = item;
            _peDialog?.Close();
        }
        /// <summary>
        /// Using overload with optional parameter, in case the function gets called with the shortcut COMMAND + VK_RETURN from the view
        /// and there is no need for an extra member to hold consumerListSelectedIndex value
        /// </summary>
        private void SaveProjectAndCloseDialog() {
            if (AnotherMajorOperationGoingOn()) {
                return;
            }
            if (_cloudType == CloudUtils.CloudStorage.BaseCamp && GetSaveFolderId() == _consumer.getRootFolderId()) {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kProjectsExplorer_BasecampOutsideProjects"));
                return;
            }
            try {
                var filename = textFieldSaveFileName.StringValue.Trim();
                if (string.IsNullOrWhiteSpace(filename)) {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kFile_MissingFilename"));
                    return;
                }
                var createNewFile = true;
                string filename_clean = null, extension = null;
                if (SelectedCloudItem == null) {
                    try {
                        filename_clean = Path.GetFileNameWithoutExtension(filename);
                        extension = Path.GetExtension(filename);
                        // An empty extension means the default extension is added later. Any other
                        // extension than the save extension is rejected.
                        if (extension != string.Empty && !string.Equals(extension, _defaultSaveExtension, StringComparison.OrdinalIgnoreCase)) {
                            throw new Exception();
                        }
                    }
                    // above will be hit if path contains a wrong fileextens
                    catch (Exception) {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kProjectsExplorer_FileNameInvalidGeneric"));
                        return;
                    }
                    // customizaed for each cloud API since the way they show the list of files varies, reducing or augmenting
                    // the name of the file in the listing
                    var nameDuplicateItem = GetNameDuplicateItem(_consumer is ProjectConsumer ? filename_clean : filename_clean + _defaultSaveExtension, ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders(), false);
                    // file already exists.
                    // then the following is employed, excepting Basecamp, since that does not support overwriting.
                    // dialog -> yes (
                    //      -> qui si scrive:
                    //      SelectedcloudItem = filewithsameName,
                    //      CreateNewFile stays true
                    //      -> analogo SaveAsDriveWithOver
                    // )
                    // dialog -> no
                    //      -> perfomr pseudo operation equivalent to click on the item.
                    if (nameDuplicateItem != null) {
                        if (_cloudType == CloudUtils.CloudStorage.BaseCamp) {
                            ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kBaseCamp_OverwriteNotAllowed"));
                            return;
                        }
                        // The alert adds "No" first and "Yes" second. NSAlert returns 1000 for the
                        // first button and 1001 for the second, so 1001 means the user confirmed.
                        if (!ContinueWithOverwriteCheck(nameDuplicateItem.Name)) {
                            return;
                        }
                        SelectedCloudItem = nameDuplicateItem;
                        createNewFile = false;
                    }

                    // the id of the saving folder is validated hereunder.
                    var folderId = GetSaveFolderId();
                    // verify which cloud the current instance is
                    var isOneDriveSharedWithMeFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && (string.Equals(folderId, "drive/sharedWithMe", StringComparison.OrdinalIgnoreCase) || folderId.StartsWith("remote", StringComparison.OrdinalIgnoreCase));
                    var isOneDriveUserFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && string.Equals(folderId, _consumer.getRootFolderId(), StringComparison.OrdinalIgnoreCase);
                    // shouldn't be necessary, but need to validate
                    if (isOneDriveSharedWithMeFolder || isOneDriveUserFolder) {
                        ErrorHandler.ShowMessage(isOneDriveSharedWithMeFolder ? lang.ValueForKey("kFile_SaveFolderNotValid") : lang.ValueForKey("kFile_SaveFolderNotValid_Short"));
                        return;
                    }
                }
                // if the user has selected an existing file with the save dialog, it should overwrite it
                else if (!SelectedCloudItem.isFolder) {
                    if (_cloudType == CloudUtils.CloudStorage.BaseCamp) {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kBaseCamp_OverwriteNotAllowed"));
                        return;
                    }
                    if (!ContinueWithOverwriteCheck(SelectedCloudItem.Name)) {
                        return;
                    }
                    createNewFile = false;
                }
                // if a folder was selected with the main save button (to go inside and save the new file there)
                else if (SelectedCloudItem.isFolder) {
                    EnterFolder(SelectedCloudItem);
                    return;
                }
                // sanitization of user free text input. done in last place for a user to have the opportunity to cancel the overwrite without getting distracted by errors on the new file name
                if (createNewFile && !ValidateFileName(filename_clean, out string invalidChars, null)) {
                    ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKeyNewLine("kProjectsExplorer_FileNameInvalid"), invalidChars));
                    return;
                }
                // commonly needed values
                // it's safer to check whether SelectedCloudItem is a file to be used as a file target for the save.
                // (and not null, which indicates that no item was specifically selected)
                // this way the save function only uses it as default folder, but not as main save target
                var selectedItemIsFile = SelectedCloudItem != null && !SelectedCloudItem.isFolder;
                filename = createNewFile ? filename_clean + _defaultSaveExtension : SelectedCloudItem.Name;

                var dlg = _peDialog as ProjectsExplorerDialog;
                dlg.SelectedFile = selectedItemIsFile ? SelectedCloudItem : null;
                dlg.SaveFileName = filename;
                // forceDrive365Creation is true only here, at the point of writing. A missing
                // organization or division folder is then created so the save has a target.
                dlg.SaveFolderId = GetSaveFolderId(true);
                dlg.shouldTryToSave = true;
                dlg.Close();
            }
            catch (Exception) {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kFile_SaveError"));
            }
        }

        private bool ContinueWithOverwriteCheck(string name) {
            var myAlert = new NSAlert() { AlertStyle = NSAlertStyle.Warning, InformativeText = name + " " + global::AlveTra.Global.lang.ValueForKey("kFile_NameAlreadyExists"), MessageText = global::AlveTra.Global.lang.ValueForKey("kFile_Confirm_SaveAs") };
            myAlert.AddButton(global::AlveTra.Global.lang.ValueForKey("kBool_no"));
            myAlert.AddButton(global::AlveTra.Global.lang.ValueForKey("kBool_yes"));
            // Yes is the second button added, so it returns 1001.
            return myAlert.RunModal() == (int)NSAlertButtonReturn.Second;
        }
        /// <summary>
        /// WHENEVER SENDING TO GETSAVEFOLDERID THE VALUE OF dashmode THE CURRENT FOLDER ID NEEDS TO BE UDPATED BEFORE
        /// </summary>
        private string GetSaveFolderId(bool forceDrive365Creation = false) {
            // Only Drive365 resolves the folder through the organization and division lookup
            // below. The other clouds save into the folder currently shown.
            var folderId = _cloudType == CloudUtils.CloudStorage.Drive365 ? null : currentFolderId;
            if (_cloudType == CloudUtils.CloudStorage.Drive365) {
                // The call is made for its side effect, which sets _drive365OrganizationFolderId.
                // With forceDrive365Creation it may also create and assign the organization folder
                // on the server.
                if (_drive365OrganizationFolderId == null)
                    GetDrive365OrganizationFolderId(forceDrive365Creation); // sets _drive365OrganizationFolderId
                // if a division folder is selected within the organization folder root scope, it should be created
                var cloudItem = GetCloudItemForDivisionFolder(currentFolderId);
                if (cloudItem != null && cloudItem.isDivisionFolder) {
                    // A division folder still holding a placeholder or null Id is created on the
                    // server here. Its real Id is written back onto the cached item, so later
                    // saves reuse it. This runs on whichever thread calls GetSaveFolderId,
                    // including the save-dialog path on the main thread.
                    if (cloudItem.Id == null || cloudItem.Id.StartsWith("##DIV##")) {
                        cloudItem.Id = UPSHelper.Instance.DivisionsClient.CreateDivisionFolder(UPSHelper.Instance.Email, UPSHelper.Instance.Token, UPSHelper.Instance.Divisions.FirstOrDefault(d=>d.Name == cloudItem.Name).Id);
                    }
                    return cloudItem.Id;
                } // "defaults" to the root if there is no current division folder set by the user
                // or if the user has explicitly chosen the organization folder
                folderId = _drive365OrganizationFolderId ?? GetDrive365OrganizationFolderId(forceDrive365Creation);
            }
            return folderId;
        }

        private bool AnotherMajorOperationGoingOn(bool excludeSearchPending = false) {
            // Typing in the search field passes excludeSearchPending, so that a running search
            // does not block the next keystroke. Every other action waits for both loading and
            // searching to finish.
            return excludeSearchPending ? isInLoading : (isInLoading || searchPending);
        }
        private void ToggleContentVisibility(bool showContent) {
            panelCloudContentsScrollable.Hidden = !showContent;
            if (showContent)
                loadingIndicator.StopAnimation(this);
            else
                loadingIndicator.StartAnimation(this);
        }
		public void ShowEditorRequiredOrWhyUpgradeForProjectsExplorer(bool isFolder = false) {
            var bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder : HTrack.Events.HPM_WhyUpgrade_EditProject;
			if(MyDocument.CurrentDocument.fileLocation.cloudConsumer != null) {
				switch (MyDocument.CurrentDocument.fileLocation.cloudConsumer.ToLower()) {
					case "drive365":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_Drive365 : HTrack.Events.HPM_WhyUpgrade_EditProject_Drive365;
						break;
					case "dropbox":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_Dropbox : HTrack.Events.HPM_WhyUpgrade_Save_Dropbox;
						break;
					case "box":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_Box : HTrack.Events.HPM_WhyUpgrade_Save_Box;
						break;
					case "onedrive":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_OneDrive : HTrack.Events.HPM_WhyUpgrade_Save_OneDrive;
						break;
					case "onedrive(business)":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_OneDrive : HTrack.Events.HPM_WhyUpgrade_Save_OneDrive;
						break;
					case "googledrive":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_GoogleDrive : HTrack.Events.HPM_WhyUpgrade_Save_GoogleDrive;
						break;
					case "projectonline":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_ProjectOnline : HTrack.Events.HPM_WhyUpgrade_Save_ProjOnline;
						break;
					case "sharepoint":
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_SharePoint : HTrack.Events.HPM_WhyUpgrade_Save_SharePoint;
						break;
					default:
						bannerTrackingValue = isFolder ? HTrack.Events.HPM_WhyUpgrade_AddFolder_NA : HTrack.Events.HPM_WhyUpgrade_Save_NA;
						break;
				}
			}
			
			var _appDelegate = (AppDelegate)(NSApplication.SharedApplication.Delegate);
            _appDelegate.ShowEditorRequiredOrGetStartedDialog(bannerTrackingValue);
        }
        private bool IsOperationAllowedByUps(HTrack.Events triggerEvent = HTrack.Events.HPM_WhyUpgrade_NonEvent) {
            // Read-only licenses block the action unless the user is an admin. For blocked users
            // the upgrade dialog is shown, tracked under the given event.
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY && !UPSHelper.Instance.IsAdmin()) {
                var _appdelegate = (AppDelegate)(NSApplication.SharedApplication.Delegate);
                _appdelegate.ShowEditorRequiredOrGetStartedDialog(triggerEvent);
                return false;
            }
            return true;
        }
        private string GetDrive365OrganizationFolderId(bool forceDrive365Creation = false) {
            // necessary because the flow route makes an extra passthrough in the process to use it.
            if (UPSHelper.Instance.SubscriptionResponse == null) {
                UPSHelper.Instance.SubscriptionResponse = ((Drive365Consumer)_consumer).SubscriptionResponse;
            }
            // The cached subscription response may lack the organization folder Id. In that case
            // the id is refreshed once, and a failed refresh leaves it null.
            var folderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
            if (folderId == null) {
                try {
                    UPSHelper.Instance.RefreshDrive365OrganizationFolderId();
                    folderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
                } catch(Exception) { }
            }
            // The organization folder is created only when a caller is about to write into it,
            // such as a save or a new project. Browsing alone never creates it.
            if (folderId == null && forceDrive365Creation) {
                folderId = UPSHelper.Instance.UPSCreateAndAssignDrive365OrganizationFolder();
            }
            _drive365OrganizationFolderId = folderId;
            return _drive365OrganizationFolderId;
        }
        private void InitNavBar() {
            var cloudNameIcon = _consumer.name.ToLowerInvariant();
            if(cloudNameIcon.StartsWith("onedrive")) { cloudNameIcon = "onedrive"; } // *display icon: default to personal one or share point
            navBar.PathItems = new NSPathControlItem[] { new NSPathControlItem() { Image = MacUtils.loadImageFromBundle("Images/FilePicker/" + cloudNameIcon + ".png"), Title = _consumer.PickerName } };
            navBar.Hidden = false;
        }
        /// <summary>
        /// Fills the nav bar with sample crumbs for layout work. It is not called in this
        /// controller.
        /// </summary>
        private void InitNavBarDummy() {
            var cloudNameIcon = _consumer.name.ToLowerInvariant();
            if(cloudNameIcon.StartsWith("onedrive")) { cloudNameIcon = "onedrive"; } // *display icon: default to personal one or share point
            navBar.PathItems = new NSPathControlItem[] { 
                new NSPathControlItem() { Image = MacUtils.loadImageFromBundle("Images/FilePicker/" + cloudNameIcon + ".png"), Title = _consumer.PickerName }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 1" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 2" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 3" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 4" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 5" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 6" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 7" }, 
                new NSPathControlItem() { Image = NSImage.ImageNamed(NSImageName.Folder), Title = "Folder 8" } 
            };
            navBar.Hidden = false;
        }

        /// <summary>
        /// Sharing needs a file and a license that allows editing, unless the user is an admin.
        /// </summary>
        internal void ShareToolStripMenuItem_Click(CloudItem item) {
            if (item == null || item.isFolder || AnotherMajorOperationGoingOn() || !IsOperationAllowedByUps(HTrack.Events.HPM_WhyUpgrade_Share_Toolstrip)) {
                return;
            }
            var params_str = _consumer.GenerateShareUrlParam(item);

			Tracking.Track_Click_Share_ShareProject(Tracking.ShareProjectLocations.Backstage);
			_document.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Toolstrip, params_str, item.Name);
		}
        internal void DeleteToolStripMenuItem_Click(CloudItem item) {
            // Deleting requires a file, HPP mode and an allowed license. On Drive365 it also
            // requires an admin.
            if (item == null || item.isFolder || AnotherMajorOperationGoingOn() || !Global.HPPMode || !IsOperationAllowedByUps(HTrack.Events.HPM_WhyUpgrade_Delete_Toolstrip)) {
                return;
            }
            if (_cloudType == CloudUtils.CloudStorage.Drive365 && !UPSHelper.Instance.IsAdmin()) {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"));
                return;
            }
            try {
                // When the deleted or renamed file is the open document, the document has to
                // follow. It is identified by its id and by its cloud, because ids can repeat
                // across clouds.
                var isCurrentFile = _document?.fileLocation?.Id == item.Id && _document?.fileLocation?.cloudConsumer == item.cloudConsumer;
                var body = isCurrentFile ? String.Format(lang.ValueForKey("kDrive365_DeleteFilePrompt") + " " + lang.ValueForKey("kProjectsExplorer_CurrentFileWillBeClosed"), item.Name) : String.Format(lang.ValueForKey("kDrive365_DeleteFilePrompt"), item.Name);
                var myAlert = new NSAlert() { AlertStyle = NSAlertStyle.Warning, InformativeText = body, MessageText = AppDelegate.ApplicationName };
                myAlert.AddButton(global::AlveTra.Global.lang.ValueForKey("kBool_no"));
                myAlert.AddButton(global::AlveTra.Global.lang.ValueForKey("kBool_yes"));
                if (myAlert.RunModal() == (int)NSAlertButtonReturn.Second) {
                    DisableActionsDuringLoading();
                    ToggleContentVisibility(false);
                    Task.Run(() => {
                        var success = _consumer.DeleteFile(item);
                        BeginInvokeOnMainThread(() => {
                            // isInLoading is cleared first because RefreshFolder refuses to run
                            // while a load is in progress.
                            isInLoading = false;
                            if (success) {
                                RefreshFolder();
                                if (isCurrentFile) {
                                    AppDelegate.ShouldDisplaySaveAlert = false;
                                    // The save prompt is suppressed because the file no longer
                                    // exists in the cloud. A blank file replaces the closed one.
                                    _document.Close();
                                    _document.OpenNewFile();
                                }
                            }
                            else {
                                ToggleContentVisibility(true);
                                ReenableActionsAfterLoading();
                                ErrorHandler.ShowMessage(_projectCannotBeDeletedMessage);
                            }
                        });
                    });
                }
            } catch (Exception) {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading();
                ErrorHandler.ShowMessage(_projectCannotBeDeletedMessage);
            }
        }

        internal void RenameToolStripMenuItem_Click(CloudItem item) {
            if (item == null || AnotherMajorOperationGoingOn() || !IsOperationAllowedByUps(HTrack.Events.HPM_WhyUpgrade_Rename_Toolstrip)) {
                return;
            }
            string couldNotBeRenamedMessage = null;
            try {
                var isFolder = item.isFolder;
                var isCurrentFile = _document?.fileLocation?.Id == item.Id && _document?.fileLocation?.cloudConsumer == item.cloudConsumer;
                couldNotBeRenamedMessage = isFolder ? _folderCannotBeRenamedMessage : _projectCannotBeRenamedMessage;
                CurrentLevelContents = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
                using (var dlg = new RenameCloudItemDialog(item.Name, isFolder, _consumer, CurrentLevelContents)) {
                    dlg.showDialog();
                    if (!dlg.dialogResultOk) {
                        return;
                    }
                    DisableActionsDuringLoading();
                    ToggleContentVisibility(false);
                    Task.Run(() => {
                        // ProjectConsumer and Basecamp names carry no extension, while the other
                        // clouds need the extension added back.
                        var newName = (_consumer is ProjectConsumer || _consumer is BasecampConsumer) ? dlg.NewName : dlg.NewName + dlg.Extension;
                        var success = _consumer.RenameItem(item, newName);
                        BeginInvokeOnMainThread(() => {
                            isInLoading = false;
                            if (success) {
                                RefreshFolder();
                                if (isCurrentFile) {
                                    try {
                                        _document.fileLocation.Name = newName;
                                        _document.UpdateTitle(true);
                                    }
                                    catch (Exception) {
                                    }
                                }
                            }
                            else {
                                ToggleContentVisibility(true);
                                ReenableActionsAfterLoading();
                                ErrorHandler.ShowMessage(couldNotBeRenamedMessage);
                            }
                        });
                    });
                }
            }
            catch (Exception) {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading();
                ErrorHandler.ShowMessage(couldNotBeRenamedMessage);
            }
        }
        private void NewProjectButton_Click(object sender, EventArgs e) {
            if (AnotherMajorOperationGoingOn())
                return;
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
                ShowEditorRequiredOrWhyUpgradeForProjectsExplorer();
                return;
            }
            var saveFolderId = GetSaveFolderId();
            if (_cloudType == CloudUtils.CloudStorage.BaseCamp && saveFolderId == _consumer.getRootFolderId()) {
                ErrorHandler.ShowMessage(lang.ValueForKey("kProjectsExplorer_BasecampOutsideProjects"));
                return;
            }
            // validate if the folder is the users folder or the shared with me for onedrive, check it.
            // these folders are referenced in the statement below, in case they aren't cached and need to be retrieved again 
            // to compare them with the curent folder id.
            var isOneDriveSharedWithMeFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && (string.Equals(saveFolderId, "drive/sharedWithMe", StringComparison.OrdinalIgnoreCase) || saveFolderId.StartsWith("remote", StringComparison.OrdinalIgnoreCase));
            var isOneDriveUserFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && string.Equals(saveFolderId, _consumer.getRootFolderId(), StringComparison.OrdinalIgnoreCase);
            if (isOneDriveSharedWithMeFolder || isOneDriveUserFolder) {
                ErrorHandler.ShowMessage(isOneDriveSharedWithMeFolder ? lang.ValueForKey("kFile_SaveFolderNotValid") : lang.ValueForKey("kFile_SaveFolderNotValid_Short"));
                return;
            }
            var errMessage = _projectCannotBeCreatedMessage;
            try {
                CurrentLevelContents = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
                using (var dlg = new NewCloudItemDialog(_defaultNewProjectName, false, _consumer, CurrentLevelContents)) {
                    dlg.showDialog();
                    if (!dlg.dialogResultOk) {
                        return;
                    }
                    DisableActionsDuringLoading();
                    ToggleContentVisibility(false);
                    Task.Run(() => {
                        var fileName = dlg.NewName + ".mpp";
                        CloudItem newProject = null;
                        Tracking.Track_ProjectsExplorerNewProject(fileName, _consumer.PickerName);
                        // New projects are built from the bundled template stream and saved as MPP
                        // in memory. The stream is then uploaded, so no local file is written.
                        using (var stream = AppDelegate.GetNewFileStream()) {
                            var globalMPP = AppDelegate.GetGlobalMPP();
                            var newsMPPFile = new MPPFile("Project1", 0, lang, globalMPP) {
                                IsNewFile = true,
                                SearchSubfolders = false
                            };
                            newsMPPFile.Reprocess(stream);
                            newsMPPFile.OptionsViewDate = Global.app.OptionsViewDate;
                            newsMPPFile.Import(false);
                            #region Userinfo's activity

                            newsMPPFile.UserActivityHistory.Enable = true;
                            newsMPPFile.UserActivityHistory.UserName = UPSHelper.Instance.Email;
                            var application = AppDelegate.ApplicationName;
                            if (AppDelegate.InStore) {
                                application += " from Store";
                            }
                            newsMPPFile.UserActivityHistory.Application = application;
                            newsMPPFile.UserActivityHistory.Version = Global.ProductVersion;

                            #endregion
                            string errors;
                            using (var newStream = newsMPPFile.Save("MPP", out errors)) {
                                try {
                                    // A folder id that is still null on Drive365 means there is no
                                    // organization folder yet. It is created now, because a
                                    // project is about to be written into it.
                                    if (_cloudType == CloudUtils.CloudStorage.Drive365 && saveFolderId == null)
                                        saveFolderId = GetDrive365OrganizationFolderId(true);
                                    newProject = _consumer.SaveCreateDocument(newStream, fileName, errors, saveFolderId);
                                    if (newProject == null)
                                        errMessage = AppDelegate.lang.ValueForKey("kProjectSaveTimedOutMsg");
                                }
                                catch (Exception exc) {
                                    // A 403 response gets a permission message. Other failures
                                    // keep the generic message, and a null result means the
                                    // request timed out.
                                    if (exc is WebException && ((HttpWebResponse)((WebException)exc).Response)?.StatusCode == HttpStatusCode.Forbidden)
                                        errMessage = _projectCannotBeCreatedForbiddenMessage;
                                    Tracking.TrackError(exc, new Dictionary<string, string> { { "CloudName", _cloudType.ToString() } });
                                }
                            }
                        }
                        BeginInvokeOnMainThread(() => {
                            isInLoading = false;
                            if (newProject != null) {
                                ToggleContentVisibility(false);
                                RefreshFolder();
                            }
                            else {
                                ToggleContentVisibility(true);
                                ReenableActionsAfterLoading();
                                ErrorHandler.ShowMessage(errMessage);
                            }
                        });
                    });
                }
            } catch (Exception) {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading();
                ErrorHandler.ShowMessage(errMessage);
            }
        }
        private void NewFolderButton_Click(object sender, EventArgs e) {
            if (AnotherMajorOperationGoingOn()) {
                return;
            }
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
                ShowEditorRequiredOrWhyUpgradeForProjectsExplorer(false);
                return;
            }
            var saveFolderId = GetSaveFolderId();
            // validate if the folder is the users folder or the shared with me for onedrive, check it.
            // these folders are referenced in the statement below, in case they aren't cached and need to be retrieved again 
            // to compare them with the curent folder id.
            var isOneDriveSharedWithMeFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && (string.Equals(saveFolderId, "drive/sharedWithMe", StringComparison.OrdinalIgnoreCase) || saveFolderId.StartsWith("remote", StringComparison.OrdinalIgnoreCase));
            var isOneDriveUserFolder = _cloudType == CloudUtils.CloudStorage.OneDrive && string.Equals(saveFolderId, _consumer.getRootFolderId(), StringComparison.OrdinalIgnoreCase);
            if (isOneDriveSharedWithMeFolder || isOneDriveUserFolder) {
                ErrorHandler.ShowMessage(lang.ValueForKey("kFile_SaveFolderNotValid_Short"));
                return;
            }
            try {
                CurrentLevelContents = ((ProjectsExplorerDataSource)tableView.DataSource).GetFilesAndFolders();
                using (var dlg = new NewCloudItemDialog(_defaultNewFolderName, true, _consumer, CurrentLevelContents)) {
                    dlg.showDialog();
                    if (!dlg.dialogResultOk) {
                        return;
                    }
                    DisableActionsDuringLoading();
                    ToggleContentVisibility(false);
                    Task.Run(() => {
                        var newFolder = _consumer.CreateFolder(dlg.NewName, saveFolderId);
                        BeginInvokeOnMainThread(() => {
                            isInLoading = false;
                            if (newFolder != null) {
                                RefreshFolder();
                            }
                            else {
                                ToggleContentVisibility(true);
                                ReenableActionsAfterLoading();
                                ErrorHandler.ShowMessage(_folderCannotBeCreatedMessage);
                            }
                        });
                    });
                }
            } catch (Exception) {
                ToggleContentVisibility(true);
                ReenableActionsAfterLoading();
                ErrorHandler.ShowMessage(_folderCannotBeCreatedMessage);
            }
        }
        /// <summary>
        /// item is null when the button is clicked, so the selection is used. A double-click on a
        /// file passes the file itself.
        /// </summary>
        private void OpenSaveButton_Click(object sender, EventArgs e, CloudItem item = null) {
            if (_saveMode)
                SaveProjectAndCloseDialog();
            else if (SelectedCloudItem != null && SelectedCloudItem.isFolder) {
                EnterFolder(item);
            }
            else
                OpenProjectAndCloseDialog(item);
        }

        private void CloseButton_Click(object sender, EventArgs e) {
            if (_peDialog is ProjectsExplorerDialog)
                ((ProjectsExplorerDialog)_peDialog).shouldTryToSave = false;
            _peDialog?.Close();
        }

        private void SignOut_Click(object sender, EventArgs e) {
            // Sign-out is refused while a search is running, because the dialog closes on
            // sign-out.
            if (searchPending) {
                return;
            }
            Task.Run(() => {
                if (MacUtils.isInternetAvailable(false)) {
                    var url = "";
                    // needed to trigger webkit into to force a log in after sign out. otherwise it just goes for the session flow from the app, _skip webpage_ (unique for O365 OD)
                    if (_consumer is OneDriveConsumer) {
                        url = ((OneDriveConsumer)_consumer).GetLogOutEndpointWithoutBusinessReset();
                    } else {
                        url = _consumer.GetLogOutEndpoint();
                    }
                    BeginInvokeOnMainThread(() => {
                        // it is wrapped in try/catch because it fails if WebView is not loaded in the first place for some reason (for instance, onedrive user that is not with business account)
                        try {
                            new WebView().MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(url)));
                        } catch (Exception) { }
                        var request = WebRequest.Create(url);
                        request.Method = "GET";
                        try {
                            var count = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd().Count();
                        }
                        catch (Exception) {
                        }

                        if (_consumer is OneDriveConsumer) {
                            // The sign-in cookies for the authorize host are removed so the
                            // embedded browser cannot sign in silently again.
                            foreach (var cookie in NSHttpCookieStorage.SharedStorage.CookiesForUrl(new NSUrl(_consumer.config.authorizeUri))) {
                                NSHttpCookieStorage.SharedStorage.DeleteCookie(cookie);
                            }
                        }
                        else if (_consumer is BoxConsumer) {
                            NSUserDefaults.StandardUserDefaults.RemoveObject("boxToken");
                        }
                        else if (_consumer is GoogleDriveConsumer) {
                            foreach (var cookie in NSHttpCookieStorage.SharedStorage.CookiesForUrl(new NSUrl(_consumer.config.authorizeUri))) {
                                NSHttpCookieStorage.SharedStorage.DeleteCookie(cookie);
                            }
                        }
                        else if (_consumer is Drive365Consumer) {
                            ((Drive365Consumer)_consumer).SignOut();
                        }
                        ((ProjectsExplorerDialog)_peDialog).signedOut = true;
                        _peDialog?.Close();
                    });
                }
            });

        }

        private void GoUp_MouseDown(object sender, EventArgs e) {
            GoUpInNavBar();
        }

        #region Extra methods
        private void GoUpInNavBar() {
            if (breadcrumbs.Count <= 1 || AnotherMajorOperationGoingOn())
                return;
            // The first pop drops the current folder. The second pop, on the next line, takes the
            // parent's Id to re-enter, and the load pushes that Id back. The guard above needs at
            // least two breadcrumbs so the root is never popped.
            breadcrumbs.Pop(); // to get properly a level up.
            navBar.PathItems = navBar.PathItems.SkipLast(1).ToArray();
            FolderName = navBar.PathItems.Last().Title;
            EnterFolderViaNavbar(breadcrumbs.Pop().Id);
        }

        /// <summary>
        /// A double-click opens a file or enters a folder, using the row selected by the delegate.
        /// </summary>
        private void GridRow_DoubleClick(object sender, EventArgs e) {
            PerformDefaultActionOnCloudItem(SelectedCloudItem);
        }
        internal void PerformDefaultActionOnCloudItem(CloudItem item) {
            if (item == null) {
                return;
            }
            if (item.isFolder) {
                EnterFolder(item);
            }
            else {
                OpenSaveButton_Click(null, null, item);
            }
        }


        private void SearchField_TextChanged(object sender, EventArgs e) {
            if (AnotherMajorOperationGoingOn(true))
                return;
            searchPending = true;
            Search(searchField.StringValue);
        }

        private void TextBoxSaveFileNameOnTextChanged(object sender, EventArgs eventArgs) {
            if (AnotherMajorOperationGoingOn()) return;
            // The save extension is added before comparing, so "Plan" and "Plan.mpp" both match a
            // selected "Plan.mpp". Any other name clears the selection, so a new file is created.
            var txtValue = textFieldSaveFileName.StringValue.EndsWith(_defaultSaveExtension, true, global::System.Globalization.CultureInfo.InvariantCulture) ? textFieldSaveFileName.StringValue : textFieldSaveFileName.StringValue + _defaultSaveExtension;
            if (SelectedCloudItem != null && !txtValue.Equals(SelectedCloudItem.Name, StringComparison.OrdinalIgnoreCase)) {
                tableView.DeselectAll(this);
                SelectedCloudItem = null;
            }
        }

        /// <summary>
        /// Both flags are read and written only on the main thread.
        /// </summary>
        private bool searchPending = false, isInLoading = false;

        private void TranslateLabels() {
            if (lang == null) {
                return;
            }
            _searchLabel = lang.ValueForKey("kProjectsExplorer_Search");
            _saveLabel = MPPUtility.RemoveAmp(lang.ValueForKey("kFile_Save"));
            openSaveButton.Title = MPPUtility.RemoveAmp(lang.ValueForKey("kFile_Open"));
            _projectCannotBeCreatedForbiddenMessage = lang.ValueForKey("kFile_SaveForbidden");
            _projectCannotBeCreatedMessage = lang.ValueForKey("kProjectsExplorer_ProjectCannotBeCreated");
            _projectCannotBeRenamedMessage = lang.ValueForKey("kProjectsExplorer_ProjectCannotBeRenamed");
            _projectCannotBeDeletedMessage = lang.ValueForKey("kProjectsExplorer_ProjectCannotBeDeleted");
            _folderCannotBeCreatedMessage = lang.ValueForKey("kProjectsExplorer_FolderCannotBeCreated");
            _folderCannotBeRenamedMessage = lang.ValueForKey("kProjectsExplorer_FolderCannotBeRenamed");
            _defaultNewProjectName = lang.ValueForKey("kProjectsExplorer_NewProject");
            createProjectButton.Title = _defaultNewProjectName + "...";
            _defaultNewFolderName = lang.ValueForKey("kProjectsExplorer_NewFolder");
            createFolderButton.Title = _defaultNewFolderName + "...";
            signOutButton.Title = lang.ValueForKey("kUPS_SignOut");
            dialogTitleLabel.StringValue = (_saveMode ? lang.ValueForKey("kProjectsExplorer_SaveTo") : lang.ValueForKey("kProjectsExplorer_OpenFrom")) + " " + _consumer.PickerName;
            labelSaveFileName.StringValue = lang.ValueForKey("kProjectsExplorer_FileName");
            closeButton.Title = MPPUtility.RemoveAmp(lang.ValueForKey("kFile_Close"));
            optionsButton.Title = MPPUtility.RemoveAmp(lang.ValueForKey("kSaveOptions_OptionsButtonTitle"));

            try {
                ((NSTableColumn)tableView.HeaderView.TableView.AccessibilityColumns[0]).HeaderCell.Title = " " + lang.ValueForKey("kProjectsExplorer_Name");

                ((NSTableColumn)tableView.HeaderView.TableView.AccessibilityColumns[1]).HeaderCell.Title = " " + lang.ValueForKey("kProjectsExplorer_DateModified");
            }
            catch {
            }
        }

        [Outlet]
        private NSButton closeButton { get; set; }

        [Outlet]
        private NSButton createFolderButton { get; set; }

        [Outlet]
        private NSButton createProjectButton { get; set; }

        [Outlet]
        private NSTextField dialogTitleLabel { get; set; }

        [Outlet]
        private NSButton goUpButton { get; set; }

        [Outlet]
        private NSTextField labelSaveFileName { get; set; }

        [Outlet]
        private NSProgressIndicator loadingIndicator { get; set; }

        [Outlet]
        private NSPathControl navBar { get; set; }

        [Outlet]
        private NSButton openSaveButton { get; set; }

        [Outlet]
        private NSButton optionsButton { get; set; }

        [Outlet]
        private NSScrollView panelCloudContentsScrollable { get; set; }

        [Outlet]
        private NSButton refreshFolderButton { get; set; }

        [Outlet]
        private NSSearchField searchField { get; set; }

        [Outlet]
        private NSButton signOutButton { get; set; }

        [Outlet]
        private NSTableHeaderView tableHeader { get; set; }

        [Outlet]
        private NSTableView tableView { get; set; }

        [Outlet]
        private NSTextField textFieldSaveFileName { get; set; }

        [Outlet]
        internal NSTextField userNameLabel { get; private set; }

        private void ReleaseDesignerOutlets() {
            if (closeButton != null) {
                closeButton.Dispose();
                closeButton = null;
            }
            if (createFolderButton != null) {
                createFolderButton.Dispose();
                createFolderButton = null;
            }
            if (createProjectButton != null) {
                createProjectButton.Dispose();
                createProjectButton = null;
            }
            if (dialogTitleLabel != null) {
                dialogTitleLabel.Dispose();
                dialogTitleLabel = null;
            }
            if (goUpButton != null) {
                goUpButton.Dispose();
                goUpButton = null;
            }
            if (labelSaveFileName != null) {
                labelSaveFileName.Dispose();
                labelSaveFileName = null;
            }
            if (loadingIndicator != null) {
                loadingIndicator.Dispose();
                loadingIndicator = null;
            }
            if (navBar != null) {
                navBar.Dispose();
                navBar = null;
            }
            if (openSaveButton != null) {
                openSaveButton.Dispose();
                openSaveButton = null;
            }
            if (panelCloudContentsScrollable != null) {
                panelCloudContentsScrollable.Dispose();
                panelCloudContentsScrollable = null;
            }
            if (refreshFolderButton != null) {
                refreshFolderButton.Dispose();
                refreshFolderButton = null;
            }
            if (searchField != null) {
                searchField.Dispose();
                searchField = null;
            }
            if (signOutButton != null) {
                signOutButton.Dispose();
                signOutButton = null;
            }
            if (tableHeader != null) {
                tableHeader.Dispose();
                tableHeader = null;
            }
            if (tableView != null) {
                tableView.Dispose();
                tableView = null;
            }
            if (textFieldSaveFileName != null) {
                textFieldSaveFileName.Dispose();
                textFieldSaveFileName = null;
            }
            if (userNameLabel != null) {
                userNameLabel.Dispose();
                userNameLabel = null;
            }
            if (optionsButton != null) {
                optionsButton.Dispose();
                optionsButton = null;
            }
        }
    }
    #endregion Extra methods
}
