using System;
#if __IOS__
#endif
using System.Linq;
using ValdeTra.Support;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System.IO;
using AlveTra;
using HDraw = AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class CashFlowReport : ReportBase, IPrintable
    {
        public struct rpDefinition
        {

            String mReportName;
            public String Name
            {
                get { return mReportName; }
                set { mReportName = value; }
            }
            String mCompany;
            public String Company
            {
                get { return mCompany; }
                set { mCompany = value; }
            }

        }

        // Report Definition (to be passed to the constructor)
        public rpDefinition Definition;

        // the file stored in a global variable
        MPPFile mReportFile;

        // then a collection of global variables like in the C source
        String sTReportName;
        String sTCompany;
        DateTime dtStartDate;
        DateTime dtFinishDate; // Actually, it should be used as a Finish Date


        public ArrayList Items;
        public ArrayList HItems;

        public Font fReportFont;

        public DateTime StartDate { get { return dtStartDate;} }
        public DateTime FinishDate { get { return dtFinishDate;} }

        public CashFlowReport(MPPFile _file)
            : base(_file)
        {
            mReportFile = _file;

            Items = new ArrayList();
            HItems = new ArrayList();

            ProcessFile();
        }
        public CashFlowReport(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, ClassType _ClassType = ClassType.Task)
            : base(_file)
        {
            mReportFile = _file;

            // Base values for my reports class. Set this depending on your derived report class (great if you need other values than the usual standard)
            ReportType = ReportTypesEnum.rtCrosstab;
            ReportDest = ReportDestinationEnum.rdWin;
            ReportImg = ReportImageEnum.riCrossTab;
            Name = _Definition.Name;
            ParentFile = _file;
            ViewData mViewData = new ViewData();
            mViewData.mFile = _APS.mFile;
            mViewData.Header_RTF_Left = "";
            mViewData.Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date] \\par &[Project Title] \\par &[Manager] \\par\\par}";
            mViewData.Header_RTF_Right = "";
            mViewData.Footer_RTF_Left = "";
            mViewData.Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page] \\par}";
            mViewData.Footer_RTF_Right = "";
            PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.All, mViewData);
            // Properties of the page. Obviously, performed by each class. No need to change...
            PageSettings.ReportName = Name;
            PageSettings.ViewName = Name;
            PageSettings.HasBorder = true;
            PageSettings.HasTimescale = false;
            PageSettings.HasPrintButton = true;
            PageSettings.HasPrintPreviewButton = true;
            PageSettings.HasScaling = true;
            PageSettings.HasScalingFitInto = false;
            PageSettings.Borders = BordersType.EveryPage;
            String tstring = Global.lang.HPVDictionary["kReports_AsOf"].ToString();
            mViewData.AdvancedPrintSettings = PageSettings;

            if (AlveTra.Global.Platform == AlveTra.Platform.Android || AlveTra.Global.Platform == AlveTra.Platform.Android)
                fReportFont = new Font("Arial", 7f);
            else
                fReportFont = new Font("Arial", 8f);
            Definition = _Definition;
            this.ReportClassType = _ClassType;

            if (PageSettings.GetPrinterSettings() != null)
                AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;

            Items = new ArrayList();
            HItems = new ArrayList();


            ProcessFile();
        }

        decimal ComputeCostForSpecificWeek(Task task, DateTime start, DateTime next, bool firstUse)
        {

            decimal cost = 0;
            foreach (ResourceAssignment ra in task.ResourceAssignments)
            {
                if (ra != null && ra.Task == task && ra.Resource != null)
                {
                    MPXDuration dur = ra.TPDList.GetDurationForInterval(start, next, false);
                    dur.Duration = dur.Duration * (double)ra.AssignmentPeakUnits;

                    if (ra.Resource.Type.ResourceType != MPPResourceTypeEnum.WORK)
                        cost += (decimal)dur.Duration * ra.Resource.StandardRate.Cost;

                    if ((ra.Resource.Type.ResourceType == MPPResourceTypeEnum.WORK) && (task.Duration.Duration > 0))
                    {
                        double lTmin = 0;
                        for (DateTime t = start; t < next; t = t.AddDays(1))
                        {
                            // The day's working hours of the task: from its start on its first day, up to its finish on its last.
                            if (t.AddDays(1) > task.Start && t <= task.Finish)
                                lTmin += task.GetCalendar(false, false).GetHoursTillDayEnd(t < task.Start ? task.Start : t) - (t.AddDays(1) > task.Finish ? task.GetCalendar(false, false).GetHoursTillDayEnd(task.Finish) : 0);
                        }

                        if ((task.Finish <= next) & firstUse)
                            // On spread Work affiche cout calcule
                            cost += ra.Cost.Cost;
                        else
                            cost += (ra.Cost.Cost / (decimal)((double)task.Duration.MppValue / (double)(600))) * (decimal)lTmin;
                    }

                    if (firstUse)
                    {
                        cost += ra.CostPerUseCalculated;
                        if ((ra.Resource.Type.ResourceType == MPPResourceTypeEnum.WORK) && (task.Duration.Duration == 0))
                        {
                            cost += ra.Cost.Cost; //sum all work resource assignment costs
                        }
                    }
                }
            }
            if (firstUse)
                cost += task.FixedCost.Cost;
            return cost;
        }

        void ProcessFile()
        {
            sTReportName = mReportFile.ProjectHeader.ProjectTab;
            sTCompany = mReportFile.ProjectHeader.Company;
            dtStartDate = GetSunday(mReportFile.EarliestStart);
            dtFinishDate = GetSunday(mReportFile.ProjectHeader.FinishDate.AddDays((7))); // Actually, it should be used as a Finish Date

            //Build rows by task
            CFItem ti = null;
            foreach (Task t in mReportFile.AllTasks)
            {
                // Initialize everything
                bool visible = true;

                // is this task in a collapsed subheading?
                Task p = t.ParentTask;

                if ((t.UniqueID > 0)&& (!t.IsNull))
                {
                    while (p != null && p.UniqueID > 0)
                    {
                        if (p.Collapsed)
                        {
                            visible = false;
                            break;
                        }
                        p = p.ParentTask;
                    }
                    if (visible)
                    {
                        ti = new CFItem();
                        ti.task = t;

                        ti.name = "";
                        for (int i = 0; i < t.OutlineLevel; ++i)
                        {
                            ti.name += "     "; // substitute for outline values
                        }
                        ti.name += t.Name;

                        Items.Add(ti);
                    }
                }
            }

            //Add the total only if there's something to display.
            if (Items.Count > 0)
            {
                ti = new CFItem();
                ti.name = "Total";
                Items.Add(ti);
            }

            // Build cols by weeks
            CFHItem hi = null;
            string dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            dateFormat = dateFormat.Replace("yyyy", "yy");
            for (DateTime t = dtStartDate; t < dtFinishDate; t = t.AddDays(7))
            {
                hi = new CFHItem();
                hi.date = t;
                hi.name = t.ToString(dateFormat);
                HItems.Add(hi);
            }
            hi = new CFHItem();
            hi.name = "       Total";
            HItems.Add(hi);

            // The most important part : Build values for each task/column
            int skippedCount = 0;
            foreach (CFItem item in Items)
            {
                decimal iTotal = 0;
                item.values = new decimal[HItems.Count];
                skippedCount = 0;
                foreach (CFHItem skippedItem in HItems)
                {
                    if (item.task != null)
                    {
                        if (skippedItem.date > DateTime.MinValue)
                        {
                            DateTime next15Days = skippedItem.date.AddDays(7);
                            decimal cost = ComputeCostForSpecificWeek(item.task, skippedItem.date, next15Days, (skippedItem.date <= item.task.Start) && (item.task.Start < next15Days));

                            item.values[skippedCount] = cost;
                            item.hidden = item.task.Summary;
                            if (!item.hidden)
                            {
                                iTotal += cost;
                            }
                        }
                        else
                        {
                            item.values[skippedCount] = iTotal;
                        }
                    }
                    skippedCount++;
                }
            }

            decimal iGTotal = 0;
            skippedCount = 0;
            foreach(var htemp in HItems)
            {
                CFHItem skippedItem = htemp as CFHItem;
                decimal iTotal = 0;
                if (skippedItem.date > DateTime.MinValue)
                {
                    DateTime next15Days = skippedItem.date.AddDays(7);
                    foreach (Task t in mReportFile.AllTasks)
                    {
                        if (!t.IsNull && (t.UniqueID > 0) && (t.Summary == false))
                        {
                            iTotal += ComputeCostForSpecificWeek(t, skippedItem.date, next15Days, (skippedItem.date <= t.Start) && (t.Start < next15Days));
                        }
                    }
                    if (Items.Count > 0)
                    {
                        iGTotal += iTotal;
                        ((CFItem)Items[Items.Count - 1]).values[skippedCount] = iTotal;
                    }
                }
                else if (Items.Count > 0)
                {
                    ((CFItem)Items[Items.Count - 1]).values[skippedCount] = iGTotal;
                }
                skippedCount++;
            }

        }

        public String CEscape(String _input)
        {
            return "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"";
        }

        public override void Export(String FileName, Stream stream)
        {
            base.Export(FileName, stream);
            Items = new ArrayList();
            HItems = new ArrayList();
            ProcessFile();
        }

        #region "EXPORT CSV Functions"

        public override bool CanExportCSV
        {
            get { return true; }
        }

        public override void ExportCSV(Stream stream)
        {
            System.Globalization.NumberFormatInfo Nfi = new System.Globalization.NumberFormatInfo();
            Nfi.NumberDecimalDigits = 2;
            
            String Comma = CommaInternational;


            StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true);

            sw.Write("Task Name" + Comma);
            foreach (CFHItem item in HItems)
            {
                sw.Write(item.name + Comma);
            }
            sw.WriteLine();

            // The rows of the tasks, summaries (whose values are hidden) and the total left out.
            foreach (CFItem item in Items)
            {
                if (item.task != null && !item.hidden)
                {
                    sw.Write(CEscape(item.task.Name) + Comma);
                    foreach (decimal v in item.values)
                    {
                        sw.Write(CEscape(mReportFile.CurrencySettings.CurrencySymbol + v.ToString("N", Nfi)));
                        sw.Write(Comma);
                    }
                    sw.WriteLine();
                }
            }

            sw.Dispose();
        }
        #endregion

        #region "EXPORT XML Functions"

        public override bool CanExportXML
        {
            get { return false; }
        }

        public override void ExportXML(String FileName)
        {

        }
        #endregion
        #region "EXPORT RTF Functions"

        public override bool CanExportRTF
        {
            get { return false; }
        }

        public override void ExportRTF(String FileName)
        {

        }

        #endregion
        #region "GRAPH PRINT Functions"

        #region Printing


        #region "READ Only Variables"

        public CashFlowReportPrintComputations Computations
        {
            get
            {
                if (_computations == null)
                {
                    Point scalingFactor = new Point(100, 100);
                    if (PageSettings.Scaling == ScalingType.Adjust)
                        scalingFactor = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);

                    _computations = new CashFlowReportPrintComputations(this, scalingFactor, PageSettings, AvailablePageSize);
                    _computations.Compute();
                }
                return _computations;
            }
        }

        // provides info about the number of pages and the parts to print
        CashFlowReportPrintComputations _computations = null;

        #endregion

        public void PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();

            AvailablePageSize = UsefullPageSize.Size;
            PageSettings.PrintStart(ref AvailablePageSize);


            PageSettings.ReportName = Name;
        }

        public void PrintEnd()
        {
            ResetPagesCounters();
        }



        public int NumberOfColumns
        {
            get { return Computations.NumberOfColumns; }
        }

        public bool HasDataToPrint
        {
            get { return Computations.NumberOfRows > 0; }
        }

        public int NumberOfRows
        {
            get { return Computations.NumberOfRows; }
        }

        public void ResetPagesCounters()
        {
            if (_computations != null)
            {
                _computations.Dispose();
                _computations = null;
            }
        }

        string IPrintable.Name
        {
            get
            {
                return null;
            }
        }

        #region IPrintable Members

        public bool PrintBlankPages
        {
            get
            {
                return false;
            }
        }

        public void PrintPage(PrintPageEventArgs e, int index)
        {

            // compute the needed stuff because we need dome infos
            PageSettings.PrintPage(ref e, this, index);

            PageInfoSimpleReport pageInfo = (PageInfoSimpleReport)Computations.PagesInfo[index];

            Graphics g = e.Graphics;

            double xZoom = pageInfo.Zoom.Y;
            double yZoom = pageInfo.Zoom.X;
            PointF pOffset = e.MarginBounds.Location;

            int gridIStartDate = (int)pageInfo.GridColumnsIndexes[0];
            int gridIFinishDate = (int)pageInfo.GridColumnsIndexes[1];
            int gridIStartItem = (int)pageInfo.GridRowsIndexes[0];
            int gridIFinishItem = (int)pageInfo.GridRowsIndexes[1];

            DrawGridLines(g, pOffset, gridIStartDate, gridIFinishDate, gridIFinishItem - gridIStartItem, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);
            DrawTimeScale(g, pOffset, gridIStartDate, gridIFinishDate, gridIFinishItem - gridIStartItem + 2, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);

            pOffset.Y += Computations.ItemHeight;
            //Draw all items
            for (int i = gridIStartItem; i <= gridIFinishItem; i++)
            {
                DrawItem(g, pOffset, Items[i], gridIStartDate, gridIFinishDate, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);
                pOffset.Y += Computations.ItemHeight;
            }
        }


        HDraw.PageSettings IPrintable.PageSettings
        {
            get { return (Computations.m_AdvancedPrintSettings).GetPrinterSettings().DefaultPageSettings; }
        }


        #endregion

        #region Draw standard parts
        private void DrawGridLines(Graphics g, PointF pOffset, int ItemStartDate, int ItemFinishDate, int ItemsCount, int ItemHeight, int DateColumnWidth, int TasksWidth)
        {
            int mColCount = ItemFinishDate - ItemStartDate + 1;
            int mWidth = TasksWidth + mColCount * DateColumnWidth;
            int mHeight = (ItemsCount + 1) * ItemHeight;
            pOffset.Y += ItemHeight;
            g.DrawLine(Pens.Black, pOffset.X, pOffset.Y + mHeight, pOffset.X + mWidth, pOffset.Y + mHeight);
            g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X + mWidth, pOffset.Y);
            g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + mHeight);
            pOffset.X += TasksWidth;
            g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + mHeight);
            for (int i = 0; i < mColCount; i++)
            {
                pOffset.X += DateColumnWidth;
                g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + mHeight);
            }
        }

        private void DrawTimeScale(Graphics g, PointF pOffset, int ItemStartDate, int ItemFinishDate, int ItemsCount, int ItemHeight, int DateColumnWidth, int TasksWidth)
        {
            pOffset.X += TasksWidth;
            for (int i = ItemStartDate; i <= ItemFinishDate; i++)
            {
                g.DrawRectangle(Pens.Black, new AlveTra.RectangleF(pOffset, new SizeF(DateColumnWidth, ItemHeight)));
                g.DrawString(((CFHItem)HItems[i]).name, fReportFont, Brushes.Black, pOffset.X, pOffset.Y);
                if (((CFHItem)HItems[i]).date == DateTime.MinValue)
                {
                    g.DrawLine(Pens.Black, pOffset.X + 1, pOffset.Y, pOffset.X + 1, pOffset.Y + ItemHeight * ItemsCount);
                }
                pOffset.X += DateColumnWidth;
            }
        }

        private void DrawItem(Graphics g, PointF pOffset, Object Item, int ItemStartDate, int ItemFinishDate, int ItemHeight, int DateColumnWidth, int TasksWidth)
        {
            string itemText = "";
            int mColCount = ItemFinishDate - ItemStartDate + 1;
            itemText = ((CFItem)Item).name;
            g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X + TasksWidth + (mColCount * DateColumnWidth), pOffset.Y);
            if (((CFItem)Item).task == null)
                g.DrawLine(Pens.Black, pOffset.X, pOffset.Y + 1, pOffset.X + TasksWidth + (mColCount * DateColumnWidth), pOffset.Y + 1);

            g.DrawString(itemText, fReportFont, Brushes.Black, pOffset.X, pOffset.Y + 1);
            pOffset.X += TasksWidth;

            MPPCost mppCost = new MPPCost(mReportFile, 0);
            StringFormat mSF = new StringFormat();
            mSF.Alignment = StringAlignment.Far;

            if (!((CFItem)Item).hidden)
            {
                for (int i = ItemStartDate; i <= ItemFinishDate; i++)
                {
                    decimal value = ((CFItem)Item).values[i];
                    if (value > 0)
                    {
                        mppCost.Cost = value;
                        g.DrawString(mppCost.ToString(), fReportFont, Brushes.Black, new RectangleF(pOffset.X, pOffset.Y, DateColumnWidth, ItemHeight), mSF, 0, false);
                    }
                    pOffset.X += DateColumnWidth;
                }
            }
        }

        #endregion

        #region "Extra - extends some features"


        public bool IsPageBlank(int index)
        {
            return false;
        }

        public DateTime GetSunday(DateTime date)
        {
            return date.AddDays(-1 * (int)date.DayOfWeek).Date;
        }


        public void SetPageIsBlank(int index)
        {
        }
        #endregion
        public int NumberOfPages
        {
            get { return Computations.NumberOfPages; }
        }



        #endregion

        #endregion
        public class CFItem
        {
            public Task task;
            public String name;
            public decimal[] values;
            public bool hidden;
        }
        public class CFHItem
        {
            public DateTime date;
            public String name;
        }


    }
}
