namespace AlveTra.PseudoInteractions
{
	/// <summary>
	/// A cursor identified by its name.
	/// </summary>
	public class Cursor
	{
		public Cursor() { }

		/// <summary>
		/// A cursor made with the parameterless constructor keeps a null Name.
		/// </summary>
		public string Name { get; private set; } = null;
		public Cursor(string name)
		{
			Name = name;
		}
	}
}
