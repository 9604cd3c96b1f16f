/*
 * The available chart kinds, Bar, Column, Line and Pie, numbered from zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
	public enum ChartTypes
	{
		Bar,
		Column,
		Line,
		Pie
	}
}
