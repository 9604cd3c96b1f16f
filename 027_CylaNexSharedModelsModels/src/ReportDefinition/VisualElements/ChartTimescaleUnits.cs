/*
 * Chart timescale units, ordered from the smallest, Minutes, to the largest, Years.
 */
using System.Diagnostics.CodeAnalysis;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
	public enum ChartTimescaleUnits
	{
		Minutes,
		Hours,
		Days,
		Weeks,
		ThirdsOfMonth,
		Months,
		Quarters,
		HalfYears,
		Years
	}
}
