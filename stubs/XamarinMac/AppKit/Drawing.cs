// Stands in for Apple's AppKit framework (NSBezierPath, NSGraphics and the drawing constants) on this host: paths keep their points and bounds, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLineJoinStyle : ulong
	{
		Miter,
		Round,
		Bevel,
	}

	public enum NSLineCapStyle : ulong
	{
		Butt,
		Round,
		Square,
	}

	public enum NSCompositingOperation : ulong
	{
		Clear,
		Copy,
		SourceOver,
		SourceIn,
		SourceOut,
		SourceAtop,
		DestinationOver,
		DestinationIn,
		DestinationOut,
		DestinationAtop,
		Xor,
		PlusDarker,
		Highlight,
		PlusLighter,
	}

	public static class NSImageName
	{
		public static string Folder => "NSFolder";
	}

	[Register ("NSBezierPath", true)]
	public class NSBezierPath : NSObject
	{
		readonly List<CGPoint> points = new List<CGPoint> ();

		public NSBezierPath ()
		{
			LineWidth = DefaultLineWidth;
			LineJoinStyle = DefaultLineJoinStyle;
		}

		public static nfloat DefaultLineWidth { get; set; } = 1;
		public static NSLineJoinStyle DefaultLineJoinStyle { get; set; }

		public static NSBezierPath FromRect (CGRect rect)
		{
			var path = new NSBezierPath ();
			path.AppendPathWithRect (rect);
			return path;
		}

		public static NSBezierPath FromOvalInRect (CGRect rect)
		{
			var path = new NSBezierPath ();
			path.AppendPathWithOvalInRect (rect);
			return path;
		}

		/// <summary>
		/// Radii are ignored and the path is the plain rectangle, where AppKit builds rounded
		/// corners.
		/// </summary>
		public static NSBezierPath FromRoundedRect (CGRect rect, nfloat xRadius, nfloat yRadius) => FromRect (rect);

		public static void StrokeLine (CGPoint point1, CGPoint point2)
		{
		}

		public static void StrokeRect (CGRect rect)
		{
		}

		public static void FillRect (CGRect rect)
		{
		}

		public static void ClipRect (CGRect rect)
		{
		}

		public nfloat LineWidth { get; set; }
		public NSLineJoinStyle LineJoinStyle { get; set; }
		public NSLineCapStyle LineCapStyle { get; set; }
		public bool IsEmpty => points.Count == 0;
		public CGPoint CurrentPoint => points.LastOrDefault ();
		public nfloat [] LineDash { get; private set; }

		public CGRect Bounds {
			get {
				if (points.Count == 0)
					return CGRect.Empty;
				var minX = points.Min (p => p.X);
				var minY = points.Min (p => p.Y);
				return new CGRect (minX, minY, points.Max (p => p.X) - minX, points.Max (p => p.Y) - minY);
			}
		}

		public void MoveTo (CGPoint point) => points.Add (point);

		public void LineTo (CGPoint point) => points.Add (point);

		/// <summary>
		/// Only the end point is kept, so Bounds here reaches just the curve's ends; AppKit's
		/// bounds also cover where the curve bends between them.
		/// </summary>
		public void CurveTo (CGPoint endPoint, CGPoint controlPoint1, CGPoint controlPoint2) => points.Add (endPoint);

		public void RelativeMoveTo (CGPoint point) => points.Add (new CGPoint (CurrentPoint.X + point.X, CurrentPoint.Y + point.Y));

		public void RelativeLineTo (CGPoint point) => points.Add (new CGPoint (CurrentPoint.X + point.X, CurrentPoint.Y + point.Y));

		public void ClosePath ()
		{
		}

		public void RemoveAllPoints () => points.Clear ();

		public void AppendPathWithRect (CGRect rect)
		{
			points.Add (rect.Location);
			points.Add (new CGPoint (rect.Right, rect.Bottom));
		}

		public void AppendPathWithOvalInRect (CGRect rect) => AppendPathWithRect (rect);

		public void AppendPathWithArc (CGPoint point1, CGPoint point2, nfloat radius)
		{
			points.Add (point1);
			points.Add (point2);
		}

		public void AppendPathWithArc (CGPoint center, nfloat radius, nfloat startAngle, nfloat endAngle)
		{
			points.Add (new CGPoint (center.X - radius, center.Y - radius));
			points.Add (new CGPoint (center.X + radius, center.Y + radius));
		}

		public void AppendPath (NSBezierPath path) => points.AddRange (path.points);

		public void SetLineDash (nfloat [] pattern, nfloat phase) => LineDash = pattern;

		/// <summary>
		/// This tests the box around the kept points, where AppKit tests the area the path fills,
		/// so a point in an oval's corner counts as inside here.
		/// </summary>
		public bool Contains (CGPoint point) => Bounds.Contains (point);

		public void Stroke ()
		{
		}

		public void Fill ()
		{
		}

		public void AddClip ()
		{
		}

		public void SetClip ()
		{
		}
	}

	public static class NSGraphics
	{
		public static void RectFill (CGRect aRect)
		{
		}

		public static void RectFill (CGRect aRect, NSCompositingOperation op)
		{
		}

		public static void FrameRect (CGRect aRect)
		{
		}

		public static void FrameRect (CGRect aRect, nfloat frameWidth) => FrameRectWithWidth (aRect, frameWidth);

		public static void FrameRectWithWidth (CGRect aRect, nfloat frameWidth)
		{
		}

		public static void RectClip (CGRect aRect)
		{
		}
	}
}
