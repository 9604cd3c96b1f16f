/*
 * Horizontal alignment options Left, Center and Right, numbered from zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
	public enum Alignment
	{
		Left,
		Center,
		Right
	}
}
