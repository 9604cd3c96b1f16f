/*
 * Shows a modal window for renaming an existing cloud folder or file, keeping any file extension
 * fixed while the base name is edited. The constructor splits the incoming name. AwakeFromNib
 * fills and lays out the fields, loads the localized texts through SetLabels and wires the
 * buttons, and showDialog blocks until the window closes. OkButton_Click closes at once on an
 * unchanged name, ignores a blank one, rejects a duplicate among currentLevelContents, then runs
 * the folder or file validator, and only a passing name sets dialogResultOk before closing.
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
    [Register("RenameCloudItemDialog")]
    public class RenameCloudItemDialog : NSWindowController
    {
        /// <summary>
        /// Empty for folders; for files it holds the original extension, which is shown beside the
        /// field and re-attached for the duplicate check.
        /// </summary>
        public readonly string Extension = String.Empty;
        /// <summary>
        /// Trimmed base name from the field, set on each OK click; after an unchanged-name close it
        /// equals the original name while dialogResultOk stays false.
        /// </summary>
        public string NewName;

        private readonly string originalName;
        private readonly bool isFolder;
        private readonly CloudStorageConsumer consumer;
        private readonly List<CloudItem> currentLevelContents;
        /// <summary>
        /// Set only by CloseDialogSuccessfully, so Cancel, an unchanged name and any other close
        /// leave it false.
        /// </summary>
        internal bool dialogResultOk;
        private string fileAlreadyExistsMessage;
        private string folderAlreadyExistsMessage;
        private string fileNameInvalid;
        private string folderNameInvalid;
        private string folderNameReserved;

        public RenameCloudItemDialog(String name, bool isFolder, CloudStorageConsumer consumer, List<CloudItem> currentLevelContents) : base("RenameCloudItemDialog")
        {
            this.isFolder = isFolder;
            this.consumer = consumer;
            this.currentLevelContents = currentLevelContents;
            // Example: "Budget.mpp" gives Extension ".mpp" and originalName "Budget", while a
            // folder name is kept whole even if it contains a dot.
            if (isFolder)
            {
                originalName = name;
            }
            else
            {
                Extension = Path.GetExtension(name);
                originalName = Path.GetFileNameWithoutExtension(name);
            }
        }

        #region Constructors

        // Called when created from unmanaged code
        public RenameCloudItemDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RenameCloudItemDialog(NSCoder coder) : base(coder)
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

            // With no extension to show, the label is hidden and the name field is detached,
            // widened to 381 points and re-added to View in its place.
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
            // Runs before the blank check and compares trimmed text, so typing "Budget " for
            // "Budget" closes the dialog like Cancel, with no validation.
            if (NewName == originalName)
            {
                this.Close();
                return;
            }
            // A blank entry does nothing and leaves the dialog open, with no message shown.
            if (string.IsNullOrWhiteSpace(NewName))
            {
                return;
            }

            // Extension is empty for folders, so they are looked up by the bare name, while a file
            // typed as "Budget 2" is looked up as "Budget 2.mpp".
            if (CloudUtils.GetNameDuplicateItem(NewName + Extension, currentLevelContents, isFolder, false) != null)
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
            this.Window.Title = isFolder ? lang.ValueForKey("kProjectsExplorer_RenameFolder") : lang.ValueForKey("kProjectsExplorer_RenameProject");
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
            if (textFieldName != null)
            {
                textFieldName.Dispose();
                textFieldName = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (textFieldExtension != null)
            {
                textFieldExtension.Dispose();
                textFieldExtension = null;
            }

            if (View != null)
            {
                View.Dispose();
                View = null;
            }
        }
    }
}
