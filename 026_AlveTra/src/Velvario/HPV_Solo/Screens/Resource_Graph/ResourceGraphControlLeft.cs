using AlveTra;
using AlveTra.PseudoInteractions;

namespace Velvario.HPV_Solo.Screens.Resource_Graph
{
	/// <summary>
	/// Left part of the resource graph screen: the name and totals of the shown resource.
	/// </summary>
	public class ResourceGraphControlLeft : Control
	{
		public PanelLeft panel = new PanelLeft();

		public class PanelLeft : Panel
		{
			public ResGraph resGraph;

			public void OnPaint(PaintEventArgs pevent)
			{
				if (resGraph != null)
					resGraph.DrawLeft(pevent.Graphics);
			}
		}
	}
}
