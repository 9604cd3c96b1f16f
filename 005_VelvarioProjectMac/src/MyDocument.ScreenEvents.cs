namespace Velvario.ProjectMac
{
	public partial class MyDocument
	{
		/// <summary>
		/// Stops the current screen from handling mouse and key events while a dialog or popover
		/// is up; EnableScreenEvents gives them back.
		/// </summary>
		public void DisableScreenEvents()
		{
			if (CurrentScreen is INewScreen screen)
				screen.DisableEvents();
		}

		public void EnableScreenEvents()
		{
			if (CurrentScreen is INewScreen screen)
				screen.EnableEvents();
		}
	}
}
