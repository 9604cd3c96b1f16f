/*
 * Page record base: a page's number, its column position and zoom percentages; IsBlank stays false
 * and ignores assignment.
 */
using AlveTra.PseudoDrawing;



namespace CylaNex
{
	public abstract class PageInfoBase
		{
			public int PageIndex = 0;
			public int ColumnIndex = 0;
			public Point Zoom = new Point(100, 100);
			public virtual bool IsBlank
			{
				get
				{
					return false;
				}
				set {}
			}
			
			public override string ToString ()
			{
				return PageIndex.ToString() + "\n" + Zoom.ToString() + "\n";
			}
		}
}
