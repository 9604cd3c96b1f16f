/*
 * A Cocoa view controller that keeps a validity flag and raises ValidityChanged only when the flag
 * flips; ControlTitle and RefreshControl are overridable hooks with no behavior here.
 */
using System;

using Foundation;

using AppKit;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Import controller.
	/// </summary>
	public class ImportController : NSViewController
	{
		/// <summary>
		/// Starts true, so a new controller counts as valid and first setting Valid to true raises
		/// no event.
		/// </summary>
		bool _valid = true;

		#region Construction

		public ImportController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		[Export ("initWithCoder:")]
		public ImportController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		public ImportController (string name, NSBundle bundle) : base (name, bundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#endregion

		#region Public Events
		public event EventHandler ValidityChanged;

		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the control title.
		/// </summary>
		/// <value>The control title.</value>
		public virtual string ControlTitle { get; set; }

		public bool Valid {
			get { 
				return _valid;
			}

			set { 
				bool changed = !(_valid == value);
				_valid = value;
				// Raised after the field is updated, so handlers reading Valid see the new value.
				if (changed) ValidityChanged?.Invoke(this, new EventArgs ());
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Refreshs the control.
		/// </summary>
		public virtual void RefreshControl()
		{
		}
		#endregion
	}
}
