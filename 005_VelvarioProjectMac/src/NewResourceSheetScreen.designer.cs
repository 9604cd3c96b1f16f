using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class NewResourceSheetScreen
    {
        [Outlet]
        NewGridControl gridControl { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (gridControl != null)
            {
                gridControl.Dispose();
                gridControl = null;
            }
        }
    }
}
