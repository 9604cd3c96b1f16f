/*
 * Event data for print start and end, carrying a settable Cancel flag.
 */
namespace AlveTra
{
	public class PrintEventArgs:System.EventArgs
	{
		public bool Cancel{ get; set; }
	}
}
