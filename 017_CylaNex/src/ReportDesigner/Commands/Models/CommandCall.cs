/*
 * Request naming a command and its arguments; the constructor tags its Type, and each instance
 * gets a new Guid.
 */
using System;

namespace CylaNex.ReportDesigner.Commands.Models
{
  public class CommandCall : Communication.InteropMessage
  {
    public string Name { get; set; }

		public object[] Args { get; set; }

		public Guid Guid { get; set; } = Guid.NewGuid();

		public CommandCall()
		{
			Type = Communication.InteropMessageTypes.CommandCall;
		}
	}
}
