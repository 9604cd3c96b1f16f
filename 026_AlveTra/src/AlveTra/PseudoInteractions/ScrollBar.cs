/*
 * Scroll bar model that keeps a value between Minimum and Maximum and raises events only when
 * one-shot flags have been set beforehand.
 */
using System;

namespace AlveTra.PseudoInteractions
{
	public class ScrollBar : Control
	{
		private int value;

		public bool Enabled { get; set; }
		public bool RaiseEvents { get; set; } = false;
		private bool _valueChangeEvent = false;
		public event EventHandler RefreshRealScroll;
		public bool ToRefreshRealScroll = false;
		public event EventHandler ValueChanged;
		public event ScrollEventHandler Scroll;
		public int LargeChange { get; set; } = 0;
		public int Maximum { get; set; }
		public int SmallChange { get; set; } = 0;
		public int Value { get => value; 
			set 
			{
				// A value outside the range is dropped with no event, so the old value stays; for
				// example, with Minimum 0 and Maximum 10, assigning 12 changes nothing.
				if (value < this.Minimum || value > this.Maximum)
					return;
				// RaiseEvents is cleared before notifying, so each arming gives one Scroll and one
				// ValueChanged, and a handler that sets Value again does not fire them a second
				// time. Scroll sees the old Value because the field is not written yet.
				if (this.RaiseEvents) {
					this.RaiseEvents = false;

					Scroll?.Invoke(this, new ScrollEventArgs(this.Value, value));
					_valueChangeEvent = true;
				}
				this.value = value;
				// This runs after the store, so handlers read the new Value.
				if (ToRefreshRealScroll) {
					RefreshRealScroll?.Invoke(this, new EventArgs());
					ToRefreshRealScroll = false;

				}
				if (_valueChangeEvent) {
					ValueChanged?.Invoke(this, new EventArgs());
					_valueChangeEvent = false;
				}
			} 
		}
		public bool Visible { get; set; }
		public int Minimum { get; set; }
	}

	public class HScrollBarAdv : ScrollBar
	{

	}

	public class VScrollBarAdv : ScrollBar
	{

	}
}
