using Foundation;

namespace Velvario.ProjectMac
{
	partial class NewTaskBoardScreen
	{
		[Outlet]
		NewTaskBoardControl newTaskBoardControl { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (newTaskBoardControl != null) {
				newTaskBoardControl.Dispose ();
				newTaskBoardControl = null;
			}
		}
	}
}
