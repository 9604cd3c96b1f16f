// Stands in for the paint cache and painting context of Nevron Open Vision (the cache of rasterized visuals a window keeps, the items and settings it is made of, the paint context a window paints into, the path pool and the glyph bitmap surface), names as the toolkit ships them; the stand-in paints nothing.
using System;
using System.Collections.Generic;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Graphics;
using Nevron.Nov.Render;
using Nevron.Nov.UI;

namespace Nevron.Nov.Render
{
    /// <summary>An element of the visual tree that paints itself.</summary>
    public class NVisual
    {
    }
}

namespace Nevron.Nov.Internal
{
    /// <summary>What receives the native events of a window.</summary>
    internal interface btjj
    {
    }

    /// <summary>The native peer of a toolkit window.</summary>
    internal interface WAO : btjj
    {
        /// <summary>The bounds of the peer on the screen.</summary>
        bool Qf(out NRectangle bounds);
        bool pf();
        /// <summary>Whether the peer has the keyboard focus.</summary>
        bool Of();
        /// <summary>Focuses the peer.</summary>
        bool nf();
        bool Mf();
        /// <summary>Whether the peer has captured the mouse.</summary>
        bool lf();
        /// <summary>Captures the mouse.</summary>
        bool Kf();
        /// <summary>Releases the mouse.</summary>
        bool jf();
        /// <summary>Asks for a repaint.</summary>
        void If();
        /// <summary>Shows a cursor.</summary>
        void hf(NCursor cursor);
        bool Gf();
        NSizeI ff();
    }

    /// <summary>The path visitor of a thread, with its pool of paths.</summary>
    internal sealed class hAxb
    {
        [ThreadStatic]
        static hAxb s_Current;

        internal static hAxb hCxb()
        {
            return s_Current ?? (s_Current = new hAxb());
        }

        internal readonly PathPool SExb = new PathPool();

        internal sealed class PathPool
        {
            /// <summary>Takes an empty path.</summary>
            internal NGraphicsPath lSx()
            {
                return m_Paths.Count == 0 ? new NGraphicsPath() : m_Paths.Pop();
            }

            /// <summary>Gives a path back.</summary>
            internal void MSx(NGraphicsPath path)
            {
                path.Recycle();
                m_Paths.Push(path);
            }

            readonly Stack<NGraphicsPath> m_Paths = new Stack<NGraphicsPath>();
        }
    }

    /// <summary>A clip: a region.</summary>
    internal sealed class CtMb
    {
        internal CtMb(NRegion region)
        {
            m_Region = region;
        }

        internal NRegion EtMb() => m_Region;

        readonly NRegion m_Region;
    }

    /// <summary>Where a cached item is painted: its location and the clip.</summary>
    internal sealed class lxxb
    {
        internal lxxb(NPoint location, CtMb clip)
        {
            Qxxb = location;
            rxxb = clip;
        }

        internal NPoint Qxxb;
        internal CtMb rxxb;

        /// <summary>This placement inside parent: the locations add up.</summary>
        internal lxxb Oxxb(lxxb parent)
        {
            if (parent == null)
                return this;
            return new lxxb(new NPoint(parent.Qxxb.X + Qxxb.X, parent.Qxxb.Y + Qxxb.Y), rxxb);
        }
    }

    /// <summary>The bounds of what a visual painted.</summary>
    internal sealed class SOxb
    {
        internal SOxb(NRectangle bounds)
        {
            Bounds = bounds;
        }

        internal NRectangle Bounds;
    }

    /// <summary>A cached, rasterized visual, counted by those that want it.</summary>
    internal abstract class SWxb
    {
        protected SWxb(SOxb bounds, NVisual visual)
        {
            Bounds = bounds;
            Visual = visual;
        }

        internal readonly SOxb Bounds;
        internal readonly NVisual Visual;
        /// <summary>The pixel count of the item when rasterized.</summary>
        internal int Cxxb;
        /// <summary>The pixel count the item holds.</summary>
        internal int Axxb;
        /// <summary>How many want the item.</summary>
        internal int dxxb;

        internal void vWxb()
        {
            dxxb++;
        }

        internal void WWxb()
        {
            if (dxxb > 0 && --dxxb == 0)
                OA();
        }

        protected virtual void OA()
        {
            Axxb = 0;
        }
    }

    /// <summary>The settings of a paint cache: the resolution it rasterizes at.</summary>
    internal abstract class bUxb<TFactory, TPainter, TItem> where TItem : SWxb
    {
        internal double Wjl;

        internal static T xUxb<T>(double resolution) where T : bUxb<TFactory, TPainter, TItem>, new()
        {
            T settings = new T();
            settings.Wjl = resolution;
            return settings;
        }

        /// <summary>Painting of window starts.</summary>
        internal virtual void SA(bool async, NWindow window)
        {
        }

        /// <summary>Painting of window ends.</summary>
        internal virtual void rA(bool async, NWindow window)
        {
        }
    }

    /// <summary>What a window paint hands to its peer along with the graphics.</summary>
    internal abstract class AtYb
    {
    }

    /// <summary>The paint cache of a window.</summary>
    internal abstract class lvxb<TFactory, TPainter, TItem> : AtYb where TItem : SWxb
    {
        protected lvxb(NWindow window, bUxb<TFactory, TPainter, TItem> settings, object syncRoot)
        {
            Window = window;
            AWxb = settings;
            SyncRoot = syncRoot;
        }

        internal readonly NWindow Window;
        internal readonly bUxb<TFactory, TPainter, TItem> AWxb;
        internal readonly object SyncRoot;

        internal abstract TFactory UA();
        internal abstract TPainter tA();

        internal void rvxb(bool async)
        {
            AWxb.SA(async, Window);
        }

        internal void tvxb(bool async)
        {
            AWxb.rA(async, Window);
        }
    }

    /// <summary>A visual as it is painted: its graphics and the clip of the scene shown.</summary>
    internal abstract class Ynxb
    {
        internal NGraphics2D Graphics;

        internal abstract NRegion GetDisplaySceneClip();
    }

    /// <summary>Paints cached items of a visual.</summary>
    internal abstract class WbYb<TFactory, TItem> where TItem : SWxb
    {
        /// <summary>The item painted.</summary>
        internal TItem hCYb;
        /// <summary>An item waiting to be rasterized.</summary>
        internal TItem OCYb;

        /// <summary>Paints the item at location; false when it could not.</summary>
        internal abstract bool nA(Ynxb visual, NPoint location);

        internal virtual void MA()
        {
        }
    }

    /// <summary>Creates the cached items of a visual.</summary>
    internal abstract class Sxxb<TItem> where TItem : SWxb
    {
        /// <summary>The visual whose item is created.</summary>
        internal NVisual MAYb;
        /// <summary>The pixel bounds of the item.</summary>
        internal NRectangleI GAYb;
        /// <summary>The paint context.</summary>
        internal rCS pAYb;

        internal abstract TItem lA();

        /// <summary>Paints the visual into recorder; returns the bounds painted.</summary>
        protected SOxb tYxb(xMjb recorder)
        {
            return new SOxb(new NRectangle(GAYb.X, GAYb.Y, GAYb.Width, GAYb.Height));
        }
    }

    /// <summary>What a window paint leaves: the region still to show.</summary>
    internal sealed class dpxb
    {
        internal dpxb(NRegion dirtyRegion)
        {
            m_DirtyRegion = dirtyRegion;
        }

        internal NRegion jpxb() => m_DirtyRegion;

        readonly NRegion m_DirtyRegion;
    }

    /// <summary>The context a window paints into.</summary>
    internal sealed class rCS
    {
        internal rCS(double resolution, NGraphics2D graphics, AtYb userData)
        {
            Resolution = resolution;
            Graphics = graphics;
            UserData = userData;
        }

        internal readonly double Resolution;
        internal readonly NGraphics2D Graphics;
        internal readonly AtYb UserData;
        internal NRegion DirtyRegion;

        /// <summary>Ends the paint.</summary>
        internal dpxb dCM()
        {
            return DirtyRegion == null ? null : new dpxb(DirtyRegion);
        }
    }

    /// <summary>A mask of glyph coverage, one byte a pixel.</summary>
    internal sealed class bCbE
    {
        internal int QdbE;
        internal int rdbE;
        internal byte[] tdbE;
    }

    /// <summary>
    /// A bitmap surface glyphs are rasterized onto; a platform derives it to blend the glyph masks
    /// into its pixels. The stand-in carries no glyph outlines, so no glyph is rasterized.
    /// </summary>
    internal abstract class EUfE
    {
        internal enum SWfE
        {
            Raster,
            MacOSQuartz2D,
        }

        protected EUfE(hAxb owner, double resolution)
        {
            Owner = owner;
            tvfE = resolution / 96.0;
        }

        internal readonly hAxb Owner;
        /// <summary>Width and height in pixels.</summary>
        internal int AWfE;
        internal int bWfE;
        internal SWfE fWfE = SWfE.MacOSQuartz2D;
        /// <summary>The brush of the glyphs.</summary>
        internal xppb pWfE;
        /// <summary>The brush transform.</summary>
        internal NMatrix QWfE = NMatrix.Identity;
        /// <summary>The scale from DIPs to pixels.</summary>
        internal double tvfE;
        /// <summary>The red, green, blue and alpha of a solid brush, and its packed colour.</summary>
        internal int GWfE;
        internal int hWfE;
        internal int IWfE;
        internal int jWfE;
        internal int lWfE;

        /// <summary>Rasterizes glyphRun on baseline; false when nothing was rasterized.</summary>
        internal bool hUfE(NGlyphRunRange glyphRun, xppb brush, ref NMatrix brushTransform, ref NMatrix transform, ref NPoint baseline, out NSize size)
        {
            size = new NSize(0, 0);
            return false;
        }

        /// <summary>Prepares the pixels.</summary>
        internal virtual void jG()
        {
        }

        /// <summary>Ends the rasterization.</summary>
        internal virtual void IG()
        {
        }

        internal abstract void hG(int x, int y, bCbE mask);
        internal abstract void GG(int x, int y, bCbE mask);
        internal abstract void fG(int x, int y, bCbE mask);
        internal abstract void EG(int x, int y, bCbE mask);
        internal abstract void dG(int x, int y, bCbE mask);
        internal abstract void CG(int x, int y, bCbE mask);
    }

    /// <summary>A cached value that can be released; its cost counts against the cache.</summary>
    internal interface hKAb
    {
        void hb();
        int Cb { get; }
    }

    /// <summary>A value counted by those that hold it.</summary>
    internal interface rQjd
    {
        void fb();
        void Eb();
    }

    /// <summary>A cache of values by key.</summary>
    internal sealed class ftx<TKey, TValue>
    {
        /// <summary>Gets the value of key.</summary>
        internal bool ntx(TKey key, out TValue value)
        {
            lock (m_Items)
                return m_Items.TryGetValue(key, out value);
        }

        /// <summary>Adds the value of key; false when key has one.</summary>
        internal bool ptx(TKey key, TValue value)
        {
            lock (m_Items)
                return m_Items.TryAdd(key, value);
        }

        internal int Capacity;

        public INIterator<NKeyValuePair<TKey, TValue>> GetIterator()
        {
            NList<NKeyValuePair<TKey, TValue>> items = new NList<NKeyValuePair<TKey, TValue>>();
            lock (m_Items)
            {
                foreach (KeyValuePair<TKey, TValue> item in m_Items)
                    items.Add(new NKeyValuePair<TKey, TValue>(item.Key, item.Value));
            }
            return items.GetIterator();
        }

        readonly Dictionary<TKey, TValue> m_Items = new Dictionary<TKey, TValue>();
    }
}
