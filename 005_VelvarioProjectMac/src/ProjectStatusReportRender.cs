/*
 * Drives the printing and XML export of a ProjectStatusReport on macOS. The three-argument
 * constructor builds a drawing context (eventArgs) sized to the paper. During a print operation,
 * KnowsPageRange and then DrawRect for each page run SetPaperSizes and ComputeNewPages on that
 * context. That recomputes the margin bounds, the page layout and _numberOfPages before the report
 * draws the requested page. ExportXML is separate from printing: it reads the report's computed
 * strings, goals and task lists into an XmlDocument and writes it to the caller's stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using CylaNex;
using System.Collections;
using System.Xml;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Page geometry and page counts are held in fields shared by every print callback, so each
    /// callback rebuilds them from the current print operation rather than trusting values from an
    /// earlier call.
    /// </summary>
    public class ProjectStatusReportRender : ReportRenderer
    {
        /// <summary>
        /// Written only by ComputeNewPages from the report's NumberOfPages, and read by
        /// KnowsPageRange to report the page range.
        /// </summary>
        private int _numberOfPages;
        ProjectStatusReport _report;
        private NSPrintInfo _printInfo;
        private NevronImageHelper _nevronImageHelper;
		/// <summary>
		/// The graphics surface, bounds and page settings handed to the report's PrintPage. Only
		/// the print constructor creates it, so the one-argument constructor leaves it null and the
		/// printing overrides cannot be used with that instance.
		/// </summary>
		PrintPageEventArgs eventArgs;

        /// <summary>
        /// The three export flags simply forward to the report, so the report alone decides which
        /// formats are offered.
        /// </summary>
        public override bool CanExportPDF
        {
            get
            {
                return _report.CanExportPDF;
            }
		}

        public override bool CanExportCSV
		{
			get
			{
				return _report.CanExportCSV;
			}
		}

        public override bool CanExportXML
		{
			get
			{
				return _report.CanExportXML;
			}
		}

        /// <summary>
        /// Export-only construction. The cast throws InvalidCastException for any ReportBase that
        /// is not a ProjectStatusReport, and _printInfo and eventArgs stay null.
        /// </summary>
        public ProjectStatusReportRender(ReportBase report) : base(report) 
        {
            _report = (ProjectStatusReport)report;
        }

        /// <summary>
        /// Print construction. It prepares an initial surface and layout from the given print info;
        /// SetPaperSizes later replaces both once a print operation is running.
        /// </summary>
        public ProjectStatusReportRender(ReportBase report, NSPrintInfo printInfo, CGRect rect) : base(report, printInfo, rect)
        {
            _report = (ProjectStatusReport)report;
            _printInfo = printInfo;
            eventArgs = new PrintPageEventArgs();
            // The frame starts at the origin and takes the paper size in points, ignoring the rect
            // argument, which is passed only to the base class.
            CGRect frame = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
            eventArgs.Graphics = new OSXGraphics(frame);
            ((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
            // The report's own Rectangle takes integers, so fractional paper sizes are truncated,
            // e.g. a width of 595.2 becomes 595.
            _report.PrintStart(new Rectangle((int)frame.X, (int)frame.Y, (int)frame.Width, (int)frame.Height));
            // A fresh PrinterSettings is shared by the event args and the report, so the paper
            // size set on the report below is seen through the same object.
            PrinterSettings settings = new PrinterSettings();
            eventArgs.PageSettings = settings.DefaultPageSettings;
            _report.PageSettings.PrinterSettings = settings;
            // Clears the page counters before any page range is asked for, so a reused report does
            // not start from stale counts.
            _report.ResetPagesCounters();
            // Copies the print info's paper name and truncated size into the report's default page
            // settings, which SetPaperSizes later reads for margins.
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new AlveTra.PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);

            _nevronImageHelper = new NevronImageHelper();
        }

        /// <summary>
        /// AppKit calls this for each page to learn where that page lies in the view. Every margin
        /// of the current operation is set to zero first, so the rect starts at (0,0) and spans the
        /// whole paper; for example, 612 by 792 paper gives (0,0,612,792). The report's own margins
        /// are applied through MarginBounds instead.
        /// </summary>
        public override CGRect RectForPage(nint pageNumber)
        {
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

            // The stored print info is the fallback when no operation is running, but the margins
            // above are already read through CurrentOperation.
            NSPrintInfo info = _printInfo;
            if (NSPrintOperation.CurrentOperation != null)
            {
                info = NSPrintOperation.CurrentOperation.PrintInfo;
            }

            // ScalingFactor divides only the margins, so with zero margins it does not change the
            // result.
            return new CGRect(new CGPoint(info.LeftMargin / info.ScalingFactor, info.TopMargin / info.ScalingFactor), new CGSize(info.PaperSize.Width - info.LeftMargin - info.RightMargin, info.PaperSize.Height - info.BottomMargin - info.TopMargin));
        }

        /// <summary>
        /// AppKit calls this before drawing to ask for the page count. Returning true means the
        /// view supplies the range itself, and pages are numbered from 1.
        /// </summary>
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            aRange.Location = 1;
            // Must run before ComputeNewPages, because the layout is computed from the
            // MarginBounds that SetPaperSizes derives from the current paper.
            SetPaperSizes();
            PaperSize currentit = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = currentit;
            // Lays the report out again for the current paper and stores the resulting count in
            // _numberOfPages.
            ComputeNewPages();
            aRange.Length = _numberOfPages;
            // Stores the total on the page settings so that header and footer fields rendered
            // later in DrawRect can show it.
            _report.PageSettings.Total_Pages = _numberOfPages;  
            return true;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void DrawPageBorder(CGSize borderSize)
        {
            base.DrawPageBorder(borderSize);
        }

        /// <summary>
        /// Draws one page. While printing, it first re-syncs the geometry and layout with the
        /// operation's current paper, then rebuilds the header and footer images. Last, it clears
        /// the surface and lets the report paint the page.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (NSPrintOperation.CurrentOperation != null)
            {
                // Runs on every page and replaces eventArgs.Graphics with a new surface, so
                // nothing drawn into the previous surface carries over.
                SetPaperSizes();

                var viewData = _report.PageSettings.mFile.ActiveViewData;

                // The operation's page number is 1-based and is stored unchanged for the
                // page-number fields.
                _report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;

                // The clip is saved here and put back after the header and footer images are
                // built, so that work cannot leave a narrowed clip for the page body.
                AlveTra.Rectangle tempClip = ((OSXGraphics)eventArgs.Graphics).Clip;
                ComputeNewPages();

                // Header and footer both read the same txtTempLeft, txtTempCenter and txtTempRight
                // boxes, so each UpdateFields call must come directly before the image built from
                // it. Moving the footer call above the header image would put footer text in the
                // header.
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
                // With a zero height no header image is made, so Hdr_Image keeps whatever value it
                // had before.
                if (_report.PageSettings.HeaderHeight != 0)
                {
                    // The image is as wide as the margin bounds, so the header lines up with the
                    // body area rather than the full paper.
                    _report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
                // Same rule for the footer: a zero height leaves Ftr_Image unchanged.
                if (_report.PageSettings.FooterHeight != 0)
                {
                    _report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }

                ((OSXGraphics)eventArgs.Graphics).SetClip(tempClip, AlveTra.PseudoDrawing.CombineMode.Replace);


                // The first accessory controller of the print panel is refreshed only if it exists
                // and is a ViewAccessoryController. The Length and null checks stop an index or
                // cast failure when the panel has no accessories.
                if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length > 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
                {
                    ((ViewAccessoryController)NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0]).ChangeSettingToRefreshPreview();
                }
            }

            // The page is cleared to white even when no print operation is running.
            eventArgs.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);

            // The report indexes pages from 0, so page 1 of the operation draws report page 0.
            _report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);
        }

        /// <summary>
        /// Rebuilds eventArgs for the current operation's paper. It zeroes the AppKit margins,
        /// derives margin bounds from the report's own margins and starts a new full-page graphics
        /// surface. It also writes the paper size into both the event args and the report settings.
        /// </summary>
        void SetPaperSizes()
        {
            // Zeroing these makes the printable view cover the whole paper, matching the
            // zero-margin rect from RectForPage.
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

            CoreGraphics.CGSize paperSize = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
            // These margins come from the report's page settings, not from AppKit, and they decide
            // where and how large the body area is.
            AlveTra.Margins margin = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;

            // The offset is the report margin minus the start of the area the printer can mark.
            // With a left margin of 36 and an imageable X of 18 the body starts at 18, because the
            // printer already shifts output by 18.
            int paddingLeft = margin.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
            int paddingTop = margin.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;

            // A printer whose imageable area starts beyond the margin would give a negative
            // offset. For example, a margin of 36 and X of 50 gives -14, which is clamped to 0.
            if (paddingLeft < 0)
                paddingLeft = 0;

            if (paddingTop < 0)
                paddingTop = 0;

            // The size subtracts both full margins from the paper, so 612 wide with 36 on each
            // side gives 540. The origin uses the clamped offsets, not the margins.
            eventArgs.MarginBounds = new AlveTra.Rectangle(paddingLeft, paddingTop, (int)paperSize.Width - margin.Left - margin.Right, (int)paperSize.Height - margin.Top - margin.Bottom);
            eventArgs.PageBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
            // A new surface per call means the clip saved in DrawRect belongs to this surface.
            eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, (int)paperSize.Width, (int)paperSize.Height));
            ((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
            // Clip, visible clip and clip bounds all start as the whole page, so nothing is cut
            // off until the report narrows them.
            eventArgs.Graphics.Clip = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
            eventArgs.Graphics.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
            eventArgs.Graphics.ClipBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
            eventArgs.PageSettings.PaperSize = new AlveTra.PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            // The report's paper size is updated together with the event args, so ComputeNewPages
            // and PrintPage see the same paper.
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
        }

        /// <summary>
        /// Lays the report out into the current MarginBounds and records the resulting page count.
        /// It depends on SetPaperSizes having run first, because it reads only
        /// eventArgs.MarginBounds.
        /// </summary>
        void ComputeNewPages()
        {
            _report.PrintStart(new Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));
            // The page size handed to Computations is the body area inside the margins, not the
            // whole paper, so headers and margins do not take space from the computed rows.
            _report.Computations.PageSize = new AlveTra.PseudoDrawing.SizeF(eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
            _report.Computations.Compute(_report, _report.mReportFile);
            _numberOfPages = _report.NumberOfPages;
        }

        /// <summary>
        /// Builds an XML document with a Title section and a Content section. The content holds
        /// goals, dates, duration, work, late tasks and, when the status method allows it,
        /// over-budget tasks; the document is then written to the stream.
        /// </summary>
        public override void ExportXML(MemoryStream stream)
        {
            string xmlRptTitle = String.Empty;
            ArrayList xmlRptColTypes = new ArrayList();
            ArrayList xmlRptColValues = new ArrayList();

            // Loading a fixed skeleton first lets each section be found later by an XPath below
            // root/Content.
            string strXml = "";
            strXml += "<root>";
            strXml += "<Title /><Content />";
            strXml += "</root>";
            XmlNode Title, Content, Content_child, child, Content_grandchild;
            XmlDocument doc = new XmlDocument();


            doc.LoadXml(strXml);


            //////Title
            Title = doc.SelectSingleNode("//root/Title");
            child = doc.CreateNode(XmlNodeType.Element, "Project_title", "");
            // Name, the as-of label and the current date are joined with single spaces into one
            // title element.
            child.InnerText = _report.Name + " " + _report.KeyAsOf + " " + _report.GetMPPCurrentDate();
            Title.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "Project_name", "");
            child.InnerText = _report.mReportFile.ProjectHeader.ProjectTab;
            Title.AppendChild(child);

            ////Content
            Content = doc.SelectSingleNode("//root/Content");
            // If the goal list is null or empty, no Project_Goals element is written at all,
            // rather than an empty one.
            List<ProjectGoalModel> goalList = _report.mReportFile.ProjectGoalsList.GetViewModel().ProjectGoalsList;
            if (goalList != null && goalList.Count > 0)
            {
                child = doc.CreateNode(XmlNodeType.Element, "Project_Goals", "");
                Content.AppendChild(child);
                // Content now points at Project_Goals so each Goal is appended inside it. The
                // sections below select root/Content again before adding their own elements.
                Content = doc.SelectSingleNode("//root/Content/Project_Goals");
                foreach (ProjectGoalModel goal in goalList)
                {
                    child = doc.CreateNode(XmlNodeType.Element, "Goal", "");
                    Content.AppendChild(child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Goal_Name", "");
                    Content_child.InnerText = goal.GoalName;
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Criteria", "");
                    // WhenTheProjectCompletes is labelled with the ends-before text, and every
                    // other criteria value with the costs-less-than text.
                    Content_child.InnerText = (goal.Criteria.Equals(ProjectGoalCriteriaType.WhenTheProjectCompletes)) ? _report.endsBeforeString : _report.costsLessThanString;
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Value", "");
                    // This test is the reverse of the one above, so a completion goal exports its
                    // deadline and any other goal exports its cost limit.
                    Content_child.InnerText = (!goal.Criteria.Equals(ProjectGoalCriteriaType.WhenTheProjectCompletes)) ? goal.CostCriteriaValue.ToString() : goal.DeadlineCriteriaValue.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Status", "");
                    Content_child.InnerText = goal.Status.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Goal_Status_Message", "");
                    // The status message comes from the report and is computed per goal, not taken
                    // from the Status value written above.
                    Content_child.InnerText = _report.GetGoalStatusMessage(goal);
                    child.AppendChild(Content_child);
                }
            }

            // Resets Content to root/Content, because the goal section may have moved it to
            // Project_Goals.
            Content = doc.SelectSingleNode("//root/Content");
            child = doc.CreateNode(XmlNodeType.Element, "Project_Dates", "");
            Content.AppendChild(child);

            // The date elements are appended through child, the newly added Project_Dates element,
            // so selecting the node here does not change where they go.
            Content = doc.SelectSingleNode("//root/Content/Project_Dates");
            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Start_Date", "");
            Content_child.InnerText = _report.sDateStartDate;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Finish_Date", "");
            Content_child.InnerText = _report.sDateFinishDate;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Actual_Start", "");
            Content_child.InnerText = _report.sDateActualStart;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Deadline", "");
            Content_child.InnerText = _report.sDateDeadline;
            child.AppendChild(Content_child);



            Content = doc.SelectSingleNode("//root/Content");
            // The section element and its first child share the name Project_Duration, so readers
            // must tell them apart by depth.
            child = doc.CreateNode(XmlNodeType.Element, "Project_Duration", "");
            Content.AppendChild(child);

            Content = doc.SelectSingleNode("//root/Content/Project_Duration");
            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Duration", "");
            Content_child.InnerText = _report.sDuration;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Actual_Duration", "");
            Content_child.InnerText = _report.sDurActual;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Percent_Complete", "");
            Content_child.InnerText = _report.sDurPercentComplete;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Remaining_Duration", "");
            Content_child.InnerText = _report.sDurRemaining;
            child.AppendChild(Content_child);



            Content = doc.SelectSingleNode("//root/Content");
            // As with duration, the Project_Work section holds a child element of the same name.
            child = doc.CreateNode(XmlNodeType.Element, "Project_Work", "");
            Content.AppendChild(child);

            Content = doc.SelectSingleNode("//root/Content/Project_Work");
            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Work", "");
            Content_child.InnerText = _report.sWork;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Actual_Work", "");
            Content_child.InnerText = _report.sWorkActual;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Work_Complete", "");
            Content_child.InnerText = _report.sWorkPercentageComplete;
            child.AppendChild(Content_child);

            Content_child = doc.CreateNode(XmlNodeType.Element, "Project_Remaining_Work", "");
            Content_child.InnerText = _report.sWorkRemaining;
            child.AppendChild(Content_child);


            Content = doc.SelectSingleNode("//root/Content");
            // Late tasks appear only when the report returns a non-empty list; null or empty
            // writes no Late_Tasks element.
            List<Task> lateTaskList = _report.GetLateTasks();
            if (lateTaskList != null && lateTaskList.Count > 0)
            {
                child = doc.CreateNode(XmlNodeType.Element, "Late_Tasks", "");
                Content.AppendChild(child);

                Content = doc.SelectSingleNode("//root/Content/Late_Tasks");
                foreach (Task lateTask in lateTaskList)
                {
                    child = doc.CreateNode(XmlNodeType.Element, "Task", "");
                    Content.AppendChild(child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "ID", "");
                    Content_child.InnerText = lateTask.ID.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Name", "");
                    Content_child.InnerText = lateTask.Name;
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Start", "");
                    Content_child.InnerText = lateTask.Start.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Finish", "");
                    Content_child.InnerText = lateTask.Finish.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Deadline", "");
                    Content_child.InnerText = lateTask.Deadline.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Duration", "");
                    Content_child.InnerText = lateTask.Duration.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Work", "");
                    Content_child.InnerText = lateTask.Work.ToString();
                    child.AppendChild(Content_child);

                    Content_child = doc.CreateNode(XmlNodeType.Element, "Percent_Complete", "");
                    Content_child.InnerText = lateTask.PercentComplete.ToString();
                    child.AppendChild(Content_child);


                    // Each task's resources are nested inside that task's element. Content is
                    // pointed at the task, and child is reused for each Resource.
                    List<Resource> taskResources = _report.GetTaskResources(lateTask);
                    if (taskResources != null && taskResources.Count > 0)
                    {
                        Content = child;
                        foreach (Resource resource in taskResources)
                        {
                            child = doc.CreateNode(XmlNodeType.Element, "Resource", "");
                            Content.AppendChild(child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "ID", "");
                            Content_child.InnerText = resource.ID.ToString();
                            child.AppendChild(Content_child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "Name", "");
                            Content_child.InnerText = resource.Name;
                            child.AppendChild(Content_child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "Units", "");
                            Content_child.InnerText = resource.AssignmentUnits.ToString();
                            child.AppendChild(Content_child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "Work", "");
                            Content_child.InnerText = resource.Work.ToString();
                            child.AppendChild(Content_child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "Start", "");
                            Content_child.InnerText = resource.Start.ToString();
                            child.AppendChild(Content_child);

                            Content_child = doc.CreateNode(XmlNodeType.Element, "Finish", "");
                            Content_child.InnerText = resource.Finish.ToString();
                            child.AppendChild(Content_child);
                        }
                    }
                    // Content is moved back to Late_Tasks after each task because the resource
                    // loop pointed it at the task. Without this step the next Task would be nested
                    // inside the previous one.
                    Content = doc.SelectSingleNode("//root/Content/Late_Tasks");
                }
            }

            // Over-budget tasks are exported only under the deadline-and-max-cost status method.
            // Otherwise the section is left out even when tasks exceed their cost.
            if (_report.mReportFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
            {
                Content = doc.SelectSingleNode("//root/Content");
                List<Task> overbudgetTaskList = _report.GetOverbudgetTasks();
                if (overbudgetTaskList != null && overbudgetTaskList.Count > 0)
                {
                    child = doc.CreateNode(XmlNodeType.Element, "OverBudget_Tasks", "");
                    Content.AppendChild(child);

                    Content = doc.SelectSingleNode("//root/Content/OverBudget_Tasks");
                    foreach (Task overBudgetTask in overbudgetTaskList)
                    {
                        child = doc.CreateNode(XmlNodeType.Element, "Task", "");
                        Content.AppendChild(child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "ID", "");
                        Content_child.InnerText = overBudgetTask.ID.ToString();
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Name", "");
                        Content_child.InnerText = overBudgetTask.Name;
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Start", "");
                        Content_child.InnerText = overBudgetTask.Start.ToString();
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Finish", "");
                        Content_child.InnerText = overBudgetTask.Finish.ToString();
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Cost", "");
                        Content_child.InnerText = overBudgetTask.Cost.ToString();
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Max_Cost", "");
                        // The maximum cost is read through MPPFields from the custom field that
                        // the status method names, so it depends on that field id being set for
                        // the project.
                        Content_child.InnerText = MPPFields.GetTaskPropertyValue(_report.mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, overBudgetTask).ToString();
                        child.AppendChild(Content_child);

                        Content_child = doc.CreateNode(XmlNodeType.Element, "Percent_Complete", "");
                        Content_child.InnerText = overBudgetTask.PercentComplete.ToString();
                        child.AppendChild(Content_child);


                        List<Resource> taskResources = _report.GetTaskResources(overBudgetTask);
                        if (taskResources != null && taskResources.Count > 0)
                        {
                            Content = child;
                            foreach (Resource resource in taskResources)
                            {
                                child = doc.CreateNode(XmlNodeType.Element, "Resource", "");
                                Content.AppendChild(child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "ID", "");
                                Content_child.InnerText = resource.ID.ToString();
                                child.AppendChild(Content_child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "Name", "");
                                Content_child.InnerText = resource.Name;
                                child.AppendChild(Content_child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "Units", "");
                                Content_child.InnerText = resource.AssignmentUnits.ToString();
                                child.AppendChild(Content_child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "Work", "");
                                Content_child.InnerText = resource.Work.ToString();
                                child.AppendChild(Content_child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "Start", "");
                                Content_child.InnerText = resource.Start.ToString();
                                child.AppendChild(Content_child);

                                Content_child = doc.CreateNode(XmlNodeType.Element, "Finish", "");
                                Content_child.InnerText = resource.Finish.ToString();
                                child.AppendChild(Content_child);
                            }
                        }
                        // Restores Content to OverBudget_Tasks after each task for the same
                        // nesting reason as in the late-task loop.
                        Content = doc.SelectSingleNode("//root/Content/OverBudget_Tasks");
                    }
                }
            }


            // Encoding.Unicode writes UTF-16 little-endian. After saving, the stream's position is
            // at the end of the written data, so a caller that reads it back must rewind first.
            System.Xml.XmlTextWriter XmlWrt = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.Unicode);
            doc.Save(XmlWrt);
        }
    }
}
