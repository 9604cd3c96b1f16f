/*
 * Builds a new report definition that holds only a centered, borderless title text box. Build sets
 * the definition's title, gets the element from BuildTitleTextBox, positions it and then inserts
 * it.
 */
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Reports
{
    public static class BlankReportPreset
    {
        /// <summary>
        /// Wraps the title in a paragraph that carries a center-alignment class, and turns the
        /// border off.
        /// </summary>
        private static TextBoxVisualElement BuildTitleTextBox(string title)
        {
            TextBoxVisualElement textBoxVisualElement = new TextBoxVisualElement
            {
                Content = "<p class=\"ql-align-center\">" + title + "</p>",
                BorderStyle = ReportVisualElementBorderTypes.None
            };

            return textBoxVisualElement;
        }

        public static ReportDefinition Build(string title)
        {
            //Create a definition
            ReportDefinition definition = new ReportDefinition();

            //Set the report title
            definition.Title = title;

            TextBoxVisualElement textBoxVisualElement = BuildTitleTextBox(title);

            // Places the box 15 units from the top-left corner, so its right edge lands at 15 +
            // 788 = 803.
            textBoxVisualElement.Left = 15;
            textBoxVisualElement.Top = 15;
            textBoxVisualElement.Width = 788;
            textBoxVisualElement.Height = 66;

            //Insert the visual element
            definition.Insert(textBoxVisualElement);

            return definition;
        }
    }
}
