/*
 * Builds a timescale header inside a borderless button from up to three rows of read-only text
 * fields. Populate clears the old cells, sizes the view to the given width and 15 points per tier,
 * then fills the rows downward from y = 0. It lays out the top tier when there are more than two
 * tiers, the middle when more than one, and the bottom when there is at least one. Each row
 * advances yPos by one tier height.
 */
using AppKit;
using Foundation;
using Velvario.CommonAppLogic;
using ObjCRuntimeCG = ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("TimescaleView")]
	public class TimescaleView:NSButton
	{
		public TimescaleViewModel timescaleModel = new TimescaleViewModel();

		public TimescaleView() : base()
		{ 

		}

		public TimescaleView(ObjCRuntimeCG.NativeHandle handle):base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TimescaleView(NSCoder coder) : base(coder)
		{
		}

		public void Populate(int width, TimescaleViewModelPackage package)
		{
			// E.g. 3 tiers gives a height of 45, and each row is 45 / 3 = 15 high.
			var tierHeight = package.tiers * 15;

			// Old cells are removed so repeated calls replace the header instead of stacking on
			// it.
			foreach (var s in Subviews)
			{
				s.RemoveFromSuperview();
			}

			Bordered = false;
			BezelStyle = NSBezelStyle.ShadowlessSquare;
			Title = "";
			Cell.BackgroundColor = NSColor.White;
			Cell.BackgroundColor = NSColor.White;
			Cell.Bordered = true;

			// Keeps the current origin and takes the width from the caller.
			Frame = new CoreGraphics.CGRect(Frame.Left, Frame.Top, width, tierHeight);

			var yPos = 0;

			if (package.tiers > 2)
			{
				float xPos = package.topTierOffset;
				// A positive offset adds a blank cell from 0 to the offset, so labeled cells begin
				// partway, e.g. offset 20 and step 60 put cells at 20, 80 and 140.
				if (xPos > 0)
				{
					var addOne = new NSTextField(new CoreGraphics.CGRect(0f, yPos, xPos, tierHeight / package.tiers));
					addOne.Editable = false;
					addOne.Bordered = true;
					addOne.BackgroundColor = NSColor.White;
					addOne.Alignment = NSTextAlignment.Left;
					addOne.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
					AddSubview(addOne);
				}
				foreach (var cellVal in package.topTierCells)
				{
					var addVed = new NSTextField(new CoreGraphics.CGRect(xPos, yPos, package.topStep, tierHeight / package.tiers));
					addVed.Editable = false;
					addVed.StringValue = cellVal;
					addVed.Bordered = true;
					addVed.BackgroundColor = NSColor.White;
					AddSubview((addVed));
					xPos += package.topStep;
				}
				yPos += tierHeight / package.tiers;
			}


			if (package.tiers > 1)
			{
				float xPos = package.middleTierOffset;
				if (xPos > 0)
				{
					var addOne = new NSTextField(new CoreGraphics.CGRect(0, yPos, xPos, tierHeight / package.tiers));
					addOne.Editable = false;
					addOne.Bordered = true;
					addOne.BackgroundColor = NSColor.White;
					AddSubview(addOne);
				}
				foreach (var cellVal in package.middleTierCells)
				{
					var addVed = new NSTextField(new CoreGraphics.CGRect(xPos, yPos, package.middleStep, tierHeight / package.tiers));
					addVed.Editable = false;
					addVed.StringValue = cellVal;
					addVed.Bordered = true;
					addVed.BackgroundColor = NSColor.White;
					addVed.Alignment = NSTextAlignment.Left;
					addVed.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
					AddSubview((addVed));
					xPos += package.middleStep;
				}
				yPos += tierHeight / package.tiers;
			}

			if (package.tiers > 0)
			{
				// The bottom tier has no offset, so its cells start at x = 0.
				float xPos = 0f;
				foreach (var cellVal in package.bottomTierCells)
				{
					var addVed = new NSTextField(new CoreGraphics.CGRect(xPos, yPos, package.bottomStep, tierHeight / package.tiers));
					addVed.Editable = false;
					addVed.StringValue = cellVal;
					addVed.Bordered = true;
					addVed.Alignment = NSTextAlignment.Left;
					addVed.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
					AddSubview((addVed));
					xPos += package.bottomStep;
				}
			}
        }
	}
}
