/*
 * Turns NOV cursors into AppKit NSCursor objects. GetMacCursor first tries to map a predefined
 * cursor type to a native AppKit cursor, but only when native use is allowed, and caches each
 * mapping in a map under a lock. Any other cursor is captured into an NMacCursor holding its size,
 * hot spot and pixels. That instance is the key into a shared pool, so equal cursors reuse one
 * instance. The NSCursor is built on first access to MacCursor by painting every pixel into a
 * 32-bit RGBA bitmap.
 */
using System;
using System.Runtime.CompilerServices;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	internal class NMacCursor : NCacheableObject
	{
		#region Constructors
		public NMacCursor(NCursor cursor)
		{
			// Captures the geometry and pixels that Equals compares and CreateMacCursor paints.
			m_Width = cursor.Width;
			m_Height = cursor.Height;
			m_HotSpotX = cursor.HotSpotX;
			m_HotSpotY = cursor.HotSpotY;
			m_Pixels = cursor.Pixels;
		}
		#endregion

		#region NCacheableObject Implementation
		public void Dispose()
		{
		} 

        /// <summary>
        /// Every cursor reports the same cost of 1 to the static pool, which is created with the
        /// Cost dimension.
        /// </summary>
        public int CacheCost
        {
            get
            {
                return 1;
            }
        }
		#endregion

		#region Equality Members
		public override int GetHashCode()
		{
            // Only the four integers are hashed, not the pixels. For example, width 16, height 16
            // and hot spot (3,3) give 16^16^3^3 = 0. Cursors with the same geometry share a hash,
            // and Equals tells them apart.
            return m_Width ^ m_Height ^ m_HotSpotX ^ m_HotSpotY;
		}

		public override bool Equals(object obj)
		{
			NMacCursor macCursor = obj as NMacCursor;
			if (macCursor == null)
				return false;

			// The cheap integer checks run first, so the pixel loop only runs when the geometry
			// matches.
			if (m_Width != macCursor.m_Width || m_Height != macCursor.m_Height ||
				m_HotSpotX != macCursor.m_HotSpotX || m_HotSpotY != macCursor.m_HotSpotY)
				return false;

			ENCursorPixel[] pixels = m_Pixels;
			// Walks the pixels index by index over this instance's array length and stops at the
			// first difference.
			for (int i = 0; i < pixels.Length; i++)
				if (pixels[i] != macCursor.m_Pixels[i])
					return false;

			return true;
		}
		#endregion

		#region Implementation
		private AppKit.NSCursor CreateMacCursor()
		{
			AppKit.NSImage cursorImage = new AppKit.NSImage();

			int width = m_Width;
			int height = m_Height;
			// Each pixel takes 4 bytes (8-bit RGBA), so a width of 32 gives 128 bytes per row.
			int bytesPerRow = 4 * width;

			// IntPtr.Zero lets AppKit allocate the pixel buffer. The format is 8 bits per sample
			// with 4 samples including alpha, not planar, device RGB, 32 bits per pixel.
			AppKit.NSBitmapImageRep bitmap = new AppKit.NSBitmapImageRep(
				System.IntPtr.Zero,
				width, height,
				8, 4,
				true, false,
				AppKit.NSColorSpace.DeviceRGB,
				bytesPerRow, 32);

			AppKit.NSColor blackColorRef = NUtilities.ToMacColor(NColor.Black);
			AppKit.NSColor whiteColorRef = NUtilities.ToMacColor(NColor.White);
			// Gray pixels are black with alpha 128, roughly half opaque.
			AppKit.NSColor grayColorRef = NUtilities.ToMacColor(new NColor(0, 0, 0, 128));
			AppKit.NSColor transparentColorRef = NUtilities.ToMacColor(NColor.Transparent);

			ENCursorPixel[] cursorPixels = m_Pixels;
			for (int i = 0; i < height; i++)
			{
				// Pixels are row-major, so (x=j, y=i) sits at i*width + j. With width 16, row 2
				// and column 5 map to index 37.
				int row = i * width;
				for (int j = 0; j < width; j++)
				{
					int pixelIndex = row + j;

					// A pixel value outside these four cases leaves that bitmap position unset.
					switch (cursorPixels[pixelIndex])
					{
						case ENCursorPixel.Black:
							bitmap.SetColorAt(blackColorRef, j, i);
							break;

						case ENCursorPixel.White:
							bitmap.SetColorAt(whiteColorRef, j, i);
							break;

						case ENCursorPixel.Transparent:
							bitmap.SetColorAt(transparentColorRef, j, i);
							break;

						case ENCursorPixel.Gray:
							bitmap.SetColorAt(grayColorRef, j, i);
							break;
					}
				}
			}

			cursorImage.AddRepresentation(bitmap);

			CoreGraphics.CGPoint hotSpot = new CoreGraphics.CGPoint(m_HotSpotX, m_HotSpotY);

			return new AppKit.NSCursor(cursorImage, hotSpot);
		}
		#endregion

		#region Properties
		public AppKit.NSCursor MacCursor
		{
			get
			{
				// The NSCursor is created on first read and then reused for the life of this
				// instance.
				return m_MacCursor ?? (m_MacCursor = CreateMacCursor());
			}
		}
		#endregion

		#region Static Utilities
		public static bool GetMacCursor(NCursor cursor, out AppKit.NSCursor macCursor)
		{
            // Native cursors are used only for predefined cursors that allow them. If a type has
            // no native mapping, control falls through and a bitmap cursor is built instead.
            if(cursor.Type == ENCursorType.Predefined && cursor.UseNativeIfPossible)
			    if (GetMacPredefinedCursor(cursor.PredefinedCursor, out macCursor))
                    return true;

			macCursor = CreateCachedMacCursor(cursor);
			return macCursor != null;
		}

		private static bool GetMacPredefinedCursor(ENPredefinedCursor cursor, out AppKit.NSCursor macCursor)
		{
            lock(s_CursorsLock)
            {
			    if (s_CachedCursors.TryGet(cursor, out macCursor))
				    return true;

                macCursor = null;

			    switch (cursor) 
			    {
				    case ENPredefinedCursor.Default:
					    macCursor = AppKit.NSCursor.ArrowCursor;
					    break;
				    case ENPredefinedCursor.Cross:
					    macCursor = AppKit.NSCursor.CrosshairCursor;
					    break;
				    case ENPredefinedCursor.Hand:
					    macCursor = AppKit.NSCursor.PointingHandCursor;
					    break;
				    case ENPredefinedCursor.NotAllowed:
					    macCursor = AppKit.NSCursor.OperationNotAllowedCursor;
					    break;
				    case ENPredefinedCursor.IBeam:
					    macCursor = AppKit.NSCursor.IBeamCursor;
					    break;
				    case ENPredefinedCursor.SizeNS:
					    macCursor = AppKit.NSCursor.ResizeUpDownCursor;
					    break;
				    case ENPredefinedCursor.SizeWE:
					    macCursor = AppKit.NSCursor.ResizeLeftRightCursor;
					    break;
			    }

			    // Only mapped types are cached. An unmapped type returns false so the caller
			    // builds a custom cursor.
			    if(macCursor != null)
			    {
				    s_CachedCursors.Add(cursor, macCursor);
				    return true;
			    }

			    return false;
		    }
        }

		private static AppKit.NSCursor CreateCachedMacCursor(NCursor cursor)
		{
            lock(s_MacCursorsLock)
            {
			    NMacCursor macCursor;
			    // A fresh instance serves as the lookup key. An equal cursor already in the pool
			    // returns its existing NSCursor.
			    NMacCursor test = new NMacCursor(cursor);
			    if (s_MacCursorsCache.TryGet(test, out macCursor))
			    {
				    return macCursor.MacCursor;
			    }

			    // On a miss, the new instance is stored as both key and value, and its NSCursor is
			    // built lazily below.
			    s_MacCursorsCache.Put(test, test);

			    return test.MacCursor;
		    }
        }
		#endregion

		#region Fields
		private int m_Width;
		private int m_Height;
		private int m_HotSpotX;
		private int m_HotSpotY;
		private ENCursorPixel[] m_Pixels;

        private static object s_CursorsLock = new object();
        private static NMap<ENPredefinedCursor, AppKit.NSCursor> s_CachedCursors = new NMap<ENPredefinedCursor, AppKit.NSCursor>();

		/// <summary>
		/// The pool matches cursors by Equals and GetHashCode, and s_MacCursorsLock guards it.
		/// </summary>
		private static NUnifiedPool<NMacCursor, NMacCursor> s_MacCursorsCache = new NUnifiedPool<NMacCursor, NMacCursor>(30, NUnifiedPoolDimension.Cost, 1);
        private static object s_MacCursorsLock = new object();

		internal AppKit.NSCursor m_MacCursor;
		#endregion
	}
}
