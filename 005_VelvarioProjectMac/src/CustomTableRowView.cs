/*
 * Paints each table row's background. A selected row gets a light fill and other rows get white.
 * An unselected row whose model the delegate reports as the current best option gets an extra fill
 * on top. The row keeps a reference to its delegate and its model, so the highlight is worked out
 * again on every draw and always follows the delegate's BestOption at that moment.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.TellMeMore;

namespace Velvario.ProjectMac
{
    public class CustomTableRowView : NSTableRowView
    {		
		TableViewCustomDelegate _tellmeTableViewCustomDelegate;
		TellMeCellModel _model;
        public CustomTableRowView(TableViewCustomDelegate tellmeTableViewCustomDelegate, TellMeCellModel model)
        {
			_tellmeTableViewCustomDelegate = tellmeTableViewCustomDelegate;
			_model = model;
        }

		public override void DrawSelection(CGRect dirtyRect)
		{
			if (Selected)
			{
				NSColor.FromRgb(244, 244, 244).SetFill();
				NSBezierPath.FillRect(dirtyRect);
			}
			else
			{
				NSColor.White.SetFill();
				NSBezierPath.FillRect(dirtyRect);
			}
		}
		public override void DrawBackground(CGRect dirtyRect)
		{
			if (Selected)
			{
				NSColor.FromRgb(244, 244, 244).SetFill();
				NSBezierPath.FillRect(dirtyRect);
			}
			else
			{
				NSColor.White.SetFill();
				NSBezierPath.FillRect(dirtyRect);
			}
			// This is drawn after the base fill so it covers it. Selection wins over the
			// best-option highlight, because this fill is skipped for selected rows.
			if (!Selected && TellMeControlHelper.IsCellModelBestOption(_tellmeTableViewCustomDelegate.BestOption, _model))
			{
				NSColor.FromRgb(144, 198, 149).SetFill();
				NSBezierPath.FillRect(dirtyRect);
			}
		}
		public override void DisplayRect(CGRect rect)
		{
			base.DisplayRect(rect);
			if (Selected)
			{
				NSColor.FromRgb(244, 244, 244).SetFill();
				NSBezierPath.FillRect(rect);
			}
			else
			{
				NSColor.White.SetFill();
				NSBezierPath.FillRect(rect);
			}
		}
	}
}
