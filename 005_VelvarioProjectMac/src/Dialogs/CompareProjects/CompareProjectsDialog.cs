/*
 * Lets the user load a second .mpp project and compare the open project against it using one of
 * nine named tables. ShowDialog checks the user's rights for reports and, if they are present,
 * runs the window modally. AwakeFromNib localizes the labels and fills the table combo box, Browse
 * parses the chosen file into _cfile, and OK passes _cfile and the chosen table name to
 * MPPFile.Compare before closing. Closing by any route fires windowWillClose, which ends the modal
 * loop; callers then read DialogResult and TableName.
 */
using System;

using System.Linq;

using System.IO;

using Foundation;
using AppKit;
using ObjCRuntime;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.CompareProjects
{
    [Register("CompareProjectsDialog")]
    public class CompareProjectsDialog : NSWindowController
    {
        MyDocument _document;
        MPPFile _mppFile;
        /// <summary>
        /// The project to compare against; null until a file loads and reset to null when loading
        /// fails, which is what OK checks.
        /// </summary>
        MPPFile _cfile;

        public enum DialogResults
        {
            None,
            Ok,
            Cancel
        }
        /// <summary>
        /// Stays None, the enum's first member, when ShowDialog returns without showing the window
        /// or the window is closed from its title bar; OK with no file loaded also sets None but
        /// keeps the window open.
        /// </summary>
        public DialogResults DialogResult;
        /// <summary>
        /// Set only when OK runs a comparison.
        /// </summary>
        public string TableName;
        public CompareProjectsDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public CompareProjectsDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// The nib-name constructor; _mppFile must be set here because SetLanguage reads its
        /// ProjectTab during AwakeFromNib.
        /// </summary>
        public CompareProjectsDialog(MyDocument document, MPPFile mppFile) : base("CompareProjectsDialog")
        {
            _document = document;
            _mppFile = mppFile;
            Initialize();
        }

        void Initialize()
        {
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            //Tracking dialog opening.
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // SetLanguage must run first, because it adds the nine table names and SelectItem(1)
            // below would otherwise have an empty list to select from.
            SetLanguage();

            browseBtn.Activated += BrowseBtn_Activated;
            okBtn.Activated += OkBtn_Activated;
            closeBtn.Activated += (object sender, EventArgs e) =>
            {
                DialogResult = DialogResults.Cancel;
                Close();
            };
            // Index 1 is the second entry added in SetLanguage, the Entry table, which becomes the
            // default choice.
            tableComboBox.SelectItem(1);
            helpBtn.Activated += (object sender, EventArgs e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(50));
            };
        }

        private void SetLanguage()
        {
            this.Window.Title = MyDocument.GetRibbonText("kCompare_Title");
            // The localized text carries a %1 placeholder, which is replaced by the current
            // project's tab name.
            this.compareProjectLabel.StringValue = MyDocument.GetRibbonText("kCompare_Project").Replace("%1", this._mppFile.ProjectHeader.ProjectTab);
            this.compareSelectLabel.StringValue = MyDocument.GetRibbonText("kCompare_Select");
            this.compareColumnLabel.StringValue = MyDocument.GetRibbonText("kCompare_Column");
            this.tableLabel.StringValue = MyDocument.GetRibbonText("kTable") + ":";
            this.browseBtn.Title = MyDocument.GetRibbonText("kCompare_Browse");
            this.okBtn.Title = MyDocument.GetRibbonText("kOK");
            this.closeBtn.Title = MyDocument.GetRibbonText("kCancel");
            this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Cost")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Entry")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Hyperlink")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Schedule")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Summary")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Tracking")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Usage")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Variance")));
            this.tableComboBox.Add(NSString.FromObject(MyDocument.GetRibbonText("kTable_Work")));
        }

        private void OkBtn_Activated(object sender, EventArgs e)
        {
            // OK without a loaded file sets None and leaves the dialog open so the user can still
            // browse.
            if (_cfile == null)
            {
                DialogResult = DialogResults.None;
                ErrorHandler.ShowMessage("Please open a project first for comparison!", NSAlertStyle.Informational);
                return;
            }
            DialogResult = DialogResults.Ok;
            // The combo box's displayed, localized text is what goes to Compare and into
            // TableName, so the table is named in the UI language.
            var table = this.tableComboBox.StringValue;
            _mppFile.Compare(_cfile, table);
            TableName = MyDocument.GetRibbonText("kCompare_Table") + table;
            Close();
        }

        private void BrowseBtn_Activated(object sender, EventArgs e)
        {
            NSOpenPanel opPanel = NSOpenPanel.OpenPanel;
            opPanel.CanChooseFiles = true;
            opPanel.CanChooseDirectories = false;
            // Limits the panel to .mpp files; only the first selected URL is used.
            opPanel.AllowedFileTypes = new string[] { "mpp" };
            if (opPanel.RunModal() == (int)NSModalResponse.OK)
            {
                try
                {
                    var url = opPanel.Urls[0];
                    if (url != null)
                    {
                        // The label is set before parsing so its file name can be stored as the
                        // compared project's name below; a parse failure clears it again.
                        fileLabel.StringValue = Path.GetFileName(url.Path);
                        // Reprocess reads the project from this stream, which the using block
                        // closes once loading finishes.
                        using (FileStream fs = File.OpenRead(url.Path))
                        {
                            _cfile = new MPPFile(url.Path, 0, AppDelegate.lang, AppDelegate.GetGlobalMPP());
                            _cfile.IsXML = false;
                            _cfile.Reprocess(fs);
                            _cfile.OptionsViewDate = Global.app.OptionsViewDate;
                            _cfile.Project = this.fileLabel.StringValue;
                        }
                    }
                }
                catch
                {
                    _cfile = null;
                    ErrorHandler.ShowMessage("Invalid project file!", NSAlertStyle.Informational);
                    fileLabel.StringValue = "";
                }
            }
            opPanel.Dispose();
        }

        public void ShowDialog()
        {

            // Returns without showing the window when the user lacks the reports right.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.reports))
            {
                return;
            }

            // Blocks until WindowWillClose stops the modal loop; OrderOut then hides the window.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }
        

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        NSButton browseBtn { get; set; }

        [Outlet]
        NSButton closeBtn { get; set; }

        [Outlet]
        NSTextField compareColumnLabel { get; set; }

        [Outlet]
        NSTextField compareProjectLabel { get; set; }

        [Outlet]
        NSTextField compareSelectLabel { get; set; }

        [Outlet]
        NSTextField fileLabel { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton okBtn { get; set; }

        [Outlet]
        NSComboBoxCell tableComboBox { get; set; }

        [Outlet]
        NSTextField tableLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (browseBtn != null)
            {
                browseBtn.Dispose();
                browseBtn = null;
            }

            if (closeBtn != null)
            {
                closeBtn.Dispose();
                closeBtn = null;
            }

            if (compareColumnLabel != null)
            {
                compareColumnLabel.Dispose();
                compareColumnLabel = null;
            }

            if (compareProjectLabel != null)
            {
                compareProjectLabel.Dispose();
                compareProjectLabel = null;
            }

            if (compareSelectLabel != null)
            {
                compareSelectLabel.Dispose();
                compareSelectLabel = null;
            }

            if (fileLabel != null)
            {
                fileLabel.Dispose();
                fileLabel = null;
            }

            if (okBtn != null)
            {
                okBtn.Dispose();
                okBtn = null;
            }

            if (tableComboBox != null)
            {
                tableComboBox.Dispose();
                tableComboBox = null;
            }

            if (tableLabel != null)
            {
                tableLabel.Dispose();
                tableLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
