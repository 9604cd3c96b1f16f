/*
 * Scroll notification data: the new value, plus an old value, an orientation or an event type
 * depending on which constructor is used. Fields that a constructor does not set keep their
 * default values.
 */
using System;
using Velvario.HPV_Solo.Screens.Task_Usage;

namespace AlveTra.PseudoInteractions
{
	public class ScrollEventArgs : EventArgs
	{
		private int newValue;
		private ScrollOrientation scrollOrientation;
		/// <summary>
		/// -1 means no old value was given. Only the constructors that take oldValue overwrite it.
		/// </summary>
		private int oldValue = -1;
		private ScrollEventType type;

		public ScrollEventArgs(int newValue)
		{
			this.newValue = newValue;
		}

		public ScrollEventArgs(int newValue, ScrollOrientation scroll)
		{
			this.newValue = newValue;
			this.scrollOrientation = scroll;
		}

		public ScrollEventArgs(ScrollEventType type, int newValue)
		{
			this.type = type;
			this.newValue = newValue;
		}

		/// <summary>
		/// ScrollBar.Value uses this overload, passing the current value and the requested value.
		/// </summary>
		public ScrollEventArgs(int oldValue, int newValue)
		{
			this.newValue = newValue;
			this.oldValue = oldValue;
		}

		public ScrollEventArgs(int oldValue, int newValue, ScrollOrientation scroll)
		{
			this.newValue = newValue;
			this.scrollOrientation = scroll;
			this.oldValue = oldValue;
		}

		public ScrollEventType Type
		{
			get
			{
				return type;
			}
		}

		public ScrollOrientation ScrollOrientation
		{
			get
			{
				return scrollOrientation;
			}
		}

		public int NewValue
		{
			get
			{
				return newValue;
			}
			// NewValue is the only writable property, so a handler can change it after the object
			// is built.
			set
			{
				newValue = value;
			}
		}

		public int OldValue
		{
			get
			{
				return oldValue;
			}
		}
	}
}
