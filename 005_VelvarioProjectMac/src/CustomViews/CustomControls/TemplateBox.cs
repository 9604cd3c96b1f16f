using System;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	/// <summary>
	/// Template tile of 235 by 230 points with a preview image above a centered title; it
	/// highlights while hovered.
	/// </summary>
	[Register("TemplateBox")]
	public class TemplateBox : ActivatedBox
	{
		#region Constructors

		// Called when created from unmanaged code
		public TemplateBox() : base()
		{
			Init();
		}
		public TemplateBox(NativeHandle handle) : base(handle)
		{
			Init();
		}
		/// <summary>
		/// Init runs first so the subviews exist before Title writes to the title field.
		/// </summary>
		public TemplateBox(string title, string description, string mppUrl, string imageUrl) : base()
		{
			Init();
			Title = title;
			Template_Description = description;
			MppUrl = mppUrl;
			ImageUrl = imageUrl;
		}
		void Init()
		{
			this.SetFrameSize(new CGSize(235, 230));
			this.TitlePosition = NSTitlePosition.AtTop;
			Transparent = true;
			BoxType = NSBoxType.NSBoxCustom;
			BorderColor = NSColor.LightGray;
			CornerRadius = 0;

			this._img = new NSImageView();
			this._img.SetFrameSize(new CGSize(200, 160));
			this._img.SetFrameOrigin(new CGPoint(15, 45));
			this._img.WantsLayer = true;
			this._img.Layer.BorderWidth = 1;
			this._img.Layer.BorderColor = NSColor.Gray.CGColor;

			this._title = new NSTextField();
			this._title.SetFrameSize(new CGSize(200, 35));
			this._title.SetFrameOrigin(new CGPoint(15, 0));
			this._title.Alignment = NSTextAlignment.Center;
			this._title.Bordered = false;
			this._title.Editable = false;

			this.AddSubview(this._img);
			this.AddSubview(this._title);

		}

		#endregion

		protected void SetTemplateLayout(CGSize boxSize, CGRect imageFrame, CGRect titleFrame)
		{
			this.SetFrameSize(boxSize);
			this._img.Frame = imageFrame;
			this._title.Frame = titleFrame;
		}

		protected void SetTemplateStyle(NSColor borderColor, NSColor imageBorderColor)
		{
			BorderColor = borderColor;
			this._img.Layer.BorderColor = imageBorderColor.CGColor;
		}

		public NSColor HoverBackgroundColor
		{
			get;
			set;
		} = NSColor.FromRgba(0.88235295f, 0.88235295f, 0.88235295f, 1);

		private NSImageView _img;
		private NSTextField _title;
		public NSImage Image
		{
			get { return _img.Image; }
			set { _img.Image = value; }
		}
		public string Title
		{
			get { return _title.StringValue; }
			set { _title.StringValue = value; }
		}
		/// <summary>
		/// The description of this template, which will function as the details field for the template summary
		/// </summary>
		public string Template_Description
		{
			get;
			set;
		} = string.Empty;
		/// <summary>
		/// The full path to an image on disk that would be used to create a summary for a project based off this template
		/// </summary>
		public string ImageUrl
		{
			get;
			set;
		} = string.Empty;
		/// <summary>
		/// The full path to a template project MPP file on disk
		/// </summary>
		public string MppUrl
		{
			get;
			set;
		} = string.Empty;
		/// <summary>
		/// True if the template is meant to be opened via a provided blank MPP file (saved online, downloaded)
		/// False if the template is one that contains the necessary columns, and labels corresponding to those columns
		/// for RSI to create the appropriate columns based on the labels. The labels are found in the Settings.txt of the 
		/// provided MPP file, and the columns are found in the "Table Settings -> Tables -> Foreground" element of Settings.txt
		/// </summary>
		public bool IsOnline
		{
			get;
			set;
		} = true;


		public override void MouseExited(NSEvent theEvent)
		{
			if (theEvent != null)
				base.MouseExited(theEvent);
			BackgroundColor = NSColor.Clear;
			NeedsDisplay = true;
			_title.BackgroundColor = NSColor.Clear;
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			if (theEvent != null)
				base.MouseEntered(theEvent);
			// 0.88235295 is 225/255, a light gray; the tile and title share it so the title does
			// not show a separate box.
			this.BackgroundColor = HoverBackgroundColor;
			this.NeedsDisplay = true;
			this._title.BackgroundColor = HoverBackgroundColor;
		}

		public NSColor BackgroundColor
		{
			get;
			set;
		}

		/// <summary>
		/// Fill errors are reported and the base drawing still runs, so the box border is still
		/// drawn.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			try
			{
				if (this.BackgroundColor != null)
				{
					this.BackgroundColor.SetFill();
					NSGraphics.RectFill(dirtyRect);
				}
			} catch (Exception ex) {
				MainClass.ShowErrorAtDrawing(ex);
			}


			base.DrawRect(dirtyRect);
		}

		public override void UpdateTrackingAreas()
		{
			foreach (var trackingArea in TrackingAreas())
				RemoveTrackingArea(trackingArea);

			CreateTrackingArea();

			base.UpdateTrackingAreas();
		}

		// Creates a new area to track the mouse
		void CreateTrackingArea()
		{
			var options =
				NSTrackingAreaOptions.ActiveAlways |
				NSTrackingAreaOptions.MouseEnteredAndExited;

			//https://devforums.apple.com/message/920230#920230
			NSTrackingArea ntTall = new NSTrackingArea(Bounds, options, this, null);

			AddTrackingArea(ntTall);

			// Sets the hover state at once from the current pointer position, since a rebuilt area
			// sends no entered event for a pointer already inside. Skipped when the view is not
			// in a window. The point is converted from window coordinates to view coordinates.
			if (Window == null)
				return;
			var point = ConvertPointFromView(Window.MouseLocationOutsideOfEventStream, null);
			if (Bounds.Contains(point))
				MouseEntered(null);
			else
				MouseExited(null);
		}
	}
}
