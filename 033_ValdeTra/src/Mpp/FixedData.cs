using System;
using System.IO;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Represents files such as TBkndTask.dat, CBkndCurr.mpd etc.
    /// </summary>
    public class FixedData : MPPComponent
    {
        /// <summary>
        /// Data from the FixedData.
        /// </summary>
        public System.Object[] m_array;
        /// <summary>
        /// The offsets of the items.
        /// </summary>
        public int[] m_offset;

        internal virtual int ItemCount => this.m_array.Length;

        private bool decoded = false;

        /// <summary>
        /// Constructor for FixedData.
        /// </summary>
        /// <param name="meta">MetaData from the FixedMeta.</param>
        /// <param name="mInputStream">Stream holding the content of the file.</param>
        /// <param name="old">Selects this reading variant.</param>
        internal FixedData(FixedMeta meta, System.IO.Stream mInputStream, bool old)
        {
            // read content of the file.
            byte[] data = new byte[mInputStream.Length];
            mInputStream.Read(data, 0, data.Length);
            // retrieves the number of items.
            int itemCount = meta.ItemCount;
            // creates an array of values represented by a byte array
            this.m_array = new System.Object[itemCount];
            // contains the offsets of each item in the data block
            this.m_offset = new int[itemCount];

            // Keys are item offsets. The values start as placeholders and are then replaced by the
            // size at each offset.
            SortedList offsets = new SortedList();
            ArrayList headers = new ArrayList();
            // The stream length is a sentinel key, so the item at the highest offset gets a size
            // ending at the end of the file.
            offsets.Add((int) mInputStream.Length, 0);
            byte[] temp;

            int index;

            int j;
            for (j = 0; j < itemCount; j++)
            {
                temp = meta.getByteArrayValue(j);
                // Each meta entry holds its item's offset as a 4-byte integer at byte 4.
                index = MPPUtility.getInt(temp, 4);
                // The first item with an offset adds the key. Every further item with the same
                // offset adds one entry to headers, so an offset shared by three items appears
                // there twice.
                if (!offsets.Contains(index))
                    offsets.Add(index, 0);
                else
                    headers.Add(index);
            }

            for (j = 0; j < offsets.Count - 1; j++)
            {
                // Each size is the distance to the next key. For keys 0 and 40 in a 100-byte
                // stream, offset 0 gets 40 and offset 40 gets 60; the sentinel keeps 0.
                offsets[offsets.GetKey(j)] = (int) offsets.GetKey(j + 1) - (int) offsets.GetKey(j);
            }

            int numberOfbytes;
            for (j = 0; j < itemCount; j++)
            {
                temp = meta.getByteArrayValue(j);
                index = MPPUtility.getInt(temp, 4);
                // Each occurrence of a shared offset uses up one headers entry and gets no bytes,
                // so only the last item with that offset receives the data here.
                if (headers.Contains(index))
                {
                    headers.Remove(index);
                    numberOfbytes = 0;
                }
                else
                    numberOfbytes = (int) offsets[(int) index];

                // A zero size or an offset at or past the end of the data gives an empty array,
                // never null.
                if (numberOfbytes != 0 && index < data.Length)
                {
                    this.m_array[j] = MPPUtility.cloneSubArray(data, index, numberOfbytes);
                }
                else
                {
                    this.m_array[j] = new byte[0];
                }

                // The offset is kept even for items left empty, so getIndexFromOffset still finds
                // them.
                this.m_offset[j] = index;
            }

            System.Object tmp;
            System.Object tmp2;
            // Moves the data of a shared offset back to the earliest item. Say items 2, 5 and 7
            // share one offset, and only 7 starts with bytes. Pass i=7 swaps with 5, and pass i=5
            // swaps with 2. Item 2 ends with the data, and 5 and 7 are empty.
            for (int i = this.m_array.Length - 1; i > 0; i--)
            {
                j = i - 1;
                while (!(j < 0))
                {
                    if (this.m_offset[j] == this.m_offset[i])
                    {
                        tmp = this.m_array[j];
                        tmp2 = this.m_array[i];
                        this.m_array[i] = tmp;
                        this.m_array[j] = tmp2;
                        break;
                    }

                    j--;
                }
            }
        }

        /// <summary>
        /// public constructor.
        /// </summary>
        /// <param name="meta">MetaData from the FixedMeta.</param>
        /// <param name="mInputStream">Stream holding the content of the file.</param>
        public FixedData(FixedMeta meta, System.IO.Stream mInputStream)
        {
            this.init(meta, mInputStream);
        }

        /// <summary>
        /// Unlike the three-argument constructor, this reader gives a shared offset's bytes
        /// straight to the first item using it. Later items with the same offset get empty arrays.
        /// </summary>
        internal void init(FixedMeta meta, System.IO.Stream mInputStream)
        {
            // read content of the file.
            byte[] data = new byte[mInputStream.Length];
            mInputStream.Read(data, 0, data.Length);
            // retrieves the number of items.
            int itemCount = meta.ItemCount;
            // creates an array of values represented by a byte array
            this.m_array = new System.Object[itemCount];
            // contains the offsets of each item in the data block
            this.m_offset = new int[itemCount];

            SortedList offsets = new SortedList();
            int[] numberOfbytes = new int[itemCount];
            byte[] temp;
            int index;

            for (int i = 0; i < itemCount; i++)
            {
                temp = meta.getByteArrayValue(i);
                index = MPPUtility.getInt(temp, 4);
                // When the 4-byte offset at byte 4 lies past the data, the 2-byte value at byte 6
                // is used instead.
                if (index > data.Length) index = MPPUtility.getShort(temp, 6);
                // inserting the offsets as keys in a SortedList
                if (!offsets.Contains(index))
                    offsets.Add(index, i);
                // Every item records its offset, even one that did not claim the key.
                this.m_offset[i] = index;
                numberOfbytes[i] = 0;
            }

            // we insert the last offset
            if (!offsets.Contains(data.Length))
                offsets.Add(data.Length, itemCount);

            // we calculate the size of each item.
            bool first = true;

            int prev = 0;

            int prev_i = 0;
            // Walks the keys in ascending order, and each key's owner gets the distance to the
            // next key. Owners at 0 and 50 in a 120-byte file get 50 and 70 bytes. The data length
            // was added as a sentinel owned by itemCount, unless an item already sits there.
            foreach (System.Collections.Generic.KeyValuePair<System.Object, System.Object> entry in offsets)
            {
                if (first)
                {
                    prev = (int) entry.Key;
                    prev_i = (int) entry.Value;
                    first = false;
                }
                else
                {
                    // An owner of itemCount is the sentinel, which has no item slot, so the walk
                    // stops there.
                    if (prev_i >= itemCount)
                        break;
                    int curr = (int) entry.Key;
                    numberOfbytes[prev_i] = curr - prev;
                    prev = curr;
                    prev_i = (int) entry.Value;
                }
            }

            int numberOfbytes2;
            for (int j = 0; j < itemCount; j++)
            {
                index = m_offset[j];
                numberOfbytes2 = numberOfbytes[j];
                // The bound and sign checks catch offsets from the 2-byte fallback or past the
                // end; such items get an empty array.
                if (numberOfbytes2 != 0 && index + numberOfbytes2 <= data.Length && index >= 0)
                {
                    this.m_array[j] = MPPUtility.cloneSubArray(data, index, numberOfbytes2);
                }
                else
                {
                    this.m_array[j] = new byte[0];
                }
            }
        }

        internal FixedData(int itemSize, System.IO.Stream mInputStram) { this.init(itemSize, mInputStram); }

        /// <summary>
        /// Splits the stream into records of itemSize bytes, each at a multiple of itemSize.
        /// </summary>
        internal void init(int itemSize, System.IO.Stream mInputStram)
        {
            int index = 0;
            // The count is floored, so a trailing partial record is never read. 100 bytes with
            // itemSize 24 give records at 0, 24, 48 and 72. An itemSize of zero throws on this
            // division.
            int count = (int) (mInputStram.Length / itemSize);
            this.m_array = new System.Object[count];
            this.m_offset = new int[count];
            for (int i = 0; i < count; i++)
            {
                this.m_offset[i] = index;
                // save the index in the data block
                this.m_array[i] = readByteArray(mInputStram, itemSize);
                // save the item bytes in the data block
                index += itemSize;
            }
        }

        /// <summary>
        /// This method retrieves a byte array representing a data value from this Fixed Data.
        /// <p>
        /// The data value is retrieved by specifying a value index representing a position
        /// within the Meta Data. This is useful for data values referenced by Variable
        /// Data values that are referenced by a Meta Data it gather the the relevant Meta
        /// Data item that points to the relevant Fixed Data element.
        /// </summary>
        /// <param name="index">position within the data array</param>
        /// <returns>
        /// byte array containing the data representing an element
        /// in series of items
        /// </returns>
        internal byte[] getByteArrayValue(int index)
        {
            byte[] result = null;
            // Returns null only when the slot itself is null; the cast expects the slot to hold a
            // byte array.
            if (this.m_array[index] != null)
            {
                // retrieve the byte array
                result = (byte[]) this.m_array[index];
            }

            return (result);
        }

        /// <summary>
        /// This method retrieves the offset of an item in the Fixed Data.
        /// </summary>
        /// <param name="index">position within the data array</param>
        /// <returns>offset of the item in the data block, or -1 if there is no item</returns>
        internal int getOffsetValue(int index)
        {
            int result = -1;
            // Returns -1 only for a null slot; an item holding an empty array still reports its
            // offset.
            if (this.m_array[index] != null)
            {
                result = this.m_offset[index];
            }

            return (result);
        }

        /// <summary>
        /// A linear scan that returns the lowest index with that offset, or -1. In both meta-based
        /// readers, the lowest index is the item that holds the bytes of a shared offset.
        /// </summary>
        internal int getIndexFromOffset(int offset)
        {
            int result = -1;
            for (int i = 0; i < this.m_offset.Length; i++)
            {
                if (this.m_offset[i] == offset)
                {
                    result = i;
                    break;
                }
            }

            return (result);
        }

        /// <summary>
        /// This method displays the contents of this Fixed Data as a formatted hex dump.
        /// </summary>
        /// <returns>hex dump of this Fixed Data</returns>
        public override System.String ToString()
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            sw.WriteLine("BEGIN FixedData");
            for (int i = 0; i < this.m_array.Length; i++)
            {
                sw.WriteLine("   Data at index: " + i.ToString());
                // Every item is dumped in index order, including empty arrays.
                sw.WriteLine("  " + MPPUtility.hexdump((byte[]) this.m_array[i], true));
            }

            sw.WriteLine("END FixedData");
            sw.WriteLine();
            return sw.ToString();
        }

        /// <summary>
        /// A inner class containing all the different offsets.
        /// </summary>
        public class Offsets
        {
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content ACWPPV.
            /// </summary>
            internal int TASK_ACTUAL_COST;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content DURP.
            /// </summary>
            internal int TASK_ACTUAL_DURATION;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content FPP.
            /// </summary>
            internal int TASK_ACTUAL_FINISH;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content FAP.
            /// </summary>
            internal int TASK_ACTUAL_START;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content AWP.;.
            /// </summary>
            internal int TASK_ACTUAL_WORK;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CALID.
            /// </summary>
            internal int TASK_CALENDAR;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CNSDAT.
            /// </summary>
            internal int TASK_CONSTRAINT_DATE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CNST.
            /// </summary>
            internal int TASK_CONSTRAINT_TYPE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CPB.
            /// </summary>
            internal int TASK_COST;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CRTDAT.
            /// </summary>
            internal int TASK_CREATED;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CNDLDT.
            /// </summary>
            internal int TASK_DEADLINE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content DURFMT.
            /// </summary>
            internal int TASK_DURATION_UNITS;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content EFP.
            /// </summary>
            internal int TASK_EARLY_FINISH;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content EFAP.
            /// </summary>
            internal int TASK_EARLY_START;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LLFP.
            /// </summary>
            internal int TASK_FIXED_COST;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content CPFMD.
            /// </summary>
            internal int TASK_FIXED_COST_ACCRUAL;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content FP.
            /// </summary>
            internal int TASK_FREE_SLACK;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LP.
            /// </summary>
            internal int TASK_LATE_FINISH;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LFAP.
            /// </summary>
            internal int TASK_LATE_START;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LEVELDLY.
            /// </summary>
            internal int TASK_LEVELING_DELAY;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LDLYFMT.
            /// </summary>
            internal int TASK_LEVELING_DELAY_UNITS;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content LLFAP.
            /// </summary>
            internal int TASK_OUTLINE_LEVEL;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content PCT.
            /// </summary>
            internal int TASK_PERCENT_COMPLETE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content PWCT.
            /// </summary>
            internal int TASK_PERCENT_WORK_COMPLETE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content PRIO.
            /// </summary>
            internal int TASK_PRIORITY;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content RMD.
            /// </summary>
            internal int TASK_REMAINING_COST;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content REMD.
            /// </summary>
            internal int TASK_REMAINING_DURATION;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content RWKD.
            /// </summary>
            internal int TASK_REMAINING_WORK;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content RESDATE.
            /// </summary>
            internal int TASK_RESUME;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content SDUR.
            /// </summary>
            internal int TASK_SCHEDULED_DURATION;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content SFP.
            /// </summary>
            internal int TASK_SCHEDULED_FINISH;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content SFAP..
            /// </summary>
            internal int TASK_SCHEDULED_START;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content SSD.
            /// </summary>
            internal int TASK_STOP;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content SCTP.
            /// </summary>
            internal int TASK_TYPE;
            /// <summary>
            /// 1.Position TEXT.
            /// 2.Content ANVSUB.
            /// </summary>
            internal int TASK_WORK;

            /// <summary>
            /// constructor for Offset class.
            /// </summary>
            /// <param name="format">file format version.</param>
            public Offsets(int format)
            {
            }
        }

        /**
 * A inner class holding the offsets used for item data.
 */
        public class Offsets15
        {
            /**
 * Calendar base unique ID.
 */

            internal const int CALENDAR_BASE_UID = 0;

            /**
 * Calendar resource unique ID.
 */
            internal const int CALENDAR_RESOURCE_UID = 4;

            /**
 * Calendar unique ID.
 */
            internal const int CALENDAR_UID = 8;

            //
            // Assignment data
            //
            /**
 * Assignment unique ID.
 */
            internal const int ASSIGNMENT_UNIQUEID = 0;

            /**
 * Task unique ID.
 */
            internal const int ASSIGNMENT_TASK_UNIQUEID = 4;

            /**
 * Resource unique ID.
 */
            internal const int ASSIGNMENT_RESOURCE_UNIQUEID = 8;

            /**
 * Assignment units.
 */
            internal const int ASSIGNMENT_UNITS = 12;

            /**
 * Assignment work.
 */
            internal const int ASSIGNMENT_WORK = 20;

            /**
 * Actual work.
 */
            internal const int ASSIGNMENT_ACTUAL_WORK = 28;

            /**
 * Regular work.
 */
            internal const int ASSIGNMENT_REGULAR_WORK = 36;

            /**
 * Remaining work.
 */
            internal const int ASSIGNMENT_REMAINING_WORK = 44;

            /**
 * Assignment start date.
 */
            internal const int ASSIGNMENT_START = 52;

            /**
 * Assignment finish date.
 */
            internal const int ASSIGNMENT_FINISH = 56;

            /**
 * Assignment resume date.
 */
            internal const int ASSIGNMENT_RESUME_DATE = 60;

            /**
 * Assignment cost.
 */
            internal const int ASSIGNMENT_COST = 68;

            /**
 * Actual cost.
 */
            internal const int ASSIGNMENT_ACTUAL_COST = 76;

            /**
 * Assignment stop date.
 */
            internal const int ASSIGNMENT_STOP_DATE = 104;

            //
            // Resource data
            //
            /**
 * Unique id for the resource var file matches resource unique id in the
 * Project 9 file.
 */
            internal const int RESOURCE_UNIQUE_ID = 4;

            /**
 * Unique id for the resource var file matches resource id in the Project 9
 * file.
 */
            internal const int RESOURCE_ID = 0;

            /**
 * Resource accrue at.
 */
            internal const int RESOURCE_ACCRUE_AT = 80;

            /**
 * Resource actual cost.
 */
            internal const int RESOURCE_ACTUAL_COST = 32;

            /**
 * Resource actual overtime cost.
 */
            internal const int RESOURCE_ACTUAL_OVERTIME_COST = 138;

            /**
 * Resource actual work.
 */
            internal const int RESOURCE_ACTUAL_WORK = 56;

            /**
 * Resource available from.
 */
            internal const int RESOURCE_AVAILABLE_FROM = 158;

            /**
 * Resource available to.
 */
            internal const int RESOURCE_AVAILABLE_TO = 162;

            /**
 * Resource baseline cost.
 */
            internal const int RESOURCE_BASELINE_COST = 148;

            /**
 * Resource baseline work.
 */
            internal const int RESOURCE_BASELINE_WORK = 68;

            /**
 * Resource cost.
 */
            internal const int RESOURCE_COST = 40;

            /**
 * Resource cost per use.
 */
            internal const int RESOURCE_COST_PER_USE = 72;

            /**
 * Resource max units in percent.
 */
            internal const int RESOURCE_MAX_UNITS = 8;

            /**
 * Resource overtime cost.
 */
            internal const int RESOURCE_OVERTIME_COST = 130;

            /**
 * Resource overtime rate.
 */
            internal const int RESOURCE_OVERTIME_RATE = 24;

            /**
 * Resource overtime work.
 */
            internal const int RESOURCE_OVERTIME_WORK = 122;

            /**
 * Resource peak work.
 */
            internal const int RESOURCE_PEAK = 98;

            /**
 * Resource regular work.
 */
            internal const int RESOURCE_REGULAR_WORK = 106;

            /**
 * Resource remaining cost.
 */
            internal const int RESOURCE_REMAINING_COST = 82;

            /**
 * Resource remaining overtime cost.
 */
            internal const int RESOURCE_REMAINING_OVERTIME_COST = 146;

            /**
 * Resource remaining work.
 */
            internal const int RESOURCE_REMAINING_WORK = 90;

            /**
 * Resource standard rate.
 */
            internal const int RESOURCE_STANDARD_RATE = 16;

            /**
 * Resource standard rate unit.
 */
            internal const int RESOURCE_STANDARD_RATE_UNITS = 166;

            /**
 * Resource type.
 */
            internal const int RESOURCE_TYPE = 170;

            /**
 * Resource work.
 */
            internal const int RESOURCE_WORK = 48;

            //
            // Task data
            //
            /**
 * Task actual cost.
 */
            internal const int TASK_ACTUAL_COST = 40;

            /**
 * Task actual duration.
 */
            internal const int TASK_ACTUAL_DURATION = 80;

            /**
 * Task actual finish.
 */
            internal const int TASK_ACTUAL_FINISH = 124;

            /**
 * Task actual start.
 */
            internal const int TASK_ACTUAL_START = 120;

            /**
 * Task actual work.
 */
            internal const int TASK_ACTUAL_WORK = 16;

            /**
 * Task calendar.
 */
            internal const int TASK_CALENDAR = 178;

            /**
 * Task constraint date.
 */
            internal const int TASK_CONSTRAINT_DATE = 66;

            /**
 * Task constraint type.
 */
            internal const int TASK_CONSTRAINT_TYPE = 64;

            /**
 * Task cost.
 */
            internal const int TASK_COST = 32;

            /**
 * Task created.
 */
            internal const int TASK_CREATED = 128;

            /**
 * Task deadline.
 */
            internal const int TASK_DEADLINE = 182;

            /**
 * Task duration.
 */
            internal const int TASK_DURATION = 84;

            /**
 * Task duration units.
 */
            internal const int TASK_DURATION_UNITS = 164;

            /**
 * Task early finish.
 */
            internal const int TASK_EARLY_FINISH = 108;

            /**
 * Task early start.
 */
            internal const int TASK_EARLY_START = 104;

            /**
 * Task finish slack.
 */
            internal const int TASK_FINISH_SLACK = 190;

            /**
 * Task fixed cost.
 */
            internal const int TASK_FIXED_COST = 48;

            /**
 * Task fixed cost accrual.
 */
            internal const int TASK_FIXED_COST_ACCRUAL = 166;

            /**
 * Task free slack.
 */
            internal const int TASK_FREE_SLACK = 74;

            /**
 * Task ID.
 */
            internal const int TASK_ID = 0;

            /**
 * Task late finish.
 */
            internal const int TASK_LATE_FINISH = 116;

            /**
 * Task late start.
 */
            internal const int TASK_LATE_START = 112;

            /**
 * Task leveling delay.
 */
            internal const int TASK_LEVELING_DELAY = 70;

            /**
 * Task leveling delay units.
 */
            internal const int TASK_LEVELING_DELAY_UNITS = 162;

            /**
 * Task outline level.
 */
            internal const int TASK_OUTLINE_LEVEL = 172;

            /**
 * Task parent.
 */
            internal const int TASK_PARENT = 142;

            /**
 * Task percent complete.
 */
            internal const int TASK_PERCENT_COMPLETE = 92;

            /**
 * Task percent work complete.
 */
            internal const int TASK_PERCENT_WORK_COMPLETE = 94;

            /**
 * Task priority.
 */
            internal const int TASK_PRIORITY = 78;

            /**
 * Task remaining cost.
 */
            internal const int TASK_REMAINING_COST = 56;

            /**
 * Task remaining duration.
 */
            internal const int TASK_REMAINING_DURATION = 88;

            /**
 * Task remaining work.
 */
            internal const int TASK_REMAINING_WORK = 24;

            /**
 * Task resume date.
 */
            internal const int TASK_RESUME = 132;

            /**
 * Task scheduled duration.
 */
            internal const int TASK_SCHEDULED_DURATION = 84;

            /**
 * Task scheduled finish.
 */
            internal const int TASK_SCHEDULED_FINISH = 100;

            /**
 * Task scheduled start.
 */
            internal const int TASK_SCHEDULED_START = 96;

            /**
 * Task summary flag.
 */
            internal const int TASK_SUMMARY = 169;

            /**
 * Task start.
 */
            internal const int TASK_START = 174;

            /**
 * Task start slack.
 */
            internal const int TASK_START_SLACK = 186;

            /**
 * Task stop.
 */
            internal const int TASK_STOP = 136;

            /**
 * Task type.
 */
            internal const int TASK_TYPE = 140;

            /**
 * Task unique ID.
 */
            internal const int TASK_UNIQUE_ID = 4;

            /**
 * Task work.
 */
            internal const int TASK_WORK = 8;
        }
    }
}
