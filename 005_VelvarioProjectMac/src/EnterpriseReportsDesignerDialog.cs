/*
 * Declares a registered class whose only member is an empty outlet-release method.
 */
using AppKit;
using PrileFen;
using Foundation;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using ValdeTra;

namespace Velvario.ProjectMac
{
	[Register("EnterpriseReportsDesignerDialog")]
	class EnterpriseReportsDesignerDialog
	{
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
