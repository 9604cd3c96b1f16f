using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.CustomViews.ColumnTooltips
{
	partial class Tooltip
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
