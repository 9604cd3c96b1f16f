/*
 * A LockableButton that also holds a Table, with both constructors passing straight through.
 */
using ValdeTra.Mpp;
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac
{
	public class TableButton:LockableButton
	{
		public Table Table{ get;set;}

		public TableButton ()
		{
		}

		public TableButton (CGRect rect):base(rect)
		{
		}
	}
}
