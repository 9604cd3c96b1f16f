using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using AlveTra.Screens;

namespace AlveTra
{
    /// <summary>
    /// The application's state shared by the views: set by the application at start and as
    /// documents and screens change.
    /// </summary>
    public static class Global
    {
        private static Lang mLang;

        public static App app = new App();
        public static Platform Platform;
        public static bool HPPMode;
        public static bool Enterprise;
        public static bool IsProjectPlan;
        public static bool IsProjectViewer;
        public static bool IsTablet;
        public static bool IosVersionGreaterThan13;
        public static string ProductName = "";
        public static string ProductVersion = "";
        public static int PlusMinusIconExtraTouchArea;
        public static List<string> HandStyleFonts = new List<string>();
        public static ColumnTitles Column_Titles;

        public static Func<string> GetUiFontName = () => "Arial";
        public static Func<bool> VirtualKeyboardIsShowing;
        public static Func<string, string> GetName;
        public static Func<string, string> GetFullName;
        public static Func<string, string> GetLastSavedDate;
        public static Func<Resource, bool> UPSIsTeamMember;
        public static Func<List<TeamMember>> UPSGetTeamMembers;

        /// <summary>
        /// Setting the language rebuilds the column titles.
        /// </summary>
        public static Lang lang
        {
            get { return mLang; }
            set
            {
                mLang = value;
                Column_Titles = new ColumnTitles(value);
            }
        }

        public class TeamMember
        {
            public string Name;
            public string Email;
        }

        public class Settings
        {
            public bool is3D;
            public bool ShowHighlight;
            public bool HideOverallocationAlerts;
            public bool HideScheduleDuringTimeOffHoliday;
        }

        /// <summary>
        /// The open document and the screens that show it: the upper view, the lower view of a
        /// split window and the one that has the focus.
        /// </summary>
        public class App
        {
            private Resource mUnassignedRes;

            public MPPFile mFile;
            public Lang Lang;
            public ScreenControl activeView;
            public ScreenControl upperView;
            public ScreenControl lowerView;
            public bool IsWindowSplit;
            private bool mChangesWereMade;
            public bool SwitchFill;
            public bool FillTasks;
            public bool InCollaboration;
            public Settings AppSettings = new Settings();
            public Action<Task> OpenSubproject;

            /// <summary>
            /// The application's mark on the open file's document that it has unsaved changes.
            /// </summary>
            public Action ChangesMade;

            /// <summary>
            /// Set by the screens and dialogs that change the open file; a change marks its
            /// document edited.
            /// </summary>
            public bool changesWereMade
            {
                get { return mChangesWereMade; }
                set
                {
                    mChangesWereMade = value;
                    if (value)
                        ChangesMade?.Invoke();
                }
            }

            public bool mppIsOpen
            {
                get { return mFile != null; }
            }

            public OptionsViewDate OptionsViewDate
            {
                get { return mFile?.OptionsViewDate; }
            }

            /// <summary>
            /// The resource that holds the open file's unassigned work; one instance a file, so
            /// rows can be compared with it.
            /// </summary>
            public Resource UnassignedRes
            {
                get
                {
                    if (mUnassignedRes == null || mUnassignedRes.ParentFile != mFile)
                        mUnassignedRes = new Resource(mFile, true);
                    return mUnassignedRes;
                }
                set { mUnassignedRes = value; }
            }

            public void RefreshItems(string viewName)
            {
                RefreshItems(false, viewName);
            }

            /// <summary>
            /// Refreshes every screen shown; the one showing viewName keeps its focus.
            /// </summary>
            public void RefreshItems(bool newItems, string viewName)
            {
                foreach (ScreenControl screen in new[] { upperView, lowerView })
                {
                    if (screen != null && screen.View != null)
                        screen.RefreshScreen(newItems, screen.View.Name == viewName);
                }
            }

            /// <summary>
            /// Fills again the screen that shows the view (the upper one unless the lower one
            /// does), rebuilding its item lists.
            /// </summary>
            public void SwitchToView(string viewName)
            {
                ScreenControl screen = lowerView != null && lowerView.View != null && lowerView.View.Name == viewName ? lowerView : upperView;
                bool switchFill = SwitchFill;
                SwitchFill = true;
                screen.Fill(mFile, viewName);
                SwitchFill = switchFill;
            }

            public void SwitchToAutoFilter()
            {
                SwitchToView(upperView.View.Name);
            }

            public bool ViewIsEditable()
            {
                return Global.HPPMode && activeView != null && activeView.View != null;
            }

            public bool CanUseTeamScheduling()
            {
                return Global.HPPMode && UPSGetTeamMembers != null && UPSGetTeamMembers().Count > 0;
            }

            public void SetUndoRedoEnable(bool canUndo, bool canRedo)
            {
                if (activeView == null) return;
                activeView.CanUndoTasks = canUndo;
                activeView.CanRedoTasks = canRedo;
            }
        }
    }
}
