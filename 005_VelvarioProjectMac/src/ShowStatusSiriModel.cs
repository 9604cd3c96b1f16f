/*
 * Builds the text that answers a Siri project-status request for an MPP file. The constructor
 * copies the intent's seven field choices into flags. CustomResponseMessage reads the task with
 * UniqueID 0 and appends one line for each chosen field, using GetStringValue for durations and
 * work, GetProjectDateFormat for dates and TryGetCurrencySymbol for the name of the cost's
 * currency. IsEmptyProject and GetLateTasks look at every other task in the file.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Intents;
using ValdeTra.Mpp;
using System.Threading.Tasks;
using GalraNo;

namespace Velvario.ProjectMac
{
	public class ShowStatusSiriModel
	{
		/// <summary>
		/// Each flag is true when the intent asked for that figure. The constructor sets them once
		/// and the rest of the class only reads them.
		/// </summary>
		bool isDurationCheck;
		bool isFinishDateFieldCheck;
		bool isStartDateFieldCheck;
		bool isWorkFieldCheck;
		bool isCostFieldCheck;
		bool isPercentCompleteFieldCheck;
		bool isRemainingisDurationCheck;

		public ShowStatusSiriModel(ShowProjectStatusIntent intent)
		{ 
			isDurationCheck           = (bool)intent.GetDuration;
			isFinishDateFieldCheck    = (bool)intent.GetFinishDate;
			isStartDateFieldCheck     = (bool)intent.GetStartDate;
			isWorkFieldCheck          = (bool)intent.GetWork;
			isCostFieldCheck          = (bool)intent.GetCost;
			isPercentCompleteFieldCheck   = (bool)intent.GetPercentComplete;
			isRemainingisDurationCheck    = (bool)intent.GetRemainingDuration;
		}

		/// <summary>
		/// True when at least one figure was requested. With none requested, CustomResponseMessage
		/// returns an empty string.
		/// </summary>
		public bool CheckFieldsSelection()
		{
			return isDurationCheck || isFinishDateFieldCheck || isStartDateFieldCheck || isWorkFieldCheck
				|| isCostFieldCheck || isPercentCompleteFieldCheck || isRemainingisDurationCheck;
		}

		/// <summary>
		/// Lines come out in a fixed order: duration, start, finish, work, cost, remaining
		/// duration, percent complete. Each line starts with a newline and ends with a full stop,
		/// so any result that isn't empty begins with a line break.
		/// </summary>
		public string CustomResponseMessage(ValdeTra.Mpp.MPPFile file)
		{
			ValdeTra.Mpp.Task mainTask = file.getTaskByUniqueID(0);
			StringBuilder stringBuilder = new StringBuilder("");
            string ISOCurrencySymbol = file.CurrencySettings.getCurrencyName();
            // The currency lookup runs once, before any line is built. When no region uses the ISO
            // code, the cost line prints the code itself.
            bool showCurrencySymbol = TryGetCurrencySymbol(ISOCurrencySymbol, out string currencySymbol);
			
			if (isDurationCheck) {
				stringBuilder.Append("\nDuration: " + GetStringValue(mainTask, Column.TASK_DURATION) + ".");
			}
			if (isStartDateFieldCheck) {
				stringBuilder.Append("\nStart: " + mainTask.Start.Date.ToString(GetProjectDateFormat(mainTask)) + ".");
			}
			if (isFinishDateFieldCheck) {
				stringBuilder.Append("\nFinish: " + mainTask.Finish.Date.ToString(GetProjectDateFormat(mainTask)) + ".");
			}
			if (isWorkFieldCheck) {
				stringBuilder.Append("\nWork: " + GetStringValue(mainTask, Column.TASK_WORK) + ".");
			}
            if(isCostFieldCheck)
            {
                // The file's currency format is cloned before its symbol is blanked, so the format
                // object held by the file keeps its symbol. The amount keeps the project's
                // grouping and decimals, and the currency name is appended after it.
                System.Globalization.NumberFormatInfo g = (System.Globalization.NumberFormatInfo)file.CurrencyFormat.Clone();
                g.CurrencySymbol = "";
                string cost = mainTask.Cost.Cost.ToString("C", g);

                // The plural s is added only for amounts above 1, and only to a looked-up currency
                // name. An amount of 1 or 0.5 gets no s, 2.5 gets one, and an ISO-code fallback
                // never does.
                var isMoreThanOne = mainTask.Cost.Cost > 1;
                stringBuilder.Append("\nCost: " + cost + " "
                + (showCurrencySymbol ? currencySymbol + (isMoreThanOne ? "s" : "") : ISOCurrencySymbol) + ".");
            }
			if(isRemainingisDurationCheck) {
				stringBuilder.Append("\nRemaining Duration: " + GetStringValue(mainTask, Column.TASK_REMAINING_DURATION) + ".");
			}
			if (isPercentCompleteFieldCheck) {
				stringBuilder.Append("\nPercent Complete: " + mainTask.PercentComplete + ".");
			}

			return stringBuilder.ToString();
		}


		/// <summary>
		/// Returns a fixed English long-date pattern and adds a time part only when the project's
		/// default date pattern has a time. That pattern is the entry in OptionsViewDate.Patterns
		/// keyed by OptionsViewDate.Default.
		/// </summary>
		public string GetProjectDateFormat(ValdeTra.Mpp.Task mainTask)
		{
		string fullDateTimeFormat = "dddd, dd MMMM yyyy HH:mm tt";
				string fullDateFormat = "dddd, dd MMMM yyyy";

				bool hasTime = (((ValdeTra.Support.Collections.SortedList<object, object>)mainTask.ParentFile.OptionsViewDate.Patterns)[mainTask.ParentFile.OptionsViewDate.Default] as ValdeTra.Mpp.DateFormat).HasTime;

				if (!hasTime)
					return fullDateFormat;
				else
					return fullDateTimeFormat;
		}

		/// <summary>
		/// The out value is the English currency name, not a symbol. It comes from the region of
		/// the first specific culture whose ISO currency code matches. Neutral cultures are
		/// skipped, and cultures whose name RegionInfo rejects are caught and dropped. Returns
		/// false, with symbol null, when nothing matches.
		/// </summary>
		public bool TryGetCurrencySymbol(string ISOCurrencySymbol, out string symbol)
		{
			symbol = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures)
				.Where(culture => !culture.IsNeutralCulture)
				.Select(culture => {
					try
					{
						return new System.Globalization.RegionInfo(culture.Name);
					}
					catch
					{
						return null;
					}
				})
				.Where(regionInfo => regionInfo != null && regionInfo.ISOCurrencySymbol == ISOCurrencySymbol)
				.Select(regionInfo => regionInfo.CurrencyEnglishName)
				.FirstOrDefault();
			return symbol != null;
		}

		/// <summary>
		/// Returns the field's text, a space, and an English unit word. The word is singular only
		/// when the numeric value is exactly 1: with DAYS, 1 gives day while 0 or 1.5 give days.
		/// PERCENT appends %, and any unit not listed falls back to day or days.
		/// </summary>
		public static string GetStringValue(ValdeTra.Mpp.Task mainTask, int fieldType)
		{
			StringBuilder builder = new StringBuilder();
			decimal value = 0;
			TimeUnitsEnum timeUnit = 0;

			switch (fieldType)
			{
				case Column.TASK_DURATION:
					builder.Append(mainTask.Duration.GetDurationAsString());
					value = mainTask.Duration.Duration;
					timeUnit = mainTask.Duration.Type;
					break;
				case Column.TASK_REMAINING_DURATION:
					builder.Append(mainTask.RemainingDuration.GetDurationAsString());
					value = mainTask.RemainingDuration.Duration;
					timeUnit = mainTask.RemainingDuration.Type;
					break;
				case Column.TASK_WORK:
					builder.Append(mainTask.Work.GetWorkAsString());
					value = mainTask.Work.Work;
					timeUnit = mainTask.Work.Type;
					break;
				// For any other fieldType, nothing comes before the space and value stays 0, so a
				// chosen unit word is plural.
				default:
					break;
			}

			builder.Append(" ");
			switch ((int)timeUnit)
			{
				case (int)TimeUnitsEnum.MINUTES:
				case (int)TimeUnitsEnum.ELAPSED_MINUTES:
					if (value == 1)
					{
						builder.Append("minute");
					}
					else
					{
						builder.Append("minutes");
					}
					break;
				case (int)TimeUnitsEnum.HOURS:
				case (int)TimeUnitsEnum.ELAPSED_HOURS:
					if (value == 1)
					{
						builder.Append("hour");
					}
					else
					{
						builder.Append("hours");
					}
					break;
				case (int)TimeUnitsEnum.DAYS:
				case (int)TimeUnitsEnum.ELAPSED_DAYS:
					if (value == 1)
					{
						builder.Append("day");
					}
					else
					{
						builder.Append("days");
					}
					break;
				case (int)TimeUnitsEnum.WEEKS:
				case (int)TimeUnitsEnum.ELAPSED_WEEKS:
					if (value == 1)
					{
						builder.Append("week");
					}
					else
					{
						builder.Append("weeks");
					}
					break;
				case (int)TimeUnitsEnum.MONTHS:
				case (int)TimeUnitsEnum.ELAPSED_MONTHS:
					if (value == 1)
					{
						builder.Append("month");
					}
					else
					{
						builder.Append("months");
					}
					break;
				case (int)TimeUnitsEnum.YEARS:
				case (int)TimeUnitsEnum.ELAPSED_YEARS:
					if (value == 1)
					{
						builder.Append("year");
					}
					else
					{
						builder.Append("years");
					}
					break;
				case (int)TimeUnitsEnum.PERCENT:
					builder.Append("%");
					break;
				default:
					if (value == 1)
					{
						builder.Append("day");
					}
					else
					{
						builder.Append("days");
					}
					break;
			}

			// Every question mark is removed from the finished text, including any in the
			// library's duration string.
			builder.Replace("?", "");
			return builder.ToString();
		}

		/// <summary>
		/// Counts as empty: a null file, a file whose only task is UniqueID 0, or any exception
		/// while reading the tasks.
		/// </summary>
		public static bool IsEmptyProject(MPPFile mppFile)
		{
			try 
			{
				if (mppFile == null) 
					return true;
				var tasks = mppFile.GetAllTasks().Cast<ValdeTra.Mpp.Task>().Where(
					(task) => task.UniqueID != 0).ToArray();
				if (tasks.Length == 0)
					return true;
				return false;
			}
			catch (Exception)
			{
				return true;
			}
		}

		/// <summary>
		/// Keeps tasks other than UniqueID 0 that aren't null placeholders and whose status is
		/// LATE.
		/// </summary>
		public ValdeTra.Mpp.Task[] GetLateTasks(ValdeTra.Mpp.MPPFile mppFile)
		{
			var tasks = mppFile.GetAllTasks().Cast<ValdeTra.Mpp.Task>().Where(
				(task) => task.UniqueID != 0 && !task.IsNull && task.Status.StatusType == MPPStatusTypeEnum.LATE
			).ToArray();
			return tasks;
		}
	}
}
