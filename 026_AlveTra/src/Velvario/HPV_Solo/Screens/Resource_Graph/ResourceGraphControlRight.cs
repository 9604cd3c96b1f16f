using AlveTra;
using AlveTra.PseudoInteractions;

namespace Velvario.HPV_Solo.Screens.Resource_Graph
{
	/// <summary>
	/// Right part of the resource graph screen: the timescale and the workload bars.
	/// </summary>
	public class ResourceGraphControlRight : Control
	{
		public PanelRight panel = new PanelRight();

		public class PanelRight : Panel
		{
			public ResGraph resGraph;

			public void OnPaint(PaintEventArgs pevent)
			{
				if (resGraph != null)
					resGraph.DrawRight(pevent.Graphics);
			}
		}
	}
}
