/*
 * Sets up the backstage "Save As" and "New" pages of BackStageView. InitSaveAs fills two table
 * data sources from AppConfig flags: a primary list that can hold only the Drive 365 entry, and a
 * collapsible list of other locations. Selecting a row records a tracking click and passes the
 * chosen FileFromType to the matching AppDelegate or document save call, then closes the backstage
 * unless the license is read-only. InitNew gives each template box its image, title, template name
 * and description, and attaches handlers for blank, existing, Excel, agile and global-settings
 * projects and for template search. The global-settings path stores a callback on AppDelegate
 * before any upgrade prompt, then opens a project with those settings or offers to define them.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using CoreGraphics;
using Foundation;
using Velvario.GlobalTemplate.Standard;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.CustomViews.SearchTemplatesPage;
using Velvario.ProjectMac.CustomViews.SearchTemplatesPage.TemplateDescriptionView;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;
using Velvario.ProjectMac.Unify.GlobalSettings;
using Microsoft.AppCenter.Analytics;
using ObjCRuntime;
using AppKit;

#endregion

namespace Velvario.ProjectMac
{
    public partial class BackStageView : NSView
    {
        #region Functions

        /// <summary>
        /// Builds both save-location lists and wires their handlers. Handlers are attached with +=,
        /// so every call adds another set to the same controls, and one click would then run each
        /// handler once per call. Pass shouldAddDrive365 = false to leave the primary list empty
        /// even when Drive 365 is enabled.
        /// </summary>
        public void InitSaveAs(bool shouldAddDrive365 = true)
		{
            // Fresh data sources replace any earlier ones, so the item lists are rebuilt from the
            // current AppConfig flags on each call.
            _primarySaveAsDataSource = new TitleAndImageDataSource();
            _saveAsDataSource = new TitleAndImageDataSource();
            // Drive 365 goes only into the primary list, and only when both the config flag and
            // the parameter are true; in every other case the primary list has no rows.
            if (AppConfig.Drive365Enabled)
            {
                if (shouldAddDrive365)
                {
                    _primarySaveAsDataSource.Items.Add(new FileFromItem(AppDelegate.lang.ValueForKey("kDrive365_MyProjects") + " - Drive 365", "Images/Ribbon/drive365.png", FileFromType.Drive365));
                }
            }
            // Computer is always the first row of the secondary list. The order of the Add calls
            // below fixes the row order, and the Activated handler maps a selected row back to its
            // item by that same index. For example, with only Dropbox enabled, row 0 is Computer
            // and row 1 is Dropbox.
            _saveAsDataSource.Items.Add(new FileFromItem("Computer", "Images/Ribbon/Computer.png", FileFromType.Computer));

            if (AppConfig.GoogleDriveEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("Google Drive", "Images/Ribbon/GoogleDrive.png", FileFromType.GoogleDrive));

            if (AppConfig.DropboxEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("Dropbox", "Images/Ribbon/Dropbox.png", FileFromType.Dropbox));

            if (AppConfig.OneDriveEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("OneDrive", "Images/Ribbon/OneDrive.png", FileFromType.OneDrive));

            if (AppConfig.ProjectServerEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem(AppDelegate.lang.ValueForKey("kFile_ProjectServerOrOnline"), "Images/Ribbon/ProjectOnline.png", FileFromType.ProjectOnline));

            if (AppConfig.SharePointEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("SharePoint", "Images/Ribbon/SharePoint.png", FileFromType.SharePoint));

            if (AppConfig.BoxEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("Box", "Images/Ribbon/Box.png", FileFromType.Box));

            if (AppConfig.ICloudEnabled)
                _saveAsDataSource.Items.Add(new FileFromItem("iCloud Drive", "Images/iclouddrive.png", FileFromType.ICloud));

            // The secondary list starts hidden, so "other locations" is collapsed until the button
            // or label toggles it through RefreshSaveAsList.
            saveAsList.DataSource = _saveAsDataSource;
            saveAsList.Delegate = new TitleAndImageDelegate(true);
            saveAsList.BackgroundColor = NSColor.Clear;
            saveAsList.Hidden = true;


            // With no Drive 365 row there is nothing above the other locations. Their container is
            // stretched to the page height minus 20 points, and the list is shown expanded with
            // the label hidden and the up-arrow image.
            if (!AppConfig.Drive365Enabled || !shouldAddDrive365)
            {
                saveAsOtherLocationsView.Frame = new CGRect(saveAsOtherLocationsView.Frame.Location, new CGSize(saveAsOtherLocationsView.Frame.Size.Width, saveAsPage.Frame.Height - 20));
                saveAsList.Hidden = false;
                saveAsOtherLocationsLabel.Hidden = true;
                saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoUpTemplate.png");
            }

			// Enterprise builds show the list expanded whatever the Drive 365 settings are.
			if (AppDelegate.Enterprise)
			{
				saveAsList.Hidden = false;
				saveAsOtherLocationsLabel.Hidden = true;
				saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoUpTemplate.png");
			}

			primarySaveLocationList.DataSource = _primarySaveAsDataSource;
            primarySaveLocationList.Delegate = new TitleAndImageDelegate(true);
            primarySaveLocationList.BackgroundColor = NSColor.Clear;

            // ImageTrailing places the arrow image after the button title.
            saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoDownTemplate.png");
            saveAsOtherLocationsButton.ImagePosition = NSCellImagePosition.ImageTrailing;

            // The button and the label run the same toggle, so clicking either one collapses or
            // expands the list.
            saveAsOtherLocationsButton.Activated += delegate
                {
                    RefreshSaveAsList();
                };
            saveAsOtherLocationsLabel.OnMouseDown += () =>
                {
                    RefreshSaveAsList();
                };

            // SelectedRow is negative when no row is selected, for example on an activation with
            // an empty selection. Returning early keeps ElementAt from being called with an
            // invalid index.
            primarySaveLocationList.Activated += (sender, args) =>
                {
                    if (primarySaveLocationList.SelectedRow < 0)
                        return;
                    // The row index maps straight into Items because rows are built in insertion
                    // order; with Drive 365 added, row 0 is that item.
                    var item = _primarySaveAsDataSource.Items.ElementAt((int) primarySaveLocationList.SelectedRow) as FileFromItem;
                    var type = item.Type;
                    // The selection is cleared on the main thread, so no row stays highlighted
                    // after the action starts.
                    InvokeOnMainThread(() => { primarySaveLocationList.DeselectAll(this); });
                    // Drive 365 is the only type this list can contain, so it is the only case
                    // handled here.
                    if (type == FileFromType.Drive365)
                    {
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_Drive365);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("drive365", null);
                    }
                    // In read-only license mode the backstage is left open after the save call; in
                    // every other mode it closes.
                    if (AppDelegate.LicenseMode != LicenseModeEnum.READONLY)
                    {
                        MyDocument.CloseBackStage();
                    }
                };

            // Same pattern as the primary list: ignore an empty selection, resolve the item by row
            // index, clear the selection, then dispatch on the item's type.
            saveAsList.Activated += (sender, args) =>
            {
                if (saveAsList.SelectedRow < 0)
                    return;
                var type = (_saveAsDataSource.Items.ElementAt((int) saveAsList.SelectedRow) as FileFromItem).Type;
                InvokeOnMainThread(() => { saveAsList.DeselectAll(this); });
                switch (type)
                {
                    case FileFromType.Dropbox:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_Dropbox);
                        // Stores the provider name in the static AppDelegate.WhyUpgradeCloudName
                        // before SaveAsToCloud is called; the same pattern repeats for the other
                        // cloud providers.
                        AppDelegate.WhyUpgradeCloudName = "dropbox";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("dropbox", null);
                        break;
                    case FileFromType.Box:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_Box);
                        AppDelegate.WhyUpgradeCloudName = "box";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("box", null);
                        break;
                    case FileFromType.SharePoint:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_SharePoint);
                        AppDelegate.WhyUpgradeCloudName = "sharepoint";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("sharepoint", null);
                        break;
                    case FileFromType.GoogleDrive:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_GoogleDrive);
                        AppDelegate.WhyUpgradeCloudName = "googledrive";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("googledrive", null);
                        break;
                    case FileFromType.OneDrive:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_OneDrive);
                        // In read-only mode OneDrive first shows the editor-required or
                        // get-started dialog. The account chooser and save run only from that
                        // dialog's callback, and the early return skips the backstage-close step
                        // at the end.
                        if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
                        {
                            (NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedDialog(Events.HPM_WhyUpgrade_SaveAsOneDrive_Backstage, () => {
                                AppDelegate.Instance.ChooseOneDriveAccount(AppDelegate.Instance.SaveAsToCloud);                                
                            });
                            return;
                        }
                        else
                        {
                          // In other modes the account chooser runs at once, with
                          // AppDelegate.Instance.SaveAsToCloud passed as the method it calls back.
                          AppDelegate.Instance.ChooseOneDriveAccount(AppDelegate.Instance.SaveAsToCloud);
                        }
                        break;
                    case FileFromType.Computer:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_Computer);
                        // Computer uses the document's own Save As with this view as the sender,
                        // rather than an AppDelegate cloud method.
                        MyDocument.SaveDocumentAs(this);
                        break;
                    case FileFromType.ICloud:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_ICloud);
                        AppDelegate.WhyUpgradeCloudName = "iCloud";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToICloudDrive();
                        break;
                    case FileFromType.Drive365:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_Drive365);
                        AppDelegate.WhyUpgradeCloudName = "drive365";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("drive365", null);
                        break;
                    case FileFromType.ProjectOnline:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_ServerPO);
                        AppDelegate.WhyUpgradeCloudName = "projectOnline";
                        (NSApplication.SharedApplication.Delegate as AppDelegate).SaveAsToCloud("projectOnline", null);
                        break;
                }

                // Reached for every type except OneDrive in read-only mode. The backstage closes
                // unless the license is read-only.
                if (AppDelegate.LicenseMode != LicenseModeEnum.READONLY)
                {
                    MyDocument.CloseBackStage();
                }
            };
        }

        /// <summary>
        /// Flips the "other locations" section between its two states. The list and the label are
        /// never visible together, and the arrow image always matches the state: up when the list
        /// is shown, down when it is hidden.
        /// </summary>
        private void RefreshSaveAsList()
        {
            // Hidden list: show it, hide the label, point the arrow up, and stop here so the
            // collapse branch below does not run.
            if (saveAsList.Hidden)
            {
                saveAsList.Hidden = false;
                saveAsOtherLocationsLabel.Hidden = true;
                saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoUpTemplate.png");
                return;
            }

            // Visible list: collapse it, show the label again, and point the arrow down.
            saveAsList.Hidden = true;
            saveAsOtherLocationsLabel.Hidden = false;
            saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoDownTemplate.png");
        }

        /// <summary>
        /// Sets up the New page: images, titles and handlers for the fixed boxes, local template
        /// boxes that open a description window, and the template search inputs.
        /// </summary>
        void InitNew()
		{
            // Each image is loaded from the bundle and rebuilt from its CGImage at 200 by 160
            // points, so all boxes show artwork at the same size whatever the source file's size.
            blankProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Blank.png").CGImage, new CGSize(200f, 160f));

            blankProjectGlobalSettingsBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/BlankGlobalSettings.png").CGImage, new CGSize(200f, 160f));
            newFromExistingBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Existing.png").CGImage, new CGSize(200f, 160f));
            newFromExcelBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/NewFromExcelWorkbook.png").CGImage, new CGSize(200f, 160f));
            commercialProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Commercial Construction.png").CGImage, new CGSize(200f, 160f));
            annualProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Annual Report Preparation.png").CGImage, new CGSize(200f, 160f));
            customerServiceBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Customer Service.png").CGImage, new CGSize(200f, 160f));
            marketResearchBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Market Research Schedule.png").CGImage, new CGSize(200f, 160f));
            mergerProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Merger or Acquisition Evaluation.png").CGImage, new CGSize(200f, 160f));
            newBusinessBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/New Business Plan.png").CGImage, new CGSize(200f, 160f));
            softwareDevelopmentBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Software Development Plan.png").CGImage, new CGSize(200f, 160f));
            trainingRolloutBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Training rollout initiative and plan.png").CGImage, new CGSize(200f, 160f));
            managementInsituteBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Project management institute process.png").CGImage, new CGSize(200f, 160f));
            stageGateProcessBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Stage-Gate Process.png").CGImage, new CGSize(200f, 160f));
            residentialConstructionBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/Residential Construction.png").CGImage, new CGSize(200f, 160f));
            newPmoTemplateBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/New PMO.png").CGImage, new CGSize(200f, 160f));

            scrumProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/scrum-project.png").CGImage, new CGSize(200f, 160f));
            kanbanProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/kanban-project.png").CGImage, new CGSize(200f, 160f));
            waterfallProjectBox.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/NewProject/waterfall-project.png").CGImage, new CGSize(200f, 160f));

            // These two use plain assignment, which replaces any earlier handler; their methods
            // record their own tracking click. The boxes below use += and record the click inside
            // the anonymous handler.
            blankProjectBox.Activated = BlankProjectActivated;
            newFromExistingBox.Activated = NewFromExistingProjectActivated;
            blankProjectGlobalSettingsBox.Activated += delegate {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_Blank_GlobalSettings);
				BlankProjectGlobalSettingsActivated();
            }; 
            newFromExcelBox.Activated += delegate {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_NewFromExcel);
                (NSApplication.SharedApplication.Delegate as AppDelegate).OpenExcelCSVFiles(MyDocument);
            };

            scrumProjectBox.Activated += delegate {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_AgileScrum);
                AgileProjectActivated(MPPFile.AgileMethodologies.Scrum);
            };
            kanbanProjectBox.Activated += delegate {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_AgileKanban);
                AgileProjectActivated(MPPFile.AgileMethodologies.Kanban);
            };
            // Waterfall passes AgileMethodologies.None, the same value AgileProjectActivated uses
            // by default.
            waterfallProjectBox.Activated += delegate {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_AgileWaterfall);
                AgileProjectActivated(MPPFile.AgileMethodologies.None);
            };

            // Titles come from localized string keys through GetText; the template boxes use
            // numbered keys from kFile_New_Template to kFile_New_Template12.
            blankProjectBox.Title = GetText("kFile_New_Blank");
            blankProjectGlobalSettingsBox.Title = GetText("kBlank_Project_Global_Settings");
            newFromExistingBox.Title = GetText("kFile_New_Existing");
            newFromExcelBox.Title = GetText("kImportExcel_NewFromExcel");
            commercialProjectBox.Title = GetText("kFile_New_Template");
            annualProjectBox.Title = GetText("kFile_New_Template2");
            customerServiceBox.Title = GetText("kFile_New_Template3");
            marketResearchBox.Title = GetText("kFile_New_Template4");
            mergerProjectBox.Title = GetText("kFile_New_Template5");
            newBusinessBox.Title = GetText("kFile_New_Template6");
            softwareDevelopmentBox.Title = GetText("kFile_New_Template7");
            trainingRolloutBox.Title = GetText("kFile_New_Template8");
            managementInsituteBox.Title = GetText("kFile_New_Template9");
            stageGateProcessBox.Title = GetText("kFile_New_Template10");
            residentialConstructionBox.Title = GetText("kFile_New_Template11");
            newPmoTemplateBox.Title = GetText("kFile_New_Template12");
            scrumProjectBox.Title = GetText("kAgileScrumProject");
            kanbanProjectBox.Title = GetText("kAgileKanbanProject");
            waterfallProjectBox.Title = GetText("kAgileWaterfallProject");

            // MppUrl holds a template name rather than a URL; each name matches the file name of
            // the image loaded for that box above.
            commercialProjectBox.MppUrl = "Commercial Construction";
            annualProjectBox.MppUrl = "Annual Report Preparation";
            customerServiceBox.MppUrl = "Customer Service";
            marketResearchBox.MppUrl = "Market Research Schedule";
            mergerProjectBox.MppUrl = "Merger or Acquisition Evaluation";
            newBusinessBox.MppUrl = "New Business Plan";
            softwareDevelopmentBox.MppUrl = "Software Development Plan";
            trainingRolloutBox.MppUrl = "Training rollout initiative and plan";
            managementInsituteBox.MppUrl = "Project management institute process";
            stageGateProcessBox.MppUrl = "Stage-Gate Process";
            residentialConstructionBox.MppUrl = "Residential Construction";
            newPmoTemplateBox.MppUrl = "New PMO";

            // Descriptions are fixed English strings and do not go through GetText, unlike the
            // titles.
            commercialProjectBox.Template_Description = "Use this template to plan an office building construction project from contracts through final clean-up and occupancy.";
            annualProjectBox.Template_Description = "This template addresses the general financial and accounting activities that define a typical effort to prepare the Annual Financial Report. Activities include obtaining information from multiple departments, working with other departments (for example, Legal and Public Relations) to ensure that all required information is presented accurately, printing, and distribution.";
            customerServiceBox.Template_Description = "This template helps a customer service organization set up a support structure for a new product. This is a complex topic that can require several schedules to cover all of the components.";
            marketResearchBox.Template_Description = "Use this template to create a primary market research schedule to keep track of milestones and project tasks.";
            mergerProjectBox.Template_Description = "This template addresses the general activities that a company goes through to determine its business growth strategy. The road map includes understanding market position, evaluating trade-offs between mergers and acquisitions and internal development, evaluating merger and acquisition candidates, and placing valuation on target companies.";
            newBusinessBox.Template_Description = "Use this template to assess a business opportunity, define it, plan for action, and proceed with a startup plan.";
            softwareDevelopmentBox.Template_Description = "Scope, analyze, design, and develop a software product with this template.";
            trainingRolloutBox.Template_Description = "This template enables you to plan training programs for your company.";
            managementInsituteBox.Template_Description = "This template applies the Project Management Institute's (PMI) processes and knowledge areas as defined in the Project Management Body of Knowledge (PMBOK). It incorporates the five processes and nine knowledge areas defined in the PMBOK to identify the planning components that are important in successful project management.";
            stageGateProcessBox.Template_Description = "This template is for any stage-gate workflow and should be tailored to suit. Tasks here represent not only the output for the work approved from the previous decision gate, but also include project and financial justifications to get approval for the next project phase.";
            residentialConstructionBox.Template_Description = "Plan a single-family house construction project from design to landscaping with this template.";
            newPmoTemplateBox.Template_Description = "This template will help your organization establish a new PMO (Program/Project/Portfolio Management Office).";

            // The list order is the order handed to the description window; together with the
            // index of the clicked box, it lets the window open on that box.
            var templatesList = new List<TemplateBox>();
            templatesList.AddRange(new List<TemplateBox> {
                commercialProjectBox, annualProjectBox, customerServiceBox, marketResearchBox, mergerProjectBox, newBusinessBox,
                    softwareDevelopmentBox, trainingRolloutBox, managementInsituteBox, stageGateProcessBox, residentialConstructionBox, newPmoTemplateBox});
            foreach (TemplateBox item in templatesList)
                {
                    // Every template box here is marked as not online.
                    item.IsOnline = false;
                    // In C# each foreach iteration has its own item variable, so each closure
                    // captures its own box and IndexOf finds that box's position.
                    item.Activated += () =>
                    {
                        // Each click creates a new description window controller with the full
                        // template list, the clicked box's index and this view's document.
                        TemplateDescriptionWindowController controller = new TemplateDescriptionWindowController(templatesList, templatesList.IndexOf(item), MyDocument);
                        controller.ShowDialog();
                    };
                }

            //Search templates section
            SearchTemplatesPageController searchPageController = new SearchTemplatesPageController();
            // One search controller is shared by the suggestions view and the search field and
            // keeps a reference back to this view.
            searchPageController.BackStageView = this;
            // A suggestion click first switches the backstage page to the search results, then
            // sets the query and runs the search.
            suggestionsView.MouseClick = (suggestionText) =>
            {
                CurrentPage = searchPageController.View;
                searchPageController.SearchText = suggestionText;
                searchPageController.SearchTemplates();
            };
            // Initialize is called after MouseClick has been assigned.
            suggestionsView.Initialize();
               
            // Pressing Enter reads the field's text into the search, then clears the field before
            // the search runs.
            newSearchTextField.EnterAction = () => 
            {
                CurrentPage = searchPageController.View;
                searchPageController.SearchText = newSearchTextField.StringValue;
                newSearchTextField.StringValue = string.Empty;
                searchPageController.SearchTemplates();
            };
        }

        /// <summary>
        /// Records the tracking click, then lets AppDelegate open a new project from an existing
        /// file.
        /// </summary>
        private void NewFromExistingProjectActivated()
        {
            Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_Existing);
            (NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewFromExisting();
        }

        /// <summary>
        /// Records the tracking click, then opens a new empty project through
        /// AppDelegate.OpenNewMpp.
        /// </summary>
        private void BlankProjectActivated()
        {
            Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Backstage_New_Blank);
            (NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
        }

        /// <summary>
        /// Entry point for "blank project with global settings". It saves the open action on
        /// AppDelegate before any prompt, so the action can be run later through
        /// UpgradedToBusinessPlan.
        /// </summary>
        private void BlankProjectGlobalSettingsActivated()
        {
            Action OpenProjectSettings = () => NewProjectUsingGlobalSettings();

			AppDelegate.UpgradedToBusinessPlan = OpenProjectSettings;

            // When the license is read-only, the user is not logged in, or the trial has not
            // started, the get-started dialog is shown. The method does not return there and still
            // goes on to the business-plan check.
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY 
                || !UPSHelper.Instance.IsLoggedIn()
                || UPSHelper.Instance.IsTrialNotStarted())
            {
                (NSApplication.SharedApplication.Delegate as AppDelegate)
                    .ShowGetStartedDialog(Events.HPM_WhyUpgrade_GlobalSettings, false);
            }

            // ShowBusinessPlanUpgrade returns a bool. Only when it returns false does this method
            // open the project itself; when it returns true, nothing more happens here and the
            // callback stored above remains set.
            var upgradeDialog = (NSApplication.SharedApplication.Delegate as AppDelegate)
                .ShowBusinessPlanUpgrade(Events.HPM_WhyUpgrade_GlobalSettings);
		    
            if(!upgradeDialog)
            {                
                NewProjectUsingGlobalSettings();
            }
        }

        /// <summary>
        /// Opens a new project with the saved global settings when there are any; otherwise it
        /// offers to open the global settings dialog for the current document.
        /// </summary>
        public void NewProjectUsingGlobalSettings()
        {
            // Settings count as present if the user defaults hold a non-empty string under
            // "UPS_GlobalSettings_JSON", or if GlobalSettings.SetByUser is true. Either one is
            // enough.
            var hasUPSJSONSettings = !string.IsNullOrEmpty(NSUserDefaults.StandardUserDefaults.StringForKey("UPS_GlobalSettings_JSON"));
            var userSettings = UPSHelper.Instance.GlobalSettings.SetByUser;
            if (hasUPSJSONSettings || userSettings)
            {
                // The static flag is raised only around opening the project and applying the
                // settings, and lowered again below once both steps are done.
                AppDelegate.OpenProjectUsingGlobalSettings = true;
                var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
                appDelegate.OpenNewMpp();
                // The current project is read right after OpenNewMpp. If it is null, the settings
                // are not applied and the document is not refreshed.
                var mppFile = appDelegate.GetCurrentProject();
                if (mppFile != null)
                {
                    // Settings are applied to the project model first; the current document is
                    // refreshed afterwards so its views show the applied values. A failed cast or
                    // a null document skips only the refresh.
                    Global.ApplySettings(mppFile);
                    var documentController = NSDocumentController.SharedDocumentController as MyDocumentController;
                    if (documentController != null)
                    {
                        var document = documentController.CurrentDocument as MyDocument;
                        if (document != null)
                        {
                            document.RefreshDocumentAfterApplyingGlobalSettingsOrProjetGoals();
                        }
                    }
                }
                AppDelegate.OpenProjectUsingGlobalSettings = false;
            }
            else
            {
                // No settings found: a yes/no warning asks whether to define them now.
                var alert = new NSAlert() { AlertStyle = NSAlertStyle.Warning, InformativeText = GetText("kGlobal_Settings_NotSet_Alert"), MessageText = GetText("kFileAccount_GlobalSettings") };
                alert.AddButton(GetText("kBool_yes"));
                alert.AddButton(GetText("kBool_no"));
                var dialogResult = alert.RunModal();
                // First is the first button added, "yes"; "no" or any other result ends the method
                // without further action.
                if (dialogResult == (int)NSAlertButtonReturn.First)
                {
                    // The dialog edits this view's own document and its project. No new project is
                    // opened on this branch.
                    var dialog = new GlobalSettingsDialog(this.MyDocument.mppFile, this.MyDocument);
                    dialog.ShowDialog();
                    // If the dialog reports that the visual report needs an update and the report
                    // design screen is showing, the document switches to its project's default
                    // view.
                    if (dialog.UpdateVisualReport)
                    {
                        if (this.MyDocument.IsCurrentScreenReportDesign())
                        {
                            this.MyDocument.SwitchToView(this.MyDocument.mppFile.DefaultViewName, false, Tracking.SwitchViewTrigger.SwitchViewDefault);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Stores the methodology in the static AppDelegate.Methodology before OpenNewMpp is
        /// called; the default is None.
        /// </summary>
        private void AgileProjectActivated(MPPFile.AgileMethodologies agileMethodology = MPPFile.AgileMethodologies.None)
        {
            AppDelegate.Methodology = agileMethodology;
            (NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
        }
        #endregion


    }
}
