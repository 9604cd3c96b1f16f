/*
 * Shows a modal window for naming a new cloud folder or project file, and checks the name before
 * the window closes. The constructor stores the starting name. AwakeFromNib fills and lays out the
 * fields, loads the localized texts through SetLabels and wires the two buttons. showDialog then
 * blocks in a modal loop until the window closes. OkButton_Click ignores a blank name, rejects a
 * duplicate among currentLevelContents, then runs the folder or file validator, and only a name
 * that passes sets dialogResultOk before closing, so callers read dialogResultOk and NewName after
 * showDialog returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Foundation;
using ObjCRuntime;
using PrinoZa;
using AlveTra;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.ProjectsExplorer
{
    [Register("NewCloudItemDialog")]
    public class NewCloudItemDialog : NSWindowController
    {
        /// <summary>
        /// Trimmed text from the name field, written on each OK click even when the checks then
        /// fail, so it is only meaningful when dialogResultOk is true; for files it carries no
        /// extension.
        /// </summary>
        public string NewName;
        /// <summary>
        /// Shown beside the file name field, and appended for the duplicate check unless the
        /// consumer is a ProjectConsumer.
        /// </summary>
        public const string Extension = ".mpp";

        private readonly string originalName;
        private readonly bool isFolder;
        private readonly CloudStorageConsumer consumer;
        private readonly List<CloudItem> currentLevelContents;
        /// <summary>
        /// Set only by CloseDialogSuccessfully; Cancel and any other way of closing leave it false.
        /// </summary>
        internal bool dialogResultOk;
        /// <summary>
        /// These five texts stay null until SetLabels runs from AwakeFromNib; OkButton_Click
        /// formats and shows them.
        /// </summary>
        private string fileAlreadyExistsMessage;
        private string folderAlreadyExistsMessage;
        private string fileNameInvalid;
        private string folderNameInvalid;
        private string folderNameReserved;

        public NewCloudItemDialog(String name, bool isFolder, CloudStorageConsumer consumer, List<CloudItem> currentLevelContents) : base("NewCloudItemDialog")
        {
            this.isFolder = isFolder;
            this.consumer = consumer;
            this.currentLevelContents = currentLevelContents;
            // For a file the extension is stripped so the field shows only the base name, e.g.
            // "Plan.mpp" becomes "Plan"; a folder name is kept whole.
            originalName = isFolder ? name : Path.GetFileNameWithoutExtension(name);
        }

        #region Constructors

        // Called when created from unmanaged code
        public NewCloudItemDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public NewCloudItemDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Folders have no extension, so the extension label is hidden and the name field is
            // detached, widened to 381 points with its origin cut to whole numbers, and re-added
            // to View to take the label's space.
            if (isFolder)
            {
                textFieldExtension.Hidden = true;
                textFieldName.StringValue = originalName;
                textFieldName.RemoveFromSuperview();
                textFieldName.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint((int)textFieldName.Frame.Left, (int)textFieldName.Frame.Top),
                    new CoreGraphics.CGSize(381, textFieldName.Frame.Size.Height));
                View.AddSubview(textFieldName);
            }
            else
            {
                textFieldExtension.Hidden = false;
                textFieldExtension.StringValue = Extension;
                textFieldName.StringValue = originalName;
            }

            // Must run before any OK click, since the error texts it loads are read there.
            SetLabels();
            textFieldName.BecomeFirstResponder();

            okButton.Activated += (object sender, EventArgs e) =>
            {
                OkButton_Click(sender, e);
            };

            cancelButton.Activated += (object sender, EventArgs e) =>
            {
                CancelButton_Click(sender, e);
            };
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            this.Window.MakeFirstResponder(this.Window.ContentView);
        }

        public void showDialog()
        {
            // Blocks until StopModal is called from WindowWillClose, then takes the window off
            // screen.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Exported as the window delegate's windowWillClose:, so closing the window, including
        /// Close from the button handlers, ends the modal loop started in showDialog.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        void OkButton_Click(object sender, EventArgs e)
        {
            NewName = textFieldName.StringValue.Trim();
            // A blank entry does nothing and leaves the dialog open, with no message shown.
            if (string.IsNullOrWhiteSpace(NewName))
            {
                return;
            }

            // Looks up the full stored name: a file typed as "Plan" is searched for as "Plan.mpp",
            // while folders, and files under a ProjectConsumer, use the bare name.
            if (CloudUtils.GetNameDuplicateItem(isFolder || consumer is ProjectConsumer ? NewName : NewName + Extension,
                    currentLevelContents, isFolder, false) != null)
            {
                ErrorHandler.ShowMessage(isFolder ? folderAlreadyExistsMessage : fileAlreadyExistsMessage, NSAlertStyle.Informational);
            }
            else
            {
                if (isFolder)
                {
                    string message;
                    bool isReservedFolderName;
                    // On failure, isReservedFolderName picks the reserved-name text, formatted
                    // with the typed name and consumer.PickerName; otherwise the validator's
                    // message fills the invalid-name text.
                    if (CloudUtils.ValidateFolderName(NewName, consumer, out message, out isReservedFolderName, originalName))
                    {
                        this.CloseDialogSuccessfully();
                    }
                    else
                    {
                        ErrorHandler.ShowMessage(isReservedFolderName
                            ? string.Format(folderNameReserved, NewName, consumer.PickerName)
                            : string.Format(folderNameInvalid, message), NSAlertStyle.Informational);
                    }
                }
                else //isFile
                {
                    string message;
                    // The file validator gets the base name, without the extension.
                    if (CloudUtils.ValidateFileName(NewName, out message, originalName))
                    {
                        this.CloseDialogSuccessfully();
                    }
                    else
                    {
                        ErrorHandler.ShowMessage(string.Format(fileNameInvalid, message), NSAlertStyle.Informational);
                    }
                }
            }
        }

        private void CloseDialogSuccessfully()
        {
            dialogResultOk = true;
            this.Close();
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SetLabels()
        {
            // Falls back to AppDelegate.lang when Global.lang is null.
            Lang lang = Global.lang ?? AppDelegate.lang;
            this.Window.Title = isFolder ? lang.ValueForKey("kProjectsExplorer_CreateNewFolder") : lang.ValueForKey("kProjectsExplorer_CreateNewProject");
            fileNameInvalid = lang.ValueForKeyNewLine("kProjectsExplorer_FileNameInvalid");
            folderNameInvalid = lang.ValueForKeyNewLine("kProjectsExplorer_FolderNameInvalid");
            folderNameReserved = lang.ValueForKey("kProjectsExplorer_FolderNameReserved");
            fileAlreadyExistsMessage = lang.ValueForKey("kProjectsExplorer_FileAlreadyExists");
            folderAlreadyExistsMessage = lang.ValueForKey("kProjectsExplorer_FolderAlreadyExists");
            okButton.Title = MPPUtility.RemoveAmp(lang.ValueForKey("kOK"));
            cancelButton.Title = MPPUtility.RemoveAmp(lang.ValueForKey("kCancel"));
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField textFieldExtension { get; set; }

        [Outlet]
        NSTextField textFieldName { get; set; }

        [Outlet]
        NSView View { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and clears it, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (textFieldExtension != null)
            {
                textFieldExtension.Dispose();
                textFieldExtension = null;
            }

            if (textFieldName != null)
            {
                textFieldName.Dispose();
                textFieldName = null;
            }

            if (View != null)
            {
                View.Dispose();
                View = null;
            }
        }
    }
}
