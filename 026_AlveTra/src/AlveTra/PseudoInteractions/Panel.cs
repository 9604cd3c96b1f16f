/*
 * Panel whose ClientSize reads and writes the same stored Size.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.PseudoInteractions
{
	public class Panel : Control
	{
		public Size ClientSize { get => Size; set => Size = value; }
		public void Update() { }
	}
}
