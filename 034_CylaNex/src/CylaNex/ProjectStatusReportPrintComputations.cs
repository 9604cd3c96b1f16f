using System;
using System.Collections;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;
using ArrayList = ValdeTra.Support.Collections.ArrayList;

namespace CylaNex
{
    /// <summary>
    /// Выполняет подсчёт для вывода отчёта на печать
    /// </summary>
    public class ProjectStatusReportPrintComputations : IDisposable
    {
        /// <summary>
        /// Количество столбцов страниц для печати
        /// </summary>
        private int m_NumberOfColumns;

        /// <summary>
        /// Дополнительные параметры печати
        /// </summary>
        public AdvancedPrintSettings m_AdvancedPrintSettings;

        /// <summary>
        /// Масштаб отчета (в процентах)
        /// </summary>
        public Point Zoom;
        
        /// <summary>
        /// Размер страницы для печати
        /// </summary>
        public SizeF PageSize;

        /// <summary>
        /// ссылка на текущий отчет
        /// </summary>
        public ProjectStatusReport SReport;

        /// <summary>
        /// Количество строчек на странице
        /// </summary>
        private int m_NumberOfRowsInPages;

        /// <summary>
        /// Информация по страницам при печати
        /// </summary>
        public ArrayList PagesInfo = new ArrayList();

        /// <summary>
        /// Captured once per instance; iOS rows get 5 units of padding instead of 8.
        /// </summary>
        private bool iosPlatform = AlveTra.Global.Platform == Platform.IOS;

        /// <summary>
        /// Создание элемента класса
        /// </summary>
        /// <param name="_Report">Отчет MPP для вычисления по нему параметров печати</param>
        /// <param name="_Zoom">масштаб просмотра, который отображается во время превью (в процентах)</param>
        /// <param name="_AdvancedPrintSettings">специальные параметры для печати</param>
        /// <param name="_UsefulPageSize">полезный размер страницы (размер страницы - поля)</param>
        public ProjectStatusReportPrintComputations(ProjectStatusReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
        {
            PageSize = _UsefulPageSize;
            SReport = _Report;
            Zoom = _Zoom;
            m_AdvancedPrintSettings = _AdvancedPrintSettings;
        }
        
        /// <summary>
        /// Вычисляет разбиение отчета на страницы согласно установленным параметрам
        /// </summary>
        /// <param name="projectStatusReport"></param>
        /// <param name="file"></param>
        /// <remarks>
        /// При работе этого метода необходимы MeasureString и MeasureStrings, так что можно использовать только, когда graphics уже инициализировано
        /// </remarks>
        public void Compute(ProjectStatusReport projectStatusReport, MPPFile file)
        {
            Graphics g = Measurement.Graphics;

            var stringFormat = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);

            // The sample string holds ascenders and descenders, so the measured height covers the
            // tallest glyphs of the font; width is capped at 1000.
            SizeF sz = g.MeasureString("ifgpqyYjJxW", SReport.fHeaderFont, 1000, stringFormat);
            // Header row height is text height plus padding, scaled by the vertical zoom percent:
            // a 20-unit font on desktop at zoom 150 gives (20+8)*1.5 = 42.
            float rowHeight1 = sz.Height + (iosPlatform ? 5 : 8);

            rowHeight1 = rowHeight1 * Zoom.Y / 100.0f;

            // Detail rows use the details font, measured and padded the same way as the header
            // row.
            sz = g.MeasureString("ifgpqyYjJxW", SReport.fDetailsFont, 1000, stringFormat);
            float rowHeight2 = sz.Height + (iosPlatform ? 5 : 8);

            rowHeight2 = rowHeight2 * Zoom.Y / 100.0f;

            // Only one page column is ever produced, so xCounter ends at 1.
            int xCounter = 0;
            int yIndex = 0;
            xCounter++;

            // Every page starts with one header row, truncated to whole units.
            int currentPageRowHeight = (int)rowHeight1;
            int rowCount = 0;

            // Fixed block of 12 rows counted ahead of goals and task lists.
            rowCount += 12;

            var projectGoalViewModel = file.ProjectGoalsList.GetViewModel();
            var projectGoalModels = projectGoalViewModel.ProjectGoalsList;

            if (projectGoalModels != null)
            {
                // Two extra rows for the goals section heading, counted only when a goal list
                // exists.
                rowCount += 2;

                foreach (ProjectGoalModel model in projectGoalModels)
                {
                    rowCount += 1;

                    var str = model.GoalName + ": " + projectStatusReport.GetGoalStatusMessage(model);

                    sz = g.MeasureString(str, SReport.fDetailsFont);

                    // A goal line wider than the page less 20 units is counted as wrapping onto
                    // exactly one extra row, never more.
                    if ((int)sz.Width > PageSize.Width - 20)
                    {
                        rowCount += 1;
                    }
                }
            }
            
            var lateTasks = projectStatusReport.GetLateTasks();

            // A null list adds nothing; an empty list still adds its one heading row.
            if (lateTasks != null)
            {
                rowCount += 1;

                foreach (Task task in lateTasks)
                {
                    rowCount += projectStatusReport.NumberOfRowsNeededForTaskItem(g, task);
                }
            }

            var overbudgetTasks = projectStatusReport.GetOverbudgetTasks();

            if (overbudgetTasks != null)
            {
                rowCount += 1;

                foreach (Task task in overbudgetTasks)
                {
                    rowCount += projectStatusReport.NumberOfRowsNeededForTaskItem(g, task);
                }
            }

            // Simulates filling pages: once the running height exceeds the page, a new page starts
            // holding a header plus the current row, so yIndex counts page breaks.
            for (int i = 0; i < rowCount; i++)
            {
                if (currentPageRowHeight > PageSize.Height)
                {
                    currentPageRowHeight = (int)rowHeight1 + (int)rowHeight2;
                    yIndex++;
                }
                else
                {
                    currentPageRowHeight += (int) rowHeight2;
                }
            }

            // Rows per page counts the header as one and adds detail rows while the next one still
            // fits strictly below the page height.
            m_NumberOfRowsInPages = 1;

            int c = (int)rowHeight1;

            while (c + rowHeight2 < PageSize.Height)
            {
                c += (int)rowHeight2;
                m_NumberOfRowsInPages++;
            }
            
            // Converts the number of page breaks into a page count, so at least one page always
            // exists, even with zero rows.
            yIndex++;

            PagesInfo.Clear();

            for (int j = 0; j < yIndex; j++)
            {
                for (int i = 0; i < xCounter; i++)
                {
                    var pi = new PageInfoSimpleReport();

                    // Page indexes are 1-based and run row by row across the grid.
                    pi.PageIndex = xCounter*j + i + 1;

                    PagesInfo.Add(pi);
                }
            }

            m_NumberOfColumns = xCounter;

            // Disposes the shared measurement Graphics, so Compute must not be called twice on the
            // same instance without it being recreated.
            g.Dispose();
        }

        /// <summary>
        /// Выходное значение количество страниц для печати
        /// </summary>
        /// <value>Количество страниц для печати</value>
        public int NumberOfPages
        {
            get
            {
                return PagesInfo.Count;
            }
        }

        /// <summary>
        /// Выходное значение количество строчек на странице
        /// </summary>
        /// <value>Количество строчек на странице</value>
        public int NumberOfRowsInPages
        {
            get
            {
                return m_NumberOfRowsInPages;
            }
        }

        /// <summary>
        /// Выходное значение "количество рядов на страницах"
        /// </summary>
        /// <value> Количество рядов на страницах для печати</value>
        public int NumberOfRows
        {
            get
            {
                // Zero before Compute runs, which avoids dividing by zero below.
                if (m_NumberOfColumns == 0)
                    return 0;

                // Ceiling division: 7 pages in 2 columns gives 3 + 1 = 4 rows.
                return (PagesInfo.Count%m_NumberOfColumns == 0 ? 0 : 1) + PagesInfo.Count / m_NumberOfColumns;
            }
        }

        /// <summary>
        /// Выходное значение "количество столбцов на страницах"
        /// </summary>
        /// <value>Количество столбцов на страницах</value>
        public int NumberOfColumns
        {
            get
            {
                return m_NumberOfColumns;
            }
        }

        public void Dispose()
        {
            
        }
    }
}
