// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	[Register ("ViewAccessory")]
	partial class ViewAccessory
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
