using System;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;

namespace Velvario.HPV_Solo.Screens.Calendar
{
	/// <summary>
	/// Builds display names for calendars in list order and marks the project calendar.
	/// </summary>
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
			string m_Cal;
			int num2 = 0;
			foreach (MPXCalendar calendar in Calendars)
			{
				// Unnamed calendars are skipped and do not count toward the index.
				bool flag = (calendar.Name == null);
				if (!flag)
				{
					m_Cal = calendar.Name.Trim();
					bool flag2 = m_Cal == "None";
					if (flag2)
					{
						m_Cal = this.m_Cal_None;
					}
					else
					{
						bool flag3 = m_Cal == "Standard";
						if (flag3)
						{
							m_Cal = this.m_Cal_Standard;
						}
						else
						{
							bool flag4 = m_Cal == "Night Shift";
							if (flag4)
							{
								m_Cal = this.m_Cal_NightShift;
							}
							else
							{
								bool flag5 = m_Cal == "24 Hours";
								if (flag5)
								{
									m_Cal = this.m_Cal_24Hours;
								}
							}
						}
					}
					calendars.Add((object)(m_Cal + ((calendar.UniqueID == ProjectCalendar) ? (" (" + this.m_ProjCal) + ")" : "")));
					bool flag6 = calendar.UniqueID == CurrentCalendar;
					if (flag6)
					{
						// Position of the current calendar within the named calendars only; it
						// stays 0 when there is no match.
						SelectedCalendar = num2;
					}
					num2++;
				}
			}
		}
	}
}
