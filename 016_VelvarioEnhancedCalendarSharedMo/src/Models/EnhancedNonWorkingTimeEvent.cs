/*
 * Plain data for a non-working time event: an id, a title, a start and finish, and recurrence
 * fields that are all nullable and stay null when unset.
 */
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedNonWorkingTimeEvent
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime FinishDate { get; set; }
        public string? RecurrenceType { get; set; }
        public List<int>? ByDay { get; set; }
        public List<int>? ByPos { get; set; }
        public int? ByMonth { get; set; }
    }
}
