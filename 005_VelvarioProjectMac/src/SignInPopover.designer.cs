// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	partial class SignInPopover
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
