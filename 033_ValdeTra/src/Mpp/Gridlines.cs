namespace ValdeTra.Mpp
{
	/// <summary>
	/// The gridlines of a view: for each line kind its type (0 none) and colour, and for the row
	/// and column lines the type, colour and interval of every n-th line. Colours are palette
	/// indexes unless ColorRGB is set.
	/// </summary>
	public class Gridlines
	{
		public class Line
		{
			public int Type = 0;
			public int Color = 0;
			public int SInterval = 0;
			public int SType = 0;
			public int SColor = 0;
		}

		public bool ColorRGB = false;

		public Line GanttRows = new Line();
		public Line BarRows = new Line();
		public Line TopTierColumn = new Line();
		public Line MiddleTierColumn = new Line();
		public Line BottomTierColumn = new Line();
		public Line CurrentDate = new Line();
		public Line SheetRows = new Line();
		public Line SheetColumns = new Line();
		public Line TitleVertical = new Line();
		public Line TitleHorizontal = new Line();
		public Line PageBreaks = new Line();
		public Line ProjectStart = new Line();
		public Line ProjectFinish = new Line();
		public Line StatusDate = new Line();
	}
}
