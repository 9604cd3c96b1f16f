/*
 * Lists what the report designer asks of its host application: the open project file, the fields
 * panel, customization dialogs, context menus, undo and redo, SaveQat, whether report content may
 * update, and prompting for a report name.
 */
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.ReportDesigner
{
    public interface IApplicationDriver
    {
        MPPFile GetProjectFile();
        bool IsVisibileFieldsPanel();
        void ShowFieldsPanel(ReportVisualElement elementDefinition);
        void ShowCustomizationDialog(ReportVisualElement customizationModel);
        /// <summary>
        /// Element menus take a position only, while the general menu also takes a separate page
        /// position.
        /// </summary>
        void ShowContextMenuForElement(ReportVisualElement visualElement, float x, float y);
        void ShowContextMenu(float x, float y, float pageX, float pageY);
        void HideContextualMenu();
        void CloseFieldsPanel();
        void Undo();
        void Redo();
        void SaveQat();
        int GetFieldsPanelWidth();
        bool CanUpdateVisualReportContent();
        string PromptForReportName(string initialReportName);
    }
}
