/*
 * Builds a generic one-table report: a centred title text box above the default table definition,
 * both placed at fixed coordinates.
 */
using CylaNex.Presets.Tables;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Reports
{
    public static class TableReportPreset
    {
        /// <summary>
        /// The title is placed verbatim between the paragraph tags, so any markup it contains
        /// becomes part of the content. Position and size are left for the caller to set.
        /// </summary>
        private static TextBoxVisualElement BuildTitleTextBox (string title)
        {
            var titleVE = new TextBoxVisualElement
            {
                Content = "<p class=\"ql-align-center\">" + title + "</p>",
                BorderStyle = ReportVisualElementBorderTypes.None,
            };

            return titleVE;
        }

        /// <summary>
        /// The title box spans Top 15 to 81 and the table starts at Top 126. Only the table's Left
        /// and Top are set here; its other settings come from TableDefaultDefinition.
        /// </summary>
        public static ReportDefinition Build (string title)
        {
            var indicesTableReport = new ReportDefinition
            {
                Title = title,
            };

            var titleTextBox = BuildTitleTextBox(title);
            titleTextBox.Left = 15;
            titleTextBox.Top = 15;
            titleTextBox.Width = 788;
            titleTextBox.Height = 66;
            indicesTableReport.Insert(titleTextBox);

            var tableVE = TableDefaultDefinition.Build();
            tableVE.Left = 25;
            tableVE.Top = 126;
            indicesTableReport.Insert(tableVE);

            return indicesTableReport;
        }
    }
}
