/*
 * Loads a project file stored as an OLE compound document, read through POIFSFileSystem, and
 * prepares the loaded model for the rest of the program. process reads the stream and opens the
 * compound file over FileData. It then reads the format and file properties, rejects
 * password-protected files, reads optional side streams and hands the root to the reader for the
 * detected format. PostProcessing then defaults header dates, fixes outline flags, pulls missing
 * views, tables, filters and groups from Global, and rebuilds task splits. reprocessResourceData
 * and reprocessTaskData later rebuild resource time-phased data and overallocation flags;
 * m_IsResourceDataDirty decides whether task reprocessing also rebuilds resources.
 */
using ValdeTra.Support.Collections;
using ValdeTra.poifs.filesystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValdeTra.src.support.Tracking;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        internal MPXCalendar BaseStandardCalendar => m_baseStandardCalendar;

        /// <summary>
        /// A non-null BaseStandardCalendar always decides, even when CultureID is 1033 or 0;
        /// CultureID is consulted only when there is no such calendar.
        /// </summary>
        public bool UsesUSStandardHours => (BaseStandardCalendar != null) ? BaseStandardCalendar.IsUSStandard() : ((this.CultureID == 1033) || (this.CultureID == 0));

        /// <summary>
        /// Loads a whole file into this instance. Errors leave in three shapes. An IOException
        /// becomes an MPXException with the localized invalid-file text. MPPPasswordException and
        /// MPXException pass through. Anything else is wrapped with the prefix "MPPFile.process: ".
        /// OpenNoErrors is set only at the very end, so it is not set to true when any step throws.
        /// </summary>
        public void process(Stream mInputStream)
        {
            try
            {
                // Taken before any reading, so OpenDuration covers the whole load, including
                // post-processing and the resource merge.
                var startTime = DateTime.Now;



                // processStream is called before FileData is used to build the compound file
                // system below.
                processStream(mInputStream);

                fs = new POIFSFileSystem(this.FileData);
                DirectoryEntry root = fs.Root;

                // CompObj supplies both the format string that picks the reader below and the
                // application name used for the IsFrom flags.
                CompObj localCompObj = new CompObj(new DocumentInputStream((DocumentEntry)root.getEntry("\u0001CompObj")));
                string fileFormat = localCompObj.FileFormat;
                // FileProps reads the stored properties for this format; its path, build and
                // password data feed the lines below.
                FileProps localFileProps = new FileProps(root, localCompObj.FileFormat);

                this.Path = localFileProps.Path;
                if (string.IsNullOrEmpty(Project))
                    Project = GetProjectFromPath(Path);
                this.ApplicationBuild = localFileProps.BuildModified;

                // FormatVersion is derived from the root, the format string, the application name
                // and the build together; IsFrom2008 and ApplicationName both come from it.
                this.FormatVersion = GetFormat(root, fileFormat, localCompObj.ApplicationName, localFileProps.BuildModified);

                // IndexOf must be above 0, so the text must appear after the first character. For
                // "MSProject.GLOBAL14" it sits at index 10, and the file counts as global.
                this.IsGlobal = fileFormat.IndexOf("GLOBAL") > 0;
                this.IsFrom2008 = this.FormatVersion == 13;
                this.IsFrom2013 = localCompObj.ApplicationName == "Microsoft.Project 15.0";
                this.IsFrom2016 = localCompObj.ApplicationName == "Microsoft.Project 16.0";
                // A 16.0 file also counts as IsFrom2013, so any check on IsFrom2013 covers both
                // application names.
                this.IsFrom2013 |= this.IsFrom2016;
                // The build is compared part by part as numbers. For example, "16,0,7766,2060" and
                // "16,0,10827,20138" are both from build 7000 on, "16,0,4266,1001" is not.
                this.IsFrom2017 = this.IsFrom2016 && CompareBuild(localFileProps.BuildModified, new[] { 16, 0, 7000 }) > 0;
                this.ApplicationName = GetApplicationName(this.FormatVersion);


                // Protected is reset on each load, so a Reprocess of a file that now opens does
                // not keep an earlier true.
                Protected = false;
                // A root entry named "Decrypted" skips the password check entirely. Otherwise the
                // flag, the protected data, the write reservation data, PasswordProtection and the
                // format version decide. The exception is thrown with Protected already true, and
                // the outer handler lets it through unchanged.
                if (!fs.Root.hasEntry("Decrypted") && IsPasswordProtected(localFileProps.PasswordFlag, localFileProps.PassProtectedData, localFileProps.WriteReservationData, this.PasswordProtection, this.FormatVersion))
                {
                    Protected = true;
                    throw new MPPPasswordException(this.Lang.ValueForKeyNewLine("kException_InvalidPass"), mFileName);
                }

                // iSwitch only records which format branch was taken; it appears solely in the
                // wrapped message when a reader fails.
                int iSwitch =9;

                // Dashboard projects skip both property streams and custom field creation. For all
                // other projects the summary values are copied into ProjectHeader before
                // CreateCustomFields runs.
                if (!IsDashboardProject)
                {
                    var SI = new SummaryInformation(new DocumentInputStream((DocumentEntry)root.getEntry("\u0005SummaryInformation")));
                    var DSI = new DocumentSummaryInformation(new DocumentInputStream((DocumentEntry)root.getEntry("\u0005DocumentSummaryInformation")) );

                    ProjectHeader.Subject = SI.Subject;
                    ProjectHeader.Author = SI.Author;
                    ProjectHeader.Manager = DSI.Manager;
                    ProjectHeader.Company = DSI.Company;
                    ProjectHeader.Category = DSI.Category;
                    ProjectHeader.Keywords = SI.Keywords;

                    ProjectHeader.Comments = SI.Comments;
                    ProjectHeader.HyperlinkBase = DSI.HyperlinkBase;
                    ProjectHeader.DocumentContents = DSI.DocumentContents;

                    CustomField.CreateCustomFields(this);

                }

                // Side streams are read only when present. Update, the activity history, TSMtd and
                // ProjectGoals are read outside any local try, so a failure in them aborts the
                // load through the outer handler.
                if (fs.Root.hasEntry("Update"))
                {
                    GetUpdate(new DocumentInputStream((DocumentEntry)root.getEntry("Update")));
                }

                // UAct20 is preferred; UAct is read only when UAct20 is absent, never both.
                if (fs.Root.hasEntry("UAct20"))
                {
                    GetUserActivityHistory(new DocumentInputStream((DocumentEntry)root.getEntry("UAct20")));
                }
                else if (fs.Root.hasEntry("UAct"))
                {
                    GetUserActivityHistory(new DocumentInputStream((DocumentEntry)root.getEntry("UAct")));
                }

                if (fs.Root.hasEntry("TSMtd"))
                {
                    GetProjectTaskStatusMethod(new DocumentInputStream((DocumentEntry)root.getEntry("TSMtd")));
                }

                if (fs.Root.hasEntry("ProjectGoals"))
                {
                    GetProjectGoalsList(new DocumentInputStream((DocumentEntry)root.getEntry("ProjectGoals")));
                }

                try
                {
                    // Each HA_ stream is read in its own try, so a broken one is dropped without
                    // any record and the remaining streams and the main reader still run. The
                    // using block closes the stream either way.
                    if (fs.Root.hasEntry("HA_Reports"))
                    {
                        using (DocumentInputStream localDocumentInputStream26 = new DocumentInputStream((DocumentEntry)root.getEntry("HA_Reports")))
                        {
                            GetReportsDefinition(localDocumentInputStream26);
                        }
                    }
                }
                catch (Exception e)
                {
                }

                try
                {
                    if (fs.Root.hasEntry("HA_EnhancedCalendarView"))
                    {
                        using (DocumentInputStream localDocumentInputStream26 = new DocumentInputStream((DocumentEntry)root.getEntry("HA_EnhancedCalendarView")))
                        {
                            GetEnhancedCalendarDefinition(localDocumentInputStream26);
                        }
                    }
                }
                catch (Exception e)
                {
                }

                try
                {
                    if (fs.Root.hasEntry("HA_BubbleViewData"))
                    {
                        using (DocumentInputStream localDocumentInputStream = new DocumentInputStream((DocumentEntry)root.getEntry("HA_BubbleViewData")))
                        {
                            GetBubbleViewData(localDocumentInputStream);
                        }
                    }
                }
                catch (Exception e)
                {
                }

                try
                {
                    if (fs.Root.hasEntry("HA_PRestriction"))
                    {
                        using (DocumentInputStream localDocumentInputStream16 = new DocumentInputStream((DocumentEntry)root.getEntry("HA_PRestriction")))
                        {
                            GetProjectRestrictionData(localDocumentInputStream16);
                        }
                    }
                }
                catch (Exception e)
                {
                }

                try
                {
                    // Unlike the HA_ streams, a failure in AI_SR is reported through
                    // Tracking.TrackError before the load carries on.
                    if (fs.Root.hasEntry("AI_SR"))
                    {
                        using (DocumentInputStream localDocumentInputStream = new DocumentInputStream((DocumentEntry)root.getEntry("AI_SR")))
                        {
                            GetAiStatusReportHistory(localDocumentInputStream);
                        }
                    }
                }
                catch (Exception e)
                {
                    Tracking.TrackError(e);
                }

                try
                {
                    // The format string must equal one of these values exactly. Any other value
                    // runs no reader at all, leaves m_fileType unchanged and raises no error here.
                    // Each reader gets this instance both in its constructor and in process, along
                    // with the root.
                    if (fileFormat == "MSProject.MPP14" || fileFormat == "MSProject.MPT14" || fileFormat == "MSProject.GLOBAL14")
                    {
                        iSwitch = 14;
                        var mpp = new MPP14File(this);
                        mpp.process(this, root);
                        m_fileType = 14;
                    }
                    else if (fileFormat == "MSProject.MPP12" || fileFormat == "MSProject.MPT12" || fileFormat == "MSProject.GLOBAL12")
                    {
                        iSwitch = 12;
                        var mpp = new MPP12File(this);
                        mpp.process(this, root);
                        m_fileType = 12;
                    }
                    else if (fileFormat == "MSProject.MPP9" || fileFormat == "MSProject.MPT9" || fileFormat == "MSProject.GLOBAL9")
                    {
                        iSwitch = 9;
                        var mpp9File = new MPP9File(this);
                        mpp9File.process(this, root);
                        m_fileType = 9;
                    }
                    else if (fileFormat == "MSProject.MPP8" || fileFormat == "MSProject.MPT8" || fileFormat == "MSProject.GLOBAL8")
                    {
                        iSwitch = 8;
                        var mpp = new MPP8File(this);
                        mpp.process(this, root);
                        m_fileType = 8;
                    }
                }
                catch (MPXException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    // MPXException passes up untouched. Any other reader failure is wrapped with
                    // the branch number, and the outer handler wraps it again, giving for example
                    // "MPPFile.process: switch (format) (type=12): ...".
                    throw new Exception("switch (format) (type=" + iSwitch.ToString() + "): " + ex.Message, ex);
                }

                // The risk table, group and view go in beside the tables, groups and filters read.
                RiskManagement.Init(this);

                // PostProcessing runs after the format reader and RiskManagement.Init, so it sees
                // every task, view, table, filter and group read. Its header defaults are in place
                // before ProjectTask is named below.
                PostProcessing();

                // With merging on, the resources read are folded into the merged (public) list
                // that the views, leveling and the resource dialogs work on; a subproject's are
                // folded into its master's when it is loaded.
                if (_MergeResources && !IsSubProject)
                {
                    AllResourcesMerged = new Dictionary<string, Resource>();
                    MergeAllResources(AllResources);
                }

                // The task with unique ID 0 becomes ProjectTask. When that task has no name it
                // takes ProjectTab, which PostProcessing has already defaulted to FileName if it
                // was empty.
                ProjectTask = this.getTaskByUniqueID(0);
                if (ProjectTask != null && string.IsNullOrEmpty(ProjectTask.Name))
                    ProjectTask.Name = this.ProjectHeader.ProjectTab;               

                OpenDuration = DateTime.Now.Subtract(startTime);
                this.OpenNoErrors = true;
            }
            catch (IOException ex)
            {
                // IOExceptions raised outside the format switch end here. Those raised by a reader
                // were already wrapped by the switch handler, so they arrive at the last handler
                // as a plain Exception.
                throw new MPXException(Lang.ValueForKeyNewLine("kException_InvalidFile"), ex);
            }
            catch (MPPPasswordException mppex)
            {
                throw mppex;
            }
            catch (MPXException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception("MPPFile.process: " + ex.Message, ex);
            }

        }

        /// <summary>
        /// Normalizes the freshly read model in stages. Section names the running stage, so any
        /// failure is rethrown as "MPPFile.PostProcessing (stage): message". Stage order matters:
        /// structure and Summary flags are set before IsLast and metrics, and Global's views,
        /// tables, filters and groups are added before the views are rebuilt and English names
        /// filled.
        /// </summary>
        public void PostProcessing()
        {
            String Section = "";

            try
            {

                // DateStatus starts from StatusDate and becomes today when unset. It is then
                // clamped first to FinishDate and then to StartDate, so StartDate wins when the
                // two are inverted. The clamp runs before StartDate and FinishDate are themselves
                // defaulted: with FinishDate still MinValue, DateStatus drops to MinValue and is
                // then raised to StartDate.
                ProjectHeader.DateStatus = ProjectHeader.StatusDate;
                if (ProjectHeader.SavedStartDate == DateTime.MinValue)
                    ProjectHeader.SavedStartDate = ProjectHeader.StartDate;
                if (ProjectHeader.DateStatus == DateTime.MinValue)
                    ProjectHeader.DateStatus = DateTime.Today;
                if(ProjectHeader.DateStatus > ProjectHeader.FinishDate)
                    ProjectHeader.DateStatus = ProjectHeader.FinishDate;
                if(ProjectHeader.DateStatus < ProjectHeader.StartDate)
                    ProjectHeader.DateStatus = ProjectHeader.StartDate;
                // StartDate is restored from SavedStartDate only when it is unset. FinishDate then
                // falls back on the possibly restored StartDate, so a header with no finish gets a
                // zero-length span.
                if (ProjectHeader.SavedStartDate != ProjectHeader.StartDate && ProjectHeader.StartDate == DateTime.MinValue)
                    ProjectHeader.StartDate = ProjectHeader.SavedStartDate;
                if (ProjectHeader.FinishDate == DateTime.MinValue)
                    ProjectHeader.FinishDate = ProjectHeader.StartDate;
                if(String.IsNullOrEmpty(ProjectHeader.ProjectTab))
                    ProjectHeader.ProjectTab = FileName;

                Section = "update structure";
                // AutoOutlineNumber is on only while updateStructure runs.
                AutoOutlineNumber = true;
                updateStructure();
                AutoOutlineNumber = false;

                var tasks = AllTasks;
                var iter = (IEnumerator<object>)tasks.GetEnumerator();                

                var earliestStart = this.ProjectHeader.StartDate ;

                try
                {
                    // The task with unique ID 0, and every task with children, is marked summary;
                    // all others are explicitly marked not summary. EarliestStart is the earliest
                    // task start that is neither null nor MinValue, never later than the header
                    // start. Any exception in this loop is swallowed, which leaves EarliestStart
                    // and the remaining Summary flags unchanged.
                    foreach (Task t in AllTasks)
                    {
                        t.Summary = new MPPBool(this, (t.UniqueID == 0) || t.ChildTasks.Count > 0 ? true : false);

                        if(t.Start != null && (DateTime)t.Start < earliestStart && (DateTime)t.Start != DateTime.MinValue)
                            earliestStart = (DateTime)t.Start;
                    }

                    EarliestStart = earliestStart;
                }
                catch
                {
                }

                Section = "compute islast";
                // IsLast marks a task with no later sibling. The scan ahead stops at the first
                // task of the same level, which makes the task not last, or of a shallower level,
                // which leaves it last. For outline levels 1,2,2,1 the flags come out false,
                // false, true, true. The scan is quadratic in the worst case. Null names become
                // empty strings in the same pass.
                var temp = ToArrayOfTasks(AllTasks);
                for (int i = 0; i < temp.Length; i++)
                {
                    temp[i].IsLast = true;
                    for (int j = i + 1; j < temp.Length; j++)
                    {
                        if (temp[i].OutlineLevel > temp[j].OutlineLevel)
                        {
                            break;
                        }
                        else if (temp[i].OutlineLevel == temp[j].OutlineLevel)
                        {
                            temp[i].IsLast = false;
                            break;
                        }
                    }
                    if (temp[i].Name == null) temp[i].Name = "";
                }

                SetMetrics();

                Section = "views from the global";
                // Microsoft Project files carry only the views, tables, filters and groups they
                // used: one of the global template the file lacks is taken from it.
                if (Global != null)
                {
                    // Each query is materialized with ToList, so the set of missing items is fixed
                    // before any add changes the file's collections. Matches use the same keys as
                    // the add methods: views by name, tables by name and ResourceFlag, and filters
                    // and groups by name and Type.
                    foreach (ViewData globalView in Global.Views.Values.Where(v => !Views.ContainsKey(v.Name)).ToList())
                        AddViewFromGlobal(globalView);
                    foreach (Table table in Global.Tables.Cast<Table>().Where(g => !Tables.Cast<Table>().Any(t => t.Name == g.Name && t.ResourceFlag == g.ResourceFlag)).ToList())
                        addTable((Table)table.Clone());
                    foreach (Filter filter in Global.Filters.Cast<Filter>().Where(g => !Filters.Cast<Filter>().Any(f => f.Name == g.Name && f.Type == g.Type)).ToList())
                        addFilter((Filter)filter.Clone());
                    foreach (Group group in Global.Groups.Cast<Group>().Where(g => !Groups.Cast<Group>().Any(x => x.Name == g.Name && x.Type == g.Type)).ToList())
                    {
                        // the writer names a group by its English name
                        var copy = (Group)group.Clone();
                        copy.EnglishName = group.EnglishName;
                        copy.MaintainHierarchy = group.MaintainHierarchy;
                        copy.GroupAssignments = group.GroupAssignments;
                        addGroup(copy);
                    }
                }

                Section = "foreach ViewData";
                // Views is rebuilt into a new dictionary holding only views not marked Deleted, so
                // deleted views are gone from here on. A second view with the same Name makes Add
                // throw, which surfaces as a failure of this stage.
                var dic = new Dictionary<string, ViewData>();
                foreach (ViewData view in Views.Values)
                {
                    if (!view.Deleted)
                    {
                        // Views read carry no English name unless the file was written here.
                        if (string.IsNullOrEmpty(view.EnglishName))
                            view.EnglishName = Lang.GetViewEnglishName(view.Name);
                        view.SetRel(this);
                        if (!view.Deleted)
                            dic.Add(view.Name, view);
                        if (view.ScreenType == ScreenTypes.GANTT_CHART)
                        {
                            view.SetRollupTasks(true);
                        }
                    }
                }
                Views = dic;

                // A split window whose bottom view is the Timeline becomes a single view with no
                // bottom view name.
                if (this.WindowSplit && this.DefaultViewBottomName == "Timeline")
                {
                    this.WindowSplit = false;
                    this.DefaultViewBottomName = "";
                }

                foreach (ViewData view in Views.Values)
                {

                    if (view.Timescale != null)
                    {
                        // A timescale's calendar is linked by name to a base calendar's UniqueID.
                        // An unknown name leaves the stored value, and Repair runs either way.
                        MPXCalendar baseCal = getBaseCalendar(view.Timescale.CalendarName);
                        if (baseCal != null)
                        {
                            view.Timescale.Calendar = baseCal.UniqueID;
                        }
                        view.Timescale.Repair();
                    }

                    if (view.MinRowHeight == 0)
                        view.MinRowHeight = 19;

                    // Bar styles are tagged only in the default view, and only when it is a Gantt
                    // chart. Styles named exactly "Summary", "Milestone" and "Task" get Standard
                    // 1, 2 and 3; other styles keep their value.
                    if (view.Name == this.DefaultViewName && view.ScreenType == ScreenTypes.GANTT_CHART)
                    {
                        if (view.BarStyles != null)
                        {
                            foreach (BarStyleGanttChart barStyle in view.BarStyles)
                            {
                                if (barStyle.Style_Name == "Summary")
                                    barStyle.Standard = 1;
                                if (barStyle.Style_Name == "Milestone")
                                    barStyle.Standard = 2;
                                if (barStyle.Style_Name == "Task")
                                    barStyle.Standard = 3;
                            }
                        }
                    }

                    // Every task is visited once per view, so this loop costs views times tasks.
                    // Link colors are set for each view, while SetStandard runs only against the
                    // default Gantt view.
                    foreach (Task t in AllTasks)
                    {
                        t.SetLinksColor(this, view.Name);

                        if (view.Name == this.DefaultViewName && view.ScreenType == ScreenTypes.GANTT_CHART)
                        {
                            t.SetStandard(this, view);
                        }

                        // ShowSummaryTasks can only be switched off here. Once false it stays
                        // false; while true it takes the default view's own setting, which is
                        // reassigned for every task.
                        if (view.Name == this.DefaultViewName && (view.ScreenType == ScreenTypes.GANTT_CHART || view.ScreenType == ScreenTypes.TASK_SHEET))
                        {
                            if (this.ProjectHeader.ShowSummaryTasks)
                                this.ProjectHeader.ShowSummaryTasks = view.ShowSummaryTasks;
                        }
                    }


                    if (view.AutoFilter != null)
                    {
                        // When a column filter has tree items, they are handed to the view's tree
                        // filter under the column key, which must be an int. The column filter is
                        // reset afterwards in either case.
                        foreach (KeyValuePair<object, object> pair in view.AutoFilter.Columns)
                        {
                            if (pair.Value is ColumnAutoFilter)
                            {
                                int col = (int)pair.Key;
                                ColumnAutoFilter cFilter = (ColumnAutoFilter)pair.Value;

                                var items = cFilter.GetTreeItems();
                                if (items.Count > 0)
                                {
                                    view.AutoFilter.TreeFilterInstance.ModifyFilter(col, items);
                                }

                                cFilter.Reset();
                            }
                        }
                    }
                }

                // Calendars are grouped by Name. Where a name occurs more than once, every copy
                // with a negative ID is removed from both BaseCalendars and Calendars; a name that
                // occurs once stays, since Skip(1) yields nothing. For example, "Standard" with
                // IDs 1 and -3 keeps only ID 1, and if all copies are negative, all are removed.
                var duplicateCalsWithHighIds = BaseCalendars.Cast<MPXCalendar>()
                     .GroupBy(item => item.Name)
                     .SelectMany(g => g.Count() > 1 ? g.Where(x => x.ID < 0) : g.Skip(1));
                foreach (var cal in duplicateCalsWithHighIds)
                {
                    BaseCalendars.Remove(cal);
                    Calendars.Remove(cal);
                }

                // Each remaining base calendar is attached to this file. SetStandard applies only
                // to calendars with a negative ID that pass IsStandard, and that check is made
                // before ParentFile is set.
                foreach (MPXCalendar b in BaseCalendars)
                {
                    var isStandard = b.ID < 0 && b.IsStandard();
                    b.ParentFile = this;
                    if (isStandard) b.SetStandard();
                }

                // Null tasks are skipped. A task with at least two assignments gets its splits
                // rebuilt: each split of each assignment is combined in turn with every other
                // assignment, stopping once the result is invalid. Each valid result adds its
                // start and finish. A start already present anywhere in the list, as a start or a
                // finish, adds nothing. Tasks with fewer than two assignments keep the splits
                // read.
                foreach (Task t in tasks)
                {
                    if (t.IsNull)
                    {
                        continue;
                    }

                    var startFinishDatePairs = new ArrayList();


                    if (t.ResourceAssignments.Count > 1)
                    {
                        var resourceAssignmentItems = (from ResourceAssignment r in t.ResourceAssignments
                                                       select r).ToList();
                        // All assignments are prepared with setStartSplit before any of them is
                        // combined with another.
                        foreach (ResourceAssignment ra in resourceAssignmentItems)
                            ra.setStartSplit();

                        foreach (ResourceAssignment ra in resourceAssignmentItems)
                        {
                            foreach (ResourceAssignment.Split s in ra.Splits)
                            {
                                var result = s;
                                foreach (ResourceAssignment other in resourceAssignmentItems)
                                    if (other != ra)
                                    {
                                        result = other.combineSplit(result);
                                        if (!result.valid)
                                        {
                                            break;
                                        }
                                    }

                                if (result.valid)
                                {
                                    if (!startFinishDatePairs.Any(item => (DateTime)item == result.StartDate))
                                    {
                                        startFinishDatePairs.Add(result.StartDate);
                                        startFinishDatePairs.Add(result.FinishDate);
                                    }
                                }
                            }
                        }

                        // The list alternates start and finish dates, in the order the valid
                        // splits were found.
                        t.Splits = startFinishDatePairs;
                    }

                    // The scheduler keeps the splits read as working-time offsets from the start.
                    t.SetSplitsFromDates();

                }

                foreach (Group group in this.Groups)
                {
                    // Groups read, and those taken from the global, carry no English name unless
                    // the file was written here; the writer finds a view's group by it.
                    if (string.IsNullOrEmpty(group.EnglishName))
                        group.EnglishName = Lang.GetGroupEnglishName(group.Name);
                    // Groups with GroupAssignments set are always shown in the menu; other groups
                    // keep ShowInMenu as read.
                    if (group.GroupAssignments)
                    {
                        group.ShowInMenu = true;
                    }
                }

                if (ECF != null)
                    ECF.SetData(this);

                SetColumnsTitle();

                SetPageSetupTimescaleDateRangeValues();

                foreach (Filter filter in Filters)
                {
                    // Filters read carry no English name unless the file was written here; the
                    // writer finds a view's filter by it.
                    if (string.IsNullOrEmpty(filter.EnglishName))
                        filter.EnglishName = Lang.GetFilterEnglishName(filter.Name);
                    // RequestValues follows IsInteractive and is set after SetDynamicTypeAndValue
                    // has run on the filter.
                    filter.SetDynamicTypeAndValue();
                    filter.RequestValues = filter.IsInteractive;
                }

            }
            catch (Exception ex)
            {
                // The stage name shows which part failed; the header defaults run with an empty
                // stage name, giving "()".
                throw new Exception("MPPFile.PostProcessing (" + Section + "): " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs process again over this same instance with a new stream. Password and MPX
        /// exceptions pass up with their stack kept. Any other exception is wrapped, so a plain
        /// failure from process reads "MPPFile.Reprocess: MPPFile.process: ...".
        /// </summary>
        public void Reprocess(Stream inputStream)
        {
            try
            {
                process(inputStream);
            }
            catch (MPPPasswordException Exc)
            {
                throw;
            }
            catch (MPXException Exc)
            {
                throw;
            }
            catch (IOException ex)
            {
                throw new MPXException(this.Lang.ValueForKeyNewLine("kException_InvalidFile"), ex);
            }
            catch (Exception ex)
            {
                throw new Exception("MPPFile.Reprocess: " + ex.Message, ex);
            }
        }



        /// <summary>
        /// Rebuilds the time-phased data of every assignment and resource, then resource start,
        /// finish and tooltips. It ends by clearing m_IsResourceDataDirty, so reprocessTaskData
        /// skips this work until the data is marked dirty again.
        /// </summary>
        public void reprocessResourceData()
        {
            foreach (ResourceAssignment ra in AllResourceAssignments)
            {
                // Assignment finish dates are computed before any resource list is rebuilt from
                // its interval items.
                ra.TPDList.CalculateTPDFinishDates();
            }

            foreach (Resource res in AllResources)
            {
                if (res.Overallocated != null)
                {
                    // Each resource starts over with Overallocated false and an empty time-phased
                    // list.
                    res.Overallocated.Bool = false ;
                }
                res.TPDList.Clear();
                res.TPDList.ProcessIntervalItems();
                // A resource whose Work is zero takes the sum of the positive Work of its
                // assignments. An assignment counts unless its task's Active flag is present and
                // false, so tasks with no Active value count. For example, assignments of 8, 0 and
                // 4, the last on an inactive task, give 8.
                if(res.Work != null && res.Work.Work == 0)
                {
                    foreach(ResourceAssignment ra in res.ResourceAssignments)
                    {
                        if(ra != null && ra.Task != null && ra.Task.Active != null && (ra.Task.Active.Bool == false))
                        {
                            continue; // only include assignments on active tasks
                        }
                        if(ra != null && ra.Work.Work > 0)
                            res.Work += ra.Work;
                    }
                }
            }

            // With a resource pool loaded, the pool file's assignment finish dates are recomputed
            // first. The pool file is then reprocessed the same way, which clears its own dirty
            // flag and follows its own pool, if any.
            if (HasResourcePool)
            {
                if (ResourcePool != null)
                {
                    if (ResourcePool.RPFile != null)
                    {
                        foreach (Resource res in ResourcePool.RPFile.AllResources)
                        {
                            foreach (ResourceAssignment ra in res.ResourceAssignments)
                            {
                                ra.TPDList.CalculateTPDFinishDates();
                            }
                        }

                        ResourcePool.RPFile.reprocessResourceData();
                    }
                }
            }

            foreach (Resource res in this.AllResources)
            {
                res.CalculateRollups();
                // Missing Start and Finish objects are created so the dates below can be set on
                // them; their initial values are overwritten at once.
                if (res.Start == null)
                    res.Start = new MPPDate(res.ParentFile, DateTime.MinValue);
                if (res.Finish == null)
                    res.Finish = new MPPDate(res.ParentFile, DateTime.MaxValue);

                // Start and Finish are reset to MaxValue and MinValue, then narrowed to the
                // earliest assignment start and the latest assignment finish. Only named work
                // resources are narrowed, so any other resource, and a work resource without
                // assignments, ends with Start at MaxValue and Finish at MinValue.
                res.Start.Date = DateTime.MaxValue;
                res.Finish.Date = DateTime.MinValue;

                if (res.Name != null && res.IsWork())
                {
                    foreach (ResourceAssignment ra in res.ResourceAssignments)
                    {

                        if (ra.Start.Date < res.Start.Date)
                            res.Start.Date = ra.Start.Date;
                        if (ra.Finish.Date > res.Finish.Date)
                            res.Finish.Date = ra.Finish.Date;

                        ra.SetTooltipText();
                    }
                }
            }

            // Assignments with no resource get their tooltips here, since the loop above reaches
            // assignments only through their resource.
            foreach (ResourceAssignment ra in this.AllResourceAssignments)
            {
                if (ra.Resource == null)
                    ra.SetTooltipText();
            }
            // IsTPDFinishDateCalculated is set before recalculateResources runs. The dirty flag is
            // cleared only after it returns, so an exception there leaves the data marked dirty.
            IsTPDFinishDateCalculated = true;

            recalculateResources();
            m_IsResourceDataDirty = false;

        }

        public void recalculateResources()
        {
            foreach (Resource res in GetAllResources())
            {
                res.Calculate();
            }
        }

        // set the Overallocated, and clear R/G flags on tasks
        internal void reprocessTaskData(bool reprocessResources = false)
        {
            // Resource data is rebuilt first when asked for or when marked dirty, so the task pass
            // runs after any pending resource rebuild.
            if (reprocessResources || m_IsResourceDataDirty)
                reprocessResourceData();

            foreach (Task t in GetAllTasks())
            {
                // Every task, summary and null tasks included, ends with a non-null Overallocated
                // set to false and a cleared dirty flag. Only tasks that are neither null, summary
                // nor subproject then take the result of IsOverallocated.
                if (t.Overallocated == null)
                    t.Overallocated = new MPPBool(t.ParentFile, false);
                else
                    t.Overallocated.Bool = false;
                t.m_IsDirtyOverallocated = false;

                // ignore summary tasks (don't create summary overallocated bins)
                if ((!t.IsNull && !t.IsSummary) && !t.IsSubproject)
                {
                    t.Overallocated.Bool = t.IsOverallocated();
                }
            }
        }

        /// <summary>
        /// When Global98 is present and not empty, missing styles are filled from its view for the
        /// same screen type, looked up by localized name. The view is then stored under its name,
        /// replacing any view with that name. Most types copy styles only when the view has none,
        /// but a Gantt chart always takes the global's layout, gridlines, bar styles and text
        /// styles, overwriting its own. Calendar, usage, sheet and Gantt index Global98.Views
        /// directly, so a missing global view fails with an exception; Team Planner ignores that
        /// failure and Timeline checks first.
        /// </summary>
        internal virtual void addView(ViewData view)
        {
            if (Global98 != null && !Global98.Empty)
            {
                ViewData mav;
                string vkey;
                switch (view.ScreenType)
                {
                    // Graphs and forms take nothing from the global.
                    case ScreenTypes.RESOURCE_GRAPH:
                    case ScreenTypes.TASK_DETAILS_FORM:
                    case ScreenTypes.TASK_NAME_FORM:
                    case ScreenTypes.RESOURCE_NAME_FORM:
                        break;
                    case ScreenTypes.CALENDAR:
                        vkey = this.Lang.HPVDictionary["kView_Calendar"].ToString();
                        mav = Global98.Views[vkey];
                        if (view.BarStyles == null || view.BarStyles.Count == 0)
                        {
                            view.BarStyles = (ArrayList)mav.BarStyles.Clone();
                        }
                        if (view.TextStyles == null || view.TextStyles.Length == 0)
                        {
                            view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                        }
                        break;
                    case ScreenTypes.NETWORK_DIAGRAM:
                        vkey = this.Lang.HPVDictionary["kView_Network_Diagram"].ToString();
                        mav = Global98.Views[vkey];
                        // Network diagrams copy nothing from the global view; an empty or missing
                        // BoxStyles becomes a new empty list.
                        if (view.BoxStyles == null || view.BoxStyles.Count == 0)
                        {
                            view.BoxStyles = new ArrayList();
                        }
                        break;
                    case ScreenTypes.TASK_USAGE:
                        vkey = this.Lang.HPVDictionary["kView_Task_Usage"].ToString();
                        mav = Global98.Views[vkey];
                        if (view.TextStyles == null || view.TextStyles.Length == 0)
                        {
                            view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                        }
                        break;
                    case ScreenTypes.RESOURCE_USAGE:
                        vkey = this.Lang.HPVDictionary["kView_Resource_Usage"].ToString();
                        mav = Global98.Views[vkey];
                        if (view.TextStyles == null || view.TextStyles.Length == 0)
                        {
                            view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                        }
                        break;
                    case ScreenTypes.RESOURCE_SHEET:
                        vkey = this.Lang.HPVDictionary["kView_Resource_Sheet"].ToString();
                        mav = Global98.Views[vkey];
                        if (view.TextStyles == null || view.TextStyles.Length == 0)
                        {
                            view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                        }
                        break;
                    case ScreenTypes.TEAM_PLANNER:
                        vkey = this.Lang.HPVDictionary["kView_Team_Planner"].ToString();
                        try
                        {
                            mav = Global98.Views[vkey];
                            if (view.TextStyles == null || view.TextStyles.Length == 0)
                            {
                                view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                            }
                        }
                        catch (Exception Exc)
                        {
                        }

                        break;
                    case ScreenTypes.TIMELINE:
                        vkey = this.Lang.HPVDictionary["kView_Timeline"].ToString();
                        if (Global98.Views.ContainsKey(vkey))
                        {
                            mav = Global98.Views[vkey];
                            view.GLayout = mav.GLayout;
                            view.GGridlines = mav.GGridlines;
                            if (view.TextStyles == null || view.TextStyles.Length == 0)
                            {
                                view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                            }
                        }
                        break;
                    case ScreenTypes.GANTT_CHART:
                        vkey = this.Lang.HPVDictionary["kView_Gantt_Chart"].ToString();
                        mav = Global98.Views[vkey];
                        view.GLayout = mav.GLayout;
                        view.GGridlines = mav.GGridlines;
                        view.BarStyles = (ArrayList)mav.BarStyles.Clone();
                        view.TextStyles = (TextStyle[])mav.TextStyles.Clone();
                        break;
                }
            }
            m_views[view.Name] = view;
        }

        /// <summary>
        /// Adds a copy of a view of the global template, as no view of the file (ID -1, as the
        /// global's views); the table, filter and group it shows are found by name among the
        /// file's, which take the global's that the file lacks.
        /// </summary>
        private void AddViewFromGlobal(ViewData globalView)
        {
            ViewData view = (ViewData)globalView.Clone();
            view.ID = -1;
            view.EnglishName = globalView.EnglishName;
            addView(view);
        }

        /// <summary>
        /// Creates a user view as a copy of the global Gantt Chart. It checks in order for a
        /// non-empty name, at most 51 characters, no existing view of that name, and a free custom
        /// Gantt placeholder. The view takes the placeholder's ID and Guid and is tagged with
        /// HPP_CUSTOM_VIEW_TAG as its English name. The placeholder is recorded as used, so the
        /// next call picks another.
        /// </summary>
        public void AddNewView(string name, string table, string group, string filter, bool showInMenu, bool highlightFilter)
        {
            if (name.Length == 0)
            {
                throw new Exception(this.Lang.ValueForKey("kFRMTable_Msg2"));
            }

            if (name.Length > 51)
            {
                throw new Exception(this.Lang.ValueForKey("kFRM_ViewDefinition_ViewNameTooLong"));
            }

            if (Views.Values.Any(existing => existing.Name == name))
            {
                throw new Exception(this.Lang.ValueForKey("kFRMTable_Msg1").Replace("\"name\"", "\"" + name + "\""));
            }

            if (UsedCustomGanttPlaceholders.Count >= customGanttPlaceholders.Count)
            {
                throw new Exception(this.Lang.ValueForKey("kFRM_ViewDefinition_CustomViewsLimitReached"));
            }

            UserActivityHistory.AddNewCustomViewActivity(name);

            // The global Gantt Chart is found by English name. If Global has none, Value is null
            // and the Clone below throws.
            var ganttChart = Global.Views.FirstOrDefault(pair => pair.Value.EnglishName == "Gantt Chart").Value;
            var customGanttPlaceholder = customGanttPlaceholders.First(p => !UsedCustomGanttPlaceholders.ContainsValue(p));

            var v = (ViewData)ganttChart.Clone();
            // Each style list is cloned, so the new view does not hold the global view's list
            // instances.
            if (ganttChart.BarStyles != null)
            {
                v.BarStyles = (ArrayList)ganttChart.BarStyles.Clone();
            }

            if (ganttChart.BoxStyles != null)
            {
                v.BoxStyles = (ArrayList)ganttChart.BoxStyles.Clone();
            }

            v.TextStyles = (TextStyle[])ganttChart.TextStyles.Clone();
            v.ID = customGanttPlaceholder.Id;
            v.Guid = customGanttPlaceholder.Guid;
            v.Name = name;
            v.EnglishName = HPP_CUSTOM_VIEW_TAG;
            v.ShowInMenu = showInMenu;
            v.HighlightFilter = highlightFilter;
            v.TableName = table;
            v.GroupName = group;
            v.FilterName = filter;
            v.Split = 831 - 65;
            // addView runs before SetRel. With Global98 set, it replaces the Gantt chart styles
            // copied above with Global98's.
            addView(v);
            v.SetRel(this);
            UsedCustomGanttPlaceholders.Add(v, customGanttPlaceholder);
        }

        /// <summary>
        /// Each call removes the first existing table with the same Name and ResourceFlag and
        /// appends the new one, so a replacement moves to the end of the list. The break ends the
        /// loop right after Remove, so the foreach does not continue over the changed list.
        /// </summary>
        internal virtual void addTable(Table table)
        {
            foreach (Table t in m_tables)
            {
                if ((t.Name == table.Name) && (t.ResourceFlag == table.ResourceFlag))
                {
                    m_tables.Remove(t);
                    break;
                }
            }
            m_tables.Add(table);
        }

        internal virtual void addFilter(Filter filter)
        {
            // Same replace-then-append rule as addTable, keyed by Name and Type.
            foreach (Filter f in m_filters)
            {
                if ((f.Name == filter.Name) && (f.Type == filter.Type))
                {
                    m_filters.Remove(f);
                    break;
                }
            }
            m_filters.Add(filter);
        }

        internal virtual void addGroup(Group group)
        {
            // Same replace-then-append rule as addTable, keyed by Name and Type.
            foreach (Group g in m_groups)
            {
                if ((g.Name == group.Name) && (g.Type == group.Type))
                {
                    m_groups.Remove(g);
                    break;
                }
            }
            m_groups.Add(group);
        }

        internal void SetMetrics()
        {
            // PostProcessing calls this after the Summary and IsLast flags are set.
            foreach (Task t in this.AllTasks)
            {
                SetMetricsForTask(t);
            }
        }

        /// <summary>
        /// Compares a comma-separated build with reference numbers part by part, returning
        /// negative, zero or positive. Null, or fewer parts than the reference, gives -1. A part
        /// that is not a number falls back to a string comparison with the reference joined by
        /// commas. Equal leading parts give 1 only when the build has more parts: "16,0,7000" gives
        /// 0, "16,0,7000,1" gives 1, and "16,0,7766,2060" stops at 7766 against 7000 and gives 1.
        /// </summary>
        private static int CompareBuild(string build, int[] reference)
        {
            if (build == null)
                return -1;
            var parts = build.Split(',');
            for (int i = 0; i < reference.Length; i++)
            {
                int v;
                if (i >= parts.Length)
                    return -1;
                if (!int.TryParse(parts[i].Trim(), out v))
                    return String.Compare(build, string.Join(",", reference));
                if (v != reference[i])
                    return v.CompareTo(reference[i]);
            }
            return parts.Length > reference.Length ? 1 : 0;
        }
    }
}
