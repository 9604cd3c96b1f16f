namespace AlveTra
{
	/// <summary>
	/// Indexes of the timescale units of the resource graph and the task usage, from the coarsest
	/// to the finest; they index the unit width table.
	/// </summary>
	public class Units
	{
		public const int Year = 0;
		public const int Month = 1;
		public const int Week = 2;
		public const int Date = 3;
	}
}
