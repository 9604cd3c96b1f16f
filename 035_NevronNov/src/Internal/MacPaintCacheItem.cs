/*
 * Records a visual's drawing into a MacGraphicsRecorder and rasterizes those commands into a
 * Quartz bitmap trimmed of fully transparent borders. It also supplies the Quartz drawables that
 * fill and stroke ellipses, rectangles, line segments and paths. The factory records a visual into
 * a new recorder and wraps it in a MacPaintCacheItem. EnqueueRasterization either drops an empty
 * recorder or passes the item to DrawingThread.Enqueue; Rasterize replays the recorder, crops the
 * bitmap and stores it through SetImage, which releases the recorder's nested cache items. The
 * drawables share QuartzGraphics state: Brush, Pen, PenChanged, LastPathId and NextPathId.
 */
using System;
using System.Runtime.InteropServices;
using Nevron.Nov.Graphics;
using Nevron.Nov.Render;
using Nevron.Nov.UI;
using Nevron.Nov.Dom;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Cache item for the MAC platform
	/// </summary>
	internal class MacPaintCacheItem : SWxb
	{
        /// <summary>
        /// Holds the recorded commands until an image is stored, the recording turns out empty, or
        /// OA runs; after that it is null and Rasterize returns at once.
        /// </summary>
        internal MacGraphicsRecorder Recorder;
        internal double Resolution;
        /// <summary>
        /// Requested pixel size from the factory; Width and Height report it even when cropping
        /// makes Image smaller.
        /// </summary>
        internal NSizeI Size;

        /// <summary>
        /// The cropped raster, or null before rasterizing and when every pixel is transparent;
        /// OffsetX and OffsetY are the crop offsets from CropTransparentArea.
        /// </summary>
        internal CoreGraphics.CGImage Image;
		internal int OffsetX;
		internal int OffsetY;

        internal MacPaintCacheItem(SOxb bounds, NVisual visual, MacGraphicsRecorder recorder, NSizeI size, double resolution)
			: base(bounds, visual)
		{
			Recorder = recorder;
			Size = size;
			Resolution = resolution;

			// Cxxb gets the full pixel count, e.g. 200 by 100 gives 20000, while Axxb later gets
			// the pixel count of the image actually kept.
			this.Cxxb = size.Width * size.Height;
		}

        internal void EnqueueRasterization()
		{
			// With no recorded commands there is nothing to rasterize, so the recorder is dropped
			// and Axxb set to zero without queuing the item.
			if (Recorder.fnjb.Count == 0)
			{
				Recorder = null;
				base.Axxb = 0;
			}
			else
			{
				DrawingThread.Enqueue(this);
			}
		}
        internal void SetImage(int offsetX, int offsetY, CoreGraphics.CGImage image)
		{
			// Once dxxb is zero the image is not wanted; it is disposed here because nothing else
			// would hold it.
			if (base.dxxb == 0)
			{
				if (image != null)
				{
					image.Dispose();
				}

				return;
			}

			this.Image = image;

			// With the raster stored, the recorder is no longer needed: its nested items get WWxb
			// through ReleaseCacheItems, and the null field makes later Rasterize calls return
			// early.
			if (this.Recorder != null)
			{
				this.Recorder.ReleaseCacheItems();
				this.Recorder = null;
			}

			if (this.Image != null)
			{
				this.OffsetX = offsetX;
				this.OffsetY = offsetY;
				// For example, a 200 by 100 item cropped to 150 by 40 gets Axxb 6000 while Cxxb
				// stays 20000.
				base.Axxb = (int)this.Image.Width * (int)this.Image.Height;
			}
			else
			{
				// A null image comes from CropTransparentArea when all pixels are transparent, so
				// zero is recorded and the offsets are left as they were.
				base.Axxb = 0;
			}
		}
        internal int Width
		{
			get
			{
				return Size.Width;
			}
		}
        internal int Height
		{
			get
			{
				return Size.Height;
			}
		}
        internal void Rasterize()
		{
			if (base.dxxb == 0)
			{
				return;
			}

            // The field is read once into a local because SetImage, called later in this method,
            // sets it to null.
            MacGraphicsRecorder recorder = this.Recorder;
			if (recorder == null)
			{
				return;
			}

			try
			{
				int iWidth = this.Size.Width;
				int iHeight = this.Size.Height;

				// IntPtr.Zero lets Quartz allocate the pixels; 8 bits per component, premultiplied
				// alpha first and 32-bit little-endian order place each pixel's bytes as B, G, R,
				// A in memory, with 4 * width bytes per row, which is the layout
				// CropTransparentArea reads.
				using (CoreGraphics.CGBitmapContext context = new CoreGraphics.CGBitmapContext(IntPtr.Zero,
																iWidth, iHeight,
																8,
																4 * iWidth,
																NativeConvert.ColorSpace,
																CoreGraphics.CGBitmapFlags.PremultipliedFirst | CoreGraphics.CGBitmapFlags.ByteOrder32Little))
				{
					using (QuartzGraphics graphics = new QuartzGraphics(context, this.Resolution, true))
					{
						graphics.Ad();
						// The recorder is replayed between graphics.Ad and graphics.YC, starting
						// from NMatrix.Identity with no third argument.
						recorder.YMjb(graphics, NMatrix.Identity, null);
						graphics.YC();
					}

					// dxxb is checked again after drawing and after cropping so no image is stored
					// once it has dropped to zero.
					if (base.dxxb == 0)
					{
						return;
					}
					int iCropX;
					int iCropY;
					CoreGraphics.CGImage cropedImage;
					// False means no border is fully transparent and no image was made; in that
					// case cropX and cropY are both 0, so the whole bitmap is taken at offset
					// zero.
					if (!this.CropTransparentArea(context, out iCropX, out iCropY, out cropedImage))
					{
						cropedImage = context.ToImage();
					}

					if (base.dxxb == 0)
					{
						return;
					}
					this.SetImage(iCropX, iCropY, cropedImage);
				}
			}
			catch (Exception ex)
			{
				// Any exception is only logged; the item then keeps its recorder and has no image.
				NTrace.WriteException("Failed to rasterize data. ", ex);
			}
		}
        /// <summary>
        /// Finds the smallest box holding every pixel with nonzero alpha by scanning rows from the
        /// top and bottom, then columns from the left and right within the kept rows; returns false
        /// when nothing can be trimmed, otherwise true with a new image or null.
        /// </summary>
        private unsafe bool CropTransparentArea(CoreGraphics.CGBitmapContext context, 
			out int cropX, 
			out int cropY, 
			out CoreGraphics.CGImage croppedImage)
		{
			cropX = 0;
			cropY = 0;
			croppedImage = null;
			int iWidth = (int)context.Width;
			int iHeight = (int)context.Height;
			int iStride = iWidth * 4;
			if (iWidth == 0 || iHeight == 0)
			{
				return true;
			}
			int iCropWidth = iWidth;
			int iCropHeight = iHeight;
			// Offset 3 points at the alpha byte of the first pixel; each step of 4 moves to the
			// next pixel's alpha.
			byte* bits = (byte*)context.Data.ToPointer() + 3;
			bool found = false;
			// Each leading row whose alpha bytes are all zero adds one to cropY; the loop ends at
			// the first row with any visible pixel.
			for (int i = 0; i < iHeight && !found; i++)
			{
				byte* p = bits + iStride * i;
				for (int j = 0; j < iWidth; j++)
				{
					if (*p != 0)
					{
						found = true;
						break;
					}
					p += 4;
				}
				if (!found)
				{
					cropY++;
				}
			}
			iCropHeight = iHeight - cropY;
			found = false;
			// The bottom scan stops above cropY so rows already counted from the top are not
			// counted twice; e.g. height 100, 10 empty rows on top and 20 at the bottom leave
			// iCropHeight 70.
			for (int i = iHeight - 1; i > cropY && !found; i--)
			{
				byte* p = bits + iStride * i;
				for (int j = 0; j < iWidth; j++)
				{
					if (*p != 0)
					{
						found = true;
						break;
					}
					p += 4;
				}
				if (!found)
				{
					iCropHeight--;
				}
			}
			found = false;
			for (int i = 0; i < iWidth && !found; i++)
			{
				// Columns are scanned only over the kept rows: start at row cropY and step down by
				// one stride per row.
				byte* p = bits + cropY * iStride + i * 4;
				for (int j = 0; j < iCropHeight; j++)
				{
					if (*p != 0)
					{
						found = true;
						break;
					}
					p += iStride;
				}
				if (!found)
				{
					cropX++;
				}
			}
			iCropWidth = iWidth - cropX;
			found = false;
			for (int i = iWidth - 1; i > cropX && !found; i--)
			{
				byte* p = bits + cropY * iStride + i * 4;
				for (int j = 0; j < iCropHeight; j++)
				{
					if (*p != 0)
					{
						found = true;
						break;
					}
					p += iStride;
				}
				if (!found)
				{
					iCropWidth--;
				}
			}
			// Nothing trimmed can only happen when cropX and cropY stayed 0, so the caller's zero
			// offsets are correct.
			if (iCropWidth == iWidth && iCropHeight == iHeight)
			{
				return false;
			}
			// All transparent: every row is empty, so cropY becomes the height and iCropHeight 0,
			// the column loops then count every column, and the method returns true with
			// croppedImage still null.
			if (iCropWidth == 0 || iCropHeight == 0)
			{
				return true;
			}
			// Converts the count of empty top rows into the count of empty bottom rows, because
			// Quartz drawing coordinates grow upward from the bottom; with height 100, 10 rows on
			// top and 70 kept, cropY becomes 100 - 80 = 20.
			cropY = iHeight - (cropY + iCropHeight);

			// Create a new "possibly smaller" image
			using (CoreGraphics.CGBitmapContext newContext = 
				new CoreGraphics.CGBitmapContext(IntPtr.Zero,
						iCropWidth, iCropHeight,
						8,
						4 * iCropWidth,
						NativeConvert.ColorSpace,
						CoreGraphics.CGBitmapFlags.PremultipliedFirst | CoreGraphics.CGBitmapFlags.ByteOrder32Little))
			{
				using (CoreGraphics.CGImage image = context.ToImage())
				{
					// The full image is drawn shifted left by cropX and down by cropY into the
					// smaller context, so only the kept box lands inside it; with the numbers
					// above, rows below y 0 and above y 70 fall outside.
					CoreGraphics.CGRect targetRect = new CoreGraphics.CGRect( -cropX, -cropY, iWidth, iHeight);
					newContext.DrawImage(targetRect, image);
					croppedImage = newContext.ToImage();
				}
			}

			return true;
		}
		/// <summary>
		/// Frees the image and releases the recorder's nested cache items before the base cleanup.
		/// </summary>
		protected override void OA()
		{
			if (this.Image != null)
			{
				this.Image.Dispose();
				this.Image = null;
			}

			if (this.Recorder != null)
			{
				this.Recorder.ReleaseCacheItems();
				this.Recorder = null;
			}

			base.OA();
		}
	}

	/// <summary>
	/// Data recorder for platform specific rendering
	/// </summary>
	internal class MacGraphicsRecorder : xMjb, ICacheItemPainter
	{
		#region Constructor

		internal MacGraphicsRecorder()
		{
            // Created here and set to null by ReleaseCacheItems.
            cacheItems = new NList<MacPaintCacheItem>();
		}

		#endregion

		#region Public Methods

        /// <summary>
        /// Marks the nested cache item with vWxb and keeps it so ReleaseCacheItems can later call WWxb on each
        /// one; the nested item is replayed as a command.
        /// </summary>
        public bool PaintCacheItem(MacPaintCacheItem cacheItem, lxxb drawInfo)
		{
			cacheItem.vWxb();
			this.cacheItems.Add(cacheItem);
			this.xC(new PaintCacheItemCommand(cacheItem, drawInfo));
			return true;
		}

		#endregion

		#region Internal Methods

		internal void ReleaseCacheItems()
		{
			if (this.cacheItems != null)
			{
				// Each item added through PaintCacheItem gets exactly one WWxb call, in the order
				// they were added.
				for (int i = 0, count = this.cacheItems.Count; i < count; i++)
				{
					this.cacheItems[i].WWxb();
				}
				// The null list marks the release as done, so a second call does nothing.
				this.cacheItems = null;
			}
		}

		#endregion

		#region Fields

		private NList<MacPaintCacheItem>	cacheItems;

		#endregion

		#region PaintCacheItemCommand

		internal class PaintCacheItemCommand : SAQb
		{
            private MacPaintCacheItem cacheItem;
            private lxxb drawInfo; 

            public PaintCacheItemCommand(MacPaintCacheItem cacheItem, lxxb drawInfo)
			{
				this.cacheItem = cacheItem;
				this.drawInfo = drawInfo;
			}

			public override void pA(Cfjb context)
			{
				// Replay is skipped while context.phjb is true; otherwise context.YGjb must
				// implement ICacheItemPainter, or the cast throws InvalidCastException.
				if (!context.phjb)
				{
                    ICacheItemPainter target = (ICacheItemPainter)(object)context.YGjb;
                    target.PaintCacheItem(this.cacheItem, this.drawInfo);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Cache manager for the MAC platform
	/// </summary>
    internal class MacPaintCacheSettings : bUxb<MacPaintCacheItemFactory, MacPaintCachePainter, MacPaintCacheItem>
    {
        #region Overrides

        /// <summary>
        /// The DrawingThread call runs before the base handler here and after it in rA, so the two calls
        /// wrap the base work.
        /// </summary>
        internal override void SA(bool flag, NWindow window)
		{
			DrawingThread.EnterDrawingLock(flag);
			base.SA(flag, window);
		}

		internal override void rA(bool flag, NWindow window)
		{
			base.rA(flag, window);
			DrawingThread.ExitDrawingLock(flag);
		}

		#endregion
	}

	/// <summary>
	/// Cache factory for the MAC platform
	/// </summary>
	internal class MacPaintCacheItemFactory : Sxxb<MacPaintCacheItem>
	{
		#region Create Cache Items

		/// <summary>
		/// Records the visual into a new recorder, taking its bounds from tYxb, and builds the
		/// cache item from MAYb, the size of GAYb and the resolution of pAYb; any exception is
		/// logged and null is returned.
		/// </summary>
		internal override MacPaintCacheItem lA()
		{
			try
			{
                MacGraphicsRecorder recorder = new MacGraphicsRecorder();
				recorder.Ad();
                // tYxb runs on the recorder between its Ad and YC calls, so the recording and the
                // bounds come from one pass.
                SOxb bounds = base.tYxb(recorder);
				recorder.YC();
                
                NVisual pPaintVisual = this.MAYb;
                MacGraphicsRecorder pRecorder = recorder;
                NRectangleI irectangle = base.GAYb;
                return new MacPaintCacheItem(bounds, pPaintVisual, pRecorder, irectangle.Size, this.pAYb.Resolution);
			}
			catch (Exception ex)
			{
				NTrace.WriteException("Failed to create paint cache item data.", ex);
				return null;
			}
		}

		#endregion
	}

    /// <summary>
    /// An ellipse inscribed in Rectangle, drawn with Quartz ellipse calls for native fill and
    /// stroke, and rebuilt as an NGraphicsPath when the stroke must be outlined.
    /// </summary>
    internal sealed class QuartzEllipseDrawable : QuartzFilledDrawable
    {
        internal NRectangle Rectangle;

        public QuartzEllipseDrawable(QuartzGraphics graphics)
            : base(graphics)
        {
        }

        protected override bool GetNativePath(out CoreGraphics.CGPath path, out ENFillRule fillRule)
        {
            // A new path is created on each call, and returning true tells ClipToShape to dispose
            // it.
            path = new CoreGraphics.CGPath();
            path.AddEllipseInRect(new CoreGraphics.CGRect(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height));
            fillRule = ENFillRule.Default;
            return true;
        }

        protected override bool GetPath(hAxb visitor, out NGraphicsPath path)
        {
            // The path comes from the visitor's pool; returning true tells Stroke to hand it back
            // afterwards.
            path = visitor.SExb.lSx();
            path.AddEllipse(new NEllipse(this.Rectangle));
            return true;
        }

        protected override void FillNative()
        {
            this.Context.FillEllipseInRect(new CoreGraphics.CGRect((float)this.Rectangle.X, (float)this.Rectangle.Y, (float)this.Rectangle.Width, (float)this.Rectangle.Height));
        }

        protected override void StrokeNative()
        {
            this.Context.StrokeEllipseInRect(new CoreGraphics.CGRect((float)this.Rectangle.X, (float)this.Rectangle.Y, (float)this.Rectangle.Width, (float)this.Rectangle.Height));
        }

        protected override bool HasOpenFigures()
        {
            // An ellipse is a closed figure.
            return false;
        }
    }

    internal abstract class QuartzFilledDrawable : QuartzDrawable
    {
        /// <summary>
        /// Extending the gradient before its start and after its end paints the whole clipped shape
        /// with the end colors beyond the gradient points.
        /// </summary>
        private const CoreGraphics.CGGradientDrawingOptions GradientDrawingOptions = CoreGraphics.CGGradientDrawingOptions.DrawsBeforeStartLocation | CoreGraphics.CGGradientDrawingOptions.DrawsAfterEndLocation;
        protected abstract void FillNative();
        internal QuartzFilledDrawable(QuartzGraphics graphics)
            : base(graphics)
        {
        }

        internal void Fill()
        {
            xppb pBrush = this.Graphics.Brush;
            CoreGraphics.CGContext pContext = this.Graphics.Context;

            // Each brush type needs its own casting and drawing; a type not listed reaches default
            // and throws.
            switch (pBrush.Epl)
            {
                case ENBrushType.Solid:
                    {
                        // A solid fill needs no clip: the fill color is set and the shape's own
                        // native fill paints it.
                        NColor color = ((nppb)pBrush).vppb;
                        pContext.SetFillColor(NativeConvert.ToCGColor(color));
                        this.FillNative();
                        return;
                    }
                case ENBrushType.LinearGradient:
                    {
                        Irpb pBrush2 = (Irpb)pBrush;
                        using (CoreGraphics.CGGradient gradient = NativeConvert.ToCGGradient(pBrush2.Appb))
                        {
                            NPoint nstart = pBrush2.Gtpb;
                            NPoint nend = pBrush2.htpb;
                            CoreGraphics.CGPoint start = new CoreGraphics.CGPoint((float)nstart.X, (float)nstart.Y);
                            CoreGraphics.CGPoint end = new CoreGraphics.CGPoint((float)nend.X, (float)nend.Y);

                            // The clip from ClipToShape and the brush transform change the context state;
                            // saving and restoring keeps them from leaking into later drawing.
                            pContext.SaveState();

                            this.ClipToShape();
                            // The brush transform is concatenated after clipping, so the clip is
                            // in drawing coordinates while the gradient points are in brush space.
                            pContext.ConcatCTM(NativeConvert.ToCGAffineTransform(ref this.Graphics.BrushTransform));
                            pContext.DrawLinearGradient(gradient, start, end, GradientDrawingOptions);
                            pContext.RestoreState();
                        }
                        return;
                    }
                case ENBrushType.RadialGradient:
                    {
                        pnpb pBrush2 = (pnpb)pBrush;
                        using (CoreGraphics.CGGradient gradient = NativeConvert.ToCGGradient(pBrush2.Appb))
                        {
                            NPoint nCenter = pBrush2.lOpb;
                            NPoint nFrontierPoint = pBrush2.KOpb;

                            CoreGraphics.CGPoint center = new CoreGraphics.CGPoint((float)nCenter.X, (float)nCenter.Y);
                            CoreGraphics.CGPoint frontierPoint = new CoreGraphics.CGPoint((float)nFrontierPoint.X, (float)nFrontierPoint.Y);
                            float radius = (float)pBrush2.IOpb;

                            pContext.SaveState();
                            this.ClipToShape();
                            pContext.ConcatCTM(NativeConvert.ToCGAffineTransform(ref this.Graphics.BrushTransform));
                            // The gradient runs from a zero-radius circle at the center to a
                            // circle of radius IOpb around frontierPoint.
                            pContext.DrawRadialGradient(gradient,
                                            center,
                                            0.0f,
                                            frontierPoint,
                                            radius,
                                            GradientDrawingOptions);
                            pContext.RestoreState();
                        }
                        return;
                    }
                case ENBrushType.Texture:
                    {
                        ptpb pBrush2 = (ptpb)pBrush;
                        ENTileMode mode = pBrush2.Onpb;
                        NImageSource imageSource = pBrush2.fUpb;

                        // Flip tile modes are wrapped in TiledImageSource before the texture lookup, so the
                        // texture is built from the wrapped source.
                        if (mode == ENTileMode.FlipX ||
                            mode == ENTileMode.FlipY ||
                            mode == ENTileMode.FlipXY)
                        {
                            imageSource = new TiledImageSource(mode, imageSource);
                        }


                        // When Acquire returns null the shape is left unpainted.
                        CachedImage nTexture = this.Graphics.ImageCache.Acquire(imageSource);
                        if (nTexture == null)
                            return;

                        try
                        {
                            NativeImage texture = nTexture.Image;
                            pContext.SaveState();

                            this.ClipToShape();

                            CoreGraphics.CGRect rectangle = new CoreGraphics.CGRect(0, 0, texture.Width, texture.Height);

                            // Flips the texture vertically about its center, e.g. a 64 by 32
                            // texture has center (32, 16), so y 0 maps to 32; the flip is then
                            // combined with BrushTransform.
                            NMatrix matrix = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2));
                            matrix.Multiply(this.Graphics.BrushTransform);
                            pContext.ConcatCTM(NativeConvert.ToCGAffineTransform(ref matrix));

                            // Every mode except Stretch is tiled, including the flip modes already
                            // wrapped above; Stretch draws a single copy at the texture's own size
                            // under the transform.
                            if (mode != ENTileMode.Stretch)
                                pContext.DrawTiledImage(rectangle, texture.Image);
                            else
                                pContext.DrawImage(rectangle, texture.Image);
							
                            pContext.RestoreState();
                        }
                        catch (Exception ex)
                        {
                            NTrace.WriteException("Failed to render texture", ex);
                        }
                        finally
                        {
                            // The texture from Acquire is released with Eb even when drawing throws.
                            if (nTexture != null)
                                nTexture.Eb();
                        }
                        return;
                    }
                default:
                    throw new System.Exception("New ENBrushType?");
            }
        }
    }

    // Draws the object on a quartz context
    internal sealed class QuartzLineSegmentDrawable : QuartzDrawable
    {
        /// <summary>
        /// The NPoint copies serve GetPath for outlined strokes; the CGPoint array, allocated once
        /// and overwritten by SetLineSegment, serves the native stroke.
        /// </summary>
        private NPoint startPoint;
        private NPoint endPoint;
        private CoreGraphics.CGPoint[] points;
        
        internal QuartzLineSegmentDrawable(QuartzGraphics graphics)
            : base(graphics)
        {
            this.points = new CoreGraphics.CGPoint[2];
        }

        internal void SetLineSegment(ref NLineSegment lineSegment)
        {
            this.startPoint.X = lineSegment.StartX;
            this.startPoint.Y = lineSegment.StartY;
            this.endPoint.X = lineSegment.EndX;
            this.endPoint.Y = lineSegment.EndY;

            this.points[0] = new CoreGraphics.CGPoint(lineSegment.StartX, lineSegment.StartY);
            this.points[1] = new CoreGraphics.CGPoint(lineSegment.EndX, lineSegment.EndY);
        }

        protected override bool GetNativePath(out CoreGraphics.CGPath path, out ENFillRule fillRule)
        {
            // A segment has no area to clip to, and this class derives from QuartzDrawable, so it
            // has no Fill that would call ClipToShape.
            throw new NotSupportedException();
        }

        protected override bool GetPath(hAxb visitor, out NGraphicsPath path)
        {
            path = visitor.SExb.lSx();
            path.AddLineSegment(this.startPoint, this.endPoint);
            return true;
        }

        protected override void StrokeNative()
        {
            this.Context.StrokeLineSegments(this.points);
        }

        protected override bool HasOpenFigures()
        {
            return true;
        }
    }

    // Draws the object on a quartz context
    internal sealed class QuartzPathDrawable : QuartzFilledDrawable
    {
        /// <summary>
        /// Each SetPath overload sets either graphicsPath or geometry and clears the other;
        /// HasOpenFigures and GetPath depend on which one is set.
        /// </summary>
        private NGraphicsPath graphicsPath;
        /// <summary>
        /// Null means not yet known; the geometry overloads set it directly, and the graphicsPath
        /// overloads leave it to be computed on first use.
        /// </summary>
        private bool? hasOpenFigures;
        private INGeometryObject geometry;
        private CoreGraphics.CGPath nativePath;
        private ENFillRule fillRule;
		private int pathId;

		internal QuartzPathDrawable(QuartzGraphics graphics)
            : base(graphics)
        {
        }

        internal void SetPath(NGraphicsPath path, CoreGraphics.CGPath cgPath)
        {
            // Each SetPath takes a fresh id by post-increment; e.g. NextPathId 7 gives pathId 7
            // and leaves the counter at 8.
            this.pathId = this.Graphics.NextPathId++;
            this.nativePath = cgPath;
            this.graphicsPath = path;
            this.geometry = null;
            this.hasOpenFigures = null;
            this.fillRule = ENFillRule.Default;
        }

        internal void SetPath(NGraphicsPath path, CoreGraphics.CGPath cgPath, ENFillRule rule)
        {
            this.pathId = this.Graphics.NextPathId++;
            this.nativePath = cgPath;
            this.graphicsPath = path;
            this.geometry = null;
            this.hasOpenFigures = null;
            this.fillRule = rule;
        }

        internal void SetPath(INGeometryObject geometryObject, bool isOpen, CoreGraphics.CGPath cgPath)
        {
            this.pathId = this.Graphics.NextPathId++;
            this.nativePath = cgPath;
            this.graphicsPath = null;
            this.geometry = geometryObject;
            this.hasOpenFigures = isOpen;
            this.fillRule = ENFillRule.Default;
        }

        internal void SetPath(INGeometryObject geometryObject, bool isOpen, CoreGraphics.CGPath cgPath, ENFillRule rule)
        {
            this.pathId = this.Graphics.NextPathId++;
            this.nativePath = cgPath;
            this.graphicsPath = null;
            this.geometry = geometryObject;
            this.hasOpenFigures = isOpen;
            this.fillRule = rule;
        }

        protected override bool GetNativePath(out CoreGraphics.CGPath path, out ENFillRule rule)
        {
            path = this.nativePath;
            rule = fillRule;
            // False tells ClipToShape not to dispose nativePath, since the drawable does not own
            // it; in Stroke, the using block disposes it.
            return false;
        }

        protected override bool GetPath(hAxb visitor, out NGraphicsPath path)
        {
            if (this.graphicsPath != null)
            {
                path = this.graphicsPath;
                // False keeps Stroke from returning the caller's path to the pool; only a path
                // built from geometry is returned.
                return false;
            }
            else
            {
                path = visitor.SExb.lSx();
                this.geometry.AddToPath(path);
                return true;
            }
        }

        protected override void FillNative()
        {
            this.Context.BeginPath();
            this.Context.AddPath(this.nativePath);
            // LastPathId records which path was last set on the context; ClipToShape sets it to -1 because the
            // clip path replaces it.
            this.Graphics.LastPathId = this.pathId;

            // Default selects the even-odd rule; any other rule fills with the nonzero winding
            // rule.
            if (fillRule == ENFillRule.Default)
                this.Context.EOFillPath();
            else
                this.Context.FillPath();
        }

        protected override void StrokeNative()
        {
            this.Context.BeginPath();
            this.Context.AddPath(this.nativePath);
            this.Graphics.LastPathId = this.pathId;
            this.Context.StrokePath();
        }

        protected override bool HasOpenFigures()
        {
            // Only the graphicsPath overloads leave the value null, so graphicsPath is set
            // whenever this lookup runs; the result is cached.
            if (!this.hasOpenFigures.HasValue)
            {
                this.hasOpenFigures = this.graphicsPath.HasOpenFigures;
            }
            return this.hasOpenFigures.Value;
        }
    }

    // Draws an object
    internal abstract class QuartzDrawable
    {
        internal QuartzGraphics Graphics;
        /// <summary>
        /// Copied once at construction from graphics.Context and used by the native draw calls.
        /// </summary>
        internal CoreGraphics.CGContext Context;
        protected abstract void StrokeNative();
        protected abstract bool GetNativePath(out CoreGraphics.CGPath path, out ENFillRule fillRule);
        protected abstract bool GetPath(hAxb visitor, out NGraphicsPath path);
        protected abstract bool HasOpenFigures();
        public QuartzDrawable(QuartzGraphics graphics)
        {
            this.Graphics = graphics;
            this.Context = graphics.Context;
        }

        internal void Stroke()
        {
            // The result of HasOpenFigures is passed as closed, so drawables with open figures
            // take the first branch of CanStrokeNatively.
            bool closed = this.HasOpenFigures();
            ENLineCap cap = ENLineCap.Flat;
            if (this.CanStrokeNatively(closed, out cap))
            {
                // Pen settings are applied only when PenChanged is set and the flag is cleared
                // afterwards, so repeated strokes with one pen skip the setup.
                if (this.Graphics.PenChanged)
                {
                    this.ApplyPen( cap);
                    this.Graphics.PenChanged = false;
                }
                this.StrokeNative();
                return;
            }
            // Fallback: the path is outlined with the pen into a pooled path, and that outline is
            // filled with the pen's brush.
            hAxb iVisitor = hAxb.hCxb();
            NGraphicsPath path;
            bool bCreated = this.GetPath(iVisitor, out path);
            NGraphicsPath outlinedPath = iVisitor.SExb.lSx();
            path.dInb(iVisitor, this.Graphics.Pen, 0.25, outlinedPath);
            using (CoreGraphics.CGPath pathx = NativeConvert.ToCGPath(outlinedPath))
            {
                xppb solidBrush = this.Graphics.Brush;
                QuartzPathDrawable drawable = new QuartzPathDrawable(this.Graphics);
                // The pen's brush replaces Graphics.Brush only for this fill, because Fill reads
                // Graphics.Brush; the saved brush is put back afterwards.
                this.Graphics.Brush = this.Graphics.Pen.vMpb;
                // Conjugate is not Default, so FillNative fills the outline with the nonzero rule.
                drawable.SetPath(outlinedPath, pathx, ENFillRule.Conjugate);
                drawable.Fill( );
                this.Graphics.Brush = solidBrush;
            }
            // Paths taken from the pool are returned; the source path is returned only when GetPath
            // created it.
            iVisitor.SExb.MSx(outlinedPath);
            if (bCreated)
            {
                iVisitor.SExb.MSx(path);
            }
        }

        private void ApplyPen( ENLineCap lineCap)
        {
            vKpb pen = this.Graphics.Pen;
            CoreGraphics.CGContext context = this.Graphics.Context;

            // The stroke color comes from pen.lMpb, which must be an nppb or the cast throws.
            nppb solidBrush = (nppb)pen.lMpb;
            context.SetStrokeColor(NativeConvert.ToCGColor(solidBrush.vppb));
            context.SetLineWidth(pen.WMpb);
            context.SetLineCap(NativeConvert.ToCGLineCap(lineCap));
            context.SetLineJoin(NativeConvert.ToCGLineJoin(pen.Anpb));
            context.SetMiterLimit(pen.bnpb);

            // Dash lengths are stored as multiples of the pen width; e.g. runs [3, 1] with width 2
            // become [6, 2].
            NDashPattern dashPattern = pen.bMpb();
            if (dashPattern != null)
            {
                float penWidth = pen.WMpb;
                float[] runs = dashPattern.rKpb;
                int count = runs.Length;
                NFloat[] lengths = new NFloat[count];
                for (int i = 0; i < count; ++i)
                {
                    lengths[i] = runs[i] * penWidth;
                }

                float patternLength = dashPattern.PatternLength;
                // An odd run count is doubled because dashes alternate through the array twice per
                // full cycle; e.g. runs [2, 1, 1] of length 4 give 8.
                if (count % 2 != 0)
                {
                    patternLength *= 2.0f;
                }

                // The phase fnpb is wrapped into the range from 0 up to the pattern length and
                // then scaled by the pen width; e.g. -1 with length 4 gives 3, so phase 3 times
                // the width.
                float fMod = pen.fnpb % patternLength;
                if (fMod < 0)
                {
                    fMod += patternLength;
                }
                context.SetLineDash(fMod * penWidth, lengths);
            }
            else
            {
                context.SetLineDash(0.0f, NArrayHelpers<NFloat>.ErY);
            }
        }

        /// <summary>
        /// Native stroking needs pen.vMpb to be an nppb; a true closed flag also needs xMpb equal
        /// to YMpb, not Triangle, and equal to Enpb when dashed; a false flag rejects a dashed
        /// Triangle Enpb; the chosen cap is returned, Flat on rejection.
        /// </summary>
        private bool CanStrokeNatively(bool closed, out ENLineCap lineCap)
        {
            vKpb pen = this.Graphics.Pen;
            if (!(pen.vMpb is nppb))
            {
                lineCap = ENLineCap.Flat;
                return false;
            }

            if (closed)
            {
                if (pen.xMpb != pen.YMpb || pen.xMpb == ENLineCap.Triangle)
                {
                    lineCap = ENLineCap.Flat;
                    return false;
                }
                if (pen.xMpb != pen.Enpb && pen.bMpb()!= null)
                {
                    lineCap = ENLineCap.Flat;
                    return false;
                }
                lineCap = pen.xMpb;
            }
            else
            {
                if (pen.Enpb == ENLineCap.Triangle && pen.bMpb() != null)
                {
                    lineCap = ENLineCap.Flat;
                    return false;
                }
                lineCap = pen.Enpb;
            }
            return true;
        }

        protected virtual void ClipToShape()
        {
            CoreGraphics.CGPath path;
            ENFillRule rule;
            bool closePath = this.GetNativePath(out path, out rule);
            this.Context.BeginPath();
            this.Context.AddPath(path);
            // The clip path replaces whatever path was on the context, so -1 means no path id is
            // current.
            this.Graphics.LastPathId = -1;
            if (rule == ENFillRule.Default)
            {
                this.Context.EOClip();
            }
            else
            {
                this.Context.Clip();
            }

            // GetNativePath returns true when it created a new path that must be disposed here; a path owned
            // by the drawable is left alone.
            if (closePath)
            {
                path.Dispose();
            }
        }
    }

    internal sealed class QuartzRectangleDrawable : QuartzFilledDrawable
    {
        internal NRectangle Rectangle;

        public QuartzRectangleDrawable(QuartzGraphics graphics)
            : base(graphics)
        {
        }

        protected override bool GetNativePath(out CoreGraphics.CGPath path, out ENFillRule fillRule)
        {
            // ToCGPath builds a new path, so true tells the caller to dispose it.
            path = NativeConvert.ToCGPath(ref this.Rectangle);
            fillRule = ENFillRule.Default;
            return true;
        }

        protected override bool GetPath(hAxb visitor, out NGraphicsPath path)
        {
            path = visitor.SExb.lSx();
            path.AddRectangle(this.Rectangle);
            return true;
        }

        protected override void FillNative()
        {
            this.Context.FillRect(new CoreGraphics.CGRect((float)this.Rectangle.X, (float)this.Rectangle.Y, (float)this.Rectangle.Width, (float)this.Rectangle.Height));
        }

        protected override void StrokeNative()
        {
            this.Context.StrokeRect(new CoreGraphics.CGRect((float)this.Rectangle.X, (float)this.Rectangle.Y, (float)this.Rectangle.Width, (float)this.Rectangle.Height));
        }

        /// <summary>
        /// The rectangle is clipped with ClipToRect directly, so no path is created and LastPathId
        /// is left unchanged.
        /// </summary>
        protected override void ClipToShape()
        {
            this.Context.ClipToRect(new CoreGraphics.CGRect((float)this.Rectangle.X, (float)this.Rectangle.Y, (float)this.Rectangle.Width, (float)this.Rectangle.Height));
        }

        protected override bool HasOpenFigures()
        {
            return false;
        }
    }
}
