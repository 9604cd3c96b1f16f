namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("HeaderAccessoryController")]
	public class HeaderAccessoryController : global::AppKit.NSViewController, global::AppKit.INSPrintPanelAccessorizing
	{
		private ValdeTra.Mpp.ViewData _data;
		private ValdeTra.Mpp.MPPFile _mppfile;
		private AlveTra.AdvancedPrintSettings _advancedPrintSettings;
		private TextViewsControlForPrintController _tabViews;
		private LeftCenterRightContainer _lcrContainer;

		public global::System.Action ShowPageSetupDialog;

		const string RepresentedObjectKeyPath = "representedObject";

		#region Constructors

		// Called when created from unmanaged code
		public HeaderAccessoryController (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public HeaderAccessoryController (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public HeaderAccessoryController () : base ("HeaderAccessory", global::Foundation.NSBundle.MainBundle)
		{
			Initialize ();
		}

		public HeaderAccessoryController(ValdeTra.Mpp.ViewData view, ValdeTra.Mpp.MPPFile file) : base("HeaderAccessory", global::Foundation.NSBundle.MainBundle)
		{
			Initialize ();

			_data = view;
			_mppfile = file;
		}


		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		#region View lifecycle

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			_advancedPrintSettings = (AlveTra.AdvancedPrintSettings)_data.AdvancedPrintSettings;

			_tabViews = new TextViewsControlForPrintController (_data);
			headerContentView.AddSubview (_tabViews.View);

			_lcrContainer = new LeftCenterRightContainer {
				LeftRtf = _data.Header_RTF_Left,
				CenterRtf = _data.Header_RTF_Center,
				RightRtf = _data.Header_RTF_Right
			};

			_tabViews.LeftCenterRightContainer = _lcrContainer;
			_tabViews.LeftTextViewValueChanged += () => {
				SetValueForHeader (true);
			};
			_tabViews.CenterTextViewValueChanged += () => {
				SetValueForHeader(true);
			};
			_tabViews.RightTextViewValueChanged += () => {
				SetValueForHeader(true);
			};
		}

		public void SetValueForHeader(bool refresh = true)
		{
			if (_tabViews != null)
			{
				_data.Header_RTF_Left = _lcrContainer.LeftRtf;
				_data.Header_RTF_Center = _lcrContainer.CenterRtf;
				_data.Header_RTF_Right = _lcrContainer.RightRtf;
			}

			if (refresh)
			{
				ChangeSettingToRefreshPreview();
			}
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
			get { return "Header"; }
			set { base.Title = value; }
		}
		
		public new global::Velvario.ProjectMac.HeaderAccessory View {
			get { return (global::Velvario.ProjectMac.HeaderAccessory) base.View; }
		}

		[global::Foundation.Outlet]
		global::AppKit.NSView headerContentView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (headerContentView != null) {
				headerContentView.Dispose ();
				headerContentView = null;
			}
		}
	}
}
