/*
 * Holds a leveling run's outcome: the saved delays, the per-task delay changes, and the new
 * project finish with its shift. It also turns them into a localized message. Changes are added
 * one per task during the run. SetFinish then drops zero changes, orders the rest by task ID and
 * recomputes Empty, so GetMessage reflects only tasks whose delay actually changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Extensions;

namespace ValdeTra.Mpp
{
    public class LevelingResult
    {
        /// <summary>
        /// Delays saved before leveling, shared with LevelingData so the changes can be measured
        /// against them.
        /// </summary>
        private Dictionary<Task, TimeSpan> store;
        /// <summary>
        /// Per task, the new delay minus the saved one.
        /// </summary>
        private Dictionary<Task, TimeSpan> items;
        private DateTime finishDate;
        private TimeSpan finishDelay;

        public bool Success { get; set; }
        public bool Empty { get; private set; }

        internal LevelingResult()
        {
            this.Success = true;
            this.items = new Dictionary<Task, TimeSpan>();
            this.SetEmpty(false);
        }

        internal void SetEmpty(bool empty = false)
        {
            // Empty is true when asked for or when there are no changes, so a run that moved
            // nothing reports that no leveling was needed.
            this.Empty = empty || this.items.Count == 0;
        }

        internal void SetFinish(DateTime finish, TimeSpan delay)
        {
            // Zero changes are dropped, and the rest are ordered by task ID before the dictionary
            // is rebuilt.
            this.items = this.items.Where(t => t.Value.Ticks != 0).OrderBy(t => t.Key.ID).ToDictionary(t => t.Key, t => t.Value);

            this.finishDate = finish;
            this.finishDelay = delay;

            this.SetEmpty();
        }

        internal void AddItem(Task task, TimeSpan span)
        {
            // Dictionary.Add throws if the same task is added twice.
            this.items.Add(task, span);
        }

        internal Dictionary<Task, TimeSpan> GetItems()
        {
            return this.items;
        }

        internal Dictionary<Task, TimeSpan> GetStore()
        {
            return this.store;
        }

        internal void SetStore(Dictionary<Task, TimeSpan> _store)
        {
            this.store = _store;
        }

        /// <summary>
        /// Failure takes precedence over the empty case. Otherwise there is one line per changed
        /// task, and the note with the finish shift and date is added only on request.
        /// </summary>
        public string GetMessage(Lang lang, bool includeNote = false)
        {
            var message = new System.Text.StringBuilder();

            if (!this.Success)
            {
                message.AppendLine(lang.ValueForKey("kResourceLveling_NoFixFound"));
                message.AppendLine(lang.ValueForKey("kResourceLveling_NoFixFound_Options"));
                message.AppendLine(lang.ValueForKey("kResourceLveling_NoFixFound_Option1"));
                message.AppendLine(lang.ValueForKey("kResourceLveling_NoFixFound_Option2"));

                return message.ToString();
            }


            if (this.Empty)
            {
                message.AppendLine(lang.ValueForKey("kResourceLveling_NoLevelingNeeded"));
                return message.ToString();
            }


            foreach (KeyValuePair<Task, TimeSpan> li in this.items)
            {
                message.AppendLine(string.Format(lang.ValueForKey("kResourceLveling_Results_Template"),
                    li.Value.ToString(lang).TrimEnd(), li.Key.ID, li.Key.Name));
            }

            if (!includeNote)
                return message.ToString();

            message.AppendLine();
            message.Append(this.GetMesssageNote(lang));

            return message.ToString();
        }

        public string GetMesssageNote(Lang lang)
        {
            return string.Format(lang.ValueForKey("kResourceLveling_Results_Note"), finishDelay.ToString(lang).TrimEnd(), finishDate.ToString());
        }
    }
}
