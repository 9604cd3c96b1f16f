// Stands in for Google's Drive picker, the outside service the open and save-as dialogs for Google
// Drive hand the choice to: it is not reachable here, so the picker closes with nothing chosen.
using System;
using PrinoZa;

namespace Velvario.ProjectMac.Dialogs.GoogleDrivePicker
{
    /// <summary>
    /// Picks a file on Google Drive to open.
    /// </summary>
    public class GoogleDrivePickerDialog : IDisposable
    {
        public GoogleDrivePickerDialog(GoogleDriveConsumer cloud)
        {
        }

        public bool SignedOut { get; private set; }

        public CloudItem SelectedFile { get; private set; }

        public void ShowDialog()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Picks the Google Drive folder and file name a project is saved as.
    /// </summary>
    public class GoogleDrivePickerNativeDialog : IDisposable
    {
        public GoogleDrivePickerNativeDialog(CloudStorageConsumer cloud)
        {
        }

        public bool ShouldTryToSave { get; private set; }

        public bool SignedOut { get; private set; }

        public string ChosenFileName { get; private set; }

        public string ChosenFolderId { get; private set; }

        public string ChosenFolderName { get; private set; }

        public void ShowDialog()
        {
        }

        public void Dispose()
        {
        }
    }
}
