/*
 * Turns a list of MPXCalendar entries into display strings and finds where the current calendar
 * sits in that list. Entries with a null name are skipped and do not advance the index, so
 * SelectedCalendar matches positions in calendars. It stays 0 when no UniqueID equals
 * CurrentCalendar.
 */
using System;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;

namespace Velvario.HPV_Solo.Screens.Calendar
{
	public class CalendarTimescale
	{
		private string m_Cal_None = "None";
		private string m_Cal_Standard = "Standard";
		private string m_Cal_NightShift = "Night Shift";
		private string m_Cal_24Hours = "24 Hours";
		private string m_ProjCal = "Project Calendar";
		private ArrayList calendars = new ArrayList();
		public int SelectedCalendar;

		public CalendarTimescale (ArrayList Calendars, int ProjectCalendar, int CurrentCalendar)
		{
			string name;
			int index = 0;
			foreach (MPXCalendar calendar in Calendars)
			{
				if (calendar.Name != null)
				{
					name = calendar.Name.Trim();
					// The built-in names are replaced by the matching m_Cal_ field.
					if (name == "None")
					{
						name = this.m_Cal_None;
					}
					else
					{
						if (name == "Standard")
						{
							name = this.m_Cal_Standard;
						}
						else
						{
							if (name == "Night Shift")
							{
								name = this.m_Cal_NightShift;
							}
							else
							{
								if (name == "24 Hours")
								{
									name = this.m_Cal_24Hours;
								}
							}
						}
					}
					// The project calendar gets a suffix, for example "Standard (Project
					// Calendar)".
					calendars.Add(name + ((calendar.UniqueID == ProjectCalendar) ? (" (" + this.m_ProjCal) + ")" : ""));
					if (calendar.UniqueID == CurrentCalendar)
					{
						SelectedCalendar = index;
					}
					index++;
				}
			}
		}
	}
}
