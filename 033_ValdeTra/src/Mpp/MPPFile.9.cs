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
        /// The file format version read from CompObj (8, 9, 12, 13 or 14) and the application
        /// that wrote it.
        /// </summary>
        public int FormatVersion = 14;
        public string ApplicationName = "";
        public string ApplicationBuild = "";
        public int CultureID = 0;

        public bool IsGlobal = false;
        public bool IsFrom2008 = false;
        public bool IsFrom2010 = false;
        public bool IsFrom2013 = false;
        public bool IsFrom2016 = false;
        public bool IsFrom2017 = false;
        public bool IsFromHPP = false;
        public bool IsFromXMain = false;
        public bool IsXML = false;

        public bool IsDashboardProject = false;
        public bool IsDashboardFile = false;
        public bool IsResourcePool = false;
        public bool HasResourcePool = false;
        public bool IsSubProject = false;

        /// <summary>
        /// Path of the file as recorded inside it, the path it was opened from, and the project
        /// name taken from that path.
        /// </summary>
        public string Path = "";
        public string ProjectPath = "";
        public string Project = "";
        internal string mFileName = "";

        public string PasswordProtection = null;
        public bool Protected = false;

        public bool OpenNoErrors = false;
        public TimeSpan OpenDuration = TimeSpan.Zero;
        public bool ImportIsRunning = false;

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
        internal int m_fileType = 14;
    }
}
