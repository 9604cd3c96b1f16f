/*
 * Carries one key press as an integer character code.
 */
using System;

namespace AlveTra.PseudoInteractions
{
	public class KeyPressEventArgs
	{
		public Int32 KeyChar { get; set; }
	}
}
