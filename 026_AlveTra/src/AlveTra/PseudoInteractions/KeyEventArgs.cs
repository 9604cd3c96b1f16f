/*
 * Carries a key value, Control and Shift flags, and a suppression flag.
 */
namespace AlveTra.PseudoInteractions
{
	public class KeyEventArgs
	{
		public Keys KeyData { get; set; }
		public bool Control { get; set; }
		public bool Shift { get; set; }
		public bool SuppressKeyPress { get; set; }
	}
}
