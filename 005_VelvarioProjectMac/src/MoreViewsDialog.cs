/*
 * Presents a modal list of the project file's supported views plus a fixed designer entry, and
 * lets the user switch to one, create a new view or edit a custom one. InitViewsList builds
 * AllViews as sorted display names, and ViewsDataSource reads that list directly, so the table
 * always shows what AllViews holds. Display names are mapped back to internal names before each
 * lookup in _file.Views or view switch. New and Edit open ViewDefinition modally and, on OK,
 * rebuild the document's views and then this list with the resulting name selected. showDialog
 * blocks until closing the window calls StopModal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using SolroTro.Funks;

namespace Velvario.ProjectMac {
    [Register ("MoreViewsDialog")]
    public partial class MoreViewsDialog : NSWindowController {
        /// <summary>
        /// Kept in the list at all times: it is appended when no supported view already has this
        /// display name, and it may have no entry in _file.Views.
        /// </summary>
        string _designerName = "Report Designer";
        MPPFile _file;
        /// <summary>
        /// Name the list selects when it is rebuilt with the default row; replaced by the new or
        /// edited view's name after ViewDefinition returns OK.
        /// </summary>
        string _selectedView;
        MyDocument _document;
        /// <summary>
        /// Sorted display names whose index equals the table row, so viewsList.SelectedRow indexes
        /// straight into it.
        /// </summary>
        public List<string> AllViews;

        public MoreViewsDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public MoreViewsDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        public MoreViewsDialog (MyDocument document, MPPFile mppFile, string viewName) : base ("MoreViewsDialog")
        {
            // AwakeFromNib and InitViewsList read _document, _file and _selectedView, and only
            // this constructor sets them.
            _document = document;
            _file = mppFile;
            _selectedView = viewName;
        }

        void Initialize ()
        {
        }

        public override void WindowDidLoad ()
        {
            base.WindowDidLoad ();

            Tracking.Track_DialogOpened (this.GetType ().Name);
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            this.Window.Center ();

            SetLanguage ();

            InitViewsList ();

            cancelButton.Activated += (sender, e) => {
                this.Close ();
            };

            applyButton.Activated += (sender, e) => {
                buttonApplyClick ();
            };

            newViewBtn.Activated += (sender, e) => {
                // A true result from the upgrade prompt ends the handler before any editor opens.
                if (AppDelegate.Instance.ShowBusinessPlanUpgrade (ProjectMac.VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_NewView_MoreViews)) return;

                // Passes null where Edit passes existing view data; on OK the document's views are
                // rebuilt first so the new name is present when this list is rebuilt.
                var viewDef = new ViewDefinition (_document.mppFile, null);
                viewDef.showDialog ();
                if (viewDef.DialogResult == ViewDefinition.DialogResults.OK) {
                    _document.InitLeftSideViews (false);
                    _document.ConstructViews ();
                    _selectedView = viewDef.NewViewName;
                    InitViewsList ();
                    viewsList.ScrollRowToVisible (viewsList.SelectedRow);
                }
            };

            helpBtn.Activated += (sender, e) => {
                MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (133));
            };

            editViewBtn.Activated += (sender, e) => {
                if (AppDelegate.Instance.ShowBusinessPlanUpgrade (ProjectMac.VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_Edit_MoreViews)) return;

                // The selected display name is turned back into the internal key before the
                // lookup; a name with no entry in _file.Views opens nothing.
                var internalViewName = AppDelegate.GetCorrectInternalViewCalendarName(AllViews [(int)viewsList.SelectedRow], _file.Lang);
                var viewData = _file.Views.ContainsKey (internalViewName) ? _file.Views [internalViewName] : null;
                if (viewData != null) {
                    var viewDef = new ViewDefinition (_document.mppFile, viewData);
                    viewDef.showDialog ();
                    if (viewDef.DialogResult == ViewDefinition.DialogResults.OK) {
                        // After OK the popover is hidden, the document's views and this list are
                        // rebuilt with the edited name selected, and the document then switches to
                        // that view.
                        _document?.ViewNamesControlController.HidePopover();
                        _document.InitLeftSideViews (false);
                        _document.ConstructViews ();
                        _selectedView = viewDef.NewViewName;
                        InitViewsList ();
                        viewsList.ScrollRowToVisible (viewsList.SelectedRow);
                        _document.SwitchToView(viewDef.NewViewName, false, Tracking.SwitchViewTrigger.MoreViewsDialog);
                    }
                }
            };

            // Like the selection handler, names with no entry or no selected row leave Edit
            // disabled.
            var initialRow = (int)viewsList.SelectedRow;
            var initialViewName = initialRow >= 0 ? AppDelegate.GetCorrectInternalViewCalendarName(AllViews [initialRow], _file.Lang) : null;
            editViewBtn.Enabled = initialViewName != null && _file.Views.ContainsKey (initialViewName) && _file.Views [initialViewName].IsCustom;
        }

        void InitViewsList (int selectedRow = -1)
        {
            // Rebuilt from scratch on each call, so removed or renamed views drop out; views that
            // MacUtils.IsViewSupported rejects never appear.
            AllViews = new List<string> ();
            foreach (var name in _file.Views.Keys) {
                if (MacUtils.IsViewSupported (_file.Views [name])) {

                    var viewName = AppDelegate.GetCorrectDisplayCalendarName(name, _file.Lang);
                    
                    AllViews.Add (viewName);
                }
            }
            // The Contains check keeps the designer entry from appearing twice when a supported
            // view already displays that name.
            if (!AllViews.Contains (_designerName)) { AllViews.Add (_designerName); }
            AllViews.Sort (new NamesComparer ());

            // Set only after AllViews is complete, because the data source reads the list for the
            // row count and for every cell.
            viewsList.DataSource = new ViewsDataSource (this);

            // With the default -1 the row comes from _selectedView: the designer entry is searched
            // as is and falls back to row 0, while other names are converted to display form
            // first, since AllViews holds display names.
            if (selectedRow == -1) {
                if (_selectedView.Equals (_designerName)) {
                    int index = AllViews.IndexOf (_selectedView);
                    viewsList.SelectRow (index < 0 ? 0 : index, false);
                } else {
                    viewsList.SelectRow (AllViews.IndexOf (AppDelegate.GetCorrectDisplayCalendarName (_selectedView, _file.Lang)), false);
                }
            } else {
                viewsList.SelectRow (selectedRow, false);
            }

            // Edit is enabled only when the selected name maps to an entry in _file.Views whose
            // IsCustom is set; any other selection disables it.
            viewsList.SelectionDidChange += (sender, e) => {
                var internalViewName = AppDelegate.GetCorrectInternalViewCalendarName(AllViews [(int)viewsList.SelectedRow], _file.Lang);
                var viewData = _file.Views.ContainsKey (internalViewName) ? _file.Views [internalViewName] : null;
                editViewBtn.Enabled = (viewData != null && viewData.IsCustom);
            };
        }

        void buttonApplyClick ()
        {
            // Changes are flagged before switching, and SwitchToView receives the internal name,
            // not the display name.
            _document.ChangesWereMade = true;
            var internalViewName = AppDelegate.GetCorrectInternalViewCalendarName(AllViews [(int)viewsList.SelectedRow], _file.Lang);
            _document.SwitchToView (internalViewName, true, Tracking.SwitchViewTrigger.MoreViewsDialog);
            Close ();
        }

        public void SetLanguage ()
        {
            this.Window.Title = MyDocument.GetRibbonText ("kView_MoreViews");
            applyButton.Title = MyDocument.GetRibbonText ("kApply");
            cancelButton.Title = MyDocument.GetRibbonText ("kCancel");
            viewsLabel.StringValue = MyDocument.GetRibbonText ("kFRMOrganizer_Views");
            newViewBtn.Title = MyDocument.GetRibbonText ("kFRMTableMore_New");
            editViewBtn.Title = MyDocument.GetRibbonText ("kFRMTableMore_Edit");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }

        public void showDialog ()
        {
            // Without rights for this feature the method returns before the window runs, so
            // nothing is shown.
            if (!_document.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.moreViews)) {
                return;
            }
            Window.Center ();
            // Blocks until WindowWillClose calls StopModal, which Close from the buttons leads to;
            // OrderOut then hides the window.
            NSApplication.SharedApplication.RunModalForWindow (this.Window);
            this.Window.OrderOut (this);
        }

        [Export ("windowWillClose:")]
        public void WindowWillClose (NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal ();
        }
    }

    /// <summary>
    /// Feeds viewsList from the dialog's AllViews, holding the dialog rather than a copy of the
    /// list, so each rebuild is picked up.
    /// </summary>
    public class ViewsDataSource : NSTableViewDataSource {
        MoreViewsDialog _moreViewsDialog;
        public ViewsDataSource (MoreViewsDialog moreViewsDialog)
        {
            _moreViewsDialog = moreViewsDialog;
        }

        public override nint GetRowCount (NSTableView tableView)
        {
            return _moreViewsDialog.AllViews.Count;
        }

        public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The column is ignored, so every column of a row shows the same view name.
            return new NSString (_moreViewsDialog.AllViews [(int)row]);
        }
    }
}
