using AlveTra;
using AlveTra.PseudoInteractions;

namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    /// <summary>
    /// The right, timescaled part of the task usage screen, drawn by its TaskUsageGen.
    /// </summary>
    public class PanelTaskUsage : Panel
    {
        public TaskUsageGen taskUsage;

        public void OnPaint(PaintEventArgs pevent)
        {
            if (this.taskUsage != null)
                this.taskUsage.Draw(pevent.Graphics);
        }
    }
}
