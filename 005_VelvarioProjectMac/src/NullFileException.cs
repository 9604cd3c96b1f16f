/*
 * Exception that carries only the message its caller supplies.
 */
using System;
namespace Velvario.ProjectMac
{
	public class NullFileException : Exception
	{
		public NullFileException(string message) : base(message)
		{
		}
	}
}
