namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("LegendAccessoryController")]
	public class LegendAccessoryController : global::AppKit.NSViewController, global::AppKit.INSPrintPanelAccessorizing
	{
		private ValdeTra.Mpp.ViewData _data;
		private ValdeTra.Mpp.MPPFile _mppfile;
		private AlveTra.AdvancedPrintSettings _advancedPrintSettings;
		private TextViewsControlForPrintController _tabViews;
		private LeftCenterRightContainer _lcrContainer;

		const string RepresentedObjectKeyPath = "representedObject";

		#region Constructors

		// Called when created from unmanaged code
		public LegendAccessoryController (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public LegendAccessoryController (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public LegendAccessoryController () : base ("LegendAccessory", global::Foundation.NSBundle.MainBundle)
		{
			Initialize ();
		}

		public LegendAccessoryController(ValdeTra.Mpp.ViewData view, ValdeTra.Mpp.MPPFile file) : base("LegendAccessory", global::Foundation.NSBundle.MainBundle)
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

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			_advancedPrintSettings = (AlveTra.AdvancedPrintSettings)_data.AdvancedPrintSettings;

			_tabViews = new TextViewsControlForPrintController (_data);
			legendContentView.AddSubview (_tabViews.View);

			_lcrContainer = new LeftCenterRightContainer {
				LeftRtf = _data.Legend_RTF_Left,
				CenterRtf = _data.Legend_RTF_Center,
				RightRtf = _data.Legend_RTF_Right
			};

			_tabViews.LeftCenterRightContainer = _lcrContainer;
			_tabViews.LeftTextViewValueChanged += () => {
				SetValueForLegendContent(true);
			};
			_tabViews.RightTextViewValueChanged += () => {
				SetValueForLegendContent(true);
			};
			_tabViews.CenterTextViewValueChanged += () => {
				SetValueForLegendContent(true);
			};

			if (_advancedPrintSettings.PrintLegend == ValdeTra.Mpp.LegendType.EveryPage)
			{
				everyPageRadio.State = AppKit.NSCellStateValue.On;
			}
			else if (_advancedPrintSettings.PrintLegend == ValdeTra.Mpp.LegendType.LegendPage)
			{
				legendPageRadio.State = AppKit.NSCellStateValue.On;
			}
			else if (_advancedPrintSettings.PrintLegend == ValdeTra.Mpp.LegendType.None)
			{
				noneRadio.State = AppKit.NSCellStateValue.On;
			}
		}
		#endregion

		public void ChangeSettingToRefreshPreview() 
		{
			var old = RepresentedObject.ValueForKey(new Foundation.NSString("HorizontallyCentered"));
			RepresentedObject.SetValueForKey(old, new Foundation.NSString("HorizontallyCentered"));
		}

		private void SetValueForLegendType()
		{
			AppKit.NSPrintInfo printedSettings = (AppKit.NSPrintInfo)RepresentedObject;
			if (everyPageRadio.State == AppKit.NSCellStateValue.On)
			{
				_advancedPrintSettings.PrintLegend = ValdeTra.Mpp.LegendType.EveryPage;
				_data.LegendType = ValdeTra.Mpp.LegendType.EveryPage;
				printedSettings.Dictionary.SetValueForKey(new Foundation.NSString("EveryPage"), new Foundation.NSString("legend"));
			}
			else if (legendPageRadio.State == AppKit.NSCellStateValue.On)
			{
				_advancedPrintSettings.PrintLegend = ValdeTra.Mpp.LegendType.LegendPage;
				_data.LegendType = ValdeTra.Mpp.LegendType.LegendPage;
				printedSettings.Dictionary.SetValueForKey(new Foundation.NSString("LegendPage"), new Foundation.NSString("legend"));
			}
			else if (noneRadio.State == AppKit.NSCellStateValue.On)
			{
				_advancedPrintSettings.PrintLegend = ValdeTra.Mpp.LegendType.None;
				_data.LegendType = ValdeTra.Mpp.LegendType.None;
				printedSettings.Dictionary.SetValueForKey(new Foundation.NSString("None"), new Foundation.NSString("legend"));
			}
			ChangeSettingToRefreshPreview();
		}

		public void SetValueForLegendContent(bool refresh = true)
		{
			if (_tabViews != null)
			{
				_data.Legend_RTF_Left = _lcrContainer.LeftRtf;
				_data.Legend_RTF_Center = _lcrContainer.CenterRtf;
				_data.Legend_RTF_Right = _lcrContainer.RightRtf;

				if (refresh) {
					ChangeSettingToRefreshPreview ();
				}
			}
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
			get { return "Legend"; }
			set { base.Title = value; }
		}
		
		public new global::Velvario.ProjectMac.LegendAccessory View {
			get { return (global::Velvario.ProjectMac.LegendAccessory) base.View; }
		}

		[global::Foundation.Outlet]
		global::AppKit.NSButton everyPageRadio { get; set; }

		[global::Foundation.Outlet]
		global::AppKit.NSView legendContentView { get; set; }

		[global::Foundation.Outlet]
		global::AppKit.NSButtonCell legendPageRadio { get; set; }

		[global::Foundation.Outlet]
		global::AppKit.NSButtonCell noneRadio { get; set; }

		[global::Foundation.Action ("RadioButtonChanged:")]
		void RadioButtonChanged (global::AppKit.NSButton sender)
		{
			SetValueForLegendType ();
		}

		void ReleaseDesignerOutlets ()
		{
			if (legendContentView != null) {
				legendContentView.Dispose ();
				legendContentView = null;
			}

			if (everyPageRadio != null) {
				everyPageRadio.Dispose ();
				everyPageRadio = null;
			}

			if (legendPageRadio != null) {
				legendPageRadio.Dispose ();
				legendPageRadio = null;
			}

			if (noneRadio != null) {
				noneRadio.Dispose ();
				noneRadio = null;
			}
		}
	}
}
