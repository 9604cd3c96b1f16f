namespace ValdeTra.Mpp
{
	/// <summary>
	/// How links are drawn in a Gantt chart; the values are those of the file (0 to 2), NONE
	/// draws no links.
	/// </summary>
	public enum LinkTypeEnum
	{
		NONE = -1,
		lkClassicMs = 0,
		lkAltMs = 1,
		lkSfStrait = 2,
		BOXED = lkAltMs
	}

	/// <summary>
	/// The layout options of a Gantt chart view.
	/// </summary>
	public class GanttLayout
	{
		public LinkTypeEnum LinkType = LinkTypeEnum.lkAltMs;
		public int DateFormatType = 0;
		public int BarHeight = 12;
		public bool AlwaysRollup = false;
		public bool HideRollup = false;
		public bool RoundBars = false;
		public bool ShowSplit = true;
		public bool ShowDrawings = true;
	}
}
