/*
 * Envelope fields that every incoming window message is first parsed into for routing.
 */
using System;

namespace CylaNex.ReportDesigner.Communication
{
	public class InteropMessage
	{
		public string Type { get; set; }

		public string Id { get; set; }

		public bool IsInteropMessage { get; set; } = true;
	}
}
