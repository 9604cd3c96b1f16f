/*
 * Builds and serializes a byte block made of a header followed by 20-byte dated items. The items
 * are either read from existing bytes or built from a baseline start, finish and a work, cost or
 * percent value. Each constructor fills the item list and then calls SetData, which rebuilds the
 * header from the items and concatenates everything into the array GetData returns. A constructor
 * that returns early leaves that array null. The header's item type decides both the header size
 * and how each item lays out its fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValdeTra.Mpp;

namespace ValdeTra
{
    internal class BaselineTPD
    {
        /// <summary>
        /// Serialized form built by SetData; it stays null when a constructor returns before adding
        /// items.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// When parsing, this is taken from the header's short at offset 2; it selects the header
        /// size and the item layout.
        /// </summary>
        public ItemType type;
        private List<Item> items = new List<Item>();
        public enum ItemType
        {
            Cost = 4,
            Work = 16
        }

        public BaselineTPD(byte[] _data, bool useFile = false)
        {
            // A null array leaves no items, the type at its default numeric value of 0, and null
            // data.
            if (_data == null) return;

            var itemsCount = MPPUtility.getShort(_data, 0);
            var tmpType = MPPUtility.getShort(_data, 2);
            var dataStart = MPPUtility.getShort(_data, 4);

            type = (ItemType)tmpType;
            // Items start at the offset read from the header's short at 4 and are read while a
            // full 20-byte item still fits, so the stored count does not bound the loop. For an
            // 88-byte block with items starting at 28, items are read at 28, 48 and 68.
            for (int i = dataStart; i <= _data.Length - Item.Size; i += Item.Size)
            {
                items.Add(new Item(_data,i,type));
            }

            // The data is reserialized from the parsed items, so GetData returns rebuilt bytes
            // rather than the input array.
            SetData();
        }

        /// <summary>
        /// Builds work points: zero at the start, the full duration and raw work at the finish, and
        /// a closing point with zero duration and the full work at a fixed last date. The finish
        /// point is skipped when start and finish compare equal. A missing baseline, duration or
        /// work leaves no items and null data.
        /// </summary>
        public BaselineTPD(bool hasBaseline, MPPDate start, MPPDate finish, MPPDuration duration, MPPWork work)
        {
            type = ItemType.Work;
            if (!hasBaseline || duration == null || work == null) return;
            DateTime lastTPDWorkDate = new DateTime(2149, 12, 31, 23, 59, 0);

            DateTime dFrom = start.Date;
            DateTime dTo = finish.Date;
            double dur = duration.MppValue;
            double wk = work.MppValueRaw;
            double dur0 = 0;
            double wk0 = wk;

            // Each zero-duration point gets dataType 1 from the Item constructor; the finish point
            // gets it only if its duration is also zero.
            items.Add(new Item(0, 0, dFrom));
            if (start != finish)
                items.Add(new Item(dur, wk, dTo));
            items.Add(new Item(dur0, wk0, lastTPDWorkDate));

            SetData();
        }

        /// <summary>
        /// Builds cost points: zero at the start, then the cost scaled by 100 at the finish and
        /// again at the fixed last date, so a cost of 12.5 becomes 1250. Here the finish point is
        /// skipped when the two DateTime values are equal.
        /// </summary>
        public BaselineTPD(bool hasBaseline, MPPDate start, MPPDate finish, MPPCost cost)
        {
            type = ItemType.Cost;
            if (!hasBaseline || cost == null) return;
            DateTime lastTPDDate = new DateTime(2149, 12, 31, 23, 59, 0);

            DateTime dFrom = start.Date;
            DateTime dTo = finish.Date;
            double cost1 = (double)cost.Cost * 100f;
            double cost2 = cost1;

            items.Add(new Item(0, dFrom));
            if (dFrom != dTo)
                items.Add(new Item(cost1, dTo));
            items.Add(new Item(cost2, lastTPDDate));

            SetData();
        }

        /// <summary>
        /// Builds cost-layout points from a percentage stored unscaled; the start point carries the
        /// value 32768 instead of zero. A null or zero percent leaves no items and null data.
        /// </summary>
        public BaselineTPD(MPPDate start, MPPDate finish, MPPPercent percent)
        {
            type = ItemType.Cost;
            if (percent == null || percent.Percent == 0) return;
            DateTime lastTPDDate = new DateTime(2149, 12, 31, 23, 59, 0);

            DateTime dFrom = start.Date;
            DateTime dTo = finish.Date;
            double cost1 = (double)percent.Percent;
            double cost2 = cost1;

            items.Add(new Item(32768, dFrom));
            if (dFrom != dTo)
                items.Add(new Item(cost1, dTo));
            items.Add(new Item(cost2, lastTPDDate));
            SetData();
        }

        public byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// The header holds the item count at 0, the type at 2, the header length at 4 (read back
        /// as the item start when parsing) and the summed work as a double at 8. Work headers are
        /// 28 bytes and also store the summed durations at 20, clamped to the int range; cost
        /// headers are 16 bytes. Three work items give a block of 28 + 60 = 88 bytes.
        /// </summary>
        private void SetData()
        {
            List<byte[]> dataList = new List<byte[]>();
            byte[] headerData;
            decimal sumWork = 0, sumTR = 0;

            foreach (Item item in items)
            {
                // Cost items built by the constructors here never set work, so their work sum is
                // zero.
                sumWork += item.work;
                sumTR += item.duration;
            }

            if(type == ItemType.Work)
            {
                headerData = new byte[28];
                MPPUtility.setInt(headerData, 20, (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, sumTR)));
            }
            else
            {
                headerData = new byte[16];
            }

            MPPUtility.setShort(headerData, 0, (short)items.Count);
            MPPUtility.setShort(headerData, 2, (short)type);
            MPPUtility.setShort(headerData, 4, (short)headerData.Length);
            MPPUtility.setDouble(headerData, 8, (double)sumWork);

            dataList.Add(headerData);
            foreach (var item in items)
                dataList.Add(item.GetData());

            this.data = dataList.SelectMany(x=>x).ToArray();
        }

        /// <summary>
        /// The comparison is order-sensitive: the same points in a different order compare unequal.
        /// </summary>
        public bool IsEqual(BaselineTPD tpd)
        {
            if (items.Count != tpd.items.Count)
                return false;
            for (int i = 0; i < items.Count; i++)
                if (!items[i].IsEqual(tpd.items[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// One 20-byte point. The work layout holds work as a double at 0, duration at 8, dataType
        /// at 12 and the date at 16; the cost layout holds work at 0, cost as a double at 8 and the
        /// date at 16.
        /// </summary>
        public class Item
        {
            internal decimal work;
            internal decimal cost;
            internal int duration;

            public static readonly int Size = 20;
            int dataType;
            DateTime date;
            ItemType type;

            /// <summary>
            /// The int cast truncates the duration toward zero, so 7.9 becomes 7; dataType stays 0
            /// unless the duration passed in is exactly zero.
            /// </summary>
            public Item(double _duration, double _work, DateTime _date)
            {
                type = ItemType.Work;
                duration = (int)_duration;
                work = (decimal)_work;
                date = _date;

                if (_duration == 0)
                    dataType = 1;
            }
            public Item(double _cost, DateTime _date)
            {
                type = ItemType.Cost;
                cost = (decimal)_cost;
                date = _date;
            }

            /// <summary>
            /// The layout is chosen by the caller's type, not by anything stored in the item bytes.
            /// </summary>
            public Item(byte[] data, int offset, ItemType itemType)
            {
                this.type = itemType;

                if(type == ItemType.Work)
                    this.GetWorkData(data, offset);
                else
                    this.GetCostData(data,offset);
            }

            void GetWorkData(byte[] data, int offset)
            {
                work = MPPUtility.getDecimal2(data, (offset));
                duration = MPPUtility.getInt(data, (offset + 8));

                dataType = MPPUtility.getInt(data, (offset + 12));
                date = MPPUtility.getAvailDate(data, (offset + 16));
            }

            void GetCostData(byte[] data, int offset)
            {
                work = MPPUtility.getDecimal(data, (offset));
                cost = MPPUtility.getDecimal(data, ( offset + 8));
                date = MPPUtility.getAvailDate(data, (offset + 16));
            }

            public byte[] GetData()
            {
                var data = new byte[Size];
                if (type == ItemType.Work)
                {
                    MPPUtility.setDouble(data, 0, (double)work);
                    MPPUtility.setInt(data, 8, duration);
                    // Offset 12 receives dataType.
                    MPPUtility.setInt(data, 12, dataType);
                }
                else
                {
                    MPPUtility.setDouble(data, 8, (double)cost);
                }

                MPPUtility.setDouble(data, 0, (double)work);
                MPPUtility.setAvailDate(data, 16, date);

                return data;
            }

            /// <summary>
            /// All six fields are compared, so two points that differ only in dataType are unequal.
            /// </summary>
            public bool IsEqual(Item item)
            {
                return this.duration == item.duration
                    && this.work == item.work
                    && this.cost == item.cost
                    && this.date == item.date
                    && this.type == item.type
                    && this.dataType == item.dataType;
            }
        }
    }
}
