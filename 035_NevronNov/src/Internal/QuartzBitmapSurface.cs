/*
 * Provides a 32-bit premultiplied BGRA pixel surface for the Quartz 2D backend. jG allocates and
 * zeroes a native buffer of AWfE by bWfE four-byte pixels. In MacOSQuartz2D mode it also builds a
 * Quartz bitmap context, whose own pixels serve as a second buffer. The mask-fill overrides
 * composite an 8-bit coverage mask into the native buffer at a pixel offset, using either a solid
 * color from inherited fields or the context's pixels at the same position. IG then copies the
 * native buffer into a CGImage and frees it, so fills belong between jG and IG; Dispose releases
 * the image and the context.
 */
using System;
using System.Runtime.InteropServices;

using Nevron.Nov.Graphics;

using CoreGraphics;

namespace Nevron.Nov.Internal
{
	
	//=====================================================================================
	internal class QuartzBitmapSurface : EUfE, IDisposable
	{		
		//--------------------------------------------------------------------------
		internal QuartzBitmapSurface(hAxb owner, double resolution)
			: base(owner, resolution)
		{
			m_Resolution = resolution;
		}

		~QuartzBitmapSurface()
		{
			Dispose();
		}

		#region IDisposable Members

		//--------------------------------------------------------------------------
		public void Dispose()
		{
			ReleaseResources();
		}
		
		//--------------------------------------------------------------------------
		internal void ReleaseResources()
		{
			// Each handle is nulled after disposal, so a second call, from Dispose and then the
			// finalizer, does nothing further.
			if (m_Image != null)
			{
				m_Image.Dispose();
				m_Image = null;
			}

			if (m_Context != null)
			{
				m_Context.Dispose();
				m_Context = null;
			}
		}

		#endregion

		#region Overrides

		//--------------------------------------------------------------------------
		internal unsafe override void jG()
		{
			base.jG();
			
			//allocate native buffer
			int nSize = AWfE * bWfE * 4;
			// Four bytes per pixel in AWfE columns and bWfE rows, so a 100 by 50 surface needs
			// 20000 bytes; the buffer stays allocated until IG frees it.
			System.IntPtr pBuffer = Marshal.AllocHGlobal(nSize);
			m_hBuffer = pBuffer;
			// The fill methods cast this to int*, so each pixel is one 32-bit value with alpha in
			// the top byte.
			m_pPixels = (byte*)m_hBuffer;

			//clear buffer
			byte* pDest = m_pPixels;
			// Zeroing makes every pixel fully transparent, which the fills depend on because they
			// add new coverage to the alpha already stored.
			for (int i = 0; i < nSize; i++)
				*pDest++ = 0;

			//set ivars
			m_nStride = AWfE * 4;

			//create the Quartz context
			if (fWfE == EUfE.SWfE.MacOSQuartz2D)
			{
				using (CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB())
				{
					int nStride = 4 * AWfE;
					// IntPtr.Zero lets Quartz allocate its own pixel memory, separate from
					// m_hBuffer. The byte layout and the stride of 4 * AWfE match the native
					// buffer, so the same offsets address both.
					m_Context = new CGBitmapContext(
						System.IntPtr.Zero, 
						AWfE, 
						bWfE, 
						8, 
						nStride, 
						colorSpace, 
						CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst);

					// Graphics state is applied in a fixed order: Ad, Ud with pWfE, the vertical
					// flip, the scale, then the clip, before YC.
					using (QuartzGraphics inputGraphics = new QuartzGraphics(m_Context, m_Resolution, true))
					{
						inputGraphics.Ad();
						inputGraphics.Ud(pWfE);

						//Remark: The buffer data is drawn upside-down. Flip it vertically to draw it upward.
						NRectangle clipRect = new NRectangle(0, 0, AWfE, bWfE);
						// Scaling by -1 about y = height/2 maps y to height - y; for a 50-row
						// surface, row 0 goes to 50 and row 50 to 0.
						NMatrix flipTransform = NMatrix.CreateScalingMatrix(1, -1, 
							new NPoint(0, clipRect.Y + clipRect.Height * 0.5));
						inputGraphics.Gd(ref flipTransform);

						// The scale is applied after the flip, starting from QWfE scaled by tvfE
						// on both axes.
						NMatrix scaleTransform = QWfE;
						scaleTransform.Scale(tvfE, tvfE);
						inputGraphics.Sd(ref scaleTransform);

						inputGraphics.Qd(ref clipRect);

						inputGraphics.YC();
					}
					
					// Data is the memory Quartz allocated above; it belongs to m_Context and is
					// the source for dG and CG. Outside MacOSQuartz2D mode it is never set.
					m_pContextPixels = (byte*)m_Context.Data;
				}
			}
		}
		
		//--------------------------------------------------------------------------
		internal override void IG()
		{			
			try
			{
				#region Create CGImage

				// The image gets its own managed copy of m_nStride * bWfE bytes, the size jG
				// allocated, so it does not read from the native buffer freed below.
				byte[] imageData = new byte[m_nStride * bWfE];
				Marshal.Copy(m_hBuffer, imageData, 0, imageData.Length);
				using (CGDataProvider pProvider = new CGDataProvider(imageData))
				{
					m_Image = new CGImage(
						AWfE,
						bWfE,
						8,
						32,
						m_nStride,
						NativeConvert.ColorSpace,
						CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst,
						pProvider,
						null,
						false,
						CGColorRenderingIntent.Default);
				}

				#endregion
			}
			finally
			{
				// The finally frees the buffer even if building the image throws. m_pPixels still
				// holds the old address afterwards, so fills must not run after IG.
				Marshal.FreeHGlobal(m_hBuffer);
				m_hBuffer = System.IntPtr.Zero;
			}

			base.IG();
		}
		
		//--------------------------------------------------------------------------
		internal unsafe override void hG(
			int nX,
			int nY,
			bCbE mask)
		{
			// The whole draw is skipped, not clipped, when any part of the mask placed at (nX, nY)
			// falls outside the surface; a 10-column mask at nX 95 on a 100-column surface draws
			// nothing.
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return;
			}

			#region Locals

			int nG = GWfE;
			int nA = jWfE;
			int nColor = lWfE;

			int nAlpha;
			int nTmp;

			int nStride = AWfE;
			// Destination rows are AWfE ints apart, so this addresses pixel (nX, nY).
			int* pDestRow = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDest;
			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				// The mask pointer advances once per pixel and is never reset per row, so mask
				// rows are read as packed bytes with no padding.
				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDest = pDestRow;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDest++)
					{
						nAlpha = *pMaskRow;

						#region Zero Source Alpha
						if (nAlpha == 0)
						{
							continue;
						}
						#endregion

						#region Color Alpha
						// Coverage is the mask byte scaled by jWfE plus the alpha already in the
						// pixel; mask 128 with jWfE 255 gives 128*255>>8 = 127, and 127 on an
						// empty pixel.
						nAlpha = (nAlpha * nA >> 8) + (byte)(*pDest >> 24);
						#endregion

						#region Alpha Blend
						// Below 255 all three color bytes become GWfE * coverage >> 8; GWfE 200 at
						// coverage 127 gives 99 each, so the pixel is 0x7F636363. The sum can
						// reach 255 or more, for example 200 + 100, and then the pixel is replaced
						// with lWfE.
						if (nAlpha < 255)
						{
							nTmp = nG * nAlpha >> 8;
							*pDest = (nAlpha << 24) | (nTmp << 16) | (nTmp << 8) | nTmp;
						}
						#endregion
						#region OverWrite
						else
						{
							*pDest = nColor;
						}
						#endregion
					}

					pDestRow += nStride;
				}

				#endregion
			}
		}
		
		//--------------------------------------------------------------------------
		internal unsafe override void GG(
			int nX,
			int nY,
			bCbE mask)
		{
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return;
			}

			#region Locals

			int nG = GWfE;
			int nColor = lWfE;

			int nAlpha;
			int nTmp;

			int nStride = AWfE;
			int* pDestRow = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDest;
			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDest = pDestRow;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDest++)
					{
						nAlpha = *pMaskRow;

						#region Zero Source Alpha
						if (nAlpha == 0)
						{
							continue;
						}
						#endregion

						#region Color Alpha
						// Same as hG except the mask byte is not scaled by jWfE; mask 128 on a
						// pixel with alpha 100 gives coverage 228.
						nAlpha += (byte)(*pDest >> 24);
						#endregion

						#region Alpha Blend
						if (nAlpha < 255)
						{
							nTmp = nG * nAlpha >> 8;
							*pDest = (nAlpha << 24) | (nTmp << 16) | (nTmp << 8) | nTmp;
						}
						#endregion
						#region OverWrite
						else
						{
							*pDest = nColor;
						}
						#endregion
					}

					pDestRow += nStride;
				}

				#endregion
			}
		}

		//--------------------------------------------------------------------------
		internal unsafe override void fG(
			int nX,
			int nY,
			bCbE mask)
		{
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return;
			}

			#region Locals

			// Red, green and blue come from GWfE, hWfE and IWfE and are each premultiplied by
			// coverage below.
			int nR = GWfE;
			int nG = hWfE;
			int nB = IWfE;
			int nA = jWfE;

			int nAlpha;

			int nColor = lWfE;

			int nStride = AWfE;
			int* pDestRow = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDest;
			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDest = pDestRow;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDest++)
					{
						nAlpha = *pMaskRow;

						#region Zero Source Alpha
						if (nAlpha == 0)
						{
							continue;
						}
						#endregion

						#region Color Alpha
						nAlpha = (nAlpha * nA >> 8) + (byte)(*pDest >> 24);
						#endregion

						#region Alpha Blend
						// Green uses nG*nAlpha & 0xFF00, equal to (nG*nAlpha>>8)<<8; nG 200 at
						// coverage 127 gives 25400 & 0xFF00 = 25344, a green byte of 99.
						if (nAlpha < 255)
						{
							*pDest = (nAlpha << 24) | (nR * nAlpha >> 8 << 16) |
								(nG * nAlpha & 0xFF00) | (nB * nAlpha >> 8);
						}
						#endregion
						#region OverWrite
						else
						{
							*pDest = nColor;
						}
						#endregion
					}

					pDestRow += nStride;
				}

				#endregion
			}
		}

		//--------------------------------------------------------------------------
		internal unsafe override void EG(
			int nX,
			int nY,
			bCbE mask)
		{
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return;
			}

			#region Locals

			int nR = GWfE;
			int nG = hWfE;
			int nB = IWfE;

			int nAlpha;

			int nColor = lWfE;

			int nStride = AWfE;
			int* pDestRow = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDest;
			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDest = pDestRow;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDest++)
					{
						nAlpha = *pMaskRow;

						#region Zero Source Alpha
						if (nAlpha == 0)
						{
							continue;
						}
						#endregion

						#region Color Alpha
						// As in fG, but the mask byte is used unscaled, the same way GG differs
						// from hG.
						nAlpha += (byte)(*pDest >> 24);
						#endregion

						#region Alpha Blend
						if (nAlpha < 255)
						{
							*pDest = (nAlpha << 24) | (nR * nAlpha >> 8 << 16) |
								(nG * nAlpha & 0xFF00) | (nB * nAlpha >> 8);
						}
						#endregion
						#region OverWrite
						else
						{
							*pDest = nColor;
						}
						#endregion
					}

					pDestRow += nStride;
				}

				#endregion
			}
		}

		//--------------------------------------------------------------------------
		internal unsafe override void dG(
			int nX,
			int nY,
			bCbE mask)
		{
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return ;
			}

			#region Locals

			int nSrcAlpha;
			int nColorAlpha;
			int nSrc;

			int nStride = AWfE;
			int* pDestRow = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDest;
			// This offset is in bytes with m_nStride, which equals AWfE ints, so source and
			// destination address the same pixel and advance equally each row. m_pContextPixels is
			// set only in MacOSQuartz2D mode.
			int* pSrcRow = (int*)(m_pContextPixels + nX * 4 + nY * m_nStride);
			int* pSrc;

			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDest = pDestRow;
					pSrc = pSrcRow;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDest++, pSrc++)
					{
						nSrc = *pSrc;
						// A source alpha of zero leaves the destination untouched whatever the
						// mask says.
						nSrcAlpha = (byte)(nSrc >> 24);

						#region Zero Source Alpha
						if (nSrcAlpha == 0)
						{
							continue;
						}
						#endregion

						#region Non Opaque
						// A partly transparent source is rescaled to the new coverage. At full
						// coverage it is written with its top byte forced to 255, so the result is
						// opaque.
						if (nSrcAlpha < 255)
						{
							#region Color Alpha
							nColorAlpha = *pMaskRow;

							if (nColorAlpha == 0)
							{
								continue;
							}

							// Coverage here is the mask byte times the source alpha over 256, plus
							// the destination alpha.
							nColorAlpha = (nColorAlpha * nSrcAlpha >> 8) + (byte)(*pDest >> 24);
							#endregion

							#region Alpha Blend
							if (nColorAlpha < 255)
							{
								// Source channels are premultiplied by nSrcAlpha, which is nonzero
								// here, and multiplying by coverage*255/nSrcAlpha rescales them.
								// With source alpha 128, red 128 and mask 255, coverage is 127,
								// the factor 253, and red becomes 128*253>>8 = 126.
								nSrcAlpha = nColorAlpha * 255 / nSrcAlpha;

								*pDest = (nColorAlpha << 24) | ((nSrc >> 16 & 0xFF) * nSrcAlpha >> 8 << 16) |
									((nSrc >> 8 & 0xFF) * nSrcAlpha & 0xFF00) | ((nSrc & 0xFF) * nSrcAlpha >> 8);
							}
							#endregion
							#region OverWrite
							else
							{
								*pDest = nSrc | -16777216;
							}
							#endregion
						}
						#endregion
						#region Opaque
						else
						{
							#region Color Alpha
							nColorAlpha = *pMaskRow;

							if (nColorAlpha == 0)
							{
								continue;
							}

							// An opaque source uses the mask byte directly as coverage, the same
							// way CG does.
							nColorAlpha += (byte)(*pDest >> 24);
							#endregion

							#region Alpha Blend
							if (nColorAlpha < 255)
							{
								*pDest = (nColorAlpha << 24) | ((nSrc >> 16 & 0xFF) * nColorAlpha >> 8 << 16) |
									((nSrc >> 8 & 0xFF) * nColorAlpha & 0xFF00) | ((nSrc & 0xFF) * nColorAlpha >> 8);
							}
							#endregion
							#region OverWrite
							else
							{
								*pDest = nSrc;
							}
							#endregion
						}
						#endregion
					}

					pDestRow += nStride;
					pSrcRow += nStride;
				}

				#endregion
			}
		}

		//--------------------------------------------------------------------------
		internal unsafe override void CG(
			int nX,
			int nY,
			bCbE mask)
		{
			// Unlike dG, no source alpha is tested. Each covered pixel takes the context pixel
			// scaled by coverage, or the unchanged context pixel at 255 or more.
			if (nX < 0 || nY < 0 ||
				nX + mask.QdbE > AWfE || nY + mask.rdbE > bWfE)
			{
				return;
			}

			#region Locals

			int nA;
			int nSrc;

			int nStride = AWfE;
			int* pDest = ((int*)m_pPixels) + nX + nY * nStride;
			int* pDestRow;

			// This source offset is counted in ints, equal to the byte offset dG computes.
			int* pSrc = ((int*)m_pContextPixels) + nX + nY * nStride;
			int* pSrcRow;

			int nWidth = mask.QdbE;
			int nHeight = mask.rdbE;

			#endregion

			fixed (byte* pMaskPixels = mask.tdbE)
			{
				#region Rows

				byte* pMaskRow = pMaskPixels;
				for (int j = 0; j < nHeight; j++)
				{
					pDestRow = pDest;
					pSrcRow = pSrc;

					for (int i = 0; i < nWidth; i++, pMaskRow++, pDestRow++, pSrcRow++)
					{
						nA = *pMaskRow;
						if (nA == 0)
						{
							continue;
						}

						nSrc = *pSrcRow;

						// Coverage accumulates with the destination alpha; mask 100 over alpha 200
						// reaches 300 and copies the source pixel as is.
						nA += (byte)(*pDestRow >> 24);

						if (nA < 255)
						{
							*pDestRow = (nA << 24) | (nSrc >> 16 & 255) * nA >> 8 << 16 |
								(nSrc >> 8 & 255) * nA & 65280 | (nSrc & 255) * nA >> 8;
						}
						else
						{
							*pDestRow = nSrc;
						}
					}
					pDest += nStride;
					pSrc += nStride;
				}
				#endregion
			}
		}

		#endregion

		#region Fields

		//-------------------------------------------------------------------------
		private double m_Resolution;
		internal CGImage m_Image;
		internal CGBitmapContext m_Context;

		/// <summary>
		/// Bytes per row of both buffers, four times AWfE.
		/// </summary>
		protected int m_nStride;
		/// <summary>
		/// Points into m_hBuffer; set in jG and written by the fill methods.
		/// </summary>
		protected unsafe byte* m_pPixels;
		internal System.IntPtr m_hBuffer;
		/// <summary>
		/// Memory owned by m_Context, read by dG and CG.
		/// </summary>
		protected unsafe byte* m_pContextPixels;

		#endregion
	}
}
