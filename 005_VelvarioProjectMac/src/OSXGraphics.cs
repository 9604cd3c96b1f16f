/*
 * Implements the program's abstract Graphics drawing calls on macOS using AppKit and CoreGraphics,
 * for callers that use a top-left origin with y growing downward. Nearly every method converts a
 * caller's y or rectangle into AppKit's bottom-up space with Bounds.Height - y - height before
 * drawing into the current graphics context. Colours pass through a static ARGB-keyed NSColor
 * cache. Text calls reuse per-instance attribute dictionaries and one paragraph style, and plain
 * and dotted lines reuse static Bezier paths, so each call overwrites whatever the previous call
 * left in them. Clipping and transforms act directly on the CGContext state stack, paired through
 * Save and Restore.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;
using static AlveTra.Common.DrawShape;
using AlveTra.PseudoDrawing;
using CylaNex;
using ObjCRuntime;
using Rectangle = AlveTra.Rectangle;
using RectangleF = AlveTra.RectangleF;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Every drawing call relies on Bounds being the height of the target area, since the flip
	/// formula uses it.
	/// </summary>
	public class OSXGraphics : Graphics
	{
		/// <summary>
		/// The context is read from NSGraphicsContext.CurrentContext on first access and kept from
		/// then on. The first access must therefore happen while the intended view or image is the
		/// current drawing target.
		/// </summary>
		public CGContext Context
		{
			get
			{
				if (_context == null)
				{
					_context = NSGraphicsContext.CurrentContext.CGContext;
				}
				return _context;
			}
		}

		CGContext _context;
		/// <summary>
		/// When false, both SetClip overloads do nothing. FromView turns it on.
		/// </summary>
		public bool UseSetClip;
		/// <summary>
		/// Only Height is read by the drawing code, as the pivot for flipping y.
		/// </summary>
		public CGRect Bounds;

		/// <summary>
		/// Shared by all instances and never emptied, so each distinct ARGB value creates at most
		/// one NSColor for the life of the process.
		/// </summary>
		static readonly Dictionary<int, NSColor> colorCache = new Dictionary<int, NSColor>();
		/// <summary>
		/// Four attribute sets, one per underline/strikeout combination, are built once and then
		/// mutated by each text call. A call's font and colour stay set until the next call
		/// overwrites them.
		/// </summary>
		private NSStringAttributes attributes = new NSStringAttributes();
		private NSStringAttributes attributesUnderLine = new NSStringAttributes();
		private NSStringAttributes attributesStrike = new NSStringAttributes();
		private NSStringAttributes attributesStrikeUnderline = new NSStringAttributes();
		/// <summary>
		/// A single paragraph style shared by the rectangle-based DrawString overloads; its
		/// alignment and line-break mode persist between calls.
		/// </summary>
		private NSMutableParagraphStyle par = new NSMutableParagraphStyle();
		/// <summary>
		/// Static and shared by every instance; DrawLine clears these paths before each use rather
		/// than allocating new ones.
		/// </summary>
		static NSBezierPath linePath = new NSBezierPath();
		static NSBezierPath lineDotStylePath = new NSBezierPath();
		/// <summary>
		/// UsesLineFragmentOrigin measures the string as multi-line text laid out in the given
		/// width instead of a single baseline line.
		/// </summary>
		const NSStringDrawingOptions MeasureStringDrawingOptions = NSStringDrawingOptions.UsesLineFragmentOrigin | NSStringDrawingOptions.UsesDeviceMetrics;

		/// <summary>
		/// Runs before the type is first used and registers OSXPath as the path type that
		/// ScreenGantt creates.
		/// </summary>
		static OSXGraphics()
		{
			ScreenGantt.CreateGraphicsPath = () =>
			{
				return new OSXPath();
			};

		}

		/// <summary>
		/// The text-decoration flags are set once here, so DrawString only has to choose among the
		/// prebuilt sets.
		/// </summary>
		public OSXGraphics(CGRect bounds)
		{
			Bounds = bounds;
			attributesUnderLine.UnderlineStyle = (int)NSUnderlineStyle.Single;
			attributesStrike.StrikethroughStyle = (int)NSUnderlineStyle.Single;
			attributesStrikeUnderline.UnderlineStyle = (int)NSUnderlineStyle.Single;
			attributesStrikeUnderline.StrikethroughStyle = (int)NSUnderlineStyle.Single;
		}
		 
		/// <summary>
		/// The key is the packed ARGB int, so two Colors with equal components share one cached
		/// NSColor.
		/// </summary>
		NSColor GetNSColorFromRgba(Color color)
		{
			var key = color.ToArgb();
			NSColor nscolor;

			if (!colorCache.TryGetValue(key, out nscolor))
			{
				nscolor = NSColor.FromRgba(color.R, color.G, color.B, color.A);
				colorCache[key] = nscolor;
			}
			return nscolor;
		}
		/// <summary>
		/// Fills the inherited Clip rectangle, not Bounds, so only the clipped area is cleared.
		/// </summary>
		public override void Clear(Color color)
		{
			GetNSColorFromRgba(color).Set();
			NSGraphics.RectFill(new CGRect(Clip.X, Bounds.Height - Clip.Y - Clip.Height, Clip.Width, Clip.Height));
		}
		/// <summary>
		/// Only the pen colour is taken; the stroke uses the Bezier path's own line width.
		/// </summary>
		public override void DrawEllipse(Pen pen, int x, int y, int width, int height)
		{
			GetNSColorFromRgba(pen.Color).Set();

			using (var path = new NSBezierPath())
			{
				path.AppendPathWithOvalInRect(
				new CGRect(x, Bounds.Height - y - height, width, height));
				path.Stroke();
			}
		}
		public override void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			GetNSColorFromRgba(pen.Color).Set();

			using (var path = new NSBezierPath())
			{
				path.AppendPathWithOvalInRect(
				new CGRect(x, Bounds.Height - y - height, width, height));
				path.Stroke();
			}
		}
		/// <summary>
		/// The source rectangle is flipped inside the image, not the view. For an image 100 high
		/// with source Y 10 and height 20, the AppKit source Y is 100 - 10 - 20 = 70.
		/// </summary>
		public override void DrawImage(Image img, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit)
		{
			// AppKit clips the source to the image and scales it to the destination, so a source
			// larger than the image (a cell's area) is clipped here first and drawn unscaled.
			var src = new CGRect(srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height);
			src.Intersect(new CGRect(0, 0, img.Width, img.Height));
			((OSXImage)img).Image.Draw(new CGRect(x, Bounds.Height - y - src.Height, src.Width, src.Height), new CGRect(src.X, img.Height - src.Y - src.Height, src.Width, src.Height), NSCompositingOperation.SourceOver, 1);
		}

		/// <summary>
		/// srcRect is not read; the whole image is drawn at its natural size with its top-left at
		/// (x, y).
		/// </summary>
		public override void DrawImage(Image img, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit)
		{
			((OSXImage)img).Image.Draw(new CGRect(x, Bounds.Height - y - img.Height, img.Width, img.Height));
		}

		/// <summary>
		/// Every coordinate is first moved up and left by half the pen width. For pen width 2 these
		/// are 1-unit shifts.
		/// </summary>
		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			x1 -= pen.Width / 2;
			x2 -= pen.Width / 2;
			y1 -= pen.Width / 2;
			y2 -= pen.Width / 2;

			// The check uses the already shifted values. A vertical line from (10,0) to (10,50)
			// with pen width 2 ends as (9,-2) to (9,48) before flipping.
			if (x1 == x2)
			{
				y1 -= pen.Width / 2;
				y2 -= pen.Width / 2;
			}
			else if (y1 == y2)
			{
				x1 -= pen.Width / 2;
				x2 -= pen.Width / 2;
			}

			GetNSColorFromRgba(pen.Color).Set();
			var startPoint = new CGPoint(x1, Bounds.Height - y1);
			var endPoint = new CGPoint(x2, Bounds.Height - y2);
			NSBezierPath path;
			// Dot style takes precedence over any DashPattern on the same pen.
			if (pen.DashStyle == DashStyle.Dot)
			{
				// Static paths keep their points across calls, so without this each stroke would
				// redraw every earlier segment.
				lineDotStylePath.RemoveAllPoints();
				path = lineDotStylePath;
				path.SetLineDash(new[] { (nfloat)1, (nfloat)1 }, 0);
			}
			else if (pen.DashPattern != null)
			{
				// A fresh path is used here so that a custom dash never sticks to the shared solid
				// path, which has no dash set.
				path = new NSBezierPath();
				nfloat[] patternArray = new nfloat[pen.DashPattern.Length];
				for (int i = 0; i < pen.DashPattern.Length; i++)
				{
					patternArray[i] = pen.DashPattern[i];
				}
				path.SetLineDash(patternArray, 0);
			}
			else
			{
				linePath.RemoveAllPoints();
				path = linePath;

			}
			path.LineWidth = pen.Width;
			path.MoveTo(startPoint);
			path.LineTo(endPoint);
			path.Stroke();
		}
		
		/// <summary>
		/// Draws wrapped text inside a rectangle, flipping its top-left corner to the bottom-left
		/// AppKit origin.
		/// </summary>
		public override void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format,int forPrinting =0, bool isUsingFontForPrinting = false)
		{
			if (string.IsNullOrEmpty(text)) return;
			format = format ?? new StringFormat();
			NSStringAttributes attr;
			// Strikeout plus underline must be tested first, or the single-flag branches would
			// take those fonts.
			if (font.Style.HasFlag(FontStyle.Strikeout)&& font.Style.HasFlag(FontStyle.Underline))
			{
				attr = attributesStrikeUnderline;
			}
			else if (font.Style.HasFlag(FontStyle.Underline))
			{
				attr = attributesUnderLine;
			}
			else if (font.Style.HasFlag(FontStyle.Strikeout))
			{
				attr = attributesStrike;
			}
			else
			{
				attr = attributes;
			}
               attr.ForegroundColor = GetNSColorFromRgba(brush.Color);
               attr.ParagraphStyle = par;
               // Far maps to right alignment and Center to centred; every other value gets left
               // alignment.
               if (format.Alignment == StringAlignment.Far)
               {
				par.Alignment = NSTextAlignment.Right;
				
			}
			else if (format.Alignment == StringAlignment.Center)
			{
				par.Alignment = NSTextAlignment.Center;
			}
			else
			{
				par.Alignment = NSTextAlignment.Left;
			}
			// Only None, Character and Word set a mode. Any other trimming keeps the line-break
			// mode left by the previous call on this instance.
			if (format.Trimming == StringTrimming.None || format.Trimming == StringTrimming.Character)
			{
				par.LineBreakMode = NSLineBreakMode.CharWrapping;
			}
			if (format.Trimming == StringTrimming.Word)
			{
				par.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			}
			attr.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, isUsingFontForPrinting);
				// Rectangles wider than 25 get a 2-unit left inset and lose 6 units of width.
				// Narrower ones are drawn as given.
				if (rect.Width > 25)
				{
					// A non-zero forPrinting adds 1.6 - forPrinting/100 to the height. For
					// example, 50 adds 1.1.
					NSStringDrawing.DrawInRect(text, new CGRect(rect.X + 2, Bounds.Height - rect.Y - rect.Height, rect.Width - 6, rect.Height + (forPrinting!=0? 1.6-((double)forPrinting/100):0)), attr);
				}
				else {
					NSStringDrawing.DrawInRect(text, new CGRect(rect.X, Bounds.Height - rect.Y - rect.Height, rect.Width, rect.Height + (forPrinting != 0 ? 1.6 - ((double)forPrinting / 100) : 0)), attr);
				}
		}
		/// <summary>
		/// A null format, the default, draws as a new StringFormat does.
		/// </summary>
		public override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format = null)
		{
			// Empty or null text returns before any shared attribute state is touched.
			if (string.IsNullOrEmpty(text)) return;
			format = format ?? new StringFormat();
			NSStringAttributes attr;
			if (font.Style.HasFlag(FontStyle.Strikeout) && font.Style.HasFlag(FontStyle.Underline))
			{
				attr = attributesStrikeUnderline;
			}
			else if (font.Style.HasFlag(FontStyle.Underline))
			{
				attr = attributesUnderLine;
			}
			else if (font.Style.HasFlag(FontStyle.Strikeout))
			{
				attr = attributesStrike;
			}
			else
			{
				attr = attributes;
			}
			attr.ForegroundColor = GetNSColorFromRgba(brush.Color);
			attr.ParagraphStyle = par;
			if (format.Alignment == StringAlignment.Far)
			{
				par.Alignment = NSTextAlignment.Right;

			}
			else if (format.Alignment == StringAlignment.Center)
			{
				par.Alignment = NSTextAlignment.Center;
			}
			else
			{
				par.Alignment = NSTextAlignment.Left;
			}
			if (format.Trimming == StringTrimming.None || format.Trimming == StringTrimming.Character)
			{
				par.LineBreakMode = NSLineBreakMode.CharWrapping;
			}
			if (format.Trimming == StringTrimming.Word)
			{
				par.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			}
			attr.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			CGRect rect;
			if (width > 25)
			{
				 rect = new CGRect(x + 2, Bounds.Height - y - height, width - 6, height);
			}
			else {
				 rect = new CGRect(x, Bounds.Height - y - height, width, height);
			}
			using (var str = new NSAttributedString(text, attr))
			{
				// Vertical centring replaces the rectangle with one as tall as the text. With
				// height 20 and a measured text height of 15, the bottom edge moves up by 10 - 6 =
				// 4.
				if (format.LineAlignment == StringAlignment.Center)
				{
					CGSize size = str.Size;
					rect = new CGRect(rect.X, rect.Y + (height /2) -((size.Height-3)/2), rect.Width, size.Height);
				}
				str.DrawInRect(rect);
			}
		}

		/// <summary>
		/// DrawAtPoint takes the bottom-left corner of the text, so the line height from
		/// MeasureHeight is subtracted to make point the top-left.
		/// </summary>
		public override void DrawString(string text, Font font, Brush brush, Point point)
		{
			if (string.IsNullOrEmpty(text)) return;
			// The shared attribute set may still carry the paragraph style from a rectangle call,
			// so it is reset to the default first.
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			attributes.ForegroundColor = GetNSColorFromRgba(brush.Color);
			attributes.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			NSStringDrawing.DrawAtPoint(text, new CGPoint(point.X, Bounds.Height - point.Y - MeasureHeight(font)), attributes);
		}
		public override void DrawString(string text, Font font, Brush brush, PointF point)
		{
			if (string.IsNullOrEmpty(text)) return;
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			attributes.ForegroundColor = GetNSColorFromRgba(brush.Color);
			attributes.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			NSStringDrawing.DrawAtPoint(text, new CGPoint(point.X, Bounds.Height - point.Y - MeasureHeight(font)), attributes);
		}
		/// <summary>
		/// The bitmap is not used; the result copies Bounds and draws into whatever context is
		/// current when its Context is first read.
		/// </summary>
		public override Graphics FromImage(Bitmap bitmapForGraphics)
		{
			return new OSXGraphics(Bounds);
		}
		/// <summary>
		/// Lays the text out in a text container of the given size, using a layout manager and text
		/// storage. The container fixes how much text fits and how much area it uses.
		/// </summary>
		public override SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, out int mCharsCount, out int mLinesCount)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				mCharsCount = 0;
				mLinesCount = 0;
				return new SizeF(0, 0);
			}

			if (font == null)
			{
				throw new ArgumentNullException("font");
			}

			attributes.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			var textStorage = new NSTextStorage(text, attributes.Dictionary);
			CGRect boundsSize;
			using (var textContainer = NSTextContainer.FromContainerSize(new CGSize(size.Width, size.Height)))
			{
				var layoutManager = new NSLayoutManager();
				layoutManager.AddTextContainer(textContainer);
				textStorage.AddLayoutManager(layoutManager);
				var charRange = layoutManager.GetGlyphRange(textContainer);
				 boundsSize = layoutManager.GetUsedRect(textContainer);
				// The count is the length of the glyph range laid out in the container, and the
				// line count is always reported as 1.
				mCharsCount = (int)charRange.Length;
				mLinesCount = 1;
			}

			// All measuring overloads except MeasureStringExact widen the result by 15 percent. A
			// used width of 100 is returned as 115.
			return new SizeF((float)(boundsSize.Width * 1.15), (float)boundsSize.Height);
		}
		public override SizeF MeasureString(string text, Font font)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				return new SizeF(0, 0);
			}
			attributes.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			var rsize = NSStringDrawing.StringSize(text, attributes.Dictionary);
			return new SizeF((float)(rsize.Width * 1.15), (float)rsize.Height);
		}
		/// <summary>
		/// Measures the text wrapped to width with the given bounding-rect options.
		/// </summary>
		public override SizeF MeasureString(string text, Font font, int width)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				return new SizeF(0, 0);
			}

			attributes.Font = MacUtils.getFont(font.Name, font.Size, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			using (var attributedString = new NSAttributedString(text, attributes))
			{
				// int.MaxValue as the height leaves the height effectively unbounded, so only the
				// width limits wrapping.
				CGRect boundRect = attributedString.BoundingRectWithSize(new CGSize(width, (float)int.MaxValue), MeasureStringDrawingOptions);
				return new SizeF((float)(boundRect.Width * 1.15), (float)boundRect.Height);
			}
		}
		/// <summary>
		/// Same as the two-argument MeasureString but without the 15 percent widening.
		/// </summary>
		public override SizeF MeasureStringExact(string text, Font font)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				return new SizeF(0, 0);
			}

			attributes.Font = MacUtils.getFont(font.Name, font.Size + 0, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			var rsize = NSStringDrawing.StringSize(text, attributes.Dictionary);

			return new SizeF((float)rsize.Width, (float)rsize.Height);
		}
		
		/// <summary>
		/// Maps a hatch style to the index used by FillRectangleApi: 1 is a solid fill, 2 to 10
		/// select a pattern image, and 12 and 13 a plain colour swatch. No style yields 11, and any
		/// unlisted style yields -1.
		/// </summary>
		int GetPattern(HatchStyle style)
		{
			switch (style)
			{
				case 0: return 0;
				case (HatchStyle.DarkHorizontal): return 1;
				case HatchStyle.LightHorizontal: return 2;
				case HatchStyle.ForwardDiagonal: return 3;
				case HatchStyle.BackwardDiagonal: return 4;
				case HatchStyle.DarkVertical: return 5;
				case HatchStyle.LightVertical: return 6;
				case HatchStyle.DiagonalCross: return 7;
				case HatchStyle.DownwardDiagonal: return 8;
				case HatchStyle.UpwardDiagonal: return 9;
				case HatchStyle.Wave: return 10;
				case HatchStyle.LargeConfetti: return 12;
				case HatchStyle.OutlinedDiamond: return 13;
				default: return -1;

			}
		}
		public override void FillRectangle(Brush brush, Rectangle rect)
		{
			FillRectangleApi(brush,rect.X, rect.Y, rect.Width, rect.Height);
		}
		public override void FillRectangle(Brush brush, RectangleF rect)
		{
			FillRectangleApi(brush, rect.X, rect.Y, rect.Width, rect.Height);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void FillRectangleApi(Brush brush, float x, float y, float width, float height) 
		{
			// A hatch brush is drawn with its mFore colour and mHS style. Indices 0 and -1 draw
			// nothing.
			if(brush is HatchBrush)
			{
				var hatchBrush = ((HatchBrush)brush);
				var pattern = GetPattern(hatchBrush.mHS);
				var color = GetNSColorFromRgba(hatchBrush.mFore);
				// For indices 2 to 10 the file name is built from the index, so ForwardDiagonal
				// (3) loads MiddlePattern3.png tinted with the foreground colour.
				if (pattern > 1)
				{
					var rect = new RectangleF(x, y, width, height);
					NSColor nsColor;
					if (pattern < 12)
					{
						nsColor = NSColor.FromPatternImage(MacUtils.createColoredImage("Images/MiddlePattern/MiddlePattern" + pattern + ".png", color));
					}
					else
					{
						nsColor = color;
					}
					// The pattern is rendered once into an offscreen image the size of the
					// rectangle. That image is then handed, with the unflipped rectangle, to
					// DrawImage.
					var img = new NSImage(new CGSize(width, height));
					if (width > 0 && height > 0)
					{
						img.LockFocus();
						nsColor.DrawSwatchInRect(new CGRect(0, 0, width, height));
						img.UnlockFocus();
						OSXImage image = new OSXImage();
						image.Image = img;
						DrawImage(image, rect);
					}
				}
				else if (pattern == 1)
				{
					GetNSColorFromRgba(brush.Color).Set();
					// Index 1 fills with brush.Color, not mFore, using the same one-unit offset as
					// an ordinary fill.
					NSBezierPath.FillRect(new CGRect(x-1, Bounds.Height - (y - 1) - height, width, height));
				}
			}
			else
			{
				GetNSColorFromRgba(brush.Color).Set();
				// The rectangle is shifted one unit left and one unit up in caller space. With
				// Bounds.Height 100 and rect (10,20,30,5), the AppKit rect is (9,76,30,5), not
				// (10,75,30,5).
				NSBezierPath.FillRect(new CGRect(x - 1, Bounds.Height - (y - 1) - height, width, height));
			}
		}
		public override void DrawRectangle(Pen pen, Rectangle rect)
		{
			DrawRectangleApi(pen, rect.X, rect.Y, rect.Width, rect.Height);
		}
		public override void DrawRectangle(Pen pen, RectangleF rect)
		{
			DrawRectangleApi(pen, rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// The rectangle grows by the pen width and moves left and up by it. Pen width 1, rect
		/// (10,20,30,5) and Bounds.Height 100 give frame (9,75,31,6), stroked with a border
		/// pen.Width thick.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void DrawRectangleApi(Pen pen, nfloat x, nfloat y, nfloat width, nfloat height)
		{
			width += pen.Width;
			height += pen.Width;

			x -= pen.Width;
			y = Bounds.Height - (y - pen.Width) - height;

			GetNSColorFromRgba(pen.Color).Set();
			NSGraphics.FrameRect(new CGRect(x, y, width, height), pen.Width);
		}
		public override void DrawImage(Image img, float x, float y, float width, float height)
		{
			((OSXImage)img).Image.Draw(new CGRect(x, Bounds.Height - y - height, width, height));
		}

		public override void DrawImage(Image img, int x, int y)
		{
			((OSXImage)img).Image.Draw(new CGRect(
				x,
				Bounds.Height - y - img.Height,
				img.Width, img.Height));
		}
		public override void DrawImage(Image img, float x, float y)
		{
			((OSXImage)img).Image.Draw(new CGRect(x, Bounds.Height - y - img.Height, img.Width, img.Height));
		}
		private void ResetClip()
		{
			if (clipSet > 0)
			{
				Context.RestoreState();
				clipSet--;
			}
		}
		int clipSet = 0;

		/// <summary>
		/// Clipping to a CGContext rectangle intersects it with the existing clip, so combineMode
		/// is not applied and the Clip property is not changed. Only Restore can widen the clip
		/// again.
		/// </summary>
		public override void SetClip(Rectangle oldClip, CombineMode combineMode = CombineMode.Replace)
		{
			if (UseSetClip)
			{
				Context.ClipToRect(new CGRect(oldClip.X, Bounds.Height - oldClip.Y - oldClip.Height, oldClip.Width, oldClip.Height));
			}
		}
		/// <summary>
		/// The font's bounding-box height is truncated and then increased by 1. A height of 14.7
		/// gives 15.
		/// </summary>
		public override int MeasureHeight(Font font)
		{
			return (int)MacUtils.getFont(font.Name, font.Size + 0, font.Bold, font.Italic, false).BoundingRectForFont.Height + 1;
		}
		/// <summary>
		/// The untruncated counterpart of MeasureHeight, with an option to pick the printing font.
		/// </summary>
		public override float MeasureHeightFloat(Font font, bool isUsingFontForPrinting = false)
		{
			return (float)MacUtils.getFont(font.Name, font.Size + 0, font.Bold, font.Italic, isUsingFontForPrinting).BoundingRectForFont.Height;
		}
		/// <summary>
		/// The array must hold at least one point. The last LineTo returns to the first point to
		/// close the outline.
		/// </summary>
		private NSBezierPath CreatePath(Point[] points)
		{
			NSBezierPath path = new NSBezierPath();
			var sp = points[0];
			path.MoveTo(new CGPoint(sp.X, Bounds.Height - sp.Y));
			for (int i = 1; i < points.Length; i++)
			{
				var ep = points[i];
				path.LineTo(new CGPoint(ep.X, Bounds.Height - ep.Y));
			}

			// close the path
			path.LineTo(new CGPoint(sp.X, Bounds.Height - sp.Y));
			return path;
		}
		private NSBezierPath CreatePath(PointF[] points)
		{
			NSBezierPath path = new NSBezierPath();
			var sp = points[0];
			path.MoveTo(new CGPoint(sp.X, Bounds.Height - sp.Y));
			for (int i = 1; i < points.Length; i++)
			{
				var ep = points[i];
				path.LineTo(new CGPoint(ep.X, Bounds.Height - ep.Y));
			}

			// close the path
			path.LineTo(new CGPoint(sp.X, Bounds.Height - sp.Y));
			return path;
		}

		public override void FillPolygon(Brush brush, Point[] points)
		{
			GetNSColorFromRgba(brush.Color).Set();
			var path = CreatePath(points);
			path.Fill();
		}
		public override void DrawPolygon(Pen pen, Point[] points)
		{
			GetNSColorFromRgba(pen.Color).Set();
			var path = CreatePath(points);
			// The pen's dash values are copied into the nfloat array that AppKit's SetLineDash
			// takes.
			if (pen.DashPattern != null)
			{
				nfloat[] patternArray = new nfloat[pen.DashPattern.Length];
				for (int i = 0; i < pen.DashPattern.Length; i++)
				{
					patternArray[i] = pen.DashPattern[i];
				}
				path.SetLineDash(patternArray, 0);
			}
			path.Stroke();
		}
		public override void FillEllipse(Brush brush, int x, int y, int width, int height)
		{
			GetNSColorFromRgba(brush.Color).Set();
			var path = new NSBezierPath();
			path.AppendPathWithOvalInRect(new CGRect(x, Bounds.Height - y - height, width, height));
			path.Fill();
		}
		public override void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
			GetNSColorFromRgba(brush.Color).Set();
			var path = new NSBezierPath();
			path.AppendPathWithOvalInRect(new CGRect(x, Bounds.Height - y - height, width, height));
			path.Fill();
		}

		public override void SetClip(RectangleF oldClip)
		{
			if (UseSetClip)
			{
				Context.ClipToRect(new CGRect(oldClip.X, Bounds.Height - oldClip.Y - oldClip.Height, oldClip.Width, oldClip.Height));
			}
		}
		public override void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle)
		{
		}
		public override void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle)
		{
		}
		public override void DrawPath(Pen pen, GraphicsPath graphicsPath)
		{
		}
		public override void FillPath(Brush brush, GraphicsPath graphicsPath)
		{
		}
		public override void Dispose()
		{
		}
		public override void DrawImageUnscaled(Bitmap hdr_Image, int x, int y)
		{
		}
		public override Graphics FromImage(Image image)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Negating y keeps a positive caller offset moving content down in the flipped space.
		/// </summary>
		public override void TranslateTransform(int x, int y)
		{
			Context.TranslateCTM(x, y * (-1));
		}
		/// <summary>
		/// Save and Restore push and pop the CoreGraphics state, including transforms and any
		/// SetClip clip, so they must be paired.
		/// </summary>
		public override void Save()
		{
			Context.SaveState();
		}
		public override void Restore()
		{
			Context.RestoreState();
		}
		public override void TranslateTransform(float x, float y)
		{
			Context.TranslateCTM(x, y * -1);
		}
		/// <summary>
		/// maxValue and stringFormat are not read; the result equals the two-argument
		/// MeasureString.
		/// </summary>
		public override SizeF MeasureString(string text, Font font, int maxValue, StringFormat stringFormat)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				return new SizeF(0, 0);
			}
			attributes.Font = MacUtils.getFont(font.Name, font.Size + 0, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			var rsize = NSStringDrawing.StringSize(text, attributes.Dictionary);
			return new SizeF((float)(rsize.Width * 1.15), (float)rsize.Height);
		}
		/// <summary>
		/// Degrees become radians and are negated, because flipping y reverses the direction of
		/// rotation. 90 becomes -pi/2.
		/// </summary>
		public override void RotateTransform(float rotate)
		{
			float angle = ((rotate * (float)System.Math.PI) / 180) * (-1);
			// In chart preview mode the origin is first moved by the fixed offset (320, 140).
			if (CylaNex.Global.InChartPreview)
			{
				Context.TranslateCTM(320, 140);
			}
			// Moving to (0, Bounds.Height) and back makes the rotation pivot the caller's top-left
			// corner rather than AppKit's bottom-left.
			Context.TranslateCTM(0, Bounds.Height);
			Context.RotateCTM(angle);
			Context.TranslateCTM(0, -Bounds.Height);
		}
		/// <summary>
		/// Draws each consecutive pair as a separate DrawLine segment, so fewer than two points
		/// draw nothing.
		/// </summary>
		public override void DrawLines(Pen pen, Point[] points)
		{
			for (int i = 0; i < points.Length - 1; i++)
			{
				DrawLine(pen, points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y);
			}
		}
		public override void FillPolygon(Brush brush, PointF[] pts)
		{
			GetNSColorFromRgba(brush.Color).Set();
			var path = CreatePath(pts);
			path.Fill();
		}
		public override void DrawPolygon(Pen pen, PointF[] pts)
		{
			GetNSColorFromRgba(pen.Color).Set();
			var path = CreatePath(pts);
			if (pen.DashPattern != null)
			{
				nfloat[] patternArray = new nfloat[pen.DashPattern.Length];
				for (int i = 0; i < pen.DashPattern.Length; i++)
				{
					patternArray[i] = pen.DashPattern[i];
				}
				path.SetLineDash(patternArray, 0);
			}
			path.Stroke();
		}
		public override void DrawLines(Pen pen, PointF[] pointF)
		{
			for (int i = 0; i < pointF.Length - 1; i++)
			{
				DrawLine(pen, pointF[i].X, pointF[i].Y, pointF[i + 1].X, pointF[i + 1].Y);
			}
		}
		public override void FillPie(Brush brush, RectangleF rect, float startAngle, float sweepAngle)
		{
		}
		public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
		}
		/// <summary>
		/// The same layout-manager measurement as the six-argument overload, but with the width as
		/// the only limit and no counts returned.
		/// </summary>
		public override SizeF MeasureString(string text, Font font, float width)
		{
			if (string.IsNullOrEmpty(text) == true)
			{
				return new SizeF(0, 0);
			}
			attributes.Font = MacUtils.getFont(font.Name, font.Size + 0, font.Bold, font.Italic, false);
			attributes.ParagraphStyle = NSParagraphStyle.Default;
			var textStorage = new NSTextStorage(text, attributes.Dictionary);
			var textContainer = NSTextContainer.FromContainerSize(new CGSize(width, (float)int.MaxValue));
			var layoutManager = new NSLayoutManager();
			layoutManager.AddTextContainer(textContainer);
			textStorage.AddLayoutManager(layoutManager);
			var range = layoutManager.GetGlyphRange(textContainer);
			var boundsSize = layoutManager.GetUsedRect(textContainer);
			return new SizeF((float)(boundsSize.Width * 1.15), (float)boundsSize.Height);
		}
		#region
		/// <summary>
		/// Creates a graphics object sized to the view, with clipping enabled and every clip
		/// rectangle covering the whole view.
		/// </summary>
		public static OSXGraphics FromView(NSView view)
		{

			if (view == null)
			{
				throw new ArgumentNullException("view");
			}

			var viewBounds = view.Bounds;
			var windowWidth = (int)viewBounds.Width;
			var windowHeight = (int)viewBounds.Height;
			// The view size is truncated to integers. Bounds is then replaced with an origin-0
			// rectangle of that size, overriding the one passed to the constructor.
			var graph = new OSXGraphics(viewBounds)
			{
				UseSetClip = true,
				Clip = new Rectangle(0, 0, windowWidth, windowHeight),
				ClipBounds = new Rectangle(0, 0, windowWidth, windowHeight),
				VisibleClipBounds = new Rectangle(0, 0, windowWidth, windowHeight),
				Bounds = new CGRect(0, 0, windowWidth, windowHeight)
			};
			// This SetClip reads Context, so the graphics context current at this call is the one
			// captured for the object's lifetime.
			graph.SetClip(new Rectangle(0, 0, windowWidth, windowHeight), CombineMode.Replace);
			return graph;
		}
		#endregion
	}
}
