/*
 * Supplies a second set of shared Cursor instances for the drawing workspace, kept apart from the
 * standard set in Cursors.
 */
namespace AlveTra.PseudoInteractions
{
	/// <summary>
	/// a bunch of different cursors to use in the drawing workspace.
	/// </summary>
	public class CustomCursors
	{
		public CustomCursors() { }

		/// <summary>
		/// Each instance carries only its name. Because the properties are settable, replacing one
		/// changes what every later reader gets, and reference comparisons against the old instance
		/// stop matching.
		/// </summary>
		public static Cursor CursorCross { get; set; } = new Cursor("CursorCross");
		public static Cursor CursorDownArrow { get; set; } = new Cursor("CursorDownArrow");
		public static Cursor CursorRightArrow { get; set; } = new Cursor("CursorRightArrow");
		public static Cursor CursorMove { get; set; } = new Cursor("CursorMove");
		public static Cursor CursorVResize { get; set; } = new Cursor("CursorVResize");
		public static Cursor Linking { get; set; } = new Cursor("Linking");
		public static Cursor Progress { get; set; } = new Cursor("Progress");
		public static Cursor Moving { get; set; } = new Cursor("Moving");
		public static Cursor Resize { get; set; } = new Cursor("Resize");
		public static Cursor Split { get; set; } = new Cursor("Split");
	}
}
