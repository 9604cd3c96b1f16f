/*
 * Flattens a ProgressLines object's nested settings into one flat set of properties and writes
 * them back. GetModel reads each section (always-display-current, recurring intervals, date list,
 * relation, type, line style, date display) into the model. SetValuesFromModelToProgressLines
 * builds a new ProgressLines for the given MPPFile and writes the same properties back into the
 * matching nested sections. The date list is copied into a new list when read, but the model's
 * list instance is assigned directly when written back.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac.Dialogs.ProgressLinesDialog
{
	/// <summary>
	/// Each property copies one setting from a ProgressLines sub-object, named as section plus
	/// member, for example RecurringIntervalWeeklyEvery for
	/// ProgressLinesRecurringInterval.IntervalWeekly.Every.
	/// </summary>
	public class ProgressLinesModel
	{
        /// <summary>
        /// Status flag and chosen value of the always-display-current section.
        /// </summary>
        public bool AlwaysDisplayCurrentStatus { get; set; }
        public ProgressLinesAlwaysDisplayCurrent.ValueEnum AlwaysDisplayCurrentValue { get; set; }
        /// <summary>
        /// Status flag and recurrence kind of the recurring-interval section. The daily, weekly and
        /// monthly groups that follow each keep their own settings.
        /// </summary>
        public bool RecurringIntervalStatus { get; set; }
        public ProgressLinesRecurringIntervals.RecurringValueEnum RecurringIntervalValue { get;set;}
        public ProgressLinesRecurringIntervals.EveryEnum RecurringIntervalDailyEvery { get; set; }
        public ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum RecurringIntervalDailyDay { get; set; }
        public ProgressLinesRecurringIntervals.EveryEnum RecurringIntervalWeeklyEvery { get; set; }
        /// <summary>
        /// One flag per weekday for the weekly recurrence, copied one to one with
        /// IntervalWeekly.Sun through Sat.
        /// </summary>
        public bool RecurringIntervalWeeklySun { get; set; }
        public bool RecurringIntervalWeeklyMon { get; set; }
        public bool RecurringIntervalWeeklyTue { get; set; }
        public bool RecurringIntervalWeeklyWed { get; set; }
        public bool RecurringIntervalWeeklyThu { get; set; }
        public bool RecurringIntervalWeeklyFri { get; set; }
        public bool RecurringIntervalWeeklySat { get; set; }
        public ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum RecurringIntervalMonthlyValue { get; set; }
        /// <summary>
        /// A plain int copied as is; nothing in this class checks its range.
        /// </summary>
        public int RecurringIntervalMonthlyDayValue { get; set; }
        public ProgressLinesRecurringIntervals.EveryEnum RecurringIntervalMonthlyDayEvery { get; set; }
        public ProgressLinesRecurringIntervals.EveryEnum RecurringIntervalMonthlyEvery { get; set; }
        public ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum RecurringIntervalMonthlyWhen { get; set; }
        public ProgressLinesRecurringIntervals.RecurringMonthly.TypeEnum RecurringIntervalMonthlyType { get; set; }
        /// <summary>
        /// Where the recurrence begins, plus the custom date stored with it.
        /// </summary>
        public ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum RecurringIntervalBeginAtBegin { get; set; }
        public DateTime RecurringIntervalBeginAtDateCustom { get; set; }
        public bool DateListStatus { get; set; }
        /// <summary>
        /// In GetModel this always gets a new list, empty when the source list is null. The same
        /// instance is handed to the ProgressLines built by SetValuesFromModelToProgressLines.
        /// </summary>
        public ArrayList DateList { get; set; }
        public ProgressLinesRelationTo.ValueEnum RelationToValue { get; set; }
        public ProgressLinesType.TypeEnum Type { get; set; }
        /// <summary>
        /// The line-style members come in pairs: one for the current progress line and one for all
        /// other lines.
        /// </summary>
        public ProgressLinesLineStyle.LineDashStyleEnum LineStyleLineTypeCurrent { get; set; }
        public ProgressLinesLineStyle.LineDashStyleEnum LineStyleLineTypeAllOther { get; set; }
        /// <summary>
        /// Colors and point shapes are plain ints, copied unchanged in both directions.
        /// </summary>
        public int LineStyleLineColorCurrent { get; set; }
        public int LineStyleLineColorAllOther { get; set; }
        public int LineStyleLinePointColorCurrent { get; set; }
        public int LineStyleLinePointColorAllOther { get; set; }
        public int LineStyleLinePointShapeCurrent { get; set; }
        public int LineStyleLinePointShapeAllOther { get; set; }
        /// <summary>
        /// Whether date labels are shown, the display value, and the font used for them.
        /// </summary>
        public bool DateDisplayShow { get; set; }
        public int DateDisplayValue { get; set; }
        public MPPFont DateDisplayLabel { get; set; }
        /// <summary>
        /// GetModel does not read this property, so a model from GetModel keeps false here unless a
        /// caller sets it. SetValuesFromModelToProgressLines writes it to
        /// ProgressLinesLineStyle.ColorRGB.
        /// </summary>
        public bool ColorRGB { get; set; }

        /// <summary>
        /// Every sub-object is dereferenced, so progressLines and each section it exposes must be
        /// non-null. Only the date list is copied into a new collection; all other values are
        /// assigned as read.
        /// </summary>
        public static ProgressLinesModel GetModel(ProgressLines progressLines)
        {
            var progressLinesModel = new ProgressLinesModel
            {
                AlwaysDisplayCurrentStatus = progressLines.ProgressLinesAlwaysDisplayCurrent.Status,
                AlwaysDisplayCurrentValue = progressLines.ProgressLinesAlwaysDisplayCurrent.Value,
                RecurringIntervalStatus = progressLines.ProgressLinesRecurringInterval.Status,
                RecurringIntervalValue = progressLines.ProgressLinesRecurringInterval.Value,
                RecurringIntervalDailyEvery = progressLines.ProgressLinesRecurringInterval.IntervalDaily.Every,
                RecurringIntervalDailyDay = progressLines.ProgressLinesRecurringInterval.IntervalDaily.Day,
                RecurringIntervalWeeklyEvery = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every,
                RecurringIntervalWeeklySun = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun,
                RecurringIntervalWeeklyMon = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon,
                RecurringIntervalWeeklyTue = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue,
                RecurringIntervalWeeklyWed = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed,
                RecurringIntervalWeeklyThu = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu,
                RecurringIntervalWeeklyFri = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri,
                RecurringIntervalWeeklySat = progressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat,
                RecurringIntervalMonthlyValue = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value,
                RecurringIntervalMonthlyDayValue = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue,
                RecurringIntervalMonthlyDayEvery = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery,
                RecurringIntervalMonthlyEvery = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every,
                RecurringIntervalMonthlyWhen = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.When,
                RecurringIntervalMonthlyType = progressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type,
                RecurringIntervalBeginAtBegin = progressLines.ProgressLinesRecurringInterval.BeginAt.Begin,
                RecurringIntervalBeginAtDateCustom = progressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom,
                DateListStatus =  progressLines.ProgressLinesDateList.Status,
                DateList = GetDateList(progressLines.ProgressLinesDateList.List),
                RelationToValue = progressLines.ProgressLinesRelationTo.Value,
                Type = progressLines.ProgressLinesType.Type,
                LineStyleLineTypeCurrent = progressLines.ProgressLinesLineStyle.LineTypeCurrent,
                LineStyleLineTypeAllOther = progressLines.ProgressLinesLineStyle.LineTypeAllOther,
                LineStyleLineColorCurrent = progressLines.ProgressLinesLineStyle.LineColorCurrent,
                LineStyleLineColorAllOther = progressLines.ProgressLinesLineStyle.LineColorAllOther,
                LineStyleLinePointColorCurrent = progressLines.ProgressLinesLineStyle.LinePointColorCurrent,
                LineStyleLinePointColorAllOther = progressLines.ProgressLinesLineStyle.LinePointColorAllOther,
                LineStyleLinePointShapeCurrent = progressLines.ProgressLinesLineStyle.LinePointShapeCurrent,
                LineStyleLinePointShapeAllOther = progressLines.ProgressLinesLineStyle.LinePointShapeAllOther,
                DateDisplayShow = progressLines.ProgressLinesDateDisplay.Show,
                DateDisplayValue = progressLines.ProgressLinesDateDisplay.Value,
                DateDisplayLabel = progressLines.ProgressLinesDateDisplay.Label
            };
                  
            return progressLinesModel;
        }

        /// <summary>
        /// Starts from new ProgressLines(file), so any member the model does not cover keeps
        /// whatever that constructor sets. Every section is dereferenced, so model must be non-null
        /// and the new object must expose all its sub-objects.
        /// </summary>
        public static ProgressLines SetValuesFromModelToProgressLines(ProgressLinesModel model, MPPFile file)
        {
            ProgressLines resultProgressLines = new ProgressLines(file);

            resultProgressLines.ProgressLinesAlwaysDisplayCurrent.Status = model.AlwaysDisplayCurrentStatus;
            resultProgressLines.ProgressLinesAlwaysDisplayCurrent.Value = model.AlwaysDisplayCurrentValue;
            resultProgressLines.ProgressLinesRecurringInterval.Status = model.RecurringIntervalStatus;
            resultProgressLines.ProgressLinesRecurringInterval.Value = model.RecurringIntervalValue;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Every= model.RecurringIntervalDailyEvery;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Day= model.RecurringIntervalDailyDay;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every= model.RecurringIntervalWeeklyEvery;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun= model.RecurringIntervalWeeklySun;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon= model.RecurringIntervalWeeklyMon;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue= model.RecurringIntervalWeeklyTue;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed= model.RecurringIntervalWeeklyWed;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu= model.RecurringIntervalWeeklyThu;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri= model.RecurringIntervalWeeklyFri;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat= model.RecurringIntervalWeeklySat;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value= model.RecurringIntervalMonthlyValue;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue= model.RecurringIntervalMonthlyDayValue;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery= model.RecurringIntervalMonthlyDayEvery;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every= model.RecurringIntervalMonthlyEvery;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When= model.RecurringIntervalMonthlyWhen;
            resultProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type= model.RecurringIntervalMonthlyType;
            resultProgressLines.ProgressLinesRecurringInterval.BeginAt.Begin= model.RecurringIntervalBeginAtBegin;
            resultProgressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom= model.RecurringIntervalBeginAtDateCustom;

            resultProgressLines.ProgressLinesDateList.Status = model.DateListStatus;
            // Assigned by reference, so later changes to model.DateList also show up in the
            // returned ProgressLines.
            resultProgressLines.ProgressLinesDateList.List = model.DateList;

            resultProgressLines.ProgressLinesRelationTo.Value = model.RelationToValue;
            resultProgressLines.ProgressLinesType.Type = model.Type;
            resultProgressLines.ProgressLinesLineStyle.LineTypeCurrent = model.LineStyleLineTypeCurrent;
            resultProgressLines.ProgressLinesLineStyle.LineTypeAllOther = model.LineStyleLineTypeAllOther;

            resultProgressLines.ProgressLinesLineStyle.LineColorCurrent = model.LineStyleLineColorCurrent;
            resultProgressLines.ProgressLinesLineStyle.LineColorAllOther = model.LineStyleLineColorAllOther;

            resultProgressLines.ProgressLinesLineStyle.LinePointColorCurrent = model.LineStyleLinePointColorCurrent;
            resultProgressLines.ProgressLinesLineStyle.LinePointColorAllOther = model.LineStyleLinePointColorAllOther;

            resultProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = model.LineStyleLinePointShapeCurrent;
            resultProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = model.LineStyleLinePointShapeAllOther;
            resultProgressLines.ProgressLinesDateDisplay.Show = model.DateDisplayShow;
            resultProgressLines.ProgressLinesDateDisplay.Value = model.DateDisplayValue;
            resultProgressLines.ProgressLinesDateDisplay.Label = model.DateDisplayLabel;

            // Written last and from the model alone, because GetModel never fills this property
            // from the source.
            resultProgressLines.ProgressLinesLineStyle.ColorRGB = model.ColorRGB;
            return resultProgressLines;
        }

        /// <summary>
        /// Always returns a non-null list: a null input gives an empty list, and otherwise each
        /// element is added in order. For example, a source with three dates gives a new
        /// three-element list holding the same three objects.
        /// </summary>
        private static ArrayList GetDateList(ArrayList datesList)
        {
            var resArrayList = new ArrayList();
            if (null != datesList)
            {
                // The cast to List<object> only works if datesList is a List<object> at run time;
                // otherwise it throws InvalidCastException.
                foreach (object date in (System.Collections.Generic.List<object>)datesList)
                {
                    resArrayList.Add(date);
                }
            }

            return resArrayList;
        }
    }
}
