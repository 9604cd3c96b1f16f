/*
 * Maps the shared Cursor values from AlveTra.PseudoInteractions onto AppKit cursors and makes the
 * match the current cursor. AppKit's built-in cursors are used where one fits. The rest come from
 * .cur images in the app bundle, each built on first read of a static property and reused
 * afterwards. RefreshCursor chooses among them, and the properties can also be read directly.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.PseudoInteractions;

namespace Velvario.ProjectMac
{
	static public class NSCustomCursors
	{
		/// <summary>
		/// Checks the cursor against each known value in turn with ==, and the first match is set.
		/// Null or any value not listed falls through to the standard arrow.
		/// </summary>
		static public void RefreshCursor (Cursor cursor)
		{
			if (cursor == Cursors.SizeNS) {
				NSCursor.ResizeUpDownCursor.Set ();
			} else if (cursor == Cursors.SizeWE) {
				NSCursor.ResizeLeftRightCursor.Set ();
			} else if (cursor == Cursors.Hand) {
				NSCursor.PointingHandCursor.Set ();
			} else if (cursor == CustomCursors.CursorCross) {
				NSCursor.CrosshairCursor.Set ();
			} else if (cursor == CustomCursors.CursorDownArrow) {
				DownArrow.Set ();
			} else if (cursor == CustomCursors.CursorRightArrow) {
				RightArrow.Set ();
			} else if (cursor == CustomCursors.CursorVResize) {
				// CursorVResize shows the same left-right system cursor as SizeWE.
				NSCursor.ResizeLeftRightCursor.Set ();
			} else if (cursor == CustomCursors.CursorMove) {
				MoveCursor.Set ();
			} else if (cursor == CustomCursors.Linking) {
				LinkCursor.Set ();
			} else if (cursor == CustomCursors.Moving) {
				MovingCursor.Set ();
			} else if (cursor == CustomCursors.Progress) {
				PercentCursor.Set ();
			} else if (cursor == CustomCursors.Resize) {
				ResizeCursor.Set ();
			} else if (cursor == CustomCursors.Split) {
				SplitCursor.Set ();
			} else {
				NSCursor.ArrowCursor.Set ();
			}
		}

		/// <summary>
		/// Null until DownArrow is first read. The check in the getter has no locking.
		/// </summary>
		static private NSCursor _downArrow;
		static public NSCursor DownArrow {
			get {
				if (_downArrow == null) {
					// The CGPoint is the hotspot, the point of the image that counts as the mouse
					// position. Here it is x 8, y 16.
					_downArrow = new NSCursor(MacUtils.loadImageFromBundle("Images/downArrow.cur"), new CGPoint (8f, 16f));
				}
				return _downArrow;
			}
		}

		static private NSCursor _rightArrow;
		static public NSCursor RightArrow {
			get {
				if (_rightArrow == null) {
					// The hotspot coordinates are swapped from the down arrow's: x 16, y 8.
					_rightArrow = new NSCursor (MacUtils.loadImageFromBundle ("Images/rightArrow.cur"), new CGPoint (16f, 8f));
				}
				return _rightArrow;
			}
		}

		static private NSCursor _moveCursor;
		static public NSCursor MoveCursor {
			get {
				if (_moveCursor == null) {
					_moveCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/move.cur"), new CGPoint (15f, 15f));
				}
				return _moveCursor;
			}
		}

		static private NSCursor _percentCursor;
		static public NSCursor PercentCursor {
			get {
				if (_percentCursor == null) {
					_percentCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/progress.cur"), new CGPoint (22f, 16f));
				}
				return _percentCursor;
			}
		}

		static private NSCursor _movingCursor;
		static public NSCursor MovingCursor {
			get {
				if (_movingCursor == null) {
					_movingCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/moving.cur"), new CGPoint (15f, 15f));
				}
				return _movingCursor;
			}
		}

		static private NSCursor _linkCursor;
		static public NSCursor LinkCursor {
			get {
				if (_linkCursor == null) {
					// Unlike the cursors with a (15, 15) hotspot, this one sits at x 7, y 3.
					_linkCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/linking.cur"), new CGPoint (7f, 3f));
				}
				return _linkCursor;
			}
		}

		static private NSCursor _resizeCursor;
		static public NSCursor ResizeCursor {
			get {
				if (_resizeCursor == null) {
					_resizeCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/resize.cur"), new CGPoint (15f, 15f));
				}
				return _resizeCursor;
			}
		}

		static private NSCursor _splitCursor;
		static public NSCursor SplitCursor {
			get {
				if (_splitCursor == null) {
					_splitCursor = new NSCursor (MacUtils.loadImageFromBundle ("Images/split.cur"), new CGPoint (15f, 15f));
				}
				return _splitCursor;
			}
		}
	}
}
