using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews
{
	/// <summary>
	/// Loads the "Alert" nib from the main bundle when built with the parameterless constructor.
	/// </summary>
	[Register ("AlertController")]
	public class AlertController : NSViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public AlertController (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AlertController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public AlertController () : base ("Alert", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
			
		}
		
		#endregion
     
		/// <summary>
		/// Hides the base View property with a typed version; this cast throws if the nib's root
		/// view is not an Alert.
		/// </summary>
		new public Alert View {
			get { return (Alert)base.View; }
		}
	}
}
