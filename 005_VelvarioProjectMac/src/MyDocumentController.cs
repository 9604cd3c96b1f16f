/*
 * Acts as the application's NSDocumentController: it receives custom links, wires most
 * document-related menu items to the current MyDocument, and controls how documents are created
 * and added. A get-URL Apple event registered in AwakeFromNib reaches HandleGetURLEvent, which
 * passes the link text to InitiateOpenFromCustomUrl; that method signs the user in if needed, then
 * opens a shared, cloud or new project through AppDelegate. The menu handlers attached in
 * AwakeFromNib look up CurrentDocument on each click, so they act on whichever document is
 * frontmost at that moment. BeginOpenPanel and MakeDocument share the
 * _nextDocumentWillBeNewFromExisting flag, which turns the next opened file into an untitled copy.
 * MakeUntitledDocument fills new documents from a per-language template, and AddDocument may
 * close, or offer to close, an idle earlier document before the new one is registered.
 */
using System;
using System.IO;
using AppKit;
using CollaborationService.Shared;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.CustomAlerts;
using SolroTro.Funks;
using Velvario.ProjectMac.VelvarioTracking;
using Microsoft.AppCenter.Analytics;
using SolroTro;
using SolroTro.Util;
using SolroTro.src.Models.Share;
using System.Collections.Generic;
using System.Linq;

namespace Velvario.ProjectMac {
	/// <summary>
	/// Registered with the Objective-C runtime under this exact name, which lets the main nib
	/// instantiate this class as the shared document controller and bind the outlets declared
	/// below.
	/// </summary>
	[Register("MyDocumentController")]
	public class MyDocumentController : NSDocumentController {
		#region Computed Properties
		/// <summary>
		/// Read-only accessors that let code outside the controller reach the nib-bound menu items.
		/// Each one returns whatever the backing outlet holds, which is null after
		/// ReleaseDesignerOutlets has run.
		/// </summary>
		public NSMenuItem PrintButton {
			get {
				return this.printMenuButton;
			}
		}
		public NSMenuItem CutMenuItem {
			get {
				return this.cutMenuItem;
			}
		}
		public NSMenuItem SaveMenuItem {
			get {
				return this.saveMenuItem;
			}
		}
		public NSMenuItem UndoMenuItem {
			get {
				return this.undoMenuItem;
			}
		}
		public NSMenuItem ReplaceMenuItem {
			get {
				return this.replaceMenuItem;
			}
		}
		public NSMenuItem RedoMenuItem {
			get {
				return this.redoMenuItem;
			}
		}
		public NSMenuItem CopyMenuItem {
			get {
				return this.copyMenuItem;
			}
		}
		public NSMenuItem PasteMenuItem {
			get {
				return this.pasteMenuItem;
			}
		}
		public NSMenuItem DeleteMenuItem {
			get {
				return this.deleteMenuItem;
			}
		}
		public NSMenuItem FindMenuItem {
			get {
				return this.findMenuItem;
			}
		}
		public NSMenuItem IndentMenuItem {
			get {
				return this.indentMenuItem;
			}
		}
		public NSMenuItem OutdentMenuItem {
			get {
				return this.outdentMenuItem;
			}
		}
		public NSMenuItem FillMenuItem {
			get {
				return this.fillMenuItem;
			}
		}
		public NSMenuItem FillDownMenuItem {
			get {
				return this.fillDownMenuItem;
			}
		}
		public NSMenuItem FillUpMenuItem {
			get {
				return this.fillUpMenuItem;
			}
		}
		public NSMenuItem ProjectInfoMenuItem {
			get {
				return this.projectInfo;
			}
		}
		public NSMenuItem InsertMenuItem {
			get {
				return this.insertMenuItem;
			}
		}
		public NSMenuItem SortMenuItem {
			get {
				return this.sortMenuItem;
			}
		}
		public NSMenuItem TableMenuItem {
			get {
				return this.tableMenuItem;
			}
		}
		public NSMenuItem FilterMenuItem {
			get {
				return this.filterMenuItem;
			}
		}
		public NSMenuItem TimescaleMenuItem {
			get {
				return this.timescaleMenuItem;
			}
		}
		public NSMenuItem InsertColumnMenuItem {
			get {
				return this.insertColumnMenuItem;
			}
		}
		public NSMenuItem HideColumnMenuItem {
			get {
				return this.hideColumnMenuItem;
			}
		}
		public NSMenuItem OptionsMenuItem {
			get {
				return this.optionsMenuItem;
			}
		}
		public NSMenuItem SelectAllMenuItem {
			get {
				return this.selectAllMenuItem;
			}
		}
		/// <summary>
		/// Unlike most accessors above, this one and the next four read the outlet without "this.".
		/// The behaviour is the same.
		/// </summary>
		public NSMenuItem TaskResourceInformationMenuItem {
			get {
				return taskResInformationMenuItem;
			}
		}
		public NSMenuItem AssignResourcesMenuItem {
			get {
				return assignResourcesMenuItem;
			}
		}
		public NSMenuItem LinkTasksMenuItem {
			get {
				return linkTasksMenuItem;
			}
		}
		public NSMenuItem UnlinkTasksMenuItem {
			get {
				return unlinkTasksMenuItem;
			}
		}
		public NSMenuItem GoToMenuItem {
			get {
				return goToMenuItem;
			}
		}
		public NSMenuItem PageSetupButton {
			get {
				return this.pageSetupMenuItem;
			}
		}
		public NSMenuItem ExportToPDFButton {
			get {
				return this.exportToPDFMenuItem;
			}
		}
		public NSMenuItem ExportToImageButton {
			get {
				return this.exportToImageMenuItem;
			}
		}
		public NSMenuItem ExportToExcelButton {
			get {
				return this.exportToExcelMenuItem;
			}
		}
		#endregion

		/// <summary>
		/// Set to true each time InitiateOpenFromCustomUrl handles a link. Nothing in this class
		/// sets it back to false.
		/// </summary>
		public bool OpenFromProtocol;

		private bool firstTime = true;
		/// <summary>
		/// Armed inside the open-panel callback and consumed by the next MakeDocument call, so only
		/// one document created from that panel's result is turned into an untitled copy.
		/// </summary>
		private bool _nextDocumentWillBeNewFromExisting;

		/// <summary>
		/// Read once, when BeginOpenPanel starts, to decide whether the panel's selection should
		/// become a new project based on the chosen file.
		/// </summary>
		public bool OpenNewFromExisting;
		
		public MyDocumentController() : base() {
		}

		/// <summary>
		/// Used by the runtime when it wraps an existing native instance of this controller.
		/// </summary>
		public MyDocumentController(NativeHandle handle) : base(handle) {
		}

		/// <summary>
		/// Used when the controller is unarchived, as happens when it comes from the nib.
		/// </summary>
		public MyDocumentController(NSCoder coder) : base(coder) {
		}

		/// <summary>
		/// Target of the Apple event handler installed in AwakeFromNib for the Internet/GetUrl
		/// event, so the selector string must match the one used there exactly.
		/// </summary>
		[Export("handleGetURLEvent:withReplyEvent:")]
		void HandleGetURLEvent(NSAppleEventDescriptor descriptor, NSAppleEventDescriptor replyEvent)
		{
			// The direct-object keyword is built from its four-character code by packing each
			// character into one byte, the first character in the high byte. Each '-' is 0x2D, so
			// the result is 0x2D2D2D2D.
			string fourChars = "----";
			uint keyDirectObject = 
				(uint) fourChars [0] << 24
				| (uint) fourChars [1] << 16
				| (uint) fourChars [2] << 8
				| fourChars [3];

			// The direct parameter carries the link text. A null or empty value is ignored, so an
			// event without a usable link opens nothing.
			var val = descriptor.ParamDescriptorForKeyword(keyDirectObject).StringValue;
			if (val != null && !val.Equals(string.Empty)) {
				InitiateOpenFromCustomUrl(val);
			}
		}
		
		/// <summary>
		/// Handles a custom-scheme link. It brings the app forward, makes sure a document window
		/// exists, requires a signed-in user, then reads the "type" and "data" parameters to choose
		/// between opening a share, opening a portal project or starting a new project.
		/// </summary>
		public void InitiateOpenFromCustomUrl(string url)
		{
			// Activation comes first so that any sign-in prompt or alert shown below appears in
			// front of other apps.
			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);

			OpenFromProtocol = true;

			// When no document is open, a blank project is created first, so later dialogs and
			// opens have a document window to work with.
			if (Documents.Count () == 0) {
				(NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
			}

			// Check that user is logged in before executing custom protocol related operations.
			if (!UPSHelper.Instance.IsLoggedIn()) {
				// A single sign-in attempt is made. If the user is still not logged in afterwards,
				// the link is dropped without any message.
				UPSHelper.Instance.SignIn();

				if (!UPSHelper.Instance.IsLoggedIn()) {
					return;
				}
			}

			// Links can arrive HTML-encoded, for example "&amp;" between parameters. The link is
			// decoded before validation so the parameter lookups see plain separators.
			url = System.Web.HttpUtility.HtmlDecode(url);
			// Invalid links are dropped silently, before any parameter is read.
			if (!CustomProtocolUtils.IsUrlValid(url)) {
				return;
			}


			// The type is lowercased, so "Share" and "share" select the same case. It is read
			// before the try block so the catch handler can still report it.
			var protocolType = CustomProtocolUtils.GetValueFromUrl(url, "type").ToLower();
			var jsonData = CustomProtocolUtils.GetValueFromUrl(url, "data");

			// Open project specified with custom protocol
			try {
				switch (protocolType) {
					case "share": {
							// Share links carry JSON data that is parsed into a model. An
							// individual share targets one recipient and is opened from cloud
							// storage, while any other share is opened through a file-id URL.
							ShareProtocolDataModel model = CustomProtocolUtils.ProcessData(jsonData);
							if (CustomProtocolUtils.IsIndividualShare(model)) {
								var shareInfo = UPSHelper.Instance.GetSharedFileInfo(model.ExternalId);
								// Without share info or a cloud file id there is nothing to open,
								// so the method returns quietly.
								if (shareInfo == null || shareInfo.Drive365FileId == null) {
									return;
								}
								// Check that shared project is for current user
								if (!shareInfo.ToEmail.ToLower().Equals(UPSHelper.Instance.Email.ToLower())) {
									var secondAlert = new AlertWithHelpButton(MyDocument.GetRibbonText("kShare_Cant_Open_Title"), string.Format(MyDocument.GetRibbonText("kShare_AccessDenied"), UPSHelper.Instance.Email));
									// The help button opens an external link built by
									// ExternalFunkLinkBuilder.
									secondAlert.OnHelpClickAction += () => { MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(26)); };
									secondAlert.ShowDialog();

									return;
								}
								// The cloud item is built from the share's file id. The second
								// argument to OpenFromCloud is true here and in the open_project
								// case.
								var item = new PrinoZa.CloudItem() { cloudConsumer = "Drive365", Id = shareInfo.Drive365FileId };
								(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud(item, true);
								HTrack.TrackEvent(HTrack.Events.HPM_OpenIndividualShare);
							} else {
								// A collective share is opened through a query-style string. For
								// example, FileId 42 gives "mppFile=42".
								string exUrl = "mppFile=" + model.FileId;

								(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromUrl(exUrl);
								HTrack.TrackEvent(HTrack.Events.HPM_OpenCollectiveShare);
							}

							break;
						}

					case "open_project": {
							// The data parameter is parsed into a model whose FileId names the
							// cloud file to open.
							OpenProjectProtocolDataModel model = CustomProtocolUtils.GetOpenProjectModel(jsonData);
							var item = new PrinoZa.CloudItem() { cloudConsumer = "Drive365", Id = model.FileId };

							(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud(item, true);
							VelvarioTracking.HTrack.TrackEvent(HTrack.Events.HPM_OpenPortalProject);
							break;
						}
					case "new_project": {
							(NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
							VelvarioTracking.HTrack.TrackEvent(HTrack.Events.HPM_NewPortalProject);
							break;
						}
					// Any other type value opens nothing and is only reported to error tracking.
					default:
						Tracking.TrackError(new Exception("Open from custom protocol failed. Invalid protocol type : " + protocolType));
						break;
				}
			} catch (Exception e) {
				// Errors from parsing, lookups or opening are caught and reported together with
				// the decoded link and its type, so a bad link never reaches the caller.
				Tracking.TrackError(new Exception("Open from custom protocol failed", e), new Dictionary<string, string> {
					{ "CustomUrl", url },
					{ "ProtocolType", protocolType }
				});
			}
		}
		
		/// <summary>
		/// Runs after the nib has filled the outlets, which every line below depends on. It
		/// installs the get-URL event handler and attaches one Activated handler per menu item.
		/// </summary>
		public override void AwakeFromNib () {
			base.AwakeFromNib ();
			// Routes incoming get-URL Apple events to HandleGetURLEvent on this instance.
			NSAppleEventManager.SharedAppleEventManager.SetEventHandler (this, new Selector ("handleGetURLEvent:withReplyEvent:"), AEEventClass.Internet, AEEventID.GetUrl);

			// Each handler reads CurrentDocument at click time and casts it to MyDocument. Most of
			// them do nothing when no document is frontmost.
			sortMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null)
					new SortByWindow ((MyDocument)CurrentDocument).showDialog ();
			};

			filterMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new MoreFiltersWindow ((MyDocument)CurrentDocument).showDialog ();
				}
			};

			tableMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new MoreTablesWindow ((MyDocument)CurrentDocument).showDialog ();
				}
			};

			timescaleMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new TimescaleDialog(  (MyDocument)CurrentDocument, 1, true, null).showDialog ();
				}
			};

			projectInfo.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					((MyDocument)CurrentDocument).ShowProjectInfo();
				}
			};

			pageSetupMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					((MyDocument)CurrentDocument).ShowPageSetup(false, PageSetupTabs.View);
				}
			};

			// The insert, column, fill and indent handlers also check that the document has
			// assigned the matching delegate, and a null delegate turns the click into a no-op.
			insertMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).InsertAction != null) {
					((MyDocument)CurrentDocument).InsertAction();
				}
			};

			insertColumnMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).InsertColumnAction != null) {
					((MyDocument)CurrentDocument).InsertColumnAction();
				}
			};

			hideColumnMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).HideColumnAction != null) {
					((MyDocument)CurrentDocument).HideColumnAction();
				}
			};

			findMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					((MyDocument)CurrentDocument).ShowFindDialog();
				}
			};

			replaceMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					((MyDocument)CurrentDocument).ShowReplaceDialog();
				}
			};

			fillDownMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).FillDown != null) {
					((MyDocument)CurrentDocument).FillDown();
				}
			};

			fillUpMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).FillUp != null) {
					((MyDocument)CurrentDocument).FillUp();
				}
			};

			indentMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).IndentAction != null) {
					((MyDocument)CurrentDocument).IndentAction();
				}
			};

			outdentMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).OutdentAction != null) {
					((MyDocument)CurrentDocument).OutdentAction();
				}
			};

			// The report items below all open ReportsWindow, differing only in the report group
			// passed in.
			overviewMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgOverview, false).showDialog();
				}
			};

			currentActivitiesMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgCurrentActivities, false).showDialog();
				}
			};

			costsReportMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgCosts, false).showDialog();
				}
			};

			assignmentsReportMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgAssignments, false).showDialog();
				}
			};

			workloadReportMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgWorkload, false).showDialog();
				}
			};

			customReportMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					new MoreReportsWindow((MyDocument)CurrentDocument).showDialog();
				}
			};

			// Risk reporting goes through RiskBtn_Activated, which also handles rights and whether
			// risk management is enabled.
			riskReportMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					RiskBtn_Activated(sender, e);
				}
			};

			#region New Reports

			visualReportsMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null) {
					// In HPPMode, visual reports are gated by ShowBusinessPlanUpgrade. When that
					// returns true the dialog is not shown, and otherwise VisualReportsDialog
					// opens. Outside HPPMode the visual-reports group of ReportsWindow is used.
					if (AppDelegate.HPPMode) {
						
						if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_VisualReports)) {
							return;
						}
						
						VisualReportsDialog.Show((MyDocument)CurrentDocument);
					} else {
						new ReportsWindow((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgVisualReports, false).showDialog();
					}
				}
			};

			// The item stays hidden on systems older than the Catalina check in AppDelegate, which
			// also leaves its handler unreachable from the menu.
			if (!AppDelegate.IsCatalinaOrHigher) {
				visualReportsMenuItem.Hidden = true;
			}

			userActivityMenuItem.Activated += (object sender, EventArgs e) => {
				// The item's Enabled state is written to the console before the dialog opens.
				Console.WriteLine(userActivityMenuItem.Enabled);

				if (CurrentDocument != null) {
					new UserActivityHistoryDialog((MyDocument)CurrentDocument).showDialog();
				}
			};

#endregion

#region Import and Export files

			// Icons are loaded from the app bundle once, at nib load, for the export and import
			// items.
			exportToExcelMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportExcel.png");
			exportToImageMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportImage.png");
			exportToXMLMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportXml.png");
			exportToPDFMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportDashboard.png");
			exportToMPPMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportFile.png");
			exportToDashboardMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Team/ExportDashboard.png");

			importFromExcelMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/ImportExport/ImportExcel.png");
			importFromXMLMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/ImportExport/ImportXml.png");
			importFromSmartMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/ImportExport/ImportSmartSheet.png");
			importFromXMindMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/ImportExport/ImportXMind.png");
			importFromMindManagMenuItem.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/ImportExport/ImportMindManager.png");

			// Each import item requires a current document and a positive CheckRightsForFunc
			// result. It then hands off to AppDelegate, either to the Excel/CSV opener for the
			// current document or to the generic open-from-computer flow.
			importFromExcelMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel)) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenExcelCSVFiles((MyDocument)CurrentDocument);
				}
			};

			importFromXMLMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel)) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
				}
			};

			importFromSmartMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel)) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenExcelCSVFiles((MyDocument)CurrentDocument);
				}
			};

			importFromXMindMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel)) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
				}
			};

			importFromMindManagMenuItem.Activated += (object sender, EventArgs e) => {
				if (CurrentDocument != null && ((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.exportToExcel)) {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
				}
			};
			
			// Export and several later items use null-conditional calls, so they do nothing when
			// no document is open.
			exportToExcelMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportToExcel();
			};

			exportToImageMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportToImage();
			};

			exportToMPPMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportToMPP();
			};

			exportToPDFMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportToPDF();
			};

			exportToXMLMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportToXML();
			};

			exportToDashboardMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ExportDashboard();
			};

#endregion

			optionsMenuItem.Activated += (object sender, EventArgs e) => {
                ((MyDocument)CurrentDocument)?.ShowOptionsDialog(false);
			};

			// These two items call AppDelegate helpers directly and do not depend on any document
			// being open.
			projectViewerPlusMenuItemDebug.Activated += (object sender, EventArgs e) => {
                AppDelegate.FakeEditorPlusFor10Min();
			};

			fakeBusinessMenuItem.Activated += (object sender, EventArgs e) => {
                AppDelegate.FakeBusinessFor10Min();
			};

			// On the timeline screen, task information comes from the document's TaskInfoAction
			// delegate. On screens that implement INewScreen it comes from the screen control, and
			// on any other screen the click does nothing.
			taskResInformationMenuItem.Activated += (object sender, EventArgs e) => {
				var doc = CurrentDocument as MyDocument;
				if (doc != null) {
					if (doc.IsCurrentTimelineScreen()) {
						if (doc.TaskInfoAction != null) {
							doc.TaskInfoAction();
						}
					} else if (doc.CurrentScreen is INewScreen) {
						((INewScreen)doc.CurrentScreen).GetScreenControl().TaskInformation();
					}
				}
			};

			// Resource assignment exists only on INewScreen screens, and other screens ignore the
			// click.
			assignResourcesMenuItem.Activated += (object sender, EventArgs e) => {
				var doc = CurrentDocument as MyDocument;
				if (doc != null && doc.CurrentScreen is INewScreen) {
					((INewScreen)doc.CurrentScreen).GetScreenControl().SetAssignments();
				}
			};

			linkTasksMenuItem.Activated += (sender, e) => {
				((MyDocument)CurrentDocument)?.LinkAction?.Invoke();
			};

			unlinkTasksMenuItem.Activated += (sender, e) => {
				((MyDocument)CurrentDocument)?.UnlinkAction?.Invoke();
			};

			goToMenuItem.Activated += (sender, e) => {
				var doc = CurrentDocument as MyDocument;
				if (doc == null) {
					return;
				}

				// The Go To dialog receives both the document's project data and the document
				// itself.
				var goToDlg = new GoToDialog(doc.mppFile, doc);
				goToDlg.showDialog();
			};

			registerMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.ShowAccountPage();
			};

			sendAsAttachmentMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.SendEmailWithAttachment();
			};

			emailLinkMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.SendEmailLink();
			};

			shareLinkMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Ribbon);
			};

			// The backstage view is closed before sharing starts, and the click is tracked as
			// coming from the backstage share button.
			shareWithTeamMenuItem.Activated += (sender, e) =>  {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.share);
                ((MyDocument)CurrentDocument)?.CloseBackStage();
                ((MyDocument)CurrentDocument)?.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Ribbon);

            };

			infoMenuItem.Activated += (sender, e) =>  {
                ((MyDocument)CurrentDocument)?.SelectBackstagePage(BackStagePage.Info);
            };

			accountFileMenuItem.Activated += (sender, e) =>  {
                ((MyDocument)CurrentDocument)?.ShowAccountPage();
            };

			optionsFileMenuItem.Activated += (sender, e) =>  {
                ((MyDocument)CurrentDocument)?.ShowOptionsDialog(false);
            };

            compareMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.ShowCompareProjectsDialog();
            };
    
            dashboardMenuItem.Activated += (sender, e) => {
                ((MyDocument)CurrentDocument)?.ShowDashboardDialog();
            };
        }

		/// <summary>
		/// Shows the about window. It is bound to the "about:" action that the menu sends along the
		/// responder chain.
		/// </summary>
		[Action("about:")]
		void about(Foundation.NSObject sender)
		{
			AboutWindowVelvario aboutWin = new AboutWindowVelvario (false);
			aboutWin.showDialog ();
		}
		     

		/// <summary>
		/// Opens one of two online-help addresses in the default browser, chosen by
		/// AppDelegate.HPPMode.
		/// </summary>
		[Action("help:")]
		void help(Foundation.NSObject sender)
		{
			if (AppDelegate.HPPMode)
				NSWorkspace.SharedWorkspace.OpenUrl (new NSUrl ("https://www.scheduler-docs.example/onlinehelp/"));
			else
				NSWorkspace.SharedWorkspace.OpenUrl (new NSUrl ("http://desktop-docs.example/onlinehelp/mac/"));
		}


		/// <summary>
		/// Prints only when the document's rights allow printing, recording a print activity in the
		/// project's user history before handing off to the document's own PrintDocument.
		/// </summary>
		[Action("printDocument:")]
		void printDocument(Foundation.NSObject sender)
		{
			if (CurrentDocument == null) {
				return;
			}
			var doc = CurrentDocument as MyDocument;
			
			if (doc.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.print)) {
				doc.mppFile.UserActivityHistory.AddPrintActivity();
				CurrentDocument.PrintDocument(sender);
			}
		}

		#region Risk Button Action

		/// <summary>
		/// Shared by the risk report menu item. The document must have the risk-view right and the
		/// app must allow the risk feature.
		/// </summary>
		internal void RiskBtn_Activated (object sender, EventArgs e)
		{
			if (CurrentDocument != null && !((MyDocument)CurrentDocument).CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.riskViewScreen)) {
				return;
			}
			
			if (!AppDelegate.CanUseRiskFeature())
				return;
			// When risk management is off, an alert is shown whose callback calls this method
			// again, so all checks rerun after the user acts, and the report opens if risk
			// management is now enabled.
			if (!((MyDocument)CurrentDocument).mppFile.RiskManagement.Enabled) {
				RiskNotEnabledAlert vRNE = new RiskNotEnabledAlert ((MyDocument)CurrentDocument, delegate {
					RiskBtn_Activated (sender, e);
				});
				vRNE.showDialog ();
			}else
				new ReportsWindow ((MyDocument)CurrentDocument, CylaNex.rpGroups.rpgRisk, false).showDialog ();
		}
		#endregion

		

		/// <summary>
		/// Opens the file panel while remembering whether this panel is for a new-from-existing
		/// project, so a change to OpenNewFromExisting while the panel is up does not affect this
		/// result.
		/// </summary>
		public override void BeginOpenPanel(NSOpenPanel openPanel, NSArray inTypes, NSDocumentControllerOpenPanelResultHandler completionHandler)
		{
			// Clears any flag left from an earlier panel that never produced a document.
			_nextDocumentWillBeNewFromExisting = false;

			bool isPanelForNewFromExisting = OpenNewFromExisting;

			base.BeginOpenPanel(openPanel, inTypes, delegate (nint result) {
				// The flag is armed before the completion handler runs because that handler goes
				// on to create the chosen documents through MakeDocument, which reads and clears
				// the flag.
				if (isPanelForNewFromExisting) {
					_nextDocumentWillBeNewFromExisting = true;
				}
				completionHandler?.Invoke(result);

				// For ordinary opens, the current document's first window is brought forward once
				// the completion handler has run.
				if (!isPanelForNewFromExisting && CurrentDocument != null) {
					var doc = CurrentDocument as MyDocument;
					if (doc.WindowControllers.Length > 0) {
						doc.WindowControllers [0].ShowWindow (this);
					}
				}
			});
		}

		/// <summary>
		/// When the flag is armed, the file is loaded normally and then detached from its location,
		/// so the document behaves as untitled and a save asks for a new place.
		/// </summary>
		public override NSObject MakeDocument(NSUrl url, string typeName, out NSError outError)
		{
			if (_nextDocumentWillBeNewFromExisting) {
				// The flag is cleared before loading, so a failed load cannot leave it armed for
				// an unrelated later document.
				_nextDocumentWillBeNewFromExisting = false;
				var doc = base.MakeDocument(url, typeName, out outError) as MyDocument;
				if (doc == null) {
					return doc;
				}
				// DoNotTriggerFileWasSaved is raised only while the file URL and location path are
				// rewritten, then lowered again.
				doc.DoNotTriggerFileWasSaved = true;
				doc.FileUrl = null;
				// The location path is set to a fixed marker string instead of the source file's
				// path.
				doc.fileLocation.FullPath = "new_from_existing_project";
				doc.DoNotTriggerFileWasSaved = false;
				return doc;
			}
			return base.MakeDocument (url, typeName, out outError);
		}

		/// <summary>
		/// Every new untitled document is filled from a template chosen by UI language. For
		/// example, a ShortLanguage of "EN" gives "InitResources/starten.dat" under
		/// MPPFile.AppPath.
		/// </summary>
		public override NSObject MakeUntitledDocument (string typeName, out NSError error)
		{
			var result = base.MakeUntitledDocument (typeName, out error) as MyDocument;
			if (result == null) {
				return result;
			}
			// The path is escaped into URI form, so characters such as spaces become percent
			// escapes before NSUrl parses it.
			NSUrl url = new NSUrl (Uri.EscapeUriString ("file://" + MPPFile.AppPath + "InitResources/start" + AppDelegate.lang.ShortLanguage.ToLowerInvariant () + ".dat"));
			// IsNewFile and Methodology are set before ReadFromUrl, so the read already sees them.
			// An error from the read replaces any error from creation.
			result.IsNewFile = true;
			result.Methodology = AppDelegate.Methodology;
			result.ReadFromUrl (url, typeName, out error);
			return result;
		}

		/// <summary>
		/// Runs whenever a document joins the controller. The previous document's backstage is
		/// closed and idle documents may be closed before the new one is added.
		/// </summary>
		public override void AddDocument (NSDocument document)
		{
			var current = CurrentDocument as MyDocument;
			if (current != null) {
				current.CloseBackStage ();
			}
			// This cleanup is skipped when CheckIfShowEnforcementDialog returns true.
			if (!AppDelegate.CheckIfShowEnforcementDialog ()) {
				// An unedited document whose project file name is "Project1" is closed without
				// asking.
				foreach (MyDocument doc in Documents) {
					if (doc.mppFile != null &&
						doc.mppFile.FileName == "Project1" &&
						!doc.IsDocumentEdited) {
						doc.Close ();
					}
				}
				// Runs before base.AddDocument, so Documents.Last() inside it is the newest
				// earlier document and not the one being added.
				ClosePreviousDocument ();
			}
			// Registers the incoming document only after the cleanup above has finished.
			base.AddDocument (document);


		}

		/// <summary>
		/// Offers to close the most recent document when it is unedited, the open was not started
		/// by the shortcut call flag, and its project has no subprojects. Nothing happens when no
		/// documents are open.
		/// </summary>
		public void ClosePreviousDocument()
		{
			if(Documents.Length > 0)
			{
				MyDocument doc = Documents.Last() as MyDocument;
				if (doc != null) {
					if (doc.mppFile != null && !doc.IsDocumentEdited && !SiriHelper.OpenProjectModel.OpenProjectShortcutCall && !doc.mppFile.HasSubsprojects()) {
						NSAlert sAlert = new NSAlert();
						// The tab name is percent-decoded for display, for example "My%20Plan"
						// becomes "My Plan". The raw name is used if decoding gives null.
						string name = new NSString(doc.mppFile.ProjectHeader.ProjectTab).CreateStringByRemovingPercentEncoding()?.ToString() ?? doc.mppFile.ProjectHeader.ProjectTab;
						sAlert.MessageText = string.Format(AppDelegate.lang.ValueForKey("kMac_ClosePreviousDoc"), name);
						sAlert.AlertStyle = NSAlertStyle.Informational;
						sAlert.AddButton(AppDelegate.lang.ValueForKey("kBool_yes"));

						sAlert.AddButton(AppDelegate.lang.ValueForKey("kBool_no"));

						// Yes is added first, so NSAlertButtonReturn.First means Yes and closes
						// the document. No leaves it open.
						nint res = sAlert.RunModal();
						if (res == (int)NSAlertButtonReturn.First) {
                            doc.Close();
						}
					}
				}
			}

		}

		#region Outlets
		/// <summary>
		/// Outlets are filled from the nib before AwakeFromNib runs. printView and newMenuItem have
		/// no handlers in this class.
		/// </summary>
		[Outlet]
		NSMenuItem accountFileMenuItem { get; set; }

		[Outlet]
		NSMenuItem assignmentsReportMenuItem { get; set; }

		[Outlet]
		NSMenuItem assignResourcesMenuItem { get; set; }

		[Outlet]
		NSMenuItem compareMenuItem { get; set; }

		[Outlet]
		NSMenuItem copyMenuItem { get; set; }

		[Outlet]
		NSMenuItem costsReportMenuItem { get; set; }

		[Outlet]
		NSMenuItem currentActivitiesMenuItem { get; set; }

		[Outlet]
		NSMenuItem customReportMenuItem { get; set; }

		[Outlet]
		NSMenuItem cutMenuItem { get; set; }

		[Outlet]
		NSMenuItem dashboardMenuItem { get; set; }

		[Outlet]
		NSMenuItem deleteMenuItem { get; set; }

		[Outlet]
		NSMenuItem emailLinkMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToDashboardMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToExcelMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToImageMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToMPPMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToPDFMenuItem { get; set; }

		[Outlet]
		NSMenuItem exportToXMLMenuItem { get; set; }

		[Outlet]
		NSMenuItem fakeBusinessMenuItem { get; set; }

		[Outlet]
		NSMenuItem fillDownMenuItem { get; set; }

		[Outlet]
		NSMenuItem fillMenuItem { get; set; }

		[Outlet]
		NSMenuItem fillUpMenuItem { get; set; }

		[Outlet]
		NSMenuItem filterMenuItem { get; set; }

		[Outlet]
		NSMenuItem findMenuItem { get; set; }

		[Outlet]
		NSMenuItem goToMenuItem { get; set; }

		[Outlet]
		NSMenuItem hideColumnMenuItem { get; set; }

		[Outlet]
		NSMenuItem importFromExcelMenuItem { get; set; }

		[Outlet]
		NSMenuItem importFromMindManagMenuItem { get; set; }

		[Outlet]
		NSMenuItem importFromSmartMenuItem { get; set; }

		[Outlet]
		NSMenuItem importFromXMindMenuItem { get; set; }

		[Outlet]
		NSMenuItem importFromXMLMenuItem { get; set; }

		[Outlet]
		NSMenuItem indentMenuItem { get; set; }

		[Outlet]
		NSMenuItem infoMenuItem { get; set; }

		[Outlet]
		NSMenuItem insertColumnMenuItem { get; set; }

		[Outlet]
		NSMenuItem insertMenuItem { get; set; }

		[Outlet]
		NSMenuItem linkTasksMenuItem { get; set; }

		[Outlet]
		NSMenuItem newMenuItem { get; set; }

		[Outlet]
		NSMenuItem optionsFileMenuItem { get; set; }

		[Outlet]
		NSMenuItem optionsMenuItem { get; set; }

		[Outlet]
		NSMenuItem outdentMenuItem { get; set; }

		[Outlet]
		NSMenuItem overviewMenuItem { get; set; }

		[Outlet]
		NSMenuItem pageSetupMenuItem { get; set; }

		[Outlet]
		NSMenuItem pasteMenuItem { get; set; }

		[Outlet]
		NSMenuItem printMenuButton { get; set; }

		[Outlet]
		NSView printView { get; set; }

		[Outlet]
		NSMenuItem projectInfo { get; set; }

		[Outlet]
		NSMenuItem projectViewerPlusMenuItemDebug { get; set; }

		[Outlet]
		NSMenuItem redoMenuItem { get; set; }

		[Outlet]
		NSMenuItem registerMenuItem { get; set; }

		[Outlet]
		NSMenuItem replaceMenuItem { get; set; }

		[Outlet]
		NSMenuItem riskReportMenuItem { get; set; }

		[Outlet]
		NSMenuItem saveMenuItem { get; set; }

		[Outlet]
		NSMenuItem selectAllMenuItem { get; set; }

		[Outlet]
		NSMenuItem sendAsAttachmentMenuItem { get; set; }

		[Outlet]
		NSMenuItem shareLinkMenuItem { get; set; }

		[Outlet]
		NSMenuItem shareWithTeamMenuItem { get; set; }

		[Outlet]
		NSMenuItem sortMenuItem { get; set; }

		[Outlet]
		NSMenuItem tableMenuItem { get; set; }

		[Outlet]
		NSMenuItem taskResInformationMenuItem { get; set; }

		[Outlet]
		NSMenuItem timescaleMenuItem { get; set; }

		[Outlet]
		NSMenuItem undoMenuItem { get; set; }

		[Outlet]
		NSMenuItem unlinkTasksMenuItem { get; set; }

		[Outlet]
		NSMenuItem userActivityMenuItem { get; set; }

		[Outlet]
		NSMenuItem visualReportsMenuItem { get; set; }

		[Outlet]
		NSMenuItem workloadReportMenuItem { get; set; }
		#endregion

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks make a repeated call harmless,
		/// and afterwards every accessor above returns null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (accountFileMenuItem != null) {
				accountFileMenuItem.Dispose ();
				accountFileMenuItem = null;
			}

			if (assignmentsReportMenuItem != null) {
				assignmentsReportMenuItem.Dispose ();
				assignmentsReportMenuItem = null;
			}

			if (assignResourcesMenuItem != null) {
				assignResourcesMenuItem.Dispose ();
				assignResourcesMenuItem = null;
			}

			if (compareMenuItem != null) {
				compareMenuItem.Dispose ();
				compareMenuItem = null;
			}

			if (copyMenuItem != null) {
				copyMenuItem.Dispose ();
				copyMenuItem = null;
			}

			if (costsReportMenuItem != null) {
				costsReportMenuItem.Dispose ();
				costsReportMenuItem = null;
			}

			if (currentActivitiesMenuItem != null) {
				currentActivitiesMenuItem.Dispose ();
				currentActivitiesMenuItem = null;
			}

			if (customReportMenuItem != null) {
				customReportMenuItem.Dispose ();
				customReportMenuItem = null;
			}

			if (cutMenuItem != null) {
				cutMenuItem.Dispose ();
				cutMenuItem = null;
			}

			if (dashboardMenuItem != null) {
				dashboardMenuItem.Dispose ();
				dashboardMenuItem = null;
			}

			if (deleteMenuItem != null) {
				deleteMenuItem.Dispose ();
				deleteMenuItem = null;
			}

			if (emailLinkMenuItem != null) {
				emailLinkMenuItem.Dispose ();
				emailLinkMenuItem = null;
			}

			if (exportToDashboardMenuItem != null) {
				exportToDashboardMenuItem.Dispose ();
				exportToDashboardMenuItem = null;
			}

			if (exportToExcelMenuItem != null) {
				exportToExcelMenuItem.Dispose ();
				exportToExcelMenuItem = null;
			}

			if (exportToImageMenuItem != null) {
				exportToImageMenuItem.Dispose ();
				exportToImageMenuItem = null;
			}

			if (exportToMPPMenuItem != null) {
				exportToMPPMenuItem.Dispose ();
				exportToMPPMenuItem = null;
			}

			if (exportToPDFMenuItem != null) {
				exportToPDFMenuItem.Dispose ();
				exportToPDFMenuItem = null;
			}

			if (exportToXMLMenuItem != null) {
				exportToXMLMenuItem.Dispose ();
				exportToXMLMenuItem = null;
			}

			if (fakeBusinessMenuItem != null) {
				fakeBusinessMenuItem.Dispose ();
				fakeBusinessMenuItem = null;
			}

			if (filterMenuItem != null) {
				filterMenuItem.Dispose ();
				filterMenuItem = null;
			}

			if (findMenuItem != null) {
				findMenuItem.Dispose ();
				findMenuItem = null;
			}

			if (goToMenuItem != null) {
				goToMenuItem.Dispose ();
				goToMenuItem = null;
			}

			if (hideColumnMenuItem != null) {
				hideColumnMenuItem.Dispose ();
				hideColumnMenuItem = null;
			}

			if (importFromExcelMenuItem != null) {
				importFromExcelMenuItem.Dispose ();
				importFromExcelMenuItem = null;
			}

			if (importFromMindManagMenuItem != null) {
				importFromMindManagMenuItem.Dispose ();
				importFromMindManagMenuItem = null;
			}

			if (importFromSmartMenuItem != null) {
				importFromSmartMenuItem.Dispose ();
				importFromSmartMenuItem = null;
			}

			if (importFromXMindMenuItem != null) {
				importFromXMindMenuItem.Dispose ();
				importFromXMindMenuItem = null;
			}

			if (importFromXMLMenuItem != null) {
				importFromXMLMenuItem.Dispose ();
				importFromXMLMenuItem = null;
			}

			if (indentMenuItem != null) {
				indentMenuItem.Dispose ();
				indentMenuItem = null;
			}

			if (infoMenuItem != null) {
				infoMenuItem.Dispose ();
				infoMenuItem = null;
			}

			if (insertColumnMenuItem != null) {
				insertColumnMenuItem.Dispose ();
				insertColumnMenuItem = null;
			}

			if (insertMenuItem != null) {
				insertMenuItem.Dispose ();
				insertMenuItem = null;
			}

			if (linkTasksMenuItem != null) {
				linkTasksMenuItem.Dispose ();
				linkTasksMenuItem = null;
			}

			if (newMenuItem != null) {
				newMenuItem.Dispose ();
				newMenuItem = null;
			}

			if (optionsFileMenuItem != null) {
				optionsFileMenuItem.Dispose ();
				optionsFileMenuItem = null;
			}

			if (optionsMenuItem != null) {
				optionsMenuItem.Dispose ();
				optionsMenuItem = null;
			}

			if (fillMenuItem != null) {
				fillMenuItem.Dispose ();
				fillMenuItem = null;
			}

			if (fillDownMenuItem != null) {
				fillDownMenuItem.Dispose ();
				fillDownMenuItem = null;
			}

			if (fillUpMenuItem != null) {
				fillUpMenuItem.Dispose ();
				fillUpMenuItem = null;
			}

			if (outdentMenuItem != null) {
				outdentMenuItem.Dispose ();
				outdentMenuItem = null;
			}

			if (overviewMenuItem != null) {
				overviewMenuItem.Dispose ();
				overviewMenuItem = null;
			}

			if (pageSetupMenuItem != null) {
				pageSetupMenuItem.Dispose ();
				pageSetupMenuItem = null;
			}

			if (pasteMenuItem != null) {
				pasteMenuItem.Dispose ();
				pasteMenuItem = null;
			}

			if (printMenuButton != null) {
				printMenuButton.Dispose ();
				printMenuButton = null;
			}

			if (printView != null) {
				printView.Dispose ();
				printView = null;
			}

			if (projectInfo != null) {
				projectInfo.Dispose ();
				projectInfo = null;
			}

			if (projectViewerPlusMenuItemDebug != null) {
				projectViewerPlusMenuItemDebug.Dispose ();
				projectViewerPlusMenuItemDebug = null;
			}

			if (redoMenuItem != null) {
				redoMenuItem.Dispose ();
				redoMenuItem = null;
			}

			if (registerMenuItem != null) {
				registerMenuItem.Dispose ();
				registerMenuItem = null;
			}

			if (replaceMenuItem != null) {
				replaceMenuItem.Dispose ();
				replaceMenuItem = null;
			}

			if (riskReportMenuItem != null) {
				riskReportMenuItem.Dispose ();
				riskReportMenuItem = null;
			}

			if (saveMenuItem != null) {
				saveMenuItem.Dispose ();
				saveMenuItem = null;
			}

			if (selectAllMenuItem != null) {
				selectAllMenuItem.Dispose ();
				selectAllMenuItem = null;
			}

			if (sendAsAttachmentMenuItem != null) {
				sendAsAttachmentMenuItem.Dispose ();
				sendAsAttachmentMenuItem = null;
			}

			if (shareLinkMenuItem != null) {
				shareLinkMenuItem.Dispose ();
				shareLinkMenuItem = null;
			}

			if (shareWithTeamMenuItem != null) {
				shareWithTeamMenuItem.Dispose ();
				shareWithTeamMenuItem = null;
			}

			if (sortMenuItem != null) {
				sortMenuItem.Dispose ();
				sortMenuItem = null;
			}

			if (tableMenuItem != null) {
				tableMenuItem.Dispose ();
				tableMenuItem = null;
			}

			if (taskResInformationMenuItem != null) {
				taskResInformationMenuItem.Dispose ();
				taskResInformationMenuItem = null;
			}

			if (timescaleMenuItem != null) {
				timescaleMenuItem.Dispose ();
				timescaleMenuItem = null;
			}

			if (undoMenuItem != null) {
				undoMenuItem.Dispose ();
				undoMenuItem = null;
			}

			if (unlinkTasksMenuItem != null) {
				unlinkTasksMenuItem.Dispose ();
				unlinkTasksMenuItem = null;
			}

			if (userActivityMenuItem != null) {
				userActivityMenuItem.Dispose ();
				userActivityMenuItem = null;
			}

			if (visualReportsMenuItem != null) {
				visualReportsMenuItem.Dispose ();
				visualReportsMenuItem = null;
			}

			if (workloadReportMenuItem != null) {
				workloadReportMenuItem.Dispose ();
				workloadReportMenuItem = null;
			}
		}
	}
}
