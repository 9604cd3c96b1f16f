namespace AlveTra
{
	public static class NumberConstants
	{
		/// <summary>
		/// Milliseconds in one minute, which is also the raw MPPWork value of one hour of work.
		/// </summary>
		public const int MILLISECONDS_IN_A_MINUTE = 60000;
	}
}
