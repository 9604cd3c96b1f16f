/*
 * Contract through which the timeline view reaches its host application. It reads the project
 * file, timeline definition and regional settings, writes the definition back, opens the host's
 * dialogs, inserts timeline elements, copies an image to the clipboard, records editing actions
 * and runs undo and redo.
 */
using ValdeTra.Mpp;
using Velvario.Views.Timeline.src.Data;
using Velvario.Views.Timeline.SharedModels.Models;

namespace Velvario.Views.Timeline
{
    public interface IApplicationDriver
    {
        MPPFile GetProjectFile();
        TimelineDefinition GetTimelineDefinition();
        TimelineRegionalSettings GetRegionalSettings();
        void SetTimelineDefinition(TimelineDefinition timelineDefinition);
        void ShowTaskInfoDialogForTask(int taskUniqueId);
        void ShowTaskNotesDialogForTask(int taskUniqueId);
        void ShowTextStylesDialog();
        void ShowAddExistingTasksDialog();
        void InsertNewTimelineTask();
        void InsertNewTimelineCallout();
        void InsertNewTimelineMilestone();
        /// <summary>
        /// Takes raw bytes despite the parameter's name; any encoding is settled between caller and
        /// implementer.
        /// </summary>
        void CopyImageToClipboard(byte[] base64ImageData);
        /// <summary>
        /// Called with no argument, it passes false for disable.
        /// </summary>
        void SetFontControllerState(bool disable = false);
        void RegisterTimelineEditingAction(TimelineDataExtractor.TimelineTrackingActions timelineEditingAction);
        void ShowDateRangeDialog();
        void Undo();
        void Redo();
    }
}
