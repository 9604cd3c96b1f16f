using Foundation;

namespace Velvario.ProjectMac
{
	partial class NewTaskSheetScreen
	{
		[Outlet]
		NewGridControl gridControl { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (gridControl != null) {
				gridControl.Dispose ();
				gridControl = null;
			}
		}
	}
}
