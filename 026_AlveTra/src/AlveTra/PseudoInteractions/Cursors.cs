/*
 * Supplies shared Cursor instances, each tagged with its property's name. The public setters let
 * code swap in a different cursor for every later reader.
 */
namespace AlveTra.PseudoInteractions
{
	/// <summary>
	/// The cursors to draw from.
	/// </summary>
	public class Cursors
	{
		public Cursors() { }

		public static Cursor Default { get; set; } = new Cursor("Default");
		public static Cursor SizeNS { get; set; } = new Cursor("SizeNS");
		public static Cursor Hand { get; set; } = new Cursor("Hand");
		public static Cursor SizeWE { get; set; } = new Cursor("SizeWE");
		public static Cursor WaitCursor  { get; set; } = new Cursor("WaitCursor");
	}
}
