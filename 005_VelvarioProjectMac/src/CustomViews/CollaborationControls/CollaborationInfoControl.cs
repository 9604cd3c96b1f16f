/*
 * Draws the collaboration status strip: a white, black-bordered bar with an online-users label on
 * the left and a last-update label on the right. RefreshUI fills the left label from NameAndColors
 * with colour-highlighted names until the next name would not fit. It then appends "... " and
 * collects every remaining user. SetTrackingArea puts a hover area over the dots, and
 * CustomNSTextField's mouse callbacks open and close a popover that PreparePopoverForDisplay fills
 * with the hidden users. Callers set NameAndColors and then call RefreshOnlineUsers, which runs
 * the rebuild on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.PseudoDrawing;
using SolroTro;

namespace Velvario.ProjectMac.CustomViews.CollaborationControls
{
	public class CollaborationInfoControl : ClipToBoundsNSView, ICollaborationInfo
	{
		private CustomNSTextField _onlineUsersLabel;
		private CustomNSTextField _lastUpdateLabel;
		private NSPopover _popover;
		private NSTextField _popoverLabel;
		/// <summary>
		/// Users that did not fit in the label, rebuilt from scratch on each RefreshUI and shown in
		/// the popover.
		/// </summary>
		private string _usersNotVisibleText;
		private bool _dotsAreVisible;

		private List<NameAndColor> _usersNotVisible = new List<NameAndColor>();

		private NSColor _backgroundColor = NSColor.FromRgba(1f, 1f, 1f, 1);
		/// <summary>
		/// The 13-point font is used to place the tracking area over the dots; the 17-point font
		/// sizes the popover.
		/// </summary>
		private Font _fontForDotsMeasures = new Font(NSFont.LabelFontOfSize(13).FontName, (float)NSFont.LabelFontOfSize(13).PointSize);
		private Font _fontForOtherMeasures = new Font(NSFont.LabelFontOfSize(17).FontName, (float)NSFont.LabelFontOfSize(17).PointSize);

		public List<NameAndColor> NameAndColors { get; set; } = new List<NameAndColor>();

		public CollaborationInfoControl (CGRect rect) : base (rect)
		{
			Initialize();
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			_backgroundColor.SetFill();

			NSGraphics.RectFill(dirtyRect);

			base.DrawRect(dirtyRect);
		}

		private void Initialize()
		{
			// ClipsToBounds is only set on Sonoma or later.
			if (AppDelegate.IsSonomaOrHigher)
			{
				this.ClipsToBounds = true;
			}
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
			WantsLayer = true;
			Layer.BorderColor = NSColor.Black.CGColor;
			Layer.BorderWidth = 1f;

			InitializePopover();
			InitializeInfoLabels();
		}

		private void InitializeInfoLabels()
		{
			// The online-users label takes the left 75% of the width and the last-update label the
			// rest. For an 800-wide control, that is x 5 with width 595, and x 600 with width 195.
			_onlineUsersLabel = new CustomNSTextField (new CGRect (5, 7, Frame.Width * 0.75f - 5, 25))
			{
				Editable = false,
				Bordered = false,
				Alignment = NSTextAlignment.Left,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin
			};

			_onlineUsersLabel.BackgroundColor = _backgroundColor;

			AddSubview (_onlineUsersLabel);

			_lastUpdateLabel = new CustomNSTextField (new CGRect (Frame.Width * 0.75f, 10, Frame.Width * 0.25f - 5, 20))
			{
				Editable = false,
				Bordered = false,
				Alignment = NSTextAlignment.Right,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin,
				Font = NSFont.LabelFontOfSize(15),
			};

			_lastUpdateLabel.BackgroundColor = _backgroundColor;

			AddSubview (_lastUpdateLabel);

			// The popover is anchored to the label's frame and opens below it.
			_onlineUsersLabel.ShouldDisplayPopover += delegate
			{
				PreparePopoverForDisplay();

				_popover.Show(_onlineUsersLabel.Frame, this, NSRectEdge.MinYEdge);
			};

			_onlineUsersLabel.ShouldClosePopover += delegate
			{
				_popover.Close();
			};
		}

		private void AdjustLastUpdateLabelFrame()
		{
			if (_lastUpdateLabel != null)
			{
				// SizeToFit sets the label's width from its text, and the label is then
				// right-aligned 5 points from the edge. For an 800-wide control and a 200-wide
				// label, x = 595.
				_lastUpdateLabel.SizeToFit();

				var labelWidth = _lastUpdateLabel.Frame.Width;
				var labelX = Frame.Width - labelWidth - 5;

				_lastUpdateLabel.Frame = new CGRect(labelX, 10, labelWidth, 20);
			}
		}

		private void PreparePopoverForDisplay()
		{
			// The popover is as wide as the hidden-users text measured in the 17-point font; its
			// height stays fixed at 40.
			var attributedString = GetNotVisibleUsersString();

			var size = AlveTra.PseudoDrawing.Measurement.Graphics.MeasureString (attributedString.Value, _fontForOtherMeasures);

			_popover.ContentSize = new CGSize (size.Width, 40);

			_popoverLabel.Frame = new CGRect (_popoverLabel.Frame.X, _popoverLabel.Frame.Y, size.Width, _popoverLabel.Frame.Height);

			_popoverLabel.AttributedStringValue = attributedString;
		}

		private NSMutableAttributedString GetNotVisibleUsersString()
		{
			var mutableAttributedString = new NSMutableAttributedString ();

			foreach (var usersNotVisible in _usersNotVisible)
			{
				// Each hidden name gets its own colour as background and a trailing ", ".
				var text = new NSAttributedString (usersNotVisible.Name + ", ", NSFont.LabelFontOfSize (17), NSColor.Black, CustomNSTextField.GetNSColor (usersNotVisible.Color));

				mutableAttributedString.Append (text);
			}

			return mutableAttributedString;
		}

		private void InitializePopover()
		{
			_popover = new NSPopover ();

			NSViewController popoverController = new NSViewController ();

			popoverController.View = new NSView (new CGRect (0, 0, 100, 40));
			popoverController.View.WantsLayer = true;
			popoverController.View.Layer.BackgroundColor = NSColor.White.CGColor;

			_popoverLabel = new NSTextField (new CGRect (0, 7, 100, 25))
			{
				Editable = false,
				Bordered = false
			};

			popoverController.View.AddSubview (_popoverLabel);

			_popover.ContentViewController = popoverController;
		}

		public void RefreshOnlineUsers()
		{
			InvokeOnMainThread (RefreshUI);
		}

		private void RefreshUI()
		{
			//List preparation
			_usersNotVisibleText = string.Empty;
			_dotsAreVisible = false;
			_usersNotVisible.Clear ();

			//UI
			_onlineUsersLabel.ResetText ();
			// The label's text buffer was just cleared, so every refresh starts from the localized
			// prefix.
			_onlineUsersLabel.AppendText (AppDelegate.lang.ValueForKey("kCollaborate_OnlineUsers") + ": ");

			bool isOverflow = false;

			foreach (var nameAndColor in NameAndColors)
			{
				// Entries with a null name or colour are skipped entirely; they are neither shown
				// nor listed in the popover.
				if (nameAndColor != null && nameAndColor.Name != null && nameAndColor.Color != null)
				{
					// The test measures the whole current text plus the candidate name and ", ".
					// After the first overflow no further names are tried, even short ones that
					// would fit.
					if (!isOverflow && AlveTra.PseudoDrawing.Measurement.Graphics.MeasureString (_onlineUsersLabel.AttributedStringValue.Value + nameAndColor.Name + ", ", _onlineUsersLabel.CustomFont).Width < _onlineUsersLabel.Frame.Width)
					{
						// The localized loading placeholder is drawn with a coloured foreground
						// rather than a coloured background.
						if (nameAndColor.Name != AppDelegate.lang.ValueForKey("kCollaborate_Loading..."))
						{
							_onlineUsersLabel.AppendTextWithBackgroundColor (nameAndColor.Name, nameAndColor.Color);
						}
						else
						{
							_onlineUsersLabel.AppendTextWithForeColor(nameAndColor.Name, nameAndColor.Color);
						}
						_onlineUsersLabel.AppendText (", ");
					}
					else
					{
						if (!isOverflow)
						{
							_onlineUsersLabel.AppendText ("... ");

							_dotsAreVisible = true;

							isOverflow = true;
						}
					}

					// The name that first overflowed and every later valid name go to the popover
					// list.
					if (isOverflow)
					{
						_usersNotVisibleText += nameAndColor.Name + ", ";

						_usersNotVisible.Add(nameAndColor);
					}
				}
			}

			SetTrackingArea();

		}

		private void SetTrackingArea()
		{
			var onlineUsersLabelValue = _onlineUsersLabel.AttributedStringValue.Value;

			if (_dotsAreVisible && !string.IsNullOrWhiteSpace (onlineUsersLabelValue))
			{
				_onlineUsersLabel.ResetTrackingArea ();

				var dotsSize = AlveTra.PseudoDrawing.Measurement.Graphics.MeasureString ("...", _fontForDotsMeasures);
				var onlineUsersLabelSize = AlveTra.PseudoDrawing.Measurement.Graphics.MeasureString (_onlineUsersLabel.AttributedStringValue.Value, _fontForDotsMeasures);

				// The rectangle covers the last dots-width of the measured text. For text
				// measuring 300 and dots measuring 12, it spans x 288 to 300 across the full label
				// height.
				var trackingRect = new CGRect (onlineUsersLabelSize.Width - dotsSize.Width, 0, dotsSize.Width, _onlineUsersLabel.Frame.Height);

				_onlineUsersLabel.SetTrackingArea (trackingRect);
			}
		}

		/// <summary>
		/// A live resize changes the label widths, so the right label is realigned and the fit of
		/// the names is worked out again.
		/// </summary>
		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();

			AdjustLastUpdateLabelFrame();

			RefreshUI();
		}

		private void UpdateLatestModification(DateTime dateTime, string name)
		{
			_lastUpdateLabel.StringValue = "Last Update: " + dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString() + " Update by: " + name;
		}

		public void SetRightText (string text)
		{
			// Updates the right label on the main thread and then realigns it against the right
			// edge.
			InvokeOnMainThread (() =>
			{
				_lastUpdateLabel.StringValue = text;

				AdjustLastUpdateLabelFrame ();
			});
		}
	}
}
