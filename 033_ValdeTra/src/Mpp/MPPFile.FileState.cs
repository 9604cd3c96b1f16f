using System;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Title, author, dates and outline options of the project.
        /// </summary>
        public ProjectHeader ProjectHeader = new ProjectHeader();

        /// <summary>
        /// The culture the project was written in, read from its properties.
        /// </summary>
        public int CultureID = 0;

        public bool IsFrom2010 = false;
        public bool IsFromHPP = false;
        public bool IsFromXMain = false;
        public bool IsXML = false;

        public bool IsDashboardProject = false;
        public bool IsDashboardFile = false;
        public bool IsResourcePool = false;
        public bool HasResourcePool = false;

        /// <summary>
        /// Path of the file as recorded inside it, the path it was opened from, and the project
        /// name taken from that path.
        /// </summary>
        public string Path = "";
        public string ProjectPath = "";
        public string Project = "";

        public bool ImportIsRunning = false;

        /// <summary>
        /// The project was brought in through Import rather than made or opened as the document.
        /// </summary>
        public bool IsImported { get; private set; }

        public string DefaultViewName = string.Empty;
        public string DefaultViewBottomName = string.Empty;
        public string DefaultFilterName = string.Empty;
        public bool WindowSplit = false;

        public bool HadAgile = false;
        public bool AutoFilterActive = false;
        public bool UnassignedCollapsed = false;
        public bool UsesGroupByFeature = false;
        public bool IgnoreUnits = false;
        internal bool isEN = true;

        public int CriticalSlackDays = 0;
        public DateTime EarliestStart = DateTime.MinValue;
        public DateTime PageSetupTimescaleDateRangeStart = DateTime.MinValue;
        public DateTime PageSetupTimescaleDateRangeFinish = DateTime.MinValue;

        internal bool m_IsResourceDataDirty = true;
    }
}
