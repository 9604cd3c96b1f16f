/*
 * Wraps one string and prints it in square brackets, so "Duration" becomes "[Duration]".
 */
namespace ValdeTra.Mpp
{
	public class ColumnRelationListValue
	{
		private string Value;
		public ColumnRelationListValue(string Value)
		{
			this.Value = Value;
		}
		public override string ToString()
		{
			return "[" + Value + "]";
		}
	}
}
