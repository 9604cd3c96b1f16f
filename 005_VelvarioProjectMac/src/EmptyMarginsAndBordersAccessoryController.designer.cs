namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("EmptyMarginsAndBordersAccessoryController")]
	public class EmptyMarginsAndBordersAccessoryController : global::AppKit.NSViewController, global::AppKit.INSPrintPanelAccessorizing
	{
		public global::System.Action ShowPageSetupDialog;

		const string RepresentedObjectKeyPath = "representedObject";

		#region Constructors

		// Called when created from unmanaged code
		public EmptyMarginsAndBordersAccessoryController (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public EmptyMarginsAndBordersAccessoryController (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public EmptyMarginsAndBordersAccessoryController () : base ("EmptyMarginsAndBordersAccessory", global::Foundation.NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		#region View lifecycle

		public override void ViewWillAppear() {
			base.ViewWillAppear();
			ShowPageSetupDialog?.Invoke();

			ChangeSettingToRefreshPreview ();
		}
		#endregion

		public void ChangeSettingToRefreshPreview() 
		{
			var old = RepresentedObject.ValueForKey(new Foundation.NSString("HorizontallyCentered"));
			RepresentedObject.SetValueForKey(old, new Foundation.NSString("HorizontallyCentered"));
		}

		[global::Foundation.Export ("localizedSummaryItems")]
		public global::Foundation.NSDictionary[] LocalizedSummaryItems ()
		{
			// This is a NSPrintPanelAccessorizing protocol method.
			return new Foundation.NSDictionary[0];
		}
		
		[global::Foundation.Export ("keyPathsForValuesAffectingPreview")]
		public global::Foundation.NSSet KeyPathsForValuesAffectingPreview ()
		{
			// This is a NSPrintPanelAccessorizing protocol method.
			return new global::Foundation.NSSet(new[] {
				RepresentedObjectKeyPath + ".HorizontallyCentered",
			});
		}

		public override string Title {
			get { return "Margins"; }
			set { base.Title = value; }
		}
		
		public new global::Velvario.ProjectMac.EmptyMarginsAndBordersAccessory View {
			get { return (global::Velvario.ProjectMac.EmptyMarginsAndBordersAccessory) base.View; }
		}
	}
}
