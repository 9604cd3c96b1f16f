namespace ValdeTra.Mpp
{
	/// <summary>
	/// Whether the current progress line is always drawn, and at which date.
	/// </summary>
	public class ProgressLinesAlwaysDisplayCurrent
	{
		public enum ValueEnum
		{
			PROJECT_STATUS_DATE = 0,
			COMPUTER_CURRENT_DATE = 1
		}

		public bool Status = false;
		public ValueEnum Value = ValueEnum.PROJECT_STATUS_DATE;
	}
}
