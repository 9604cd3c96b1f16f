/*
 * Shows a modal window with a project's summary fields and facts about its file on disk, and
 * writes edited summary fields back to the project when OK is pressed. The window comes from a
 * nib, and AwakeFromNib fills it in a fixed order: localized captions (which also set the
 * unknown-value text), then project header fields, then file facts, then which fields are
 * editable. The caller runs showDialog, which blocks in a modal loop until the window closes and
 * the close handler stops it. The OK handler saves only when AppDelegate.HPPMode is set, copying
 * the fields into the project header and into the task with unique ID 0, then asks the current
 * document to refresh. The header's ProjectTab and that task's name are made equal both when the
 * dialog opens and when it saves.
 */
using System;
using System.Drawing;
using System.IO;
using Foundation;
using AppKit;
using ObjCRuntime;
using AlveTra;


using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.AdvancedProperties
{
    /// <summary>
    /// Register exposes this controller to the Objective-C runtime under this name, so nib loading
    /// and native code can refer to the class.
    /// </summary>
    [Register ("AdvancedPropertiesDialog")]
    public class AdvancedPropertiesDialog : NSWindowController
    {
        /// <summary>
        /// The project whose header and task with unique ID 0 the dialog reads and writes; only the
        /// MPPFile constructor sets it, and AwakeFromNib dereferences it.
        /// </summary>
        private MPPFile _file;
        /// <summary>
        /// Localized text shown for an unknown file type or date; it is filled in SetLanguage, so
        /// it is null until that runs.
        /// </summary>
        private string _unknownText;

        /// <summary>
        /// Names the nib to load; NSWindowController loads it lazily when Window is first used, so
        /// _file is already set when AwakeFromNib reads it. This constructor does not call
        /// Initialize.
        /// </summary>
        public AdvancedPropertiesDialog(MPPFile file) : base ("AdvancedPropertiesDialog")
        {
            _file = file;
        }

        /// <summary>
        /// Used when the runtime wraps an existing native object; _file stays null on this path.
        /// </summary>
        public AdvancedPropertiesDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }
        
        /// <summary>
        /// Used when the controller is decoded from an archive; like the handle constructor, it
        /// leaves _file null.
        /// </summary>
        [Export ("initWithCoder:")]
        public AdvancedPropertiesDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        /// <summary>
        /// Has no body, so the two runtime constructors do no extra setup.
        /// </summary>
        void Initialize () {
        }

        public void showDialog()
        {
            Window.Center();
            // Blocks here in a modal session for the window until StopModal is called from
            // WindowWillClose.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            // The end of the modal session does not hide the window by itself; OrderOut takes it
            // off screen after the loop returns.
            Window.OrderOut(this);
        }

        /// <summary>
        /// Ending the modal session on close is what lets showDialog return, whether the window
        /// closes through the OK button or another way.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) {
            NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // With no argument this resolves to object.GetType, not the private string overload
            // below, so the tracked name is the class name.
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib ();

            // Must run first: it sets _unknownText, which SetFileInformationFields and GetType
            // return for missing values.
            SetLanguage();
            SetProjectInfoFields();
            // _file.FileName may be a file URL; SetFileInformationFields turns it into a path only
            // for the attribute lookup.
            SetFileInformationFields(_file.FileName);
            // Runs after the fields are filled, so it changes only whether they can be edited, not
            // their contents.
            SetMode();

            // Outside HPPMode the button only closes the window and nothing is written back; Close
            // leads to WindowWillClose, which ends the modal loop.
            okButton.Activated += (sender, e) => {
                if (AppDelegate.HPPMode)
                {
                    SaveValuesFromFields();
                    // The null-conditional call skips the refresh when there is no current
                    // document.
                    MyDocument.CurrentDocument?.RefreshScreen(false);
                }
                Close();
            };
        }

        /// <summary>
        /// Each caption is read by key from the current language dictionary and converted with
        /// ToString.
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = AppDelegate.lang.HPVDictionary["kFRMProperties"].ToString();
            okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kOK"].ToString());
            generalTab.Label = AppDelegate.lang.HPVDictionary["kFRMProperties_General"].ToString();
            summaryTab.Label = AppDelegate.lang.HPVDictionary["kFRMProperties_Summary"].ToString();
            projectNameLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMODBC_CP_ProjectName"].ToString();
            subjectLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Subject"].ToString();
            authorLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Author"].ToString();
            managerLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Manager"].ToString();
            companyLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Company"].ToString();
            categoryLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Category"].ToString();
            keywordsLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Keywords"].ToString();
            commentsLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_Comments"].ToString();
            typeLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Type"].ToString();
            locationLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Location"].ToString();
            sizeLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Size"].ToString();
            createdLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Created"].ToString();
            modifiedLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Modified"].ToString();
            // Kept in a field rather than shown in a label, because GetType and the
            // missing-attributes branch reuse it.
            _unknownText = AppDelegate.lang.HPVDictionary["kFRMProperties_General_Unknown"].ToString();

            // The protection warning comes from the ribbon text source rather than the language
            // dictionary used above.
            protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");
        }

        /// <summary>
        /// Requires a task with unique ID 0 in the file. Its name is copied into the header's
        /// ProjectTab before display, so the project name field shows the task name and the header
        /// changes even if the dialog is closed without OK.
        /// </summary>
        private void SetProjectInfoFields()
        {
            ValdeTra.Mpp.Task task = _file.getTaskByUniqueID(0);
            _file.ProjectHeader.ProjectTab = task.Name;

            // Each field gets the header value, or an empty string when that value is null or
            // empty, so null never reaches a control.
            projectNameValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.ProjectTab) ? _file.ProjectHeader.ProjectTab : "";
            subjectValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Subject) ? _file.ProjectHeader.Subject : "";
            authorValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Author) ? _file.ProjectHeader.Author : "";
            managerValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Manager) ? _file.ProjectHeader.Manager : "";
            companyValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Company) ? _file.ProjectHeader.Company : "";
            categoryValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Category) ? _file.ProjectHeader.Category : "";
            keywordsValueTextField.StringValue = !string.IsNullOrEmpty(_file.ProjectHeader.Keywords) ? _file.ProjectHeader.Keywords : "";
            // The comments control is a text view, whose text is set through Value instead of
            // StringValue.
            commentsValueTextView.Value = !string.IsNullOrEmpty(_file.ProjectHeader.Comments) ? _file.ProjectHeader.Comments : "";
        }

        /// <summary>
        /// Shows the bundled icon and, when the file system can describe the path, the file's name,
        /// type, location, size and dates. If the attribute lookup reports an error, every value
        /// label keeps whatever the nib gave it, including the name.
        /// </summary>
        private void SetFileInformationFields(string fileName)
        {
            fileImageView.Image = MacUtils.loadImageFromBundle(Path.Combine("Images", "icon128.png"));

            // Removes the file URL prefix, and the next line decodes percent escapes such as %20,
            // so NSFileManager gets a plain path rather than URL text.
            string fileName2 = fileName.Replace("file:/", "");
            NSError error = null;
            NSFileAttributes attr = NSFileManager.DefaultManager.GetAttributes(Uri.UnescapeDataString(fileName2), out error);
            if (error == null)
            {
                // The name here, and the type and location below, are derived from the original
                // fileName, not from the unescaped path.
                nameLabel.StringValue = Global.GetName(fileName);

                if (attr != null)
                {
                    typeValueLabel.StringValue = GetType(fileName);
                    locationValueLabel.StringValue = Global.GetFullName(fileName);
                    // The size is cast to long so GetSize can format it.
                    sizeValueLabel.StringValue = GetSize((long)attr.Size.Value);
                    // ToString("d") uses the current culture's short date pattern.
                    createdValueLabel.StringValue = MacUtils.NSDateToDateTime(attr.CreationDate).ToString("d");
                    modifiedValueLabel.StringValue = MacUtils.NSDateToDateTime(attr.ModificationDate).ToString("d");
                }
                else
                {
                    // With no attributes, the text values are cleared while the two dates show the
                    // localized unknown text.
                    typeValueLabel.StringValue = string.Empty;
                    locationValueLabel.StringValue = string.Empty;
                    sizeValueLabel.StringValue = string.Empty;
                    createdValueLabel.StringValue = _unknownText;
                    modifiedValueLabel.StringValue = _unknownText;
                }
            }
        }

        /// <summary>
        /// Writes the Summary fields into the project header and mirrors the name and comments into
        /// the task with unique ID 0, which must exist.
        /// </summary>
        private void SaveValuesFromFields()
        {
            ValdeTra.Mpp.Task task = _file.getTaskByUniqueID(0);

            // ProjectTab was set to the task name when the dialog opened, so this comparison
            // catches only a rename made in the dialog; projectTaskNameChanged is set only then
            // and is not cleared here.
            if(_file.ProjectHeader.ProjectTab != projectNameValueTextField.StringValue)
            {
                _file.ProjectHeader.ProjectTab = projectNameValueTextField.StringValue;
                _file.projectTaskNameChanged = true;
            }
            // The remaining header fields are overwritten every time, even when unchanged.
            _file.ProjectHeader.Subject = subjectValueTextField.StringValue;
            _file.ProjectHeader.Author = authorValueTextField.StringValue;
            _file.ProjectHeader.Manager = managerValueTextField.StringValue;
            _file.ProjectHeader.Company = companyValueTextField.StringValue;
            _file.ProjectHeader.Category = categoryValueTextField.StringValue;
            _file.ProjectHeader.Keywords = keywordsValueTextField.StringValue;
            _file.ProjectHeader.Comments = commentsValueTextView.Value;

            // Keeps the task name equal to ProjectTab, and stores the comments as the task's notes
            // as well as in the header.
            task.Name = _file.ProjectHeader.ProjectTab;
            task.Notes = commentsValueTextView.Value;
        }

        /// <summary>
        /// Fields keep whatever state the nib gives them unless HPPMode is set and the file has no
        /// restrictions; only then are they made editable.
        /// </summary>
        private void SetMode()
        {
            if (AppDelegate.HPPMode && !_file.RestrictionManager.AreAnyRestriction)
            {
                projectNameValueTextField.Enabled = true;
                subjectValueTextField.Enabled = true;
                authorValueTextField.Enabled = true;
                managerValueTextField.Enabled = true;
                companyValueTextField.Enabled = true;
                categoryValueTextField.Enabled = true;
                keywordsValueTextField.Enabled = true;
                commentsValueTextView.Editable = true;

                // In that editable case, the hyperlink label and field are taken out of the view
                // hierarchy, though the outlets still reference them.
                hyperlinkLabel.RemoveFromSuperview();
                hyperlinkValueTextField.RemoveFromSuperview();
            }

            // When IsProjectViewer is true the warning keeps its nib visibility; otherwise it is
            // shown exactly when restrictions exist.
            if(!AppDelegate.IsProjectViewer)
                protectWarningLabel.Hidden = !_file.RestrictionManager.AreAnyRestriction;
        }

        /// <summary>
        /// Formats a byte count as bytes, KB or MB using 1024 steps. The scaled value is truncated,
        /// not rounded, to at most two decimals, and the exact byte count follows in parentheses.
        /// </summary>
        private string GetSize(long size)
        {
            string ret = "";
            string retEntireNum = "";

            double retValue = -1;
            string retUnits = "";

            // The n format adds group separators and, with the usual two decimal digits, a
            // fraction that the next step cuts off: 1536 becomes 1,536.00 and then 1,536.
            retEntireNum = size.ToString("n");
            if (retEntireNum.Length > 3)
            {
                retEntireNum = retEntireNum.Substring(0, retEntireNum.Length - 3);
            }

            // Strictly greater, so exactly 1024 bytes stays in bytes and shows as 1,024 bytes.
            if (size > 1024)
            {
                retValue = size / 1024.0;
                retUnits = "KB";
            }

            // This is the last step, so anything above 1024 KB is shown in MB; no larger unit
            // exists.
            if (retValue > 1024)
            {
                retValue = retValue / 1024;
                retUnits = "MB";
            }

            // retValue stays -1 only when no unit was chosen, that is, when size is 1024 or less.
            if (retValue != -1)
            {
                ret = Math.Floor(retValue).ToString();
                // The tenths digit is written whenever the two decimals are not both zero, so a
                // value such as 1.05 keeps its zero and becomes 1.05 rather than 1.5.
                if ((int)Math.Floor(retValue * 100) % 100 > 0)
                {
                    ret += "." + Convert.ToString((int)Math.Floor(retValue * 10) % 10);
                }

                // Example 1,290 bytes: 1.2597 KB, floor(125.97) is 125, tenths 2 from
                // floor(12.597), hundredths 5, so 1.25KB. For 1,536 bytes, 150 % 10 is 0, so it
                // stays 1.5KB.
                if ((int)Math.Floor(retValue * 100) % 10 > 0)
                {
                    ret += Convert.ToString((int)Math.Floor(retValue * 100) % 10);
                }

                // No space goes between the number and the unit: 2,097,152 bytes gives 2MB
                // (2,097,152 bytes).
                ret += retUnits + " (" + retEntireNum + " bytes)";
            }
            else
            {
                // Sizes up to 1024 bytes: 500 gives 500 bytes, and 0 gives 0 bytes after the .00
                // is removed.
                ret = retEntireNum + " bytes";
            }

            return(ret);
        }

        private string GetType(string fileName)
        {
            // Remove(0,1) drops the leading dot, so "plan.mpp" gives "MPP File"; a name with no
            // extension gives an empty string here and shows the localized unknown text instead.
            string extension = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(extension))
                return _unknownText;
            return extension.Remove(0,1).ToUpperInvariant() + " File";
        }

        /// <summary>
        /// Outlet properties are set when the nib loads and are null before then, so methods that
        /// touch controls must not run before AwakeFromNib.
        /// </summary>
        [Outlet]
        private NSTextField accessedLabel { get; set; }

        [Outlet]
        private NSTextField accessedValueLabel { get; set; }

        [Outlet]
        private NSButton archiveCheckBox { get; set; }

        [Outlet]
        private NSTextField attributesLabel { get; set; }

        [Outlet]
        private NSTextField authorLabel { get; set; }

        [Outlet]
        private NSTextField authorValueTextField { get; set; }

        [Outlet]
        private NSTextField categoryLabel { get; set; }

        [Outlet]
        private NSTextField categoryValueTextField { get; set; }

        [Outlet]
        private NSTextField commentsLabel { get; set; }

        /// <summary>
        /// A text view, so its text is read and set through Value, not StringValue.
        /// </summary>
        [Outlet]
        private NSTextView commentsValueTextView { get; set; }

        [Outlet]
        private NSTextField companyLabel { get; set; }

        [Outlet]
        private NSTextField companyValueTextField { get; set; }

        [Outlet]
        private NSTextField createdLabel { get; set; }

        [Outlet]
        private NSTextField createdValueLabel { get; set; }

        [Outlet]
        private NSImageView fileImageView { get; set; }

        [Outlet]
        private NSTabViewItem generalTab { get; set; }

        [Outlet]
        private NSButton hiddenCheckBox { get; set; }

        /// <summary>
        /// Removed from its superview by SetMode when the dialog is editable.
        /// </summary>
        [Outlet]
        private NSTextField hyperlinkLabel { get; set; }

        [Outlet]
        private NSTextField hyperlinkValueTextField { get; set; }

        [Outlet]
        private NSTextField keywordsLabel { get; set; }

        [Outlet]
        private NSTextField keywordsValueTextField { get; set; }

        [Outlet]
        private NSTextField locationLabel { get; set; }

        [Outlet]
        private NSTextField locationValueLabel { get; set; }

        [Outlet]
        private NSTextField managerLabel { get; set; }

        [Outlet]
        private NSTextField managerValueTextField { get; set; }

        [Outlet]
        private NSTextField modifiedLabel { get; set; }

        [Outlet]
        private NSTextField modifiedValueLabel { get; set; }

        [Outlet]
        private NSTextField msDosNameLabel { get; set; }

        [Outlet]
        private NSTextField msDosNameValueLabel { get; set; }

        [Outlet]
        private NSTextField nameLabel { get; set; }

        /// <summary>
        /// Its Activated handler is attached in AwakeFromNib.
        /// </summary>
        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSTextField projectNameLabel { get; set; }

        [Outlet]
        private NSTextField projectNameValueTextField { get; set; }

        /// <summary>
        /// Text comes from SetLanguage; visibility is set in SetMode from the file's restrictions.
        /// </summary>
        [Outlet]
        private NSTextField protectWarningLabel { get; set; }

        [Outlet]
        private NSButton readOnlyCheckBox { get; set; }

        [Outlet]
        private NSTextField sizeLabel { get; set; }

        [Outlet]
        private NSTextField sizeValueLabel { get; set; }

        [Outlet]
        private NSTextField subjectLabel { get; set; }

        [Outlet]
        private NSTextField subjectValueTextField { get; set; }

        [Outlet]
        private NSTabViewItem summaryTab { get; set; }

        [Outlet]
        private NSButton systemCheckBox { get; set; }

        [Outlet]
        private NSTextField typeLabel { get; set; }

        [Outlet]
        private NSTextField typeValueLabel { get; set; }

        /// <summary>
        /// Disposes the managed wrapper of each outlet and clears the property; the null checks let
        /// it skip controls that were never connected or were already released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (accessedLabel != null) {
                accessedLabel.Dispose ();
                accessedLabel = null;
            }

            if (accessedValueLabel != null) {
                accessedValueLabel.Dispose ();
                accessedValueLabel = null;
            }

            if (archiveCheckBox != null) {
                archiveCheckBox.Dispose ();
                archiveCheckBox = null;
            }

            if (attributesLabel != null) {
                attributesLabel.Dispose ();
                attributesLabel = null;
            }

            if (authorLabel != null) {
                authorLabel.Dispose ();
                authorLabel = null;
            }

            if (authorValueTextField != null) {
                authorValueTextField.Dispose ();
                authorValueTextField = null;
            }

            if (categoryLabel != null) {
                categoryLabel.Dispose ();
                categoryLabel = null;
            }

            if (categoryValueTextField != null) {
                categoryValueTextField.Dispose ();
                categoryValueTextField = null;
            }

            if (commentsLabel != null) {
                commentsLabel.Dispose ();
                commentsLabel = null;
            }

            if (commentsValueTextView != null) {
                commentsValueTextView.Dispose ();
                commentsValueTextView = null;
            }

            if (companyLabel != null) {
                companyLabel.Dispose ();
                companyLabel = null;
            }

            if (companyValueTextField != null) {
                companyValueTextField.Dispose ();
                companyValueTextField = null;
            }

            if (createdLabel != null) {
                createdLabel.Dispose ();
                createdLabel = null;
            }

            if (protectWarningLabel != null) {
                protectWarningLabel.Dispose ();
                protectWarningLabel = null;
            }

            if (createdValueLabel != null) {
                createdValueLabel.Dispose ();
                createdValueLabel = null;
            }

            if (fileImageView != null) {
                fileImageView.Dispose ();
                fileImageView = null;
            }

            if (generalTab != null) {
                generalTab.Dispose ();
                generalTab = null;
            }

            if (hiddenCheckBox != null) {
                hiddenCheckBox.Dispose ();
                hiddenCheckBox = null;
            }

            if (hyperlinkLabel != null) {
                hyperlinkLabel.Dispose ();
                hyperlinkLabel = null;
            }

            if (hyperlinkValueTextField != null) {
                hyperlinkValueTextField.Dispose ();
                hyperlinkValueTextField = null;
            }

            if (keywordsLabel != null) {
                keywordsLabel.Dispose ();
                keywordsLabel = null;
            }

            if (keywordsValueTextField != null) {
                keywordsValueTextField.Dispose ();
                keywordsValueTextField = null;
            }

            if (locationLabel != null) {
                locationLabel.Dispose ();
                locationLabel = null;
            }

            if (locationValueLabel != null) {
                locationValueLabel.Dispose ();
                locationValueLabel = null;
            }

            if (managerLabel != null) {
                managerLabel.Dispose ();
                managerLabel = null;
            }

            if (managerValueTextField != null) {
                managerValueTextField.Dispose ();
                managerValueTextField = null;
            }

            if (modifiedLabel != null) {
                modifiedLabel.Dispose ();
                modifiedLabel = null;
            }

            if (modifiedValueLabel != null) {
                modifiedValueLabel.Dispose ();
                modifiedValueLabel = null;
            }

            if (msDosNameLabel != null) {
                msDosNameLabel.Dispose ();
                msDosNameLabel = null;
            }

            if (msDosNameValueLabel != null) {
                msDosNameValueLabel.Dispose ();
                msDosNameValueLabel = null;
            }

            if (nameLabel != null) {
                nameLabel.Dispose ();
                nameLabel = null;
            }

            if (okButton != null) {
                okButton.Dispose ();
                okButton = null;
            }

            if (projectNameLabel != null) {
                projectNameLabel.Dispose ();
                projectNameLabel = null;
            }

            if (projectNameValueTextField != null) {
                projectNameValueTextField.Dispose ();
                projectNameValueTextField = null;
            }

            if (readOnlyCheckBox != null) {
                readOnlyCheckBox.Dispose ();
                readOnlyCheckBox = null;
            }

            if (sizeLabel != null) {
                sizeLabel.Dispose ();
                sizeLabel = null;
            }

            if (sizeValueLabel != null) {
                sizeValueLabel.Dispose ();
                sizeValueLabel = null;
            }

            if (subjectLabel != null) {
                subjectLabel.Dispose ();
                subjectLabel = null;
            }

            if (subjectValueTextField != null) {
                subjectValueTextField.Dispose ();
                subjectValueTextField = null;
            }

            if (summaryTab != null) {
                summaryTab.Dispose ();
                summaryTab = null;
            }

            if (systemCheckBox != null) {
                systemCheckBox.Dispose ();
                systemCheckBox = null;
            }

            if (typeLabel != null) {
                typeLabel.Dispose ();
                typeLabel = null;
            }

            if (typeValueLabel != null) {
                typeValueLabel.Dispose ();
                typeValueLabel = null;
            }
        }
    }
}
