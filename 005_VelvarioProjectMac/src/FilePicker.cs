/*
 * Shows a modal window for browsing a cloud store, and uses it either to pick a project file to
 * open or to save the current project (or a dashboard XML stream) into a folder. AwakeFromNib
 * labels and wires the controls, then lists the root folder through ShowFolderContents.
 * ShowFolderContents refills the shared files list, pushes the folder onto breadcrumbs, and feeds
 * both the table (FileDataSource) and the grid (NSCloudItem wrappers). The open button either
 * fetches the selected file into chosenItem or uploads the data, overwriting a same-named file
 * after confirmation or creating a new one in the folder on top of breadcrumbs. Callers set
 * displayAsSavePicker, dashboardMode, mppFile and fileNameFromSaveFor before the window loads,
 * then call showDialog and read chosenItem and signedOut once it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using AppKit;
using Foundation;
using PrinoZa;
using Velvario.ProjectMac;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using WebKit;
using System.Globalization;
using CoreGraphics;
using System.Text;

namespace Velvario.ProjectMac
{
    public partial class FilePicker : NSWindowController
    {
		#region Objective-C required Code Section. Don't modify, not even position

            #region Properties

            /// <summary>
            /// When true, AwakeFromNib shows the file name field and renames the open button to
            /// Save, and the open handler uploads data instead of fetching the selection.
            /// </summary>
            public bool displayAsSavePicker = false;
            //Should the logic be to save an spp XML or a MPP
            public bool dashboardMode = false;
            /// <summary>
            /// In dashboard mode the open handler uploads this stream in place of serialising
            /// mppFile, rewinding it to position 0 first, so it must be set whenever dashboardMode
            /// is true.
            /// </summary>
            public MemoryStream dashboardStream = null;

            /// <summary>
            /// Result read by the caller after the dialog ends; it stays null on cancel or sign-out
            /// and is set back to null when creating a new file throws.
            /// </summary>
            public CloudFileData chosenItem = null;
            CloudStorageConsumer consumer;
            /// <summary>
            /// Static, so the value is shared by all instances and the most recently constructed
            /// picker decides it.
            /// </summary>
            static public bool CanDeleteFiles = false;

            /// <summary>
            /// Current folder listing, including the ".." entry and sorted; list row numbers index
            /// straight into it, and the save path scans it for a name clash.
            /// </summary>
            List<CloudItem> files;
            public MPPFile mppFile;
            /// <summary>
            /// The top is the folder on screen; ShowFolderContents pushes every folder it shows, so
            /// going back up needs two pops.
            /// </summary>
            public Stack<CloudItem> breadcrumbs = new Stack<CloudItem>();
            //breadcrumbs helps to drive the breadcrumb local logic and the breadcrumb string
            public bool signedOut;
            /// <summary>
            /// Document marked as unchanged and as coming from HPP after a successful cloud save.
            /// </summary>
            MyDocument _document = null;
            /// <summary>
            /// Prefilled save name; when set, the first listing keeps it in the field instead of
            /// clearing it.
            /// </summary>
            public string fileNameFromSaveFor = null;
            #endregion

            /// <summary>
            /// Loads the "FilePicker" nib; the outlets are not usable until the window has loaded
            /// and AwakeFromNib has run.
            /// </summary>
            public FilePicker(CloudStorageConsumer consumer, MyDocument document) : base("FilePicker")
            {
                // Reset here because the static flag would otherwise keep the value left by an
                // earlier picker.
                CanDeleteFiles = false;
                this.consumer = consumer;
                if ((consumer is Drive365Consumer) && AppDelegate.HPPMode)
                {
                    CanDeleteFiles = true;
                }
                _document = document;
            }

            #region Constructors
            // Called when created from unmanaged code
			public FilePicker(ObjCRuntime.NativeHandle handle) : base(handle)
			{
				Initialize();
			}
			// Called when created directly from a XIB file
			[Export("initWithCoder:")]
			public FilePicker(NSCoder coder) : base(coder)
			{
				Initialize();
			}

			// Shared initialization code
			void Initialize()
			{
			}
			#endregion

			/// <summary>
			/// Blocks in a modal loop until WindowWillClose calls StopModal, then hides the window;
			/// all configuration fields must be set before this call.
			/// </summary>
			public void showDialog()
			{
				NSApplication.SharedApplication.RunModalForWindow(Window);
				Window.OrderOut(this);
			}

			#endregion
			/// <summary>
			/// Ends the modal loop started in showDialog; each Close() in the handlers below
			/// reaches here, which is how control returns to the caller.
			/// </summary>
			[Export("windowWillClose:")]
			public void WindowWillClose(NSNotification notification)
			{
				NSApplication.SharedApplication.StopModal();
			}

			public override void WindowDidLoad()
			{
				base.WindowDidLoad();
                Tracking.Track_DialogOpened(GetType().Name);
			}

			public override void AwakeFromNib()
			{
				base.AwakeFromNib();
				Window.Center();
                // Open mode reads "Open from <cloud> - Choose document"; save mode uses the cloud
                // name and the Save As text with its ampersand removed.
                Window.Title = !displayAsSavePicker ? $"{AppDelegate.lang.HPVDictionary["kOpenFrom"]} {consumer.name} - {AppDelegate.lang.HPVDictionary["kChooseDocument"]}" : $"{consumer.name} - {MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFile_SaveAs"].ToString())}";

                openBtn.Title = MyDocument.GetRibbonText("kFile_Open");
                cancelBtn.Title = MyDocument.GetRibbonText("kCancel");
                signOutBtn.Title = MyDocument.GetRibbonText("kSignOut");
                gridBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/gridIcon.png");
                listBtn.Image = MacUtils.loadImageFromBundle("Images/FilePicker/listIcon.png");

                // Different OneDrive variants share one icon, e.g. "OneDrive Business" lowercases
                // to "onedrive business", starts with "onedrive", and loads
                // Images/FilePicker/onedrive.png.
                string cloudConsumerName = consumer.name.ToLower();
                if (cloudConsumerName.StartsWith("onedrive"))
                {
                    cloudConsumerName = "onedrive";
                }
                cloudIcon.Image = MacUtils.loadImageFromBundle($"Images/FilePicker/{cloudConsumerName}.png");


                cancelBtn.Activated += (sender, e) =>
                {
                    Close();
                };

                breadcrumbsLabel.StringValue = "";

                // Sizes grid cells to six per row and about 2.5 rows per view, e.g. content width
                // 780 minus a 15-wide scroller gives 765/6 = 127.5 wide, and height 400 gives 160
                // tall.
                gridView.MaxItemSize = gridView.MinItemSize = new CGSize((gridView.EnclosingScrollView.ContentView.Bounds.Size.Width - gridView.EnclosingScrollView.VerticalScroller.Frame.Width) / 6, gridView.EnclosingScrollView.ContentView.Bounds.Height / 2.5);

                // Handles both open and save; every path that does not return early ends in
                // Close(), which ends the modal loop.
                openBtn.Activated += (sender, e) =>
                {
                    activityIndicator.StartAnimation(this);
                    if (!displayAsSavePicker)
                    {
                        // The visible view decides where the selection comes from: the grid uses
                        // the static FileCollectionViewItem.selectedItem, the list uses the
                        // selected row as an index into files.
                        if (!gridView.EnclosingScrollView.Hidden)
                            chosenItem = consumer.GetDocument(FileCollectionViewItem.selectedItem);
                        else if (!listView.EnclosingScrollView.Hidden)
                            chosenItem = consumer.GetDocument(files[(int)listView.SelectedRow]);
                    }
                    else
                    {
                        //A cloud has just been selected but has not yet a selected Subscription organization folder (Drive 365 case)
                        if ((consumer.name == "Drive365") && (UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId == null))
                        {
                            // A Drive365 save without an organisation folder first creates one,
                            // copies its id into the consumer's subscription data, then lists that
                            // folder.
                            UPSHelper.Instance.UPSCreateAndAssignDrive365OrganizationFolder();

                            if (consumer is Drive365Consumer drive365Consumer)
                            {
                                drive365Consumer.SubscriptionResponse.Drive365OrganizationFolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
                            }

                            var subscriptionOrgItem = new CloudItem
                            {
                                Id = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId,
                                Name = consumer.name,
                                isFolder = true
                            };
                            // Passing false keeps the typed name, and the call pushes the new
                            // folder so the breadcrumbs.Peek() calls below target it.
                            ShowFolderContents(subscriptionOrgItem, false);
                        }

                        // Cleared so the check after the loop can tell whether the overwrite
                        // branch produced a result.
                        chosenItem = null;
                        MemoryStream ms = new MemoryStream();
                        string saveFileName = fileNameSaveField.StringValue;
                        // ProjectConsumer targets get no .mpp suffix and also pass the
                        // empty-folder check further down.
                        bool isAnEcf = consumer is ProjectConsumer;
                        if (dashboardMode)
                        {
                            ms = dashboardStream;
                            ms.Position = 0;


                            // The suffix check ignores case, so "Plan.XML" is kept as is while
                            // "Plan" becomes "Plan.xml".
                            if (!saveFileName.EndsWith(".xml", true, CultureInfo.CurrentCulture))
                                saveFileName += ".xml";
                        }
                        else
                        {
                            // The save activity is recorded before Save is called.
                            mppFile.UserActivityHistory.AddSaveActivity("mpp", consumer.name);
                            mppFile.Save(ms, "MPP");
                            // Rewound because Save leaves the position at the end and the upload
                            // reads the stream from its current position.
                            ms.Position = 0;

                            if (!saveFileName.EndsWith(".mpp", true, CultureInfo.CurrentCulture) && !isAnEcf)
                                saveFileName += ".mpp";
                        }
                        bool saveStatus = true;

                        var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;

                        // Name matching trims and ignores case, so " plan.MPP" clashes with
                        // "Plan.mpp"; only the first match is handled because of the break.
                        foreach (var iterator in files)
                        {
                            if (iterator.Name.Trim().Equals(saveFileName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                try
                                {
                                    // In Drive365 HPP mode a file held by another user cannot be
                                    // overwritten; the holder's name is shown and the handler
                                    // returns with the picker still open.
                                    if ((consumer.name == "Drive365") && AppDelegate.HPPMode)
                                    {
                                        appDelegate.Drive365OnlineUsersClientInstance.Credentials = ((Drive365Consumer)consumer).Credentials;

                                        if (!appDelegate.Drive365OnlineUsersClientInstance.CanConnect(iterator.Id))
                                        {
                                            string connectedUsername = appDelegate.Drive365OnlineUsersClientInstance.GetConnectedUser(iterator.Id);

                                            (NSApplication.SharedApplication.Delegate as AppDelegate).ShowProjectOpenedInExclusiveModeDialog(connectedUsername);

                                            return;
                                        }
                                    }

                                    var alert = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Informational,
                                        InformativeText = iterator.Name + " " + Global.lang.HPVDictionary["kFile_NameAlreadyExists"],
                                        MessageText = "Confirm Save as",
                                    };
                                    alert.AddButton("Yes");
                                    alert.AddButton("No");
                                    // Only the first button (Yes) goes on to overwrite; any other
                                    // answer returns and leaves the picker open so another name
                                    // can be chosen.
                                    int response = (int)alert.RunModal();
                                    if (response != (int)NSAlertButtonReturn.First)
                                    {
                                        /*If return value is NSAlertSecondButtonReturn, we respect the (default) cancel button logic
                                         */
                                        return;
                                    }
                                    CloudItem newSpItem = null;
                                    // The Google Drive token is refreshed before the upload
                                    // whenever TokenIsOk reports it is no longer valid.
                                    if ((consumer is GoogleDriveConsumer) && !consumer.TokenIsOk())
                                    {
                                        AppDelegate.SetGoogleDriveToken(consumer);
                                    }
                                    if (dashboardMode)
                                    {
                                        // Dashboard uploads pass the application/xml MIME type;
                                        // project uploads pass null.
                                        newSpItem = consumer.SaveOverwriteDocument(ms, iterator.Id, "application/xml");
                                    }
                                    else
                                    {
                                        newSpItem = consumer.SaveOverwriteDocument(ms, iterator.Id, null);
                                    }
                                    chosenItem = new CloudFileData { cloudItem = newSpItem };
                                    // After a successful overwrite, the document counts as
                                    // unchanged and as an HPP file.
                                    _document.ChangesWereMade = false;
                                    _document.mppFile.IsFromHPP = true;

                                }
                                catch (Exception ex)
                                {
                                    // A failed overwrite shows the message and closes the picker
                                    // at once, without the connection steps that follow a new-file
                                    // save.
                                    saveStatus = false;
                                    ErrorHandler.ShowMessage(ex.Message, NSAlertStyle.Informational);

                                    Close();
                                    return;
                                }
                                break;
                            }
                        }
                        if (chosenItem == null)
                        {
                            // OneDrive's shared-with-me view and remote folders are refused as
                            // save targets; the alert returns without closing, so the user can
                            // choose another folder.
                            if ((consumer is OneDriveConsumer) && (breadcrumbs.Peek().Id == "drive/sharedWithMe" || breadcrumbs.Peek().Id.StartsWith("remote", StringComparison.InvariantCultureIgnoreCase)))
                            {

                                var alert = new NSAlert()
                                {
                                    MessageText = MyDocument.GetRibbonItemText("kFile_SaveFolderNotValid_Short", 15)
                                };
                                alert.RunModal();
                                return;
                            }

                            //Raw save
                            chosenItem = new CloudFileData { cloudItem = new CloudItem { cloudConsumer = breadcrumbs.Peek().cloudConsumer, Name = saveFileName, FullPath = breadcrumbs.Peek().Id } };
                            // chosenItem was preset with the target name and folder path; below it
                            // is replaced by the upload result, or set to null on failure.
                            try
                            {
                                if (consumer is ProjectConsumer projectConsumer)
                                {
                                    // The project consumer is given the file's ECF before it
                                    // saves.
                                    projectConsumer.ecf = mppFile.ECF;
                                }
                                // An empty folder Id is refused unless the target is a
                                // ProjectConsumer; the non-short-circuit | yields the same result
                                // here because both operands are plain bool reads.
                                if ((breadcrumbs.Peek().Id != "") | isAnEcf)
                                {

                                    CloudItem newSpItem = null;
                                    if ((consumer is GoogleDriveConsumer) && !consumer.TokenIsOk())
                                    {
                                        AppDelegate.SetGoogleDriveToken(consumer);
                                    }
                                    if (dashboardMode)
                                    {
                                        // Creates the file in the folder on top of breadcrumbs,
                                        // using the name with any suffix already added.
                                        newSpItem = consumer.SaveCreateDocument(ms, saveFileName, "application/xml", breadcrumbs.Peek().Id);
                                    }
                                    else
                                    {
                                        newSpItem = consumer.SaveCreateDocument(ms, saveFileName, null, breadcrumbs.Peek().Id);
                                    }

                                    chosenItem = new CloudFileData { cloudItem = newSpItem };
                                    //Document owns the cloudFileData reference and not the FilePicker dialog. After a successful save its always OK  
                                    //user has loaded (created) a file from the cloud, therefore can start tracking changes
                                    _document.ChangesWereMade = false;
                                    _document.mppFile.IsFromHPP = true;
                                }
                                else
                                {
                                    var alert = new NSAlert()
                                    {
                                        MessageText = MyDocument.GetRibbonItemText("kFile_SaveFolderNotValid_Short", 15)
                                    };
                                    alert.RunModal();
                                    return; //Avoid closing FilePicker dialog
                                }
                            }
                            catch (Exception ex)
                            {
                                // On failure chosenItem is set to null so the caller sees no
                                // result; the picker still closes after the connection steps
                                // below.
                                saveStatus = false;
                                chosenItem = null;
                                ErrorHandler.ShowError(nameof(FilePicker), "openBtn.Activated", ex);
                            }
                            //stopping long poll conection
                            if ((_document != null) && (_document.fileLocation != null) && (_document.fileLocation.cloudConsumer) != null && ((_document.fileLocation.cloudConsumer).ToLower() == "drive365") && (_document.fileLocation.Id != null))
                            {
                                // Stops the long-poll connection for the document's previous
                                // Drive365 file; this runs whether or not the new save succeeded.
                                appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequests(new HashSet<string>() { _document.fileLocation.Id });
                            }

                            //the running logic must get to that point and have created a cloudFileNewItem
                            if (saveStatus && chosenItem.cloudItem != null && (chosenItem.cloudItem.cloudConsumer == "Drive365") && AppDelegate.HPPMode)
                            {
                                // Only after a successful Drive365 HPP save is the new file
                                // registered with the online-users client, and the global flag
                                // records that a connection was sent.
                                appDelegate.Drive365OnlineUsersClientInstance.SendConnectingRequests(chosenItem.cloudItem.Id);
                                AppDelegate.ExclusiveModeConnectionWasSent = true;
                            }
                        }
                    }
                    Close();
                };

                // Styles the sign-out button as a centred, underlined link in the app's link
                // colour.
                signOutBtn.AttributedTitle = new NSAttributedString(signOutBtn.Title, signOutBtn.Font, AppDelegate.linkColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center});
                signOutBtn.Alignment = NSTextAlignment.Center;
                signOutBtn.Activated += (sender, e) =>
                {
                    // When offline, all remote and local sign-out steps are skipped, but the
                    // picker still reports signedOut and closes.
                    if (MacUtils.isInternetAvailable(false))
                    {
                        string logoutEndpoint = "";
                        if (consumer is OneDriveConsumer oneDriveConsumer)
                        {
                            // OneDrive uses its own logout endpoint variant; every other consumer
                            // uses the generic one.
                            logoutEndpoint = oneDriveConsumer.GetLogOutEndpointWithoutBusinessReset();
                        }
                        else
                        {
                            logoutEndpoint = consumer.GetLogOutEndpoint();
                        }

                        try
                        {
                            // Loads the logout page in a WebView so WebKit's session is affected;
                            // any error is ignored.
                            WebView wv = new WebView();
                            wv.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(logoutEndpoint)));
                        }
                        catch (Exception) { }

                        // Also calls the endpoint with a plain GET; the body is read fully and
                        // discarded, and any error is ignored.
                        WebRequest request = WebRequest.Create(logoutEndpoint);
                        request.Method = "GET";
                        try
                        {
                            StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream());
                            int count = sr.ReadToEnd().Count();
                        }
                        catch (Exception) { }


                        if (consumer is OneDriveConsumer)
                        {
                            //delete cookies
                            foreach (var it in NSHttpCookieStorage.SharedStorage.CookiesForUrl(new NSUrl(this.consumer.config.authorizeUri)))
                            {
                                // Removes every stored cookie for the OneDrive authorize URI.
                                NSHttpCookieStorage.SharedStorage.DeleteCookie(it);
                            }
                        }

                        // Dropbox is skipped entirely, as the inline comment notes.
                        if (!(consumer is DropboxConsumer))// No tokens, nothing to do
                        {
                            if (consumer is BoxConsumer)
                            {
                                // Box sign-out deletes the token saved in user defaults under
                                // "boxToken".
                                NSUserDefaults.StandardUserDefaults.RemoveObject("boxToken");
                            }
                            else if (consumer is GoogleDriveConsumer)
                            {
                                //delete cookies
                                foreach (var it in NSHttpCookieStorage.SharedStorage.CookiesForUrl(new NSUrl(consumer.config.authorizeUri)))
                                {
                                    NSHttpCookieStorage.SharedStorage.DeleteCookie(it);
                                }
                            }
                            else if (consumer is OneDriveConsumer)
                            {
                            }
                            else if (consumer is Drive365Consumer)
                            {
                                (this.consumer as Drive365Consumer).SignOut();
                            }
                        }
                    }
                    // Set even when offline, so the caller always learns that sign-out was
                    // requested.
                    signedOut = true;
                    Close();
                };

                // Routes list selection changes to the method exported as "selectionChanged"
                // below.
                NSNotificationCenter.DefaultCenter.AddObserver(this, new ObjCRuntime.Selector("selectionChanged"), NSTableView.SelectionDidChangeNotification, listView);

                // Switches to the list view; the open button is disabled when the list has no
                // selection but is not re-enabled when it has one.
                listBtn.Activated += (sender, e) =>
                {
                    gridView.EnclosingScrollView.Hidden = true;
                    listView.EnclosingScrollView.Hidden = false;
                    listBtn.Cell.BackgroundColor = NSColor.FromCalibratedWhite(1, 0.5f);
                    gridBtn.Cell.BackgroundColor = Window.BackgroundColor;
                    if (listView.SelectedRow < 0)
                    {
                        openBtn.Enabled = false;
                    }
                };

                // The grid is the default view, so its button starts highlighted.
                gridBtn.Cell.BackgroundColor = NSColor.FromCalibratedWhite(1, 0.5f);

                gridBtn.Activated += (sender, e) =>
                {
                    listView.EnclosingScrollView.Hidden = true;
                    gridView.EnclosingScrollView.Hidden = false;
                    gridBtn.Cell.BackgroundColor = NSColor.FromCalibratedWhite(1, 0.5f);
                    listBtn.Cell.BackgroundColor = Window.BackgroundColor;
                    if (gridView.SelectionIndexes.Count == 0)
                    {
                        openBtn.Enabled = false;
                    }
                };

                // For Drive365 the root is the subscription's organisation folder, which may be
                // null; ShowFolderContents then shows an empty listing.
                string rootFolder = consumer.getRootFolderId();

                if (consumer is Drive365Consumer)
                {
                    rootFolder = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
                }

                // A ProjectConsumer is given the global MPP before anything is listed.
                if (consumer is ProjectConsumer)
                {
                    (consumer as ProjectConsumer).global = (AppDelegate.GetGlobalMPP());
                }
                var rootItem = new CloudItem
                {
                    Id = rootFolder,
                    Name = consumer.name,
                    isFolder = true
                };
                if (displayAsSavePicker)
                {
                    fileNameSaveField.Hidden = false;
                    openBtn.Title = MyDocument.GetRibbonText("kFile_Save");
                    // In save mode, Save is enabled only while the name field holds text other
                    // than whitespace.
                    fileNameSaveField.Changed += (sender, e) =>
                        openBtn.Enabled = !String.IsNullOrWhiteSpace(fileNameSaveField.StringValue);
                }

                if (fileNameFromSaveFor != null)
                {
                    //showed when required from menu save as
                    fileNameSaveField.StringValue = fileNameFromSaveFor;

                }

                // The first listing clears the name field only when no prefilled name was given.
                ShowFolderContents(rootItem, fileNameFromSaveFor == null);
			}

			/// <summary>
			/// Replaces the listing with the contents of folderItem, pushes it onto breadcrumbs,
			/// and rebinds both views to the new files list.
			/// </summary>
			public void ShowFolderContents(CloudItem folderItem, bool shouldResetTextField = true)
			{
				// Selections are cleared and open is disabled first, so no stale index can point
				// into the new list.
				listView.DeselectAll(this);
				gridView.SelectionIndexes = new NSIndexSet();
				openBtn.Enabled = false;
				activityIndicator.StartAnimation(this);
				// A folder with a null Id shows as empty but is still pushed onto breadcrumbs.
				if (folderItem.Id == null)
				{
					files = new List<CloudItem>();
				}
                else
				{
                    // Drive365 in dashboard mode lists only XML files; every other case lists MPP
                    // and XML files.
                    if ((consumer.name == "Drive365") && dashboardMode)
                    {
                        files = consumer.ListFilesInFolder(folderItem.Id, new string[] { ".XML" });
                    }
                    else if (consumer.name == "Drive365")
                    {
                        files = consumer.ListFilesInFolder(folderItem.Id, new string[] { ".MPP", ".XML" });
                    }
                    else
                    {
                        files = consumer.ListFilesInFolder(folderItem.Id, new string[] { ".MPP", ".XML" });
                    }
				}

                if (shouldResetTextField)
                {
                    fileNameSaveField.StringValue = "";
                }
                else
                {
                    // When the name is kept, Save is enabled only if the field is not blank.
                    this.openBtn.Enabled = !String.IsNullOrWhiteSpace(this.fileNameSaveField.StringValue);
                }


				//Breadcrumbs block: this method can be called recursively
                if (breadcrumbs.Count > 0)
                {
                    // The ".." entry carries the parent's Id, which is still the top of the stack
                    // because the new folder is pushed only afterwards; the root gets no ".."
                    // entry.
                    files.Insert(0, new CloudItem { Name = "..", Id = breadcrumbs.Peek().Id, isFolder = true });
                }
                breadcrumbs.Push(folderItem);

				// Folders come before files, and each group is ordered by name, e.g. [b.mpp,
				// Docs/, a.mpp] becomes [Docs/, a.mpp, b.mpp].
				files.Sort((x, y) => x.isFolder == y.isFolder ? string.Compare(x.Name, y.Name) : (x.isFolder ? -1 : 1));

				// The list and the grid share the same sorted list, so row i and grid item i both
				// refer to files[i].
				listView.DataSource = new FileDataSource(files);
				listView.ReloadData();

				NSObject[] items = new NSObject[files.Count];
				for (int i = 0; i < files.Count; i++)
					items[i] = new NSCloudItem { cloudItem = files[i] };
				gridView.Content = items;

				RefreshBreadcrumbs();
				activityIndicator.StopAnimation(this);
			}

            public NSTableView ListView => listView;

            /// <summary>
            /// Runs on every list selection change; a negative row, as after DeselectAll, is
            /// ignored.
            /// </summary>
            [Export("selectionChanged")]
			public void SelectionDidChangeNotification()
            {
                if (listView.SelectedRow < 0)
                {
                    return;
                }

                var selectedItem = files[(int)listView.SelectedRow];
                // Selecting a folder opens it at once; no extra click is needed.
                if (selectedItem.isFolder)
                {
                    if (selectedItem.Name == "..")
                    {
                        // Pops the current folder, then pops its parent and shows it again, and
                        // ShowFolderContents pushes it back; e.g. [root, A, B] with B on top
                        // becomes [root, A].
                        breadcrumbs.Pop();
                        ShowFolderContents(breadcrumbs.Pop(), true);
                    }
                    else
                        ShowFolderContents(selectedItem);
                }
                else
                {
                    // Selecting a file enables the button and copies its name into the save field,
                    // so Save overwrites that file after confirmation.
                    openBtn.Enabled = listView.SelectedRow >= 0;
                    fileNameSaveField.StringValue = selectedItem.Name;
                }
            }

			void RefreshBreadcrumbs()
			{
				// ToArray returns the stack top first, so the loop runs backwards to build a
				// root-first path, e.g. "Drive365\Plans\".
				var breadcrumbText = new StringBuilder();
				var breadcrumbsListContent = breadcrumbs.ToArray();
				for (int i = breadcrumbsListContent.Length - 1; i >= 0; i--)
				{
					breadcrumbText.Append(breadcrumbsListContent[i].Name).Append(@"\");
				}
				breadcrumbsLabel.StringValue = breadcrumbText.ToString();
			}

            //delete a selected file. Only Drive 365 suppots deleting files.
            public void DeleteFile(CloudItem cloudItem)
            {
                // Deletion happens only for Drive365 consumers and only after the user confirms
                // with the first button; other consumers are silently ignored.
                try
                {
                    if (consumer is Drive365Consumer)
                    {
                        var alert = new NSAlert()
                        {
                            MessageText = string.Format(MyDocument.GetRibbonText("kDrive365_DeleteFilePrompt"), cloudItem.Name)
                        };
                        alert.AddButton(MyDocument.GetRibbonText("kBool_yes"));
                        alert.AddButton(MyDocument.GetRibbonText("kBool_no"));

                        int response = (int)alert.RunModal();
                        if (response == (int)NSAlertButtonReturn.First)
                        {
                            ((Drive365Consumer)consumer).DeleteFile(cloudItem);
                            // Pops the current folder and shows it again, which pushes it back and
                            // refreshes the listing without the deleted file.
                            ShowFolderContents(breadcrumbs.Pop());
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandler.ShowError(nameof(FilePicker), nameof(DeleteFile), ex);
                }
            }

            #region Data Source

            /// <summary>
            /// Table source over the same files list: the first column shows an icon, every other
            /// column shows the item name.
            /// </summary>
            internal class FileDataSource : NSTableViewDataSource
            {
                public List<CloudItem> files;

                public FileDataSource(List<CloudItem> files)
                {
                    this.files = files;
                }

                public override nint GetRowCount(NSTableView tableView)
                {
                    return files.Count;
                }

				public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
				{
					if (tableColumn == tableView.TableColumns()[0])
					{
						// Folders get the folder icon and every other entry gets the MPP icon, XML
						// files included.
						return (files[(int)row].isFolder ? MacUtils.loadImageFromBundle("Images/FilePicker/folderIcon.png") : MacUtils.loadImageFromBundle("Images/FilePicker/mppIcon.png"));
					}
					return new NSString(files[(int)row].Name);
				}
            }

            #endregion
    }

    /// <summary>
    /// Wraps a CloudItem in an NSObject so it can be placed in the grid's Content array.
    /// </summary>
    internal class NSCloudItem : NSObject
    {
        public CloudItem cloudItem;

        public NSCloudItem()
        {
        }

        /// <summary>
        /// Constructor used when the runtime creates the managed wrapper around an existing native
        /// object.
        /// </summary>
        public NSCloudItem(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }
    }
}
