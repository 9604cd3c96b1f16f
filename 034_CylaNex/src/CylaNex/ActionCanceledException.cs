/*
 * Exception for a canceled action, always carrying a fixed message.
 */
using System;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace CylaNex
{
	public class ActionCanceledException : Exception
	{
		public ActionCanceledException() : base("Action was canceled")
		{
		}
	}
}
