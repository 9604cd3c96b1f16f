namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("FooterAccessoryController")]
	public class FooterAccessoryController : global::AppKit.NSViewController, global::AppKit.INSPrintPanelAccessorizing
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
		public FooterAccessoryController (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public FooterAccessoryController (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public FooterAccessoryController () : base ("FooterAccessory", global::Foundation.NSBundle.MainBundle)
		{
			Initialize ();
		}

		public FooterAccessoryController(ValdeTra.Mpp.ViewData view, ValdeTra.Mpp.MPPFile file) : base("FooterAccessory", global::Foundation.NSBundle.MainBundle)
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
			footerContentView.AddSubview (_tabViews.View);

			_lcrContainer = new LeftCenterRightContainer {
				LeftRtf = _data.Footer_RTF_Left,
				CenterRtf = _data.Footer_RTF_Center,
				RightRtf = _data.Footer_RTF_Right
			};

			_tabViews.LeftCenterRightContainer = _lcrContainer;
			_tabViews.LeftTextViewValueChanged += () => {
				SetValueForFooter (true);
			};
			_tabViews.CenterTextViewValueChanged += () => {
				SetValueForFooter(true);
			};
			_tabViews.RightTextViewValueChanged += () => {
				SetValueForFooter(true);
			};
		}

		public void SetValueForFooter(bool refresh = true)
		{
			if (_tabViews != null)
			{
				_data.Footer_RTF_Left = _lcrContainer.LeftRtf;
				_data.Footer_RTF_Center = _lcrContainer.CenterRtf;
				_data.Footer_RTF_Right = _lcrContainer.RightRtf;

				if (refresh) {
					ChangeSettingToRefreshPreview ();
				}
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
			get { return "Footer"; }
			set { base.Title = value; }
		}
		
		public new global::Velvario.ProjectMac.FooterAccessory View {
			get { return (global::Velvario.ProjectMac.FooterAccessory) base.View; }
		}

		[global::Foundation.Outlet]
		global::AppKit.NSView footerContentView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (footerContentView != null) {
				footerContentView.Dispose ();
				footerContentView = null;
			}
		}
	}
}
