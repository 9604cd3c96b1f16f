/*
 * Adapts the countdown dialog to the collaborative interface. Initalize and the SetActionOn
 * methods store values until ShowDialog builds a new dialog from them and runs it modally.
 * _isShown makes a second ShowDialog return at once, and makes CloseDialog do nothing when no
 * dialog is up.
 */
using System;
using Velvario.ProjectMac.Dialogs.Collaborative;

namespace Velvario.ProjectMac.Dialogs.Collaborative
{
    public class TaskUpdateAutoCloseSessionDialogImpl : AlveTra.Collaborative_Gantt_Chart.ITaskUpdateAutoCloseSessionDialog
    {
        private bool _isShown = false;
        private TaskUpdateAutoCloseSessionDialog _instanceDialog;
        private int _numberOfSeconds;
        /// <summary>
        /// Must be set by the host to a delegate that runs the given action on the main thread.
        /// When it is null, CloseDialog closes nothing.
        /// </summary>
        public Action<Action> InvokeOnMainThread;
        private Action _actionYes;
        private Action _actionNo;
        public void Initalize(int numberOfSeconds)
        {
            _numberOfSeconds = numberOfSeconds;
        }

        public void SetActionOnYes(Action action)
        {
            _actionYes = action;
        }

        public void SetActionOnNo(Action action)
        {
            _actionNo = action;
        }

        public void CloseDialog()
        {
            if (_isShown)
            {
                InvokeOnMainThread?.Invoke(() => {
		        _isShown = false;
                _instanceDialog.CloseDialog();
                });
            }
        }

        public void ShowDialog()
        {
            if (_isShown) return;
            _isShown = true;
            _instanceDialog = new TaskUpdateAutoCloseSessionDialog(_numberOfSeconds);
            _instanceDialog.SetActionOnYes(_actionYes);
            _instanceDialog.SetActionOnNo(_actionNo);
            _instanceDialog.showDialog();
        }
    }
}
