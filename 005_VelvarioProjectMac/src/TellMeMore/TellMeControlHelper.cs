/*
 * Static helpers for the "Tell Me" search list, which shows ribbon commands as table rows. They
 * build a row view from a TellMeCellModel and colour it as best match or dimmed. They also decide
 * whether a command is usable in the open document, judged by mode, dashboard file and the
 * button's dependencies on task, resource or screen state. Other helpers drop duplicate rows, tidy
 * titles for display and hide commands barred in viewer or enterprise builds. Nothing is cached:
 * every call reads the document's current screen and selection.
 */
using System.Collections.Generic;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using ValdeTra.src.support.Tracking;
using System;
using CoreGraphics;
using System.Linq;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using AlveTra.GridControl;

namespace Velvario.ProjectMac.TellMeMore
{
    public static class TellMeControlHelper
    {

        /// <summary>
        /// Button types withheld when the app runs as a project viewer; read only through Contains,
        /// so order and repeated entries do not change the result.
        /// </summary>
        public static readonly List<RibbonButtonItemType> HideEditorFeaturesFromRibbonItems = new List<RibbonButtonItemType>()
        {
            RibbonButtonItemType.EditProject,   //Edit
            RibbonButtonItemType.AirTablePush,   //AirTable push
            RibbonButtonItemType.PublishingWizard, //Publish
            RibbonButtonItemType.AutoCad,   //Autocad
            RibbonButtonItemType.Design,    //Design
            RibbonButtonItemType.DrillDown,   //Drill Down
            RibbonButtonItemType.EffortDriven,  //Effort Driven
            RibbonButtonItemType.GoogleSpreadSheetPush,   //Google spreadsheet push
            RibbonButtonItemType.GroupingBoxMoreItem, //Grouping Box
            RibbonButtonItemType.GroupingBoxMenu, //Grouping Box
            RibbonButtonItemType.GroupBy,   //Group By
            RibbonButtonItemType.ActivityHome,  //Home
            RibbonButtonItemType.DataTemplateMenuItem,  //Data Template
            RibbonButtonItemType.DataTemplateRibbonMoreItem,  //Data Template
            RibbonButtonItemType.IdeaBoard,   //Idea Board
            RibbonButtonItemType.Link,    //Link
            RibbonButtonItemType.MyTasks,   //My Tasks
            RibbonButtonItemType.MyTasksMoreButton,  //My tasks
            RibbonButtonItemType.RowHeadersGroup,   //Row Headers Group
            RibbonButtonItemType.RowHeadersGroupMoreItem, //Row Headers Group
            RibbonButtonItemType.RowHeadersGroupMenu,   //Row Headers Group
            RibbonButtonItemType.MSProjectSplitButton,    //New MS Project
            RibbonButtonItemType.CsvSplitButton,  //New CSV file
            RibbonButtonItemType.DashboardSplitButton,  //New Dashboard
            RibbonButtonItemType.MassUpdate,  //Mass Update
            RibbonButtonItemType.MyPlanViewTab,   //MyPlanView
            RibbonButtonItemType.ImportDashboardFile,   //New Dashboard
            RibbonButtonItemType.CSharp,    //New Event Handler
            RibbonButtonItemType.CsvFile,   //New CSV file
            RibbonButtonItemType.OutlookEntityMenuItem,   //New Outlook entity
            RibbonButtonItemType.Organize,    //Organize
            RibbonButtonItemType.Publish,   //Publish
            RibbonButtonItemType.ReadOnly,    //Read Only
            RibbonButtonItemType.RecentProjects,  //Recent Projects
            RibbonButtonItemType.RevealCodeMenuItem,  //Reveal Code
            RibbonButtonItemType.RevealCodeMore,  //Reveal Code
            RibbonButtonItemType.ReportSplitButton,   //Reports
            RibbonButtonItemType.DocumentRibbonMoreItem,  //Reports
            RibbonButtonItemType.ReportPublishFile, //Reports (Publish)
            RibbonButtonItemType.ReportSection,   //Reports Section
            RibbonButtonItemType.SaveViewAsItem,    //Save View As
            RibbonButtonItemType.Checkout,   //Checkout
            RibbonButtonItemType.SaveScreenLayout,    //Save Screen Layout
            RibbonButtonItemType.PlanningWizard,  //Planning Wizard
            RibbonButtonItemType.ScriptingItem,   //Scripting Tab
            RibbonButtonItemType.EditProject,   //Edit
            RibbonButtonItemType.EditProjectSplitButton,   //Edit
            RibbonButtonItemType.AddDataMenuItem,     //Express Edit
            RibbonButtonItemType.AddDataMenuItemMoreButton,     //Express Edit
            RibbonButtonItemType.Settings,    //Settings
            RibbonButtonItemType.TeamEdit,    //Team Edit
            RibbonButtonItemType.ConnectedInfoSplitButton,    //Connected Information
            RibbonButtonItemType.CustomFieldsManagerSplitButton,    //Custom Fields Manager
            RibbonButtonItemType.NarrativeAndWordsMoreButton,      //Narrative and Words
            RibbonButtonItemType.EditReport,     //Edit Report
            RibbonButtonItemType.DownLoadReportFilter,      //Download Report Filter
            RibbonButtonItemType.UploadReportFilter,      //Upload Report Filter
            RibbonButtonItemType.AdvanceFormatting,     //Advance Formatting
            RibbonButtonItemType.CreatePublishableReport,      //Create Publishable Report
            RibbonButtonItemType.ProductViewIdeaBoard      //Idea Board
        };

        /// <summary>
        /// Smaller set withheld in enterprise builds; consulted only when the viewer flag is off,
        /// because that check comes first.
        /// </summary>
        public static readonly List<RibbonButtonItemType> HideEnterpriseFeaturesFromRibbonItems = new List<RibbonButtonItemType>()
        {
            //Editor Features
            RibbonButtonItemType.EditProject,   //Edit
            RibbonButtonItemType.ReportSection,    //Reports Section
            RibbonButtonItemType.SaveViewAsItem,    //Save View As
            RibbonButtonItemType.Checkout,    //Check Out
            RibbonButtonItemType.SaveScreenLayout, //Save Screen Layout
            RibbonButtonItemType.EditProjectSplitButton,    //Edit
            RibbonButtonItemType.EditReport,    //Edit Report
            RibbonButtonItemType.AdvanceFormatting,    //Advance Formatting
            RibbonButtonItemType.CreatePublishableReport    //Create Publishable Report
        };

        /// <summary>
        /// Builds the row in code: a 40x40 icon at the left edge, hanging 10 points below the cell
        /// origin, and a label from x=50 that widens with the cell. The label is made borderless,
        /// transparent, non-editable and non-selectable so it reads as plain text.
        /// </summary>
        public static AppKit.NSTableCellView CreateCell(TellMeCellModel model)
        {
            var cell = new AppKit.NSTableCellView() { Identifier = "Cell" };

            var imgView = new AppKit.NSImageView(new CGRect(0, -10, 40, 40));
            imgView.Image = model.Image;
            cell.AddSubview(imgView);
            // Assigning ImageView and TextField as well as adding them as subviews is what lets
            // UpdateCellAppearance reach them through those properties.
            cell.ImageView = imgView;

            cell.TextField = new AppKit.NSTextField(new CGRect(50, 0, 200, 20));
            cell.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            cell.TextField.Font = AppKit.NSFont.SystemFontOfSize(13);
            cell.AddSubview(cell.TextField);
            cell.TextField.BackgroundColor = AppKit.NSColor.Clear;
            cell.TextField.Bordered = false;
            cell.TextField.Selectable = false;
            cell.TextField.Editable = false;
            cell.TextField.StringValue = model.Title;

            return cell;
        }

        /// <summary>
        /// Two models are the same choice when both carry ButtonProperties with equal ButtonType;
        /// if either lacks them, titles decide. Example: a ribbon-backed model against a plain one
        /// with the same title falls to IsTitleEqual and returns true. A null on either side never
        /// matches.
        /// </summary>
        public static bool IsCellModelBestOption(TellMeCellModel cellModel, TellMeCellModel bestOption)
        {
            if (bestOption == null || cellModel == null)
                return false;

            if (bestOption.ButtonProperties is null || cellModel.ButtonProperties is null)
            {
                if (IsTitleEqual(cellModel, bestOption))
                    return true;

                return false;
            }

            if (bestOption.ButtonProperties.ButtonType == cellModel.ButtonProperties.ButtonType)
                return true;

            return false;
        }

        /// <summary>
        /// Null or empty titles never match, even each other, so two untitled rows are not taken as
        /// the same option.
        /// </summary>
        public static bool IsTitleEqual(TellMeCellModel cellModel, TellMeCellModel bestOption)
        {
            if (!string.IsNullOrEmpty(bestOption.Title) &&
                                !string.IsNullOrEmpty(cellModel.Title) &&
                                bestOption.Title == cellModel.Title)
                return true;

            return false;
        }

        /// <summary>
        /// Enabled rows get black text, a fully opaque icon and, for the best option, a fixed RGB
        /// layer background. Disabled rows get light grey text and a half transparent icon. Any
        /// exception, such as a cell lacking TextField or ImageView, is tracked and swallowed.
        /// </summary>
        public static void UpdateCellAppearance(NSTableCellView cell, bool isBestOption, bool enabled = true)
        {
            try
            {
                if (enabled)
                {
                    cell.TextField.TextColor = AppKit.NSColor.Black;
                    cell.ImageView.AlphaValue = 1.0f;

                    if (isBestOption)
                    {
                        // The layer must exist before its BackgroundColor can be set, so
                        // WantsLayer comes first.
                        cell.WantsLayer = true;
                        cell.Layer.BackgroundColor = NSColor.FromRgb(144, 198, 149).CGColor;
                    }
                }
                else
                {
                    cell.TextField.TextColor = AppKit.NSColor.LightGray;
                    cell.ImageView.AlphaValue = 0.5f;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Checks run in order, and the first failing one disables the row. A missing document or
        /// button model counts as enabled. Task update mode rejects buttons whose
        /// AvailableInRtcMode is false. Dashboard files reject a fixed set of print, publish,
        /// report and navigation commands. Then each listed dependency is tested. Example: a Print
        /// button in a dashboard file returns false before its dependencies are read.
        /// </summary>
        public static bool IsTableCellEnabled(RibbonButtonItem buttonProperties, MyDocument document)
        {
            if (document == null)
                return true;

            if (buttonProperties == null)
                return true;

            if (document.IsInTaskUpdateMode && !buttonProperties.AvailableInRtcMode)
                return false;

            if (document.mppFile.IsDashboardFile)
            {
                if (buttonProperties.ButtonType == RibbonButtonItemType.NarrativeAndWords ||
                    buttonProperties.ButtonType == RibbonButtonItemType.Print ||
                    buttonProperties.ButtonType == RibbonButtonItemType.PlanningWizard ||
                    buttonProperties.ButtonType == RibbonButtonItemType.PublishingWizard ||
                    buttonProperties.ButtonType == RibbonButtonItemType.Publish ||
                    buttonProperties.ButtonType == RibbonButtonItemType.Back ||
                    buttonProperties.ButtonType == RibbonButtonItemType.Forward ||
                    buttonProperties.ButtonType == RibbonButtonItemType.Refresh ||
                    buttonProperties.ButtonType == RibbonButtonItemType.PublishMenuItem ||
                    buttonProperties.ButtonType == RibbonButtonItemType.ReportPublishMenuItem ||
                    buttonProperties.ButtonType == RibbonButtonItemType.ReportsMenu ||
                    buttonProperties.ButtonType == RibbonButtonItemType.QuickPublishWizard)           //Quick Publish Wizard
                {
                    return false;
                }
            }

            // A None entry ends the scan and leaves the row enabled, so dependencies listed after
            // it are never checked.
            foreach (DependencyType dependencyType in buttonProperties.Dependency)
            {
                if (dependencyType == DependencyType.None)
                    break;

                if (dependencyType == DependencyType.TaskSelection && dependencyType == DependencyType.ResourceSelection)
                {
                    if (!CheckIfTaskOrResourceSelected(document))
                        return false;

                    continue;
                }

                if (dependencyType == DependencyType.TaskSelection)
                {
                    if (!CheckIfTaskSelected(document))
                        return false;

                    continue;
                }

                if (dependencyType == DependencyType.ResourceSelection)
                {
                    if (!CheckIfResourceSelected(document))
                        return false;

                    continue;
                }

                // For this dependency the screen's CanHide becomes the whole answer and later
                // dependencies are skipped; a missing screen or one that is not an INewScreen just
                // passes this check.
                if (dependencyType == DependencyType.IsHideCapable)
                {
                    if (document._currentScreen == null)
                        continue;

                    var newscreen = document._currentScreen as INewScreen;

                    if (newscreen == null)
                        continue;

                    return newscreen.GetScreenControl().CanHide;
                }

                if (dependencyType == DependencyType.AvailableOnScreenType)
                {
                    if (!CheckIfAvailableOnScreenType(document, buttonProperties.AvailableOnScreenTypes))
                        return false;

                    continue;
                }
                // Buttons with this dependency are disabled while the document is in full screen
                // mode.
                if (dependencyType == DependencyType.IsNotFullScreen)
                {
                    if (document.IsInFullScreenMode())
                        return false;
                    continue;
                }
            }

            // Reached when every dependency passed or the list was empty.
            return true;
        }

        /// <summary>
        /// A null or empty list, or one holding Common, means any screen will do. Otherwise the
        /// active view's ScreenType must be in the list. If reading it throws, the error is tracked
        /// and the button stays available.
        /// </summary>
        public static bool CheckIfAvailableOnScreenType(MyDocument document, List<ScreenTypes> availableOnScreenTypes)
        {
            if (availableOnScreenTypes == null || availableOnScreenTypes.Count == 0)
                return true;

            if (availableOnScreenTypes.Contains(ScreenTypes.Common))
                return true;

            try
            {
                var screenType = document.mppFile.ActiveViewData.ScreenType;
                return availableOnScreenTypes.Contains(screenType);
            }
            catch(Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return true;
        }

        /// <summary>
        /// Any selected item on the current screen counts. Otherwise, on an INewScreen, the focused
        /// grid row's Tag must be a Task whose IsNull and IsGroup are both false. Exceptions,
        /// including a Tag that is not a Task, are swallowed without tracking and give false.
        /// </summary>
        public static bool CheckIfTaskOrResourceSelected(MyDocument document)
        {
            try
            {
                if(document.CurrentScreen.SelectedItem != null)
                {
                    return true;
                }

                if (document.CurrentScreen is INewScreen)
                {
                    var cell = ((INewScreen)document.CurrentScreen).GetGridControl().FocusedCell;

                    if (cell != null && cell.PRow != null && cell.PRow.Tag != null)
                    {
                        var task = (Task)cell.PRow.Tag;
                        if (task != null && !task.IsNull && !task.IsGroup)
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception)
            {
                
            }

            return false;
        }

        /// <summary>
        /// Order matters: resource views and the timeline screen return false even with a
        /// selection, while the calendar screen returns true with none. Only after that are the
        /// selected item and the focused grid row examined, as in CheckIfTaskOrResourceSelected.
        /// Errors are tracked and give false.
        /// </summary>
        public static bool CheckIfTaskSelected(MyDocument document)
        {
            try
            {
                if(IsResourceView(document))
                {
                    return false;
                }

                if (document.IsCurrentTimelineScreen())
                    return false;

                if (document.CurrentScreen is EnhancedCalendarScreen)
                    return true;

                if (document.CurrentScreen.SelectedItem != null)
                {
                    return true;
                }

                if (document.CurrentScreen is INewScreen)
                {
                    var cell = ((INewScreen)document.CurrentScreen).GetGridControl().FocusedCell;

                    if (cell != null && cell.PRow != null && cell.PRow.Tag != null)
                    {
                        var task = (Task)cell.PRow.Tag;
                        if (task != null && !task.IsNull && !task.IsGroup)
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return false;
        }

        /// <summary>
        /// The four screen types treated as resource views; CheckIfTaskSelected and
        /// CheckIfResourceSelected both depend on this list.
        /// </summary>
        public static bool IsResourceView(MyDocument document)
        {
            return document.CurrentScreen is ResourceUsageScreen ||
                   document.CurrentScreen is NewResourceGraphScreen ||
                   document.CurrentScreen is NewResourceSheetScreen ||
                   document.CurrentScreen is NewTeamPlannerScreen;
        }

        /// <summary>
        /// Only a resource view can give true. There any selected item counts; otherwise a non-null
        /// Tag on the focused grid row that casts to Resource gives true. A Tag of another type
        /// throws on the cast, and that error is tracked and gives false.
        /// </summary>
        public static bool CheckIfResourceSelected(MyDocument document)
        {
            try
            {
                if (IsResourceView(document))
                {
                    if (document.CurrentScreen.SelectedItem != null)
                    {
                        return true;
                    }

                    if (document.CurrentScreen is INewScreen)
                    {
                        var cell = ((INewScreen)document.CurrentScreen).GetGridControl().FocusedCell;

                        if (cell != null && cell.PRow != null && cell.PRow.Tag != null)
                        {
                            return (Resource)cell.PRow.Tag != null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return false;
        }

        /// <summary>
        /// A ribbon-backed model is a duplicate when another ribbon-backed model has the same
        /// ButtonType. A plain model is compared by NSButton Identifier against every item, and one
        /// without an Identifier is never a duplicate.
        /// </summary>
        public static bool ButtonAlreadyAdded(List<TellMeCellModel> tellMeCellModels, TellMeCellModel tellMeCellModel)
        {
            if (tellMeCellModel.ButtonProperties == null)
            {
                if (tellMeCellModel.Button.Identifier == null)
                    return false;

                return tellMeCellModels.Any(item => item.Button.Identifier != null &&
                    item.Button.Identifier == tellMeCellModel.Button.Identifier);
            }

            return tellMeCellModels.Any(item => item.ButtonProperties != null &&
                    item.ButtonProperties.ButtonType == tellMeCellModel.ButtonProperties.ButtonType);
        }

        /// <summary>
        /// Turns a ribbon caption into one line and drops every "&amp;". Double newlines are
        /// replaced first, so "Zoom\n\nAll" gives "Zoom All" and not two spaces. Null or empty
        /// input returns "" before any prefix is added.
        /// </summary>
        public static string GetCorrectTitle(RibbonButtonItemType buttonItemType, string buttonDisplayedTitle)
        {
            if (string.IsNullOrEmpty(buttonDisplayedTitle))
                return "";

            buttonDisplayedTitle = buttonDisplayedTitle.Replace("\n\n", " ");
            buttonDisplayedTitle = buttonDisplayedTitle.Replace("\n", " ");
            buttonDisplayedTitle = buttonDisplayedTitle.Replace("&", "");

            buttonDisplayedTitle = GetCustomTitleIfNeeds(buttonItemType, buttonDisplayedTitle);

            return buttonDisplayedTitle;
        }

        /// <summary>
        /// The two timeline items get the localized timeline text in front, and the reports menu
        /// gets the Report_Name_Initial text, each joined by a space; other types pass through
        /// unchanged.
        /// </summary>
        public static string GetCustomTitleIfNeeds(RibbonButtonItemType buttonItemType, string initialTitle)
        {
            if (buttonItemType == RibbonButtonItemType.TimelineSettings ||
                buttonItemType == RibbonButtonItemType.TimelineZoomAllTimelines)
            {
                initialTitle = MyDocument.GetRibbonItemText("kView_Timeline") + " " + initialTitle;
            }
            else if (buttonItemType == RibbonButtonItemType.ReportsMenu)
            {
                initialTitle = MyDocument.GetRibbonItemText("Report_Name_Initial") + " " + initialTitle;
            }
            return initialTitle;
        }

        /// <summary>
        /// Appends the same Report_Name_Initial text that GetCustomTitleIfNeeds puts in front of
        /// the reports menu title.
        /// </summary>
        public static string GetTimelineTabCustomTitleForItem(string title)
        {
            return title + " " + MyDocument.GetRibbonItemText("Report_Name_Initial");
        }

        /// <summary>
        /// A missing button model counts as restricted. The viewer check wins, so with both flags
        /// set only the editor list applies; with neither flag nothing is restricted.
        /// </summary>
        public static bool IsRestrictedByAppOrSubscriptionType(RibbonButtonItem buttonProperties)
        {
            if (buttonProperties == null)
                return true;

            if (AppDelegate.IsProjectViewer)
            {
                return HideEditorFeaturesFromRibbonItems.Contains(buttonProperties.ButtonType);
            }
            else if(AppDelegate.Enterprise)
            {
                return HideEnterpriseFeaturesFromRibbonItems.Contains(buttonProperties.ButtonType);
            }

            return false;
        }
    }
}
