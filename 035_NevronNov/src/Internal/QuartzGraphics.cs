/*
 * Renders drawing calls onto a Quartz CGContext in 96-per-inch units, converting to and from
 * native pixels with ToNativeScale and FromNativeScale. Shape calls hand their geometry to
 * reusable drawables, which fill with Brush and then stroke with Pen. Text is drawn either as
 * glyph outlines through the path method or as a rasterized GlyphSurface image, and pictures come
 * from the shared ImageCache. Transform records the matrix concatenated onto the CTM since the
 * last saved state. Clip changes and cache-item painting pop back to that saved state and then
 * reapply Transform and the clip, so a SaveState must already be on the context's stack before
 * they run.
 */
using System;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using Nevron.Nov.Presentation;
using CoreGraphics;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal
{
	internal class QuartzGraphics : NGraphics2D, IDisposable, ICacheItemPainter
	{
		internal double NativeResolution;
		internal double FromNativeScale;
		internal double ToNativeScale;
		internal CGContext Context;
		internal xppb Brush;
		internal vKpb Pen;
		internal NMatrix BrushTransform = NMatrix.Identity;
		internal NMatrix PenTransform = NMatrix.Identity;
		internal bool PenChanged = true;
		internal NMatrix Transform;
		internal NRegion ClipRegion;
		internal QuartzRectangleDrawable RectangleDrawable;
		internal QuartzEllipseDrawable EllipseDrawable;
		internal QuartzPathDrawable PathDrawable;
		internal QuartzLineSegmentDrawable LineSegmentDrawable;
		internal NGraphicsPath GlyphPath;
		internal QuartzGlyphSurface GlyphSurface;
		internal ImageCache ImageCache;
		internal TextPaintMode TextPaintMode;
		internal int NextPathId;
		internal int LastPathId = -1;
		internal lxxb Placement;
		internal NStack<lxxb> PlacementStack = new NStack<lxxb>();
        private bool nCKj;
        private bool OCKj;

        internal QuartzGraphics(CGContext context, double nativeResolution, bool applyDeviceScaling)
		{
			Context = context;
			NativeResolution = nativeResolution;
			// For example, a native resolution of 192 gives FromNativeScale 0.5 and ToNativeScale
			// 2.
			FromNativeScale = 96.0 / nativeResolution;
			ToNativeScale = nativeResolution / 96.0;
			Transform = NMatrix.Identity;
			ClipRegion = null;
			RectangleDrawable = new QuartzRectangleDrawable(this);
			EllipseDrawable = new QuartzEllipseDrawable(this);
			PathDrawable = new QuartzPathDrawable(this);
			LineSegmentDrawable = new QuartzLineSegmentDrawable(this);
			GlyphPath = new NGraphicsPath();
			GlyphSurface = new QuartzGlyphSurface(hAxb.hCxb(), NativeResolution);

			// Scaling the CTM by ToNativeScale makes one 96-per-inch unit cover ToNativeScale
			// device units, so callers never deal with native pixels.
			if (applyDeviceScaling)
			{
				NMatrix nMatrix = NMatrix.Identity;
				nMatrix.Scale(ToNativeScale, ToNativeScale);
				Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref nMatrix));
			}
			ImageCache = ImageCache.Instance;
		}

		public void Dispose()
		{
			// Both flags are set on the first call, so later calls do not release GlyphSurface
			// again.
			if (!OCKj || !nCKj)
			{
				OCKj = true;
				ReleaseResources(true);
				nCKj = true;
				GC.SuppressFinalize(this);
			}
		}

		internal override void Ad()
		{
			Context.SaveState();
		}

		internal override void YC()
		{
			Context.RestoreState();
		}

		internal override void Ud(xppb textPen)
		{
			if (textPen == null)
			{
				Brush = null;
			}
			else
			{
				Brush = ((NSealableObject)textPen).IsSealed ? textPen : (xppb)(object)((NSealableObject)textPen).DeepClone();
			}

			// Any new brush, including null, resets BrushTransform, so Sd has to be called after
			// Ud to take effect.
			BrushTransform = NMatrix.Identity;
		}

		internal override void td(vKpb linePen)
		{
			// A null pen or a non-positive WMpb leaves Pen null, and the shape methods then skip
			// stroking.
			if (linePen == null || linePen.WMpb <= 0f)
			{
				Pen = null;
			}
			else
			{
				Pen = ((NSealableObject)linePen).IsSealed ? linePen : new vKpb(linePen);
			}

			// Setting PenChanged and resetting PenTransform follows the same order rule as the
			// brush: rd must come after td.
			PenChanged = true;
			PenTransform = NMatrix.Identity;
		}

		internal override void Sd(ref NMatrix toTransform)
		{
			BrushTransform = toTransform;
		}

		internal override void rd(ref NMatrix toTransform)
		{
			PenTransform = toTransform;
		}

		internal override void Qd(ref NRectangle toPerform)
		{
			// With neither Brush nor Pen nothing can be painted. Otherwise the fill runs before
			// the stroke, so the outline lands on top of the fill.
			if (Brush == null && Pen == null)
			{
				return;
			}

			RectangleDrawable.Rectangle = toPerform;
			if (Brush != null)
			{
				RectangleDrawable.Fill();
			}
			
			if (Pen != null)
			{
				RectangleDrawable.Stroke();
			}
		}

		internal override void pd(ref NRectangle toPerform)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}
			
			EllipseDrawable.Rectangle = toPerform;
			if (Brush != null)
			{
				EllipseDrawable.Fill();
			}

			if (Pen != null)
			{
				EllipseDrawable.Stroke();
			}
		}

		internal override void Od(NPolygon toPerform, ENFillRule fillRule)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}

			// A native path is built for each call and disposed only after both fill and stroke
			// have used it.
			CGPath pGPath = NativeConvert.ToCGPath(toPerform);
			PathDrawable.SetPath((INGeometryObject)toPerform, false, pGPath, fillRule);
			if (Brush != null)
			{
				PathDrawable.Fill();
			}

			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void nd(ref NTriangle toPerform)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			PathDrawable.SetPath((INGeometryObject)toPerform, false, pGPath);
			if (Brush != null)
			{
				PathDrawable.Fill();
			}

			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void Md(ref NQuadrangle toPerform)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			PathDrawable.SetPath((INGeometryObject)toPerform, false, pGPath);
			if (Brush != null)
			{
				PathDrawable.Fill();
			}
			
			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void ld(ref NCubicBezier toPerform)
		{
			// Curves, line segments and polylines are treated as open, so only Pen is checked and
			// they are only stroked.
			if (Pen == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			PathDrawable.SetPath((INGeometryObject)toPerform, true, pGPath);
			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void Kd(ref NLineSegment toPerform)
		{
			if (Pen == null)
			{
				return;
			}

			LineSegmentDrawable.SetLineSegment(ref toPerform);
			LineSegmentDrawable.Stroke();
		}

		internal override void jd(NGraphicsPath toPerform, ENFillRule fillRule)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}

			CGPath path = NativeConvert.ToCGPath(toPerform);
			PathDrawable.SetPath(toPerform, path, fillRule);
			if (Brush != null)
			{
				PathDrawable.Fill();
			}
			
			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			path.Dispose();
		}

		internal override void Id(NPolyline toPerform)
		{
			if (Pen == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(toPerform);
			PathDrawable.SetPath((INGeometryObject)toPerform, true, pGPath);
			if (Pen != null)
			{
				PathDrawable.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void hd(NGlyphRunRange gr, NPoint baseline)
		{
			if (Brush == null && Pen == null)
			{
				return;
			}

			// A pen, or the GlyphOutlines mode, turns the glyphs into a path in the shared
			// GlyphPath. That path is emptied first and then sent through jd with the winding
			// rule, so it gets the same fill and stroke as any path.
			if (Pen != null || TextPaintMode == TextPaintMode.GlyphOutlines)
			{
				NGraphicsPath gp = GlyphPath;
				GlyphPath.Recycle();
				gr.nKOb(baseline, gp);
				jd(gp, ENFillRule.Winding);
				return;
			}

			if (Brush != null)
			{
				NMatrix tCTM = Transform;

				NSize size;
				// baseline is passed by ref, and its value after hUfE becomes the image origin
				// together with the returned size.
				if (GlyphSurface.hUfE(gr, Brush, ref BrushTransform, ref tCTM, ref baseline, out size))
				{
					CGRect toDraw = new CGRect((float)baseline.X, (float)baseline.Y, (float)size.Width, (float)size.Height);
					Context.SaveState();

					// Flipping about the rectangle's vertical middle keeps the image in place
					// while turning it upside down. For example, with Y 10 and Height 20 the axis
					// is at 20, so row 10 maps to 30 and row 30 maps to 10.
					NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(0.0, toDraw.Y + toDraw.Height * 0.5));
					Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
					Context.DrawImage(toDraw, GlyphSurface.Image);

					Context.RestoreState();
				}

				// The surface image is released whether or not hUfE produced one.
				GlyphSurface.ReleaseImage();
			}
		}

		internal override void Gd(ref NMatrix pTransformation)
		{
			// The CTM already holds the previous Transform. The new matrix is therefore combined
			// through QSnb with that Transform's inverse before being concatenated, and only then
			// is the field replaced.
			NMatrix mat = Transform;
			mat.Invert();
			NMatrix mat2 = pTransformation;
			NMatrix.QSnb(ref mat2, ref mat);
			Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref mat2));
			Transform = pTransformation;
		}

		internal override void fd(NRegion pClipRegion)
		{
			if (pClipRegion == null)
			{
				return;
			}

			// Quartz clipping can only shrink within a state, so the saved state is restored to
			// drop the old clip and transform and then saved again for the next change.
			Context.RestoreState();
			Context.SaveState();

			PenChanged = true;
			NMatrix tempDTM = Transform;
			// Resetting Transform to identity makes Gd's inverse the identity, so the whole
			// current matrix is reapplied to the freshly restored CTM.
			Transform = NMatrix.Identity;
			Gd(ref tempDTM);

			ClipRegion = pClipRegion.npMb();
			ApplyClip(pClipRegion);
		}

		private void ApplyClip(NRegion region)
		{
			if (region == null)
				return;

			// Regions of kind lbIb.BbIb clip to their bounds rectangle. Any other region clips to
			// its path with the even-odd rule.
			if (region.lpMb() == lbIb.BbIb)
			{
				NRectangle bounds = region.Bounds;
				Context.ClipToRect(new CGRect((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
				return;
			}

            using (CGPath pGPath = NativeConvert.ToCGPath(region.GetPath()))
            {
                // An empty path adds no clip at all, and the context keeps its current clip.
                if (!pGPath.IsEmpty)
                {
                    Context.BeginPath();
                    Context.AddPath(pGPath);
                    Context.EOClip();
                    LastPathId = -1;
                }
            }
        }

        internal override void Ed(NImageSource ts, NPoint hot)
        {
            CachedImage cursorNativeImage = ImageCache.Acquire(ts);
            if (cursorNativeImage == null)
                return;

            try
            {
                CGRect toDraw = new CGRect((float)hot.X, (float)hot.Y, (float)cursorNativeImage.Image.Width, (float)cursorNativeImage.Image.Height);
                Context.SaveState();
                NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(toDraw.X + toDraw.Width / 2, toDraw.Y + toDraw.Height / 2));
                Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
                Context.DrawImage(toDraw, cursorNativeImage.Image.Image);
                Context.RestoreState();
            }
            finally
            {
                cursorNativeImage.Eb();
            }
        }

        internal override void dd(NImageSource source, NRectangle destRect)
        {
            if (destRect.Width <= 0 || destRect.Height <= 0)
                return;

            CachedImage cursorNativeImage = ImageCache.Acquire(source);
            if (cursorNativeImage == null)
                return;

            try
            {
                CGRect toDraw = new CGRect((float)destRect.X, (float)destRect.Y, (float)destRect.Width, (float)destRect.Height);
                Context.SaveState();
                NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(toDraw.X + toDraw.Width / 2, toDraw.Y + toDraw.Height / 2));
                Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
                Context.DrawImage(toDraw, cursorNativeImage.Image.Image);
                Context.RestoreState();
            }
            finally
            {
                cursorNativeImage.Eb();
            }
        }

        public bool PaintCacheItem(MacPaintCacheItem cacheItem, lxxb placement)
        {
            // The previous Placement is pushed so it can be popped at the end. The new one is
            // derived from it through Oxxb.
            PlacementStack.Push(Placement);
            Placement = placement.Oxxb(Placement);

            // Returning to the base state drops the current transform and clip, so the item is
            // placed only by Placement coordinates.
            Context.RestoreState();
            Context.SaveState();

            // Transform and ClipRegion are not changed below, and they are used afterwards to
            // rebuild the caller's CTM and clip.
            NMatrix aTCTM = Transform;
            NRegion oldClipRegion = ClipRegion;

            Context.SaveState();
            
            MacGraphicsRecorder visualRoot = cacheItem.Recorder;
            CGImage img = cacheItem.Image;

            double locX = Placement.Qxxb.X;
            double locY = Placement.Qxxb.Y;

            double w, h;
            if (img != null)
            {
                ApplyClip(Placement.rxxb.EtMb());

                // Offsets and image size are in native pixels. For example, at 192 native
                // resolution, OffsetX 10 moves the image 5 units and a 200-pixel-wide image spans
                // 100 units.
                locX += cacheItem.OffsetX * FromNativeScale;
                locY += cacheItem.OffsetY * FromNativeScale;
                w = img.Width * FromNativeScale;
                h = img.Height * FromNativeScale;

                CGRect pdrc2 = new CGRect((float)locX, (float)locY, (float)w, (float)h);
                Context.DrawImage(pdrc2, img);
            }
            else if (visualRoot != null)
            {
                // Without a bitmap, the recorder replays its drawing through this object, using a
                // matrix built from locX and locY and the placement's region.
                visualRoot.YMjb(this, new NMatrix(locX, locY), Placement.rxxb.EtMb());
                w = cacheItem.Width;
                h = cacheItem.Height;
            }
            else
            {
                w = cacheItem.Width;
                h = cacheItem.Height;
            }

            // When the NApplication.lOhb flag is set, the item's area is overlaid with a
            // translucent color, with each channel between 50 and 199 and alpha 100.
            if (NApplication.lOhb)
            {
                Context.SaveState();
                Random r = new Random();
                NColor randomColor = new NColor((byte)(r.Next(150) + 50), (byte)(r.Next(150) + 50), (byte)(r.Next(150) + 50), 100);
                Context.SetFillColor(NativeConvert.ToCGColor(randomColor));
                Context.FillRect(new CGRect((float)locX, (float)locY, (float)w, (float)h));
                Context.RestoreState();
            }

            // The saved state is popped, and then the stored Transform and clip are reapplied on
            // top of the base state.
            Context.RestoreState();
			PenChanged = true;
			Context.ConcatCTM(NativeConvert.ToCGAffineTransform(ref aTCTM));

			ApplyClip(oldClipRegion);

			Placement = PlacementStack.Pop();

			return true;
		}

		/// <summary>
		/// Both of these overrides do nothing in this class.
		/// </summary>
		internal override void Cd(tvpb pMap)
		{
		}

		internal override void bd(NGraphicsHint newHint)
		{
			
		}
		/// <summary>
		/// Pairs a Quartz SaveState with a snapshot of Transform. RestoreGraphicsState pops the
		/// context and puts the snapshot back, and it also sets PenChanged because restoring
		/// reverts the context's stroke settings.
		/// </summary>
		private GraphicsState SaveGraphicsState()
		{
			Context.SaveState();
			GraphicsState result = new GraphicsState
			{
				Transform = Transform
			};

			return result;
		}

		private void RestoreGraphicsState(GraphicsState state)
		{
			Context.RestoreState();
			Transform = state.Transform;
			PenChanged = true;
		}

		private void ReleaseResources(bool disposing)
		{
			// Only GlyphSurface holds resources here. It is disposed and cleared whatever the
			// disposing argument is.
			if (GlyphSurface != null)
			{
				GlyphSurface.Dispose();
				GlyphSurface = null;
			}
		}

        internal class GraphicsState
		{
			internal NMatrix Transform;
		}
	}
}
