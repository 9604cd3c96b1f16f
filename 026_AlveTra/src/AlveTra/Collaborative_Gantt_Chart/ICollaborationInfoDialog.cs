/*
 * Non-blocking collaboration dialog contract: callers set its text, its cancel and connect
 * callbacks, and whether connect shows.
 */
using System;

namespace AlveTra.Collaborative_Gantt_Chart
{
    public interface ICollaborationInfoDialog
    {
        void ShowDialogNonBlocking();

        void CloseDialog();

        void SetMainText(string text);

        void SetActionOnCancel(Action action);

        void SetActionOnConnect(Action action);

        bool ConnectIsShown { get; set; }
    }
}
