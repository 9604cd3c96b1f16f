using System;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using Nevron.Nov.Presentation;
using CoreGraphics;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal
{
	internal class CAKj : NGraphics2D, IDisposable, ICacheItemPainter
	{
		internal double pbKj;
		internal double QbKj;
		internal double rbKj;
		internal CGContext SbKj;
		internal xppb tbKj;
		internal vKpb vbKj;
		internal NMatrix UbKj = NMatrix.Identity;
		internal NMatrix WbKj = NMatrix.Identity;
		internal bool xbKj = true;
		internal NMatrix YbKj;
		internal NRegion ACKj;
		internal QuartzRectangleDrawable bCKj;
		internal QuartzEllipseDrawable CCKj;
		internal QuartzPathDrawable dCKj;
		internal QuartzLineSegmentDrawable ECKj;
		internal NGraphicsPath fCKj;
		internal QuartzGlyphSurface GCKj;
		internal ImageCache hCKj;
		internal TextPaintMode ICKj;
		internal int jCKj;
		internal int KCKj = -1;
		internal lxxb lCKj;
		internal NStack<lxxb> MCKj = new NStack<lxxb>();
        private bool nCKj;
        private bool OCKj;

        /// <summary>
        /// Native graphics context; nativeResolution is pixels per inch, so at 192 the 96-to-native
        /// factor is 2.0 and the inverse is 0.5.
        /// </summary>
        internal CAKj(CGContext context, double nativeResolution, bool applyDeviceScaling)
		{
			SbKj = context;
			pbKj = nativeResolution;
			QbKj = 96.0 / nativeResolution;
			rbKj = nativeResolution / 96.0;
			YbKj = NMatrix.Identity;
			ACKj = null;
			bCKj = new QuartzRectangleDrawable(this);
			CCKj = new QuartzEllipseDrawable(this);
			dCKj = new QuartzPathDrawable(this);
			ECKj = new QuartzLineSegmentDrawable(this);
			fCKj = new NGraphicsPath();
			GCKj = new QuartzGlyphSurface(hAxb.hCxb(), pbKj);

			// With device scaling, later coordinates are in 96-per-inch units and the context
			// scales them up, e.g. x=10 lands at native x=20 at 192.
			if (applyDeviceScaling)
			{
				NMatrix nMatrix = NMatrix.Identity;
				nMatrix.Scale(rbKj, rbKj);
				SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref nMatrix));
			}
			hCKj = ImageCache.Instance;
		}

		public void Dispose()
		{
			// Runs the release once; after the first call both flags are set and later calls do
			// nothing.
			if (!OCKj || !nCKj)
			{
				OCKj = true;
				nbKj(true);
				nCKj = true;
				GC.SuppressFinalize(this);
			}
		}

		internal override void Ad()
		{
			SbKj.SaveState();
		}

		internal override void YC()
		{
			SbKj.RestoreState();
		}

		internal override void Ud(xppb textPen)
		{
			if (textPen == null)
			{
				tbKj = null;
			}
			else
			{
				// A sealed pen cannot change, so it is kept as is; an unsealed one is deep-cloned
				// so later edits by the caller do not affect drawing.
				tbKj = ((NSealableObject)textPen).IsSealed ? textPen : (xppb)(object)((NSealableObject)textPen).DeepClone();
			}

			UbKj = NMatrix.Identity;
		}

		internal override void td(vKpb linePen)
		{
			// A pen with zero or negative width counts as no pen, so stroke calls return early.
			if (linePen == null || linePen.WMpb <= 0f)
			{
				vbKj = null;
			}
			else
			{
				vbKj = ((NSealableObject)linePen).IsSealed ? linePen : new vKpb(linePen);
			}

			xbKj = true;
			WbKj = NMatrix.Identity;
		}

		internal override void Sd(ref NMatrix toTransform)
		{
			UbKj = toTransform;
		}

		internal override void rd(ref NMatrix toTransform)
		{
			WbKj = toTransform;
		}

		internal override void Qd(ref NRectangle toPerform)
		{
			// With neither a fill nor a stroke set there is nothing to draw.
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			bCKj.Rectangle = toPerform;
			if (tbKj != null)
			{
				bCKj.Fill();
			}
			
			if (vbKj != null)
			{
				bCKj.Stroke();
			}
		}

		internal override void pd(ref NRectangle toPerform)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}
			
			CCKj.Rectangle = toPerform;
			if (tbKj != null)
			{
				CCKj.Fill();
			}

			if (vbKj != null)
			{
				CCKj.Stroke();
			}
		}

		internal override void Od(NPolygon toPerform, ENFillRule fillRule)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			// The native path is created per call and disposed after both the fill and the stroke
			// pass.
			CGPath pGPath = NativeConvert.ToCGPath(toPerform);
			dCKj.SetPath((INGeometryObject)toPerform, false, pGPath, fillRule);
			if (tbKj != null)
			{
				dCKj.Fill();
			}

			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void nd(ref NTriangle toPerform)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			dCKj.SetPath((INGeometryObject)toPerform, false, pGPath);
			if (tbKj != null)
			{
				dCKj.Fill();
			}

			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void Md(ref NQuadrangle toPerform)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			dCKj.SetPath((INGeometryObject)toPerform, false, pGPath);
			if (tbKj != null)
			{
				dCKj.Fill();
			}
			
			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void ld(ref NCubicBezier toPerform)
		{
			// Curves and polylines are open, so they are only stroked and a missing stroke pen
			// skips them.
			if (vbKj == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(ref toPerform);
			dCKj.SetPath((INGeometryObject)toPerform, true, pGPath);
			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void Kd(ref NLineSegment toPerform)
		{
			if (vbKj == null)
			{
				return;
			}

			ECKj.SetLineSegment(ref toPerform);
			ECKj.Stroke();
		}

		internal override void jd(NGraphicsPath toPerform, ENFillRule fillRule)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			CGPath path = NativeConvert.ToCGPath(toPerform);
			dCKj.SetPath(toPerform, path, fillRule);
			if (tbKj != null)
			{
				dCKj.Fill();
			}
			
			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			path.Dispose();
		}

		internal override void Id(NPolyline toPerform)
		{
			if (vbKj == null)
			{
				return;
			}

			CGPath pGPath = NativeConvert.ToCGPath(toPerform);
			dCKj.SetPath((INGeometryObject)toPerform, true, pGPath);
			if (vbKj != null)
			{
				dCKj.Stroke();
			}

			pGPath.Dispose();
		}

		internal override void hd(NGlyphRunRange gr, NPoint baseline)
		{
			if (tbKj == null && vbKj == null)
			{
				return;
			}

			// Stroked text, and this text mode, are drawn as glyph outlines through the path
			// routine; the shared path is recycled first so earlier outlines are not drawn again.
			if (vbKj != null || ICKj == TextPaintMode.GlyphOutlines)
			{
				NGraphicsPath gp = fCKj;
				fCKj.Recycle();
				gr.nKOb(baseline, gp);
				jd(gp, ENFillRule.Winding);
				return;
			}

			if (tbKj != null)
			{
				NMatrix tCTM = YbKj;

				NSize size;
				// Draws the rasterized glyph image only when one was produced; the cleanup call
				// after it runs either way.
				if (GCKj.hUfE(gr, tbKj, ref UbKj, ref tCTM, ref baseline, out size))
				{
					CGRect toDraw = new CGRect((float)baseline.X, (float)baseline.Y, (float)size.Width, (float)size.Height);
					SbKj.SaveState();

					// Flips vertically about the image's middle row because the native image is
					// drawn upside down relative to toolkit coordinates.
					NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(0.0, toDraw.Y + toDraw.Height * 0.5));
					SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
					SbKj.DrawImage(toDraw, GCKj.Image);

					SbKj.RestoreState();
				}

				GCKj.ReleaseImage();
			}
		}

		internal override void Gd(ref NMatrix pTransformation)
		{
			// The context already holds the previous transform, so its inverse is combined with
			// the new one to replace rather than stack it; the stored value must match what the
			// context holds.
			NMatrix mat = YbKj;
			mat.Invert();
			NMatrix mat2 = pTransformation;
			NMatrix.QSnb(ref mat2, ref mat);
			SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref mat2));
			YbKj = pTransformation;
		}

		internal override void fd(NRegion pClipRegion)
		{
			if (pClipRegion == null)
			{
				return;
			}

			// Restore then save drops the previous clip and transform, giving a fresh state; the
			// transform is then reapplied from identity.
			SbKj.RestoreState();
			SbKj.SaveState();

			xbKj = true;
			NMatrix tempDTM = YbKj;
			YbKj = NMatrix.Identity;
			Gd(ref tempDTM);

			ACKj = pClipRegion.npMb();
			AbKj(pClipRegion);
		}

		private void AbKj(NRegion bbKj)
		{
			if (bbKj == null)
				return;

			// Rectangular regions use a simple rectangle clip; others go through an even-odd path
			// clip.
			if (bbKj.lpMb() == lbIb.BbIb)
			{
				NRectangle bounds = bbKj.Bounds;
				SbKj.ClipToRect(new CGRect((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
				return;
			}

            using (CGPath pGPath = NativeConvert.ToCGPath(bbKj.GetPath()))
            {
                // An empty path is not clipped, since clipping to it would hide everything.
                if (!pGPath.IsEmpty)
                {
                    SbKj.BeginPath();
                    SbKj.AddPath(pGPath);
                    SbKj.EOClip();
                    KCKj = -1;
                }
            }
        }

        internal override void Ed(NImageSource ts, NPoint hot)
        {
            // Returns without drawing when the image source has no native image; the image is
            // released in the finally block even if drawing throws.
            CachedImage cursorNativeImage = hCKj.Acquire(ts);
            if (cursorNativeImage == null)
                return;

            try
            {
                CGRect toDraw = new CGRect((float)hot.X, (float)hot.Y, (float)cursorNativeImage.Image.Width, (float)cursorNativeImage.Image.Height);
                SbKj.SaveState();
                NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(toDraw.X + toDraw.Width / 2, toDraw.Y + toDraw.Height / 2));
                SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
                SbKj.DrawImage(toDraw, cursorNativeImage.Image.Image);
                SbKj.RestoreState();
            }
            finally
            {
                cursorNativeImage.Eb();
            }
        }

        internal override void dd(NImageSource source, NRectangle destRect)
        {
            // Empty or negative destination sizes draw nothing.
            if (destRect.Width <= 0 || destRect.Height <= 0)
                return;

            CachedImage cursorNativeImage = hCKj.Acquire(source);
            if (cursorNativeImage == null)
                return;

            try
            {
                CGRect toDraw = new CGRect((float)destRect.X, (float)destRect.Y, (float)destRect.Width, (float)destRect.Height);
                SbKj.SaveState();
                NMatrix transform = NMatrix.CreateScalingMatrix(1.0, -1.0, new NPoint(toDraw.X + toDraw.Width / 2, toDraw.Y + toDraw.Height / 2));
                SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref transform));
                SbKj.DrawImage(toDraw, cursorNativeImage.Image.Image);
                SbKj.RestoreState();
            }
            finally
            {
                cursorNativeImage.Eb();
            }
        }

        /// <summary>
        /// Paints a nested visual at the offset in the dispatch data; the previous data is pushed
        /// here and popped at the end, so calls can nest.
        /// </summary>
        public bool PaintCacheItem(MacPaintCacheItem YKKj, lxxb hbKj)
        {
            MCKj.Push(lCKj);
            lCKj = hbKj.Oxxb(lCKj);

            // Resets the context to its saved base before painting, and saves again so the changes
            // made here can be undone.
            SbKj.RestoreState();
            SbKj.SaveState();

            NMatrix aTCTM = YbKj;
            NRegion oldClipRegion = ACKj;

            SbKj.SaveState();
            
            MacGraphicsRecorder visualRoot = YKKj.Recorder;
            CGImage img = YKKj.Image;

            double locX = lCKj.Qxxb.X;
            double locY = lCKj.Qxxb.Y;

            double w, h;
            if (img != null)
            {
                AbKj(lCKj.rxxb.EtMb());

                // Image offsets and sizes are in native pixels and are converted to 96-per-inch
                // units.
                locX += YKKj.OffsetX * QbKj;
                locY += YKKj.OffsetY * QbKj;
                w = img.Width * QbKj;
                h = img.Height * QbKj;

                CGRect pdrc2 = new CGRect((float)locX, (float)locY, (float)w, (float)h);
                SbKj.DrawImage(pdrc2, img);
            }
            else if (visualRoot != null)
            {
                visualRoot.YMjb(this, new NMatrix(locX, locY), lCKj.rxxb.EtMb());
                w = YKKj.Width;
                h = YKKj.Height;
            }
            else
            {
                w = YKKj.Width;
                h = YKKj.Height;
            }

            // Overlays a translucent random color on the painted area when this application flag
            // is set; each channel falls between 50 and 199.
            if (NApplication.lOhb)
            {
                SbKj.SaveState();
                Random r = new Random();
                NColor randomColor = new NColor((byte)(r.Next(150) + 50), (byte)(r.Next(150) + 50), (byte)(r.Next(150) + 50), 100);
                SbKj.SetFillColor(NativeConvert.ToCGColor(randomColor));
                SbKj.FillRect(new CGRect((float)locX, (float)locY, (float)w, (float)h));
                SbKj.RestoreState();
            }

            // Undoes the inner save, then reapplies the stored transform and the earlier clip,
            // since the restore at the start removed them.
            SbKj.RestoreState();
			xbKj = true;
			SbKj.ConcatCTM(NativeConvert.ToCGAffineTransform(ref aTCTM));

			AbKj(oldClipRegion);

			lCKj = MCKj.Pop();

			return true;
		}

		internal override void Cd(tvpb pMap)
		{
		}

		internal override void bd(NGraphicsHint newHint)
		{
			
		}
		private pCKj KbKj()
		{
			SbKj.SaveState();
			pCKj result = new pCKj
			{
				QCKj = YbKj
			};

			return result;
		}

		private void lbKj(pCKj MbKj)
		{
			SbKj.RestoreState();
			YbKj = MbKj.QCKj;
			xbKj = true;
		}

		private void nbKj(bool ObKj)
		{
			if (GCKj != null)
			{
				GCKj.Dispose();
				GCKj = null;
			}
		}

        internal class pCKj
		{
			internal NMatrix QCKj;
		}
	}
}
