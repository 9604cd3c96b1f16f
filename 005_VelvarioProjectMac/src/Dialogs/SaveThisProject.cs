/*
 * Runs the modal save dialog: a project name field, a location picker of recent folders, and Save,
 * Cancel, Don't Save and More Options buttons. The dialog saves nothing itself. It validates the
 * name and works out the target, then hands off through public callbacks such as SaveLocalProject,
 * SaveCloudProject and UseNormalSaveFlow and closes. For a local folder with a stored bookmark, it
 * checks for an existing file and asks before overwriting; a cloud folder's .MPP listing is
 * checked the same way. Read-only licenses get a prompt that retries the action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;

using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Foundation;
using AppKit;
using PrinoZa;
using AlveTra;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs
{
	[Register("SaveThisProject")]
	public class SaveThisProject : AppKit.NSWindowController 
	{
		#region Constructors

		public SaveThisProject (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public SaveThisProject (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// AwakeFromNib copies _defaultFileName into the name field, so the value must be stored
		/// before the nib loads.
		/// </summary>
		public SaveThisProject( string defaultFileName) : base("SaveThisProject")
		{
			_defaultFileName = defaultFileName;
		}

		void Initialize()
		{
		}
		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			// SetDialogMode reads CloseProjectMode here, so that field has to be set before the
			// window loads.
			SetDialogMode();
			SetButtonsActions();
			AddLocationPickerView();
			SetBackgroundColor();
			SetLanguage();
			projectNameTextField.StringValue = _defaultFileName;
		}

		void SetBackgroundColor()
		{
			Window.ContentView.WantsLayer = true;
			Window.ContentView.Layer.BackgroundColor = NSColor.White.CGColor;
		}

		void AddLocationPickerView()
		{		
			var folders = GetRecentFolderItems();
			_saveLocationPicker = new SaveLocationPicker (new CGRect(20, chooseLocationLabel.Frame.Y - 70, chooseLocationLabel.Frame.Width, 60), folders);
			_saveLocationPicker.SelectDefaultLocationItem();
			_saveLocationPicker.MoreLocationsSelected += () => { Close(); ShowBackstageSaveAs?.Invoke(); };
			// Picking a local row saves at once through LocalItemWasSelected; picking a cloud row
			// only changes the selection and leaves the Save button to act.
			_saveLocationPicker.ItemWasSelected += () => { if (!_saveLocationPicker.SelectedItem.IsFromCloud) LocalItemWasSelected(); };
			Window.ContentView.AddSubview(_saveLocationPicker);

			var mouseTracker = new NSTrackingArea(_saveLocationPicker.Frame, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways, Window.ContentView, null);
			Window.ContentView.AddTrackingArea(mouseTracker);
		}

		void LocalItemWasSelected()
		{
			// The prompt gets a callback that reruns this method, so the save resumes only if that
			// flow invokes it; the tracked event name depends on whether the backstage is open.
			if (AppDelegate.LicenseMode == Velvario.ProjectMac.LicenseModeEnum.READONLY) {
				var eventName = AppDelegate.BackstageOpen ? HTrack.Events.Backstage_BackstagePanel_SaveAs_GetStarted : HTrack.Events.Backstage_BackstagePanel_Save_GetStarted;
				((NSApplication.SharedApplication.Delegate) as AppDelegate).ShowEditorRequiredOrGetStartedDialog(eventName, () => { LocalItemWasSelected(); });

                return;
			}

			// Any extension is stripped and .mpp is added later; for example, " Plan.mpp " becomes
			// "Plan" and then "Plan.mpp".
			var fileName = Path.GetFileNameWithoutExtension(projectNameTextField.StringValue.Trim ());

			if (IsFileNameEmpty(fileName)) {
				return;
			}

			if (IsFileNameInvalid(fileName)) {
				return;
			}

			fileName = GetFileNameWithExtension (fileName);
			var folderPath = _saveLocationPicker.SelectedItem.FolderPath;
			if (folderPath != null) 
			{
				if (!folderPath.StartsWith("file://")) {
					folderPath = "file://" + folderPath;
				}

				if (!folderPath.EndsWith("/")) {
					folderPath = folderPath + "/";
				}

				folderPath = folderPath + fileName;
			}
			else 
			{
				folderPath = string.Empty;
			}

			SaveFileToLocal(folderPath);
		}

		List<RecentFolderItem> GetRecentFolderItems()
		{			
			var items = RecentFolders.GetRecentFolderItems();

			// Trims from the end down to five items, removing the next-to-last item instead when
			// the last one is the default, so the default is kept.
			if (items.Count > 5)
            {				
				while (items.Count > 5)
                {
					if (items[items.Count -1].IsDefaultLocation)
                    {
						items.RemoveAt(items.Count - 2);
                    }
                    else
                    {
						items.RemoveAt(items.Count -1);
                    }
                }
            }

			return items;
        }

		void SetDialogMode()
		{
			// Outside close-project mode, Cancel takes the Don't Save button's frame and Don't
			// Save is hidden.
			if (!CloseProjectMode)
			{
				cancelButton.Frame = dontSaveButton.Frame;
				dontSaveButton.Hidden = true;
			}
		}

		void SetButtonsActions()
		{
			cancelButton.Activated += CancelButton_Activated;
			dontSaveButton.Activated += DontSaveButton_Activated;
			saveButton.Activated += SaveButton_Activated;
			moreOptionsButton.Activated += MoreOptionsButton_Activated;
        }

		void MoreOptionsButton_Activated(object sender, EventArgs e)
		{
			ShowBackstageSaveAs?.Invoke();
			Close();
		}

		bool IsFileNameEmpty(string fileName)
		{
			if (string.IsNullOrWhiteSpace(fileName)){
				ErrorHandler.ShowMessage(MyDocument.GetRibbonText("kSaveAs_ProjectNameNotEmpty"), NSAlertStyle.Informational);
                return true;
            }

			return false;
		}

		bool IsFileNameInvalid(string fileName)
		{			
			if (!CloudUtils.ValidateFileName(fileName, out string errorReason))
			{
				ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKeyNewLine("kProjectsExplorer_FileNameInvalid"), errorReason), NSAlertStyle.Informational);
                return true;
            }
            
			return false;
		}
        
		string GetFileNameWithExtension(string fileName)
        {
			if (!fileName.EndsWith(".mpp")) {
				fileName = fileName + ".mpp";
			}

			return fileName;
		}

		void SaveButton_Activated(object sender, EventArgs e)
		{
			if (AppDelegate.LicenseMode == Velvario.ProjectMac.LicenseModeEnum.READONLY) {
				var eventName = AppDelegate.BackstageOpen ? HTrack.Events.Backstage_BackstagePanel_SaveAs_GetStarted : HTrack.Events.Backstage_BackstagePanel_Save_GetStarted;
				((NSApplication.SharedApplication.Delegate) as AppDelegate).ShowEditorRequiredOrGetStartedDialog(eventName, () => { SaveButton_Activated(sender, e); });

				return;
			}

			// Cloud names are checked here; local targets get the same checks inside
			// LocalItemWasSelected.
			if (_saveLocationPicker.SelectedItem.IsFromCloud) {
				var fileName = Path.GetFileNameWithoutExtension(projectNameTextField.StringValue.Trim ());				

				if (IsFileNameEmpty(fileName)) {
					return;
				}

				if (IsFileNameInvalid(fileName)) {
					return;
				}

				fileName = GetFileNameWithExtension (fileName);				
				
				SaveFileToCloud(fileName);
			}
            else
            {
				LocalItemWasSelected();
			}
		}

		void SaveFileToCloud(string fileName)
		{
			try {
				// Any exception from the lookup, listing or duplicate check is caught below, which
				// closes the dialog and falls back to UseNormalSaveFlow.
				var consumer = AppDelegate.clouds[_saveLocationPicker.SelectedItem.CloudName.ToLower()];
                
				// Google Drive targets skip the duplicate check and go straight to the normal save
				// flow with the cloud name and folder.
				if (consumer is GoogleDriveConsumer)
                {
					Close();
					UseNormalSaveFlow?.Invoke(_saveLocationPicker.SelectedItem.CloudName.ToLower(), _saveLocationPicker.SelectedItem.FolderPath);
				}
                else {
					var filesInFolder = consumer.ListFilesInFolder(_saveLocationPicker.SelectedItem.FolderPath, new string[] { ".MPP" });
					// A match is passed on as the item to overwrite; declining the prompt leaves
					// the dialog open without saving.
					var nameDuplicateItem = CloudUtils.GetNameDuplicateItem(fileName, filesInFolder, false, false);
				
					if (nameDuplicateItem != null) {
						if (ContinueWithOverwriteCheck(fileName))
						{					
							InvokeCloudSaveAction(fileName, nameDuplicateItem);
						}
					} else {
						InvokeCloudSaveAction(fileName);
					}
				}				
			} catch (Exception e) {
				Close();
				Tracking.TrackError(e);
				UseNormalSaveFlow?.Invoke(_saveLocationPicker.SelectedItem.CloudName.ToLower(), _saveLocationPicker.SelectedItem.FolderPath);
			}
		}

		void SaveFileToLocal(string url)
		{
			if (_saveLocationPicker.SelectedItem.BookmarkData == null) 
			{
				InvokeLocalSaveAction(url);
				return;
			}

			var fileName = url.Substring(url.LastIndexOf("/") + 1);

			// The existence check uses the folder URL resolved from the stored Base64 bookmark
			// plus the escaped file name, not the plain path in url.
			var checkedFolderUrl = NSUrl.FromBookmarkData (new NSData (_saveLocationPicker.SelectedItem.BookmarkData, NSDataBase64DecodingOptions.IgnoreUnknownCharacters), NSUrlBookmarkResolutionOptions.WithSecurityScope, null, out var stale, out var error);
			var fileCheckUrl = new NSUrl(checkedFolderUrl?.ToString() + Uri.EscapeDataString(fileName));

			// An unresolvable bookmark shows its error and cancels the save, leaving the dialog
			// open.
			if (error != null)
            {
				Tracking.TrackError(new Exception(error.DebugDescription));
				var alert = new NSAlert();
				alert.MessageText = error.DebugDescription;
				alert.RunModal();
				return;
			}
			
			if (!stale)
            {
				try {
					// Folder access is held only around the existence check and the save call; if
					// an exception occurs, it is tracked and the save still goes ahead.
					checkedFolderUrl.StartAccessingSecurityScopedResource();
					if (NSFileManager.DefaultManager.FileExists(fileCheckUrl.Path)) {
						if (ContinueWithOverwriteCheck(fileName)) {
							InvokeLocalSaveAction(url);							
						}
					}
					else {
						InvokeLocalSaveAction(url);						
					}
					checkedFolderUrl.StopAccessingSecurityScopedResource();
				} catch (Exception e) {
					Tracking.TrackError(e);
					InvokeLocalSaveAction(url);
                }
			}
			else 
			{
				// A stale bookmark is only tracked, and the save proceeds without the existence
				// check.
				Tracking.TrackError(new Exception("Bookmark is stale for URL: " + checkedFolderUrl.ToString()));
				InvokeLocalSaveAction(url);
			}
		}

		void InvokeLocalSaveAction(string url)
		{			
			// The name passed here is the trimmed field text with .mpp ensured and no extension
			// stripped, unlike the file name inside url.
			SaveLocalProject?.Invoke(_saveLocationPicker.SelectedItem, url, GetFileNameWithExtension(projectNameTextField.StringValue.Trim()));
			Close();
		}

		void InvokeCloudSaveAction(string fileName, CloudItem exitingItem = null)
		{			
			SaveCloudProject?.Invoke(_saveLocationPicker.SelectedItem, fileName, exitingItem);
            this.Close();
		}

		bool ContinueWithOverwriteCheck(string name) {
			var overwriteCheckAlert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				InformativeText = name + " " + Global.lang.ValueForKey("kFile_NameAlreadyExists"),
				MessageText = Global.lang.ValueForKey("kFile_Confirm_SaveAs")
			};
			overwriteCheckAlert.AddButton (Global.lang.ValueForKey("kBool_no"));
			overwriteCheckAlert.AddButton (Global.lang.ValueForKey("kBool_yes"));
			// No is added first and Yes second, so only Yes returns true.
			return overwriteCheckAlert.RunModal() == (int)NSAlertButtonReturn.Second;
		}

		void DontSaveButton_Activated(object sender, EventArgs e)
		{			
			DontSaveProject?.Invoke();
			Close();
		}

		void CancelButton_Activated(object sender, EventArgs e)
		{
			CloseDialogActivated?.Invoke();
			Close();
		}

		public void ShowDialog()
		{
			Window.Center();
			// Blocks until StopModal runs in WindowWillClose, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		void SetLanguage()
		{
			Window.Title = MyDocument.GetRibbonText("kSaveAs_SaveThisProject");
			projectNameLabel.StringValue = MyDocument.GetRibbonText("kFRMODBC_CP_ProjectName");
			chooseLocationLabel.StringValue = MyDocument.GetRibbonText("kSaveAs_ChooseLocation");
            moreOptionsButton.Title = MyDocument.GetRibbonText("kSaveAs_MoreOptions");
			dontSaveButton.Title = MyDocument.GetRibbonText("kSaveAs_DontSave");
			saveButton.Title = MyDocument.GetRibbonText("kFile_Save");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
        }

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Window.MakeFirstResponder(Window.ContentView);

			Tracking.Track_DialogOpened("Save this project");

			projectNameTextField.SelectText(projectNameTextField);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification) {
			// Ends the modal session started in ShowDialog, whichever button or callback closed
			// the window.
			NSApplication.SharedApplication.StopModal ();
		}
        
		#region Public Vars

		public bool CloseProjectMode;

		public Action ShowBackstageSaveAs;
		public Action DontSaveProject;
		public Action CloseDialogActivated;
		public Action<RecentFolderItem, string, string> SaveLocalProject;
		public Action<RecentFolderItem, string, CloudItem> SaveCloudProject;
		public Action<string, string> UseNormalSaveFlow;
		#endregion

		#region Private Vars

		SaveLocationPicker _saveLocationPicker;
		string _defaultFileName;

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField chooseLocationLabel { get; set; }

		[Outlet]
		AppKit.NSButton dontSaveButton { get; set; }

		[Outlet]
		AppKit.NSButton moreOptionsButton { get; set; }

		[Outlet]
		AppKit.NSTextField projectNameLabel { get; set; }

		[Outlet]
		AppKit.NSTextField projectNameTextField { get; set; }

		[Outlet]
		AppKit.NSButton saveButton { get; set; }
		#endregion
		/// <summary>
		/// Disposes each outlet that is still set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (projectNameLabel != null) {
				projectNameLabel.Dispose ();
				projectNameLabel = null;
			}

			if (chooseLocationLabel != null) {
				chooseLocationLabel.Dispose ();
				chooseLocationLabel = null;
			}

			if (projectNameTextField != null) {
				projectNameTextField.Dispose ();
				projectNameTextField = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (moreOptionsButton != null) {
				moreOptionsButton.Dispose ();
				moreOptionsButton = null;
			}

			if (dontSaveButton != null) {
				dontSaveButton.Dispose ();
				dontSaveButton = null;
			}

			if (saveButton != null) {
				saveButton.Dispose ();
				saveButton = null;
			}
		}
	}
}
