/*
 * Yes/no dialog contract initialised with a seconds count, with one callback per answer.
 */
using System;

namespace AlveTra.Collaborative_Gantt_Chart
{
    public interface ITaskUpdateAutoCloseSessionDialog
    {
        void Initalize(int numberOfSeconds);

        void SetActionOnYes(Action action);
        void SetActionOnNo(Action action);

        void CloseDialog();

        void ShowDialog();
    }
}
