using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;


namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registered under this name so nib files can create the control.
	/// </summary>
	[Register ("CustomRibbonCheckBox")]
	public class CustomRibbonCheckBox : RibbonButton
	{

		private string _langKeyTitle;
		public CGSize ImageSize = new CGSize (14,14);
		public string ImageBundle = null;


		public CustomRibbonCheckBox (NativeHandle handle) : base(handle) {}

		[Export("initWithCoder:")]
		public CustomRibbonCheckBox (NSCoder coder) : base (coder)
		{
		}
	
		public CustomRibbonCheckBox (CGRect frameRect):base(frameRect){}

		public CustomRibbonCheckBox (){}


		/// <summary>
		/// Only the first non-empty key is kept, and later assignments are ignored. The key is
		/// looked up through MyDocument.GetRibbonButtonTitle to set the button title.
		/// </summary>
		public string LangKeyTitle {
			get { return this._langKeyTitle; }
			set {
				if (string.IsNullOrEmpty(_langKeyTitle))
				{
					this._langKeyTitle = value;

					if (!string.IsNullOrEmpty(LangKeyTitle))
					{
					this.Title =  MyDocument.GetRibbonButtonTitle (LangKeyTitle);	
					}

					NeedsDisplay = true;
				}
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Adds a layer to the view if the view was loaded from a storyboard or nib file.
			WantsLayer = true;

			// This line must be after WantsLayer init.
			SetButtonType (NSButtonType.Switch);

			// The enclosing button is too small to hit easily, so use a larger font.
			Font = NSFont.SystemFontOfSize (11);

		}
	}
}
