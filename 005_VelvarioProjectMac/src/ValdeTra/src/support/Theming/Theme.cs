namespace ValdeTra.src.support.Theming
{
	/// <summary>
	/// The colour themes of the application's windows.
	/// </summary>
	public enum Theme
	{
		ProjectLight
	}
}
