/*
 * Holds one agile sprint: its position, unique id, title, guid, and start, finish and duration
 * values. Equality and hashing use only Index, UniqueId and Title, so two sprints with different
 * dates or guids still compare equal. Clone builds new date and duration objects from the current
 * values and keeps the same guid.
 */
using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.mpp.Agile
{
    public sealed class Sprint
    {
        public int Index { get; internal set; }
        public int UniqueId { get; internal set; }
        public string Title { get; set; }
        public Guid Guid { get; internal set; }

        public MPPDate Start { get; set; }
        public MPPDate Finish { get; set; }
        public MPPDuration Duration { get; set; }

        /// <summary>
        /// Passing a guid keeps an existing identity, as Clone does; omitting it generates a new
        /// random guid.
        /// </summary>
        internal Sprint(
            int index, 
            int id, 
            string title, 
            MPPDate start,
            MPPDate finish,
            MPPDuration duration,
            Guid? guid = null)
        {
            Index = index;
            UniqueId = id;
            SetTitle(title);
            SetStart(start);
            SetFinish(finish);
            SetDuration(duration);

            if (!guid.HasValue)
                Guid = Guid.NewGuid();
            else
                Guid = guid.Value;
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetStart(MPPDate start)
        {
            Start = start;
        }

        public void SetFinish(MPPDate finish)
        {
            Finish = finish;
        }

        public void SetDuration(MPPDuration duration)
        {
            Duration = duration;
        }

        /// <summary>
        /// Compares by value rather than by reference: two nulls are equal, and exactly one null is
        /// not. The "is null" tests avoid calling this operator recursively.
        /// </summary>
        public static bool operator ==(Sprint s1, Sprint s2)
        {
            if (s1 is null && s2 is null) return true;
            if (s1 is null || s2 is null) return false;

            return s1.Index == s2.Index
              && s1.UniqueId == s2.UniqueId
              && s1.Title == s2.Title;
        }

        public static bool operator !=(Sprint s1, Sprint s2)
        {
            return !(s1 == s2);
        }

        public override bool Equals(object obj)
        {
            // For an argument that is not a Sprint this falls back to object reference equality,
            // which is false because that argument cannot be this instance.
            if (!(obj is Sprint))
                return base.Equals(obj);
            else
            {
                Sprint otherSprint = (Sprint)obj;
                return this == otherSprint;
            }
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as ==, so equal sprints get equal hashes; unchecked makes
            // the multiplication wrap on overflow even in a checked build.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + Index;
                hash = hash * 31 + UniqueId;
                hash = hash * 31 + (Title == null ? 0 : Title.GetHashCode());
                return hash;
            }
        }

        public override string ToString()
        {
            return Title;
        }

        public Sprint Clone()
        {
            // Start, Finish and Duration must be non-null; each is rebuilt from its parent file
            // and value, so the clone holds its own date and duration objects.
            Sprint clone = new Sprint(
                Index,
                UniqueId,
                Title,
                new MPPDate(Start.ParentFile, Start.Date),
                new MPPDate(Finish.ParentFile, Finish.Date),
                new MPPDuration(Duration.ParentFile, (decimal)Duration.MppValue, Duration.TypeAsInt),
                Guid);

            return clone;
        }
    }
}
