/*
 * Holds static state shared across the process: the application path, the language, a Graphics
 * object, and the sorted lists of task and resource field titles. Assigning the lang property
 * rebuilds Column_Titles for the new language and refills both field lists. Code that reads
 * TaskFields or ResourceFields therefore sees titles only after lang has been set.
 */
using System;
using AlveTra;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using OxyPlot;

namespace CylaNex
{
    /// <summary>
    /// Summary description for Global.
    /// </summary>
    public class Global
    {
        #region Fields

        public static string mAppPath = "";
        private static Lang mLang;
        public static string Language = "En";
        public static string LanguagePath = "";
        public static Graphics Graphics;
        public static ArrayList TaskFields = new ArrayList();
        public static ArrayList ResourceFields = new ArrayList();
        public static bool InChartPreview;
        public static ColumnTitles Column_Titles;

        #endregion

        #region Properties

        public static Lang lang
        {
            get { return mLang; }
            set
            {
                mLang = value;
                InitFields();
            }
        }

        #endregion

        #region Methods

        public static string GetAppPath()
        {
            return mAppPath;
        }

        #endregion

        #region Private methods

        private static void InitFields()
        {
            Column_Titles = new ColumnTitles(lang);
            // Clearing first means a second language change replaces the entries instead of adding
            // to them.
            TaskFields.Clear();

            for (int i = 0; i < Column_Titles.TASK_COLUMNS.Count; i++)
            {
                // Only positions whose entry in the static key list is non-null are offered.
                // Titles and keys share an index, so both lists must be in the same order, and the
                // key list must be at least as long as the titles.
                if (ColumnTitles.TASK_COLUMNS_KEYS[i] != null)
                    TaskFields.Add(Column_Titles.TASK_COLUMNS[i]);
            }
            TaskFields.Sort(new NamesComparer());
            ResourceFields.Clear();
            for (int i = 0; i < Column_Titles.RESOURCE_COLUMNS.Count; i++)
            {
                if (ColumnTitles.RESOURCE_COLUMNS_KEYS[i] != null)
                    ResourceFields.Add(Column_Titles.RESOURCE_COLUMNS[i]);
            }
            ResourceFields.Sort(new NamesComparer());
        }

        #endregion
    }
}
