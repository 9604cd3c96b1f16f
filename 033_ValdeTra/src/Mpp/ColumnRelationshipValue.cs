/*
 * Holds one Row of a relationship table plus its derived title, field ID and lazily built list of
 * related columns.
 */
namespace ValdeTra.Mpp
{
	public class ColumnRelationshipValue
	{
		public string Name;
		public string Type;
		public string Category;
		public string Relationship;
		public string KeyForLanguage;
		public string ColumnTitle = null;
		public int FieldType;
		public ColumnRelationList RelationList = null;
	}
}
