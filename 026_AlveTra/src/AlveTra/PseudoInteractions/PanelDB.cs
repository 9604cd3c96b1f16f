/*
 * Panel that paints by handing the graphics to whichever renderer is attached: the Gantt chart if
 * it is set, otherwise the head-back drawer, and nothing if neither is set.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.PseudoInteractions
{
	/// <summary>
	/// The Panel implementation for the database implementation.
	/// </summary>
	public class PanelDB : Panel
	{
		private Rectangle clip = new Rectangle(0, 0, 0, 0);

		public Gantt_Chart.DrawHeadBack mDraw = null;
		public Gantt_Chart.Gantt mGantt = null;

		public bool DrawNW = true;

		public string PanelName = "";

		public PanelDB()
		{
		}



		public void OnPaint(PaintEventArgs pevent)
		{

			if (mGantt != null)
			{
				// The chart is drawn using its own task panel's height.
				mGantt.Draw(pevent.Graphics, mGantt.panelTasks.Height);
			}
			else
			{
				if (mDraw != null)
				{
					mDraw.Draw(pevent.Graphics, DrawNW);
				}
			}
		}
	}
}
