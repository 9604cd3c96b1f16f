// Stands in for the helpers of Nevron.Nov (NSystem, NMath, NTimer, NResources): bit masks, minimum and maximum, a timer that ticks through the application, the toolkit's built-in images.
using System;
using System.Threading;
using Nevron.Nov.Graphics;

namespace Nevron.Nov
{
    public static class NSystem
    {
        public static int ChangeMask(int value, int mask, bool set)
        {
            return set ? value | mask : value & ~mask;
        }
    }

    public static class NMath
    {
        public static int Min(int a, int b) => a < b ? a : b;

        public static double Max(double a, double b, double c) => Math.Max(a, Math.Max(b, c));
    }

    /// <summary>A timer whose ticks are raised through <see cref="NApplication.BeginInvoke"/>; the interval is in milliseconds.</summary>
    public class NTimer
    {
        public event Function Tick;

        public int Interval { get; set; } = 100;

        public bool IsStarted => m_Timer != null;

        public void Start()
        {
            if (m_Timer != null)
                return;
            int interval = Math.Max(1, Interval);
            m_Timer = new Timer(_ => NApplication.BeginInvoke(OnTick, 0), null, interval, interval);
        }

        public void Stop()
        {
            Timer timer = m_Timer;
            m_Timer = null;
            if (timer != null)
                timer.Dispose();
        }

        void OnTick()
        {
            if (m_Timer != null && Tick != null)
                Tick();
        }

        Timer m_Timer;
    }

    public static class NResources
    {
        public static readonly NImage Image_ImageService_Error_png = new NImage(new NRasterImageSource(new NRaster(16, 16, NPixelFormat.PARGB32)));
    }
}

namespace Nevron.Nov.DataStructures
{
    /// <summary>An object a cache keeps; its cost counts against the cache's capacity.</summary>
    public interface NCacheableObject : IDisposable
    {
        int CacheCost { get; }
    }

    public enum NUnifiedPoolDimension
    {
        Count,
        Cost,
    }

    /// <summary>
    /// A cache of values by key; when the count or the cost of the values exceeds the capacity the
    /// oldest values are disposed of and dropped.
    /// </summary>
    public class NUnifiedPool<TKey, TValue> where TValue : NCacheableObject
    {
        public NUnifiedPool(int capacity, NUnifiedPoolDimension dimension, int minimumCount)
        {
            m_Capacity = capacity;
            m_Dimension = dimension;
            m_MinimumCount = minimumCount;
        }

        public bool TryGet(TKey key, out TValue value)
        {
            return m_Items.TryGetValue(key, out value);
        }

        public void Put(TKey key, TValue value)
        {
            if (m_Items.TryGetValue(key, out TValue old))
            {
                m_Size -= Measure(old);
                m_Order.Remove(key);
            }
            m_Items[key] = value;
            m_Order.AddLast(key);
            m_Size += Measure(value);

            while (m_Size > m_Capacity && m_Items.Count > m_MinimumCount)
            {
                TKey oldest = m_Order.First.Value;
                m_Order.RemoveFirst();
                TValue dropped = m_Items[oldest];
                m_Items.Remove(oldest);
                m_Size -= Measure(dropped);
                dropped.Dispose();
            }
        }

        int Measure(TValue value) => m_Dimension == NUnifiedPoolDimension.Cost ? value.CacheCost : 1;

        readonly System.Collections.Generic.Dictionary<TKey, TValue> m_Items = new System.Collections.Generic.Dictionary<TKey, TValue>();
        readonly System.Collections.Generic.LinkedList<TKey> m_Order = new System.Collections.Generic.LinkedList<TKey>();
        readonly int m_Capacity;
        readonly NUnifiedPoolDimension m_Dimension;
        readonly int m_MinimumCount;
        int m_Size;
    }
}
