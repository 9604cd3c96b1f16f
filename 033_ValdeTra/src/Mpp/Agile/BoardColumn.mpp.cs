/*
 * Holds one board column's position, unique id, title, GUID and optional percent-complete value.
 * The setter keeps the percentage within 0 to 100, and equality is decided by index, unique id and
 * title only.
 */
using System;

namespace ValdeTra.src.mpp.Agile
{
    public sealed class BoardColumn
    {
        public int Index { get; internal set; }
        public int UniqueId { get; internal set; }
        public string Title { get; internal set; }
        public Guid Guid { get; internal set; }
        public short? PercentComplete { get; internal set; }
        public bool HasPercentComplete => PercentComplete != null;

        /// <summary>
        /// A new GUID is generated when none is passed, so columns built without one get distinct
        /// GUIDs. Percent complete starts unset.
        /// </summary>
        internal BoardColumn(int index, int uniqueId, string title, Guid? guid = null)
        {
            Index = index;
            UniqueId = uniqueId;

            SetTitle(title);
            SetPercentComplete(null);

            if (guid == null)
                Guid = System.Guid.NewGuid();
            else
                Guid = guid.Value;
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetPercentComplete(short? percentComplete)
        {
            // Out-of-range values are ignored and the old value is kept, so 150 changes nothing.
            // Null makes both lifted comparisons false, so it passes and clears the value.
            if (percentComplete < 0 || percentComplete > 100)
                return;

            PercentComplete = percentComplete;
        }

        public static bool operator ==(BoardColumn c1, BoardColumn c2)
        {
            if (ReferenceEquals(c1, c2))
                return true;
            if (ReferenceEquals(c1, null) || ReferenceEquals(c2, null))
                return false;

            // Guid and PercentComplete are not compared, so two columns with the same index,
            // unique id and title are equal even with different GUIDs.
            return c1.Index == c2.Index && c1.UniqueId == c2.UniqueId && c1.Title == c2.Title;
        }

        public static bool operator !=(BoardColumn c1, BoardColumn c2)
        {
            return !(c1 == c2);
        }

        public override bool Equals(object obj)
        {
            // Any non-BoardColumn argument, including null, falls back to the default reference
            // comparison.
            if (!(obj is BoardColumn))
                return base.Equals(obj);

            BoardColumn bc = (BoardColumn)obj;
            return (this == bc);
        }

        public override string ToString()
        {
            return Title;
        }

    }
}
