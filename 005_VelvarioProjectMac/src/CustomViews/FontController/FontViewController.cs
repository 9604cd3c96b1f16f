/*
 * Drives a macOS font-formatting panel: toggle buttons for bold, italic, underline and
 * strikethrough, two colour wells with swatches, a font-family combo box and a size combo box.
 * Every control handler first asks the document whether the timeline screen is current. If it is,
 * the change goes to the timeline controller and a tracking event is logged. If not, the
 * subproject and protection warnings run first, and the change then goes to Global.app.activeView
 * as a TextStyleFields update. ViewDidLoad must create the colour wells and default colours before
 * the handlers and the default style use them. The usedFontColor, usedBkColor and TextStyle fields
 * hold what the panel currently shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using Velvario.ProjectMac.VelvarioTracking;
using AlveTra;
using ValdeTra.Support.Collections;
using ValdeTra.Support;
using ValdeTra.Mpp;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using Velvario.Views.Timeline.TimelineView;
using Velvario.Views.Timeline.TimelineView.TextStyles;
using System.Text.RegularExpressions;

namespace Velvario.ProjectMac.CustomViews.FontController
{
	[Register("FontViewController")]
	public class FontViewController : NSViewController
	{
		/// <summary>
		/// Document whose screens, warnings and restriction manager every handler consults; it is
		/// set only by the MyDocument constructor.
		/// </summary>
		private MyDocument _document;
		/// <summary>
		/// Colour wells built in code rather than outlets; the arrow buttons activate them, and
		/// their Activated handlers push the chosen colour.
		/// </summary>
		private NSColorWell fontColorPicker;
		private NSColorWell backColorPicker;
		/// <summary>
		/// Style last shown by UpdateUI, rebuilt by SetDefaultTextStyle or
		/// GetTextStyleFromSelection.
		/// </summary>
		private TextStyle TextStyle;
		/// <summary>
		/// Colours currently shown in the swatches; red and yellow are the defaults used on load,
		/// on reset and when the model has no colour.
		/// </summary>
		private NSColor usedFontColor;
		private NSColor usedBkColor;
		private bool _enabled;
		/// <summary>
		/// Set when a WillDismiss handler has already shown the subproject alert, so the
		/// EditingEnded that follows restores the old selection without a second alert;
		/// EditingBegan and WillPopUp clear them.
		/// </summary>
		bool _subprojectsSizeAlertWasShown;
		bool _subprojectsFontAlertWasShown;

		/// <summary>
		/// Throws an invalid cast if the loaded view is not a FontView.
		/// </summary>
		public new FontView View
		{
			get
			{
				return (FontView)base.View;
			}
		}

		[Outlet]
		private NSButton backgroundColorButton { get; set; }

		[Outlet]
		private NSButton backgroundColorImage { get; set; }

		[Outlet]
		private NSView backgroundColorRect { get; set; }

		[Outlet]
		private FontViewButton boldButton { get; set; }

		[Outlet]
		private FontViewButton clearFormattingButton { get; set; }

		[Outlet]
		private FontViewButton italicButton { get; set; }

		[Outlet]
		private FontViewButton strikeButton { get; set; }

		[Outlet]
		private NSButton textColorButton { get; set; }

		[Outlet]
		private NSButton textColorImage { get; set; }

		[Outlet]
		private NSView textColorRect { get; set; }

		[Outlet]
		private ComboBoxWithAutoComplete textSizeComboBox { get; set; }

		[Outlet]
		private ComboBoxWithAutoComplete textStyleComboBox { get; set; }

		[Outlet]
		private FontViewButton underlineButton { get; set; }

		/// <summary>
		/// The setter walks the subviews through EnableView before storing the flag, so the getter
		/// reports the last value set rather than the controls' real state.
		/// </summary>
		public bool Enabled
		{
			get { return _enabled; }
			set
			{		   
				EnableView(View, value);
				_enabled = value;
			}
		}
		
		// Called when created from unmanaged code
		public FontViewController(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public FontViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the view from the "FontView" nib in the main bundle.
		/// </summary>
		public FontViewController(MyDocument doc) : base("FontView", NSBundle.MainBundle)
		{
			_document = doc;
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{

		}
	   
		/// <summary>
		/// Order matters: the colour wells and default colours must exist before SetButtonActions
		/// subscribes to the wells and SetDefaultTextStyle reads the colours, and SetStylesAndSizes
		/// must fill the combo items before UpdateUI searches them for the font name and size.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			fontColorPicker = new AppKit.NSColorWell();
			backColorPicker = new AppKit.NSColorWell();
			usedFontColor = AppKit.NSColor.Red;
			usedBkColor = AppKit.NSColor.Yellow;
			
			SetButtonStyles();
			SetButtonActions();
			SetStylesAndSizes();
			SetComboBoxesActions();
			SetDefaultTextStyle();
			SetTooltips();
		}

	   
		/// <summary>
		/// Passes the same IsDuplicated value to the five FontViewButtons; the colour controls and
		/// combo boxes are not touched.
		/// </summary>
		public void SetIsDublicateFlag(bool value)
		{
			boldButton.IsDuplicated = value;
			italicButton.IsDuplicated = value;
			underlineButton.IsDuplicated = value;
			strikeButton.IsDuplicated = value;
			clearFormattingButton.IsDuplicated = value;
		}

		/// <summary>
		/// Tooltip texts come from localisation keys; the four style buttons and the clear button
		/// get only AllowsExpansionToolTips here, and the colour text, image and swatch share the
		/// same key.
		/// </summary>
		private void SetTooltips() 
		{
			textStyleComboBox.AllowsExpansionToolTips = true;
			textStyleComboBox.ToolTip = AppDelegate.lang.ValueForKey("kFont");

			textSizeComboBox.AllowsExpansionToolTips = true;
			textSizeComboBox.ToolTip = AppDelegate.lang.ValueForKey("kFont_Size");

			boldButton.AllowsExpansionToolTips = true;
			italicButton.AllowsExpansionToolTips = true;
			underlineButton.AllowsExpansionToolTips = true;
			strikeButton.AllowsExpansionToolTips = true;
			clearFormattingButton.AllowsExpansionToolTips = true;

			textColorButton.AllowsExpansionToolTips = true;
			textColorButton.ToolTip = AppDelegate.lang.ValueForKey("kFont_Color");

			textColorImage.AllowsExpansionToolTips = true;
			textColorImage.ToolTip = AppDelegate.lang.ValueForKey("kFont_Color");

			textColorRect.ToolTip = AppDelegate.lang.ValueForKey("kFont_Color");

			backgroundColorButton.AllowsExpansionToolTips = true;
			backgroundColorButton.ToolTip = AppDelegate.lang.ValueForKey("kText_HighlightColor");

			backgroundColorImage.AllowsExpansionToolTips = true;
			backgroundColorImage.ToolTip = AppDelegate.lang.ValueForKey("kText_HighlightColor");

			backgroundColorRect.ToolTip = AppDelegate.lang.ValueForKey("kText_HighlightColor");
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetUpProperties();
		}

		/// <summary>
		/// Gives each FontViewButton its ribbon item type, image path, owning document and
		/// localisation title key; only the clear button gets an explicit 21×21 image size.
		/// </summary>
		private void SetUpProperties()
		{
			boldButton.ButtonTypeProperty = RibbonButtonItemType.BOLD;
			boldButton.ImageBundle = "Images/Ribbon/bold.png";
			boldButton.ParentDocument = _document;
			boldButton.LangKeyTitle = "Font_Bold";

			italicButton.ButtonTypeProperty = RibbonButtonItemType.ITALIC;
			italicButton.ImageBundle = "Images/Ribbon/italic.png";
			italicButton.ParentDocument = _document;
			italicButton.LangKeyTitle = "Font_Italic";

			underlineButton.ButtonTypeProperty = RibbonButtonItemType.UNDERLINE;
			underlineButton.ImageBundle = "Images/Ribbon/underline.png";
			underlineButton.ParentDocument = _document;
			underlineButton.LangKeyTitle = "Font_Underline";

			strikeButton.ButtonTypeProperty = RibbonButtonItemType.STRIKE;
			strikeButton.ImageBundle = "Images/Ribbon/striketrough.png";
			strikeButton.ParentDocument = _document;
			strikeButton.LangKeyTitle = "Font_Strikethrough";

			clearFormattingButton.ButtonTypeProperty = RibbonButtonItemType.CLEARFORMATTING;
			clearFormattingButton.ImageBundle = "Images/FontController/clearFormatting.png";
			clearFormattingButton.ImageSize = new CGSize(21, 21);
			clearFormattingButton.ParentDocument = _document;
			clearFormattingButton.LangKeyTitle = "Font_Clear";
		}

		/// <summary>
		/// The first attribute set adds a single underline and titles the underline button "U"; the
		/// second adds a single strikethrough and titles the strike button "abc".
		/// </summary>
		private void SetButtonStyles()
		{
			var boldButtonStringAttributes = new NSStringAttributes()
			{
				Font = MacUtils.getFont("Times New Roman", 13, true, false, false),
				UnderlineStyle = (int)NSUnderlineStyle.Single
			};

			var italicButtonStringAttributes = new NSStringAttributes()
			{
				Font = MacUtils.getFont("Times New Roman", 13, false, false, false),
				StrikethroughStyle = (int)NSUnderlineStyle.Single
			};

			underlineButton.AttributedTitle = new NSAttributedString("U", boldButtonStringAttributes);
			strikeButton.AttributedTitle = new NSAttributedString("abc", italicButtonStringAttributes);
			clearFormattingButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/FontController/clearFormatting.png").CGImage, new CGSize(35, 35));

			textColorImage.Image = new NSImage(MacUtils.loadImageFromBundle("Images/FontController/font.png").CGImage, new CGSize(35,35));
			// The swatches need layers, because every later colour update writes
			// Layer.BackgroundColor; without WantsLayer, Layer is null and those writes fail.
			textColorRect.WantsLayer = true;
			textColorButton.Title = "▼";

			backgroundColorImage.Image = new NSImage(MacUtils.loadImageFromBundle("Images/FontController/background.png").CGImage, new CGSize(35,35));
			backgroundColorRect.WantsLayer = true;
			backgroundColorButton.Title = "▼";
		}

		/// <summary>
		/// The panel is enabled only when a timeline controller exists and a task is selected;
		/// GetLastSelectedTaskUID below zero is treated as no selection.
		/// </summary>
		public void SetStateForControllsOnTimelineScreen()
		{

			var timelineController = _document.TimelineScreen.Controller;
		   
			if (timelineController == null)
			{
				SetControllersAvailability(false);
				return;
			}

			if (timelineController.GetLastSelectedTaskUID() < 0)
			{
				SetControllersAvailability(false);
				return;
			}

			// Enabling resets every control first, so the model values must be applied after this
			// call, not before.
			SetControllersAvailability(true);

			// FormatHelper builds the model from the timeline selection, and the panel then
			// mirrors it.
			var model = FormatHelper.GetFontControllerModel(timelineController);
			SetControllersValuesBasedOnModel(model);
		}
		
		public void SetControllersValuesBasedOnModel(FontControllerModel fontControllerModel)
		{
			boldButton.State = fontControllerModel.Bold ? NSCellStateValue.On : NSCellStateValue.Off;
			italicButton.State = fontControllerModel.Italic ? NSCellStateValue.On : NSCellStateValue.Off;
			underlineButton.State = fontControllerModel.Underline ? NSCellStateValue.On : NSCellStateValue.Off;
			strikeButton.State = fontControllerModel.Strikethrough ? NSCellStateValue.On : NSCellStateValue.Off;

			SetPickerColorsBasedOnModel(fontControllerModel);

			SetFontPickerBasedOnModel(fontControllerModel);

			SetFontSizePickerBasedOnModel(fontControllerModel);
		}

		/// <summary>
		/// An empty or null colour string falls back to the defaults; any other string goes through
		/// ConvertHexToInt, so a string it cannot read shows as black rather than failing.
		/// </summary>
		private void SetPickerColorsBasedOnModel(FontControllerModel fontControllerModel)
		{
			if (string.IsNullOrEmpty(fontControllerModel.Color))
			{
				usedFontColor = AppKit.NSColor.Red;
				fontColorPicker.Color = usedFontColor;
				textColorRect.Layer.BackgroundColor = usedFontColor.CGColor;
			}
			else
			{
				usedFontColor = ConvertHexToInt(fontControllerModel.Color);
				fontColorPicker.Color = usedFontColor;
				textColorRect.Layer.BackgroundColor = usedFontColor.CGColor;
			}

			if (string.IsNullOrEmpty(fontControllerModel.BackGroundColor))
			{
				usedBkColor = AppKit.NSColor.Yellow;
				backColorPicker.Color = usedBkColor;
				backgroundColorRect.Layer.BackgroundColor = usedBkColor.CGColor;
			}
			else
			{
				usedBkColor = ConvertHexToInt(fontControllerModel.BackGroundColor);
				backColorPicker.Color = usedBkColor;
				backgroundColorRect.Layer.BackgroundColor = usedBkColor.CGColor;
			}
		}

		/// <summary>
		/// Matches the string form of FontSize against the fixed list: 12 gives "12", which is
		/// listed and selected; 13 is not listed, so it is written into the text field.
		/// </summary>
		private void SetFontSizePickerBasedOnModel(FontControllerModel fontControllerModel)
		{
			if (textSizeComboBox.items.Contains(fontControllerModel.FontSize.ToString()))
			{
				textSizeComboBox.SelectItem(textSizeComboBox.items.IndexOf(fontControllerModel.FontSize.ToString()));
			}
			else
			{
				textSizeComboBox.StringValue = fontControllerModel.FontSize.ToString();
			}
		}

		/// <summary>
		/// A font that is not installed, or an empty one, falls back to Verdana, then Arial, then
		/// the first family; the catch also falls back to index 0.
		/// </summary>
		private void SetFontPickerBasedOnModel(FontControllerModel fontControllerModel)
		{
			if (!string.IsNullOrEmpty(fontControllerModel.Font) && textStyleComboBox.items.Contains(fontControllerModel.Font))
			{
				textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf(fontControllerModel.Font));
			}
			else
			{
				try
				{
					if (textStyleComboBox.items.Contains("Verdana"))
					{
						textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf("Verdana"));
					}
					else if (textStyleComboBox.items.Contains("Arial"))
					{
						textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf("Arial"));
					}
					else
					{
						textStyleComboBox.SelectItem(0);
					}
				}
				catch
				{
					textStyleComboBox.SelectItem(0);
				}
			}
		}

		/// <summary>
		/// Both enabling and disabling reset the four toggles to Off, the colours to red and
		/// yellow, and the size text to empty; the font combo's text is left as it was.
		/// </summary>
		public void SetControllersAvailability(bool enable)
		{
			boldButton.Enabled = enable;
			italicButton.Enabled = enable;
			underlineButton.Enabled = enable;
			strikeButton.Enabled = enable;

			boldButton.State = NSCellStateValue.Off;
			italicButton.State = NSCellStateValue.Off;
			underlineButton.State = NSCellStateValue.Off;
			strikeButton.State = NSCellStateValue.Off;

			backColorPicker.Enabled = enable;
			fontColorPicker.Enabled = enable;
			textSizeComboBox.Enabled = enable;
			textStyleComboBox.Enabled = enable;
			backgroundColorImage.Enabled = enable;
			backgroundColorButton.Enabled = enable;
			clearFormattingButton.Enabled = enable;
			textColorButton.Enabled = enable;
			textColorImage.Enabled = enable;


			usedFontColor = AppKit.NSColor.Red;
			usedBkColor = AppKit.NSColor.Yellow;
			fontColorPicker.Color = usedFontColor;
			textColorRect.Layer.BackgroundColor = usedFontColor.CGColor;
			backColorPicker.Color = usedBkColor;
			backgroundColorRect.Layer.BackgroundColor = usedBkColor.CGColor;
			textSizeComboBox.StringValue = "";
		}


	   
		

		/// <summary>
		/// Each handler follows the same split: the timeline branch skips the subproject and
		/// protection checks, and the other branch returns early when ShowCannotEditSubprojectTask
		/// or ShowProjectIsProtectedWarning returns true.
		/// </summary>
		private void SetButtonActions()
		{
			// Raised when the font colour well's colour changes, after textColorButton or
			// textColorImage has activated it.
			fontColorPicker.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					// On the timeline the colour is sent as "#RRGGBB" text; elsewhere it is sent
					// as MacUtils' integer colour.
					textColorRect.Layer.BackgroundColor = fontColorPicker.Color.CGColor;
					usedFontColor = fontColorPicker.Color;
					var hexColor = NSColorToHex(usedFontColor);
					_document.TimelineScreen?.Controller.OnColorUpdated(hexColor);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						return;
					}

					// When a guard refuses, these lines are skipped, so the swatch and
					// usedFontColor keep the previous colour.
					textColorRect.Layer.BackgroundColor = fontColorPicker.Color.CGColor;
					usedFontColor = fontColorPicker.Color;
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleColor, SetColor(usedFontColor));
				}
			};

			backColorPicker.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					backgroundColorRect.Layer.BackgroundColor = backColorPicker.Color.CGColor;
					usedBkColor = backColorPicker.Color;
					var hexColor = NSColorToHex(usedBkColor);
					_document.TimelineScreen?.Controller.OnBackGroundUpdated(hexColor);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						return;
					}

					backgroundColorRect.Layer.BackgroundColor = backColorPicker.Color.CGColor;
					usedBkColor = backColorPicker.Color;
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStylebackColor, SetColor(usedBkColor));
				}		
			};

			// On the timeline, clearing first re-enables the panel and shows a fresh
			// FontControllerModel's defaults before asking the controller to clear; elsewhere the
			// active view clears and the panel re-reads its style.
			clearFormattingButton.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					SetControllersAvailability(true);
					var model = new FontControllerModel();
					SetControllersValuesBasedOnModel(model);
					_document.TimelineScreen?.Controller?.ClearFormatting();
				}
				else
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						return;
					}

					Global.app.activeView?.ClearFormatting();
					//Restore controlls to state equal to ACTIVE object
					GetTextStyleFromSelection(null, new ArrayList());
				}
			};


			// Guards run before the well is activated, so a protected project never gets colour
			// changes routed to fontColorPicker. The shared colour panel is closed first, and the
			// well is then activated non-exclusively (false).
			textColorButton.Activated += (sender, e) =>
			{
				if (_document.ShowCannotEditSubprojectTask())
				{
					return;
				}

				if (_document.ShowProjectIsProtectedWarning())
				{
					return;
				}

				(NSColorPanel.SharedColorPanel)?.Close();
				fontColorPicker.Activate(false);
			};
			backgroundColorButton.Activated += (sender, e) =>
			{

				if (_document.ShowCannotEditSubprojectTask())
				{
					return;
				}

				if (_document.ShowProjectIsProtectedWarning())
				{
					return;
				}

				(NSColorPanel.SharedColorPanel)?.Close();
				backColorPicker.Activate(false);
			};

			// State is read as the value the click has already produced; when a guard refuses, the
			// state is flipped back to undo the click, and nothing is sent.
			boldButton.Activated += (sender, e) =>
			{	

				if (_document.IsCurrentTimelineScreen())
				{
					_document.TimelineScreen?.Controller.OnBoldActivated(boldButton.State == NSCellStateValue.On);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						boldButton.State = boldButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						boldButton.State = boldButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					// Sends the new on/off value, not a toggle request, so the view's result
					// follows the button state.
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleBold, boldButton.State == NSCellStateValue.On);
				}
			};
			italicButton.Activated += (sender, e) =>
			{	
				if (_document.IsCurrentTimelineScreen())
				{
					_document.TimelineScreen?.Controller.OnItalicActivated(italicButton.State == NSCellStateValue.On);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						italicButton.State = italicButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						italicButton.State = italicButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleItalic, italicButton.State == NSCellStateValue.On);
				}		
			};
			underlineButton.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					_document.TimelineScreen?.Controller.OnUnderlineActivated(underlineButton.State == NSCellStateValue.On);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						underlineButton.State = underlineButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						underlineButton.State = underlineButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleUnderline, underlineButton.State == NSCellStateValue.On);
				}
			};
			strikeButton.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					_document.TimelineScreen?.Controller.OnStrikethroughActivated(strikeButton.State == NSCellStateValue.On);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						strikeButton.State = strikeButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						strikeButton.State = strikeButton.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						return;
					}

					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleStrike, strikeButton.State == NSCellStateValue.On);
				}
			};

			// Reapplies the colour already chosen without opening the panel: the timeline branch
			// reads backColorPicker.Color, and the other branch uses usedBkColor.
			backgroundColorImage.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					backgroundColorRect.Layer.BackgroundColor = backColorPicker.Color.CGColor;
					usedBkColor = backColorPicker.Color;
					var hexColor = NSColorToHex(usedBkColor);
					_document.TimelineScreen?.Controller.OnBackGroundUpdated(hexColor);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						return;
					}

					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStylebackColor, SetColor(usedBkColor));
				}		
			};
			// Same as the background image handler, but for the font colour: the timeline branch
			// reads the well, and the other branch resends usedFontColor.
			textColorImage.Activated += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					textColorRect.Layer.BackgroundColor = fontColorPicker.Color.CGColor;
					usedFontColor = fontColorPicker.Color;
					var hexColor = NSColorToHex(usedFontColor);
					_document.TimelineScreen?.Controller.OnColorUpdated(hexColor);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else
				{
					if (_document.ShowCannotEditSubprojectTask())
					{
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						return;
					}

					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleColor, SetColor(usedFontColor));
				}		
			};

		}

		/// <summary>
		/// Returns an NSColor and accepts three forms. "#FF8000" becomes 255/255, 128/255 and
		/// 0/255, so 1, about 0.502 and 0, with alpha 1. Text without '#', such as "rgb(10, 20,
		/// 30)", uses its first three digit runs, 10, 20 and 30. Text with fewer than three digit
		/// runs and a length of 8 is read as four hex pairs.
		/// </summary>
		public NSColor ConvertHexToInt(string color)
		{
			// Null or empty input is black.
			if (color == null || color.Length < 1) 
			{
				return NSColor.Black ;
			}
			
			try
			{
				if (color[0] == '#')
				{
					// After '#', six hex digits are required; "#FFF" makes Substring throw, the
					// catch swallows it, and the result is black.
					color = color.Substring(1); // Remove #

					return NSColor.FromRgba((int)Convert.ToInt32(color.Substring(0, 2), 16) / 255f,
						(int)Convert.ToInt32(color.Substring(2, 2), 16) / 255f,
						(int)Convert.ToInt32(color.Substring(4, 2), 16) / 255f,
						1);
				}
				else
				{
					// The digit runs ignore signs and decimals, so "rgba(1,2,3,0.5)" yields 1, 2,
					// 3, 0 and 5; only the first three are used, and alpha stays 1.
					MatchCollection matches = Regex.Matches(color, @"\d+");

					if (matches.Count > 2)
					{
						int r = int.Parse(matches[0].Value);
						int g = int.Parse(matches[1].Value);
						int b = int.Parse(matches[2].Value);

						return NSColor.FromRgba(r / 255f, g / 255f, b / 255f, 1);
					}
				}

				if (color.Length == 8)
				{
					// The first pair becomes alpha and the next three become red, green and blue.
					// The raw byte values are passed to FromRgba, not divided by 255.
					byte a = Convert.ToByte(color.Substring(0, 2), 16);
					byte b = Convert.ToByte(color.Substring(2, 2), 16);
					byte c = Convert.ToByte(color.Substring(4, 2), 16);
					byte d = Convert.ToByte(color.Substring(6, 2), 16);

					return NSColor.FromRgba(b, c, d, a);
				}
			}
			catch (Exception)
			{

			}

			// Reached for unparsed formats and any exception.
			return NSColor.Black;
		}

		/// <summary>
		/// Alpha is dropped, and components are truncated rather than rounded: red 1, green 0.5 and
		/// blue 0 give 255, 127 and 0, so "#FF7F00". AppKit's GetRgba expects a colour it can
		/// express as RGB.
		/// </summary>
		public string NSColorToHex(NSColor color)
		{
			nfloat red, green, blue, alpha;
			color.GetRgba(out red, out green, out blue, out alpha);

			int r = (int)(red * 255);
			int g = (int)(green * 255);
			int b = (int)(blue * 255);

			return $"#{r:X2}{g:X2}{b:X2}";
		}

		/// <summary>
		/// Font choices are the installed font families, and the sizes are a fixed list of fifteen
		/// integer strings from "8" to "72"; the lookups elsewhere compare against these exact
		/// strings.
		/// </summary>
		private void SetStylesAndSizes()
		{
			var stylelist = new List<string>();
			var fontColectionNames = NSFontManager.SharedFontManager.AvailableFontFamilies;
			
			foreach (var item in fontColectionNames)
			{
				stylelist.Add(item);
			}
			
			textStyleComboBox.items = stylelist;

			var sizeslist = new List<string>()
			{
				"8",
			   	"9",
			   	"10",
				"11",
				"12",
				"14",
				"16",
				"18",
				"20",
				"22",
				"24",
				"28",
				"36",
				"48",
				"72"
			};
			textSizeComboBox.items = sizeslist;
		}

		private void SetComboBoxesActions()
		{
			// Captured by every handler below, these hold the index selected when editing or the
			// popup began, so a refused change can be put back.
			nint oldTextStyle = 0;
			nint oldTextSize = 0;


			textStyleComboBox.EditingBegan += (sender, e) =>
			{			  
				oldTextStyle = textStyleComboBox.SelectedIndex;
				_subprojectsFontAlertWasShown = false;
			};

			textStyleComboBox.WillPopUp += (sender, e) =>
			{
				oldTextStyle = textStyleComboBox.SelectedIndex;
				_subprojectsFontAlertWasShown = false;
			};

			// On the timeline, whatever text was typed is sent without checking that the font
			// exists.
			textStyleComboBox.EditingEnded += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					_document.TimelineScreen?.Controller.OnTextStyleUpdated(textStyleComboBox.StringValue);
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
					// WillDismiss already showed the subproject alert for this edit, so the old
					// font is restored silently.
					if (_subprojectsFontAlertWasShown)
					{
						textStyleComboBox.SelectItem((nint)oldTextStyle);
						return;
					}
					
					if (_document.ShowCannotEditSubprojectTask())
					{
						textStyleComboBox.SelectItem((nint)oldTextStyle);
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						textStyleComboBox.SelectItem((nint)oldTextStyle);
						return;
					}

					// An unknown family name reselects the saved index before StringValue is sent.
					if (!textStyleComboBox.items.Contains(textStyleComboBox.StringValue))
					{
						textStyleComboBox.SelectItem((nint)oldTextStyle);
					}
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleName, textStyleComboBox.StringValue);
				}
			};

			// Handles a pick from the popup list; an index of −1 means nothing was picked, and the
			// handler does nothing.
			textStyleComboBox.WillDismiss += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					if (textStyleComboBox.SelectedIndex < 0)
					{
						return;
					}
					_document.TimelineScreen?.Controller.OnTextStyleUpdated(textStyleComboBox.items.ElementAt((int)textStyleComboBox.SelectedIndex));
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
				}
				else  
				{
                    if (_document.ShowCannotEditSubprojectTask())
                    {
                        textStyleComboBox.SelectItem((nint)oldTextStyle);
						// Marks the alert as shown, so the EditingEnded for the same edit restores
						// the font without alerting again.
						_subprojectsFontAlertWasShown = true;
						return;
                    }
					
					// Any restriction ends the pick silently here, without the protected-project
					// warning that EditingEnded shows.
					if (_document.mppFile.RestrictionManager.AreAnyRestriction)
					{
						return;
					}
					
					if (textStyleComboBox.SelectedIndex < 0)
					{
						return;
					}
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleName, textStyleComboBox.items.ElementAt((int)textStyleComboBox.SelectedIndex));
                }
			};

			textSizeComboBox.EditingBegan += (sender, e) =>
			{
				oldTextSize = textSizeComboBox.SelectedIndex;
				_subprojectsSizeAlertWasShown = false;
			};

			textSizeComboBox.WillPopUp += (sender, e) =>
			{
				oldTextSize = textSizeComboBox.SelectedIndex;
				_subprojectsSizeAlertWasShown = false;
			};

			// Both branches index items with SelectedIndex, so a dismissal with nothing selected (−1)
			// changes nothing.
			textSizeComboBox.WillDismiss += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					if (textSizeComboBox.SelectedIndex < 0)
					{
						return;
					}
					// The picked index becomes the new restore point on the timeline.
					oldTextSize = textSizeComboBox.SelectedIndex;
					_document.TimelineScreen?.Controller.OnTextSizeUpdated(textSizeComboBox.items.ElementAt((int)textSizeComboBox.SelectedIndex));
					HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);		
				}
				else  
				{
                    // Sets the flag for the EditingEnded of this edit, as with the font combo.
                    if (_document.ShowCannotEditSubprojectTask())
                    {
                        textSizeComboBox.SelectItem((nint)oldTextSize);
						_subprojectsSizeAlertWasShown = true;
						return;
                    }
					if (_document.mppFile.RestrictionManager.AreAnyRestriction)
					{
						return;
					}

					if (textSizeComboBox.SelectedIndex < 0)
					{
						return;
					}
					// Every list item is an integer string, so the parse cannot fail.
					Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleSize, float.Parse(textSizeComboBox.items.ElementAt((int)textSizeComboBox.SelectedIndex)));
					
                }
			};

			// Text that is not a number, or a size outside 4–127, shows a message and puts the size
			// picked before back; a valid size, rounded, is applied.
			void ApplyTypedTextSize(Action<float> apply)
			{
				try
				{
					// The text is parsed with the current culture, so the decimal separator
					// follows the user's locale. An entry such as 12.34 is rounded to 12.3, and
					// 3.96 rounds to 4.0, which is accepted, since both bounds are inclusive.
					var size = float.Parse(textSizeComboBox.StringValue);
					//Hack out slider animation bug
					size = (float)Math.Round((double)size, 1);
					
					if(size < 4 || size > 127)
					{
						// Throwing sends an out-of-range size into the same alert path as
						// unparsable text.
						throw new Exception();
					}
					else
					{
						// The rounded value is written back into the field before it is applied.
						textSizeComboBox.StringValue = size.ToString();
						apply(size);
					}
				}
				catch
				{
					NSAlert alert = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational, MessageText = "", 
						InformativeText = AppDelegate.lang.ValueForKey("kTextStyles_InvalidSize_Msg")
					};
					// change the window title
					alert.Window.Title = "Project Plan 365";
					alert.AddButton(AppDelegate.lang.ValueForKey("kFRMCustomAutoFilter_Ok"));
					alert.RunModal();
					// Restores the index saved when editing or the popup began.
					textSizeComboBox.SelectItem((nint)oldTextSize);										
				}
			}

			// Both branches apply the typed size through ApplyTypedTextSize.
			textSizeComboBox.EditingEnded += (sender, e) =>
			{
				if (_document.IsCurrentTimelineScreen())
				{
					// The index saved when editing began is reselected only when the typed size is
					// refused, so the parsed value is what was typed.
					ApplyTypedTextSize(size =>
					{
						// The timeline receives the field text, which has just been rewritten to
						// the rounded size, rather than the float.
						_document.TimelineScreen?.Controller.OnTextSizeUpdated(textSizeComboBox.StringValue);
						HTrack.TrackEvent(HTrack.Events.HPM_TM_Font_Controller);
					});
				}
				else
				{
					// Set by the size WillDismiss handler when it already showed the subproject
					// alert.
					if (_subprojectsSizeAlertWasShown)
					{
						textSizeComboBox.SelectItem((nint)oldTextSize);
						return;
					}
					
					if (_document.ShowCannotEditSubprojectTask())
					{
						textSizeComboBox.SelectItem((nint)oldTextSize);
						return;
					}

					if (_document.ShowProjectIsProtectedWarning())
					{
						textSizeComboBox.SelectItem((nint)oldTextSize);
						return;
					}

					ApplyTypedTextSize(size => Global.app.activeView?.UpdateTextStyle(TextStyleFields.TextStyleSize, size));
				}
			};			
		}

		/// <summary>
		/// TextStyleEx supplies the font, size, style flags and pattern, but the two colours come
		/// from usedFontColor and usedBkColor, so this must run after they are set.
		/// </summary>
		private void SetDefaultTextStyle()
		{
			var ts = new TextStyleEx();
			TextStyle = new TextStyle(ts.FontName, ts.FontSize, MacUtils.GetColorAsInt(usedFontColor), MacUtils.GetColorAsInt(usedBkColor),
				ts.backPattern, ts.Bold, ts.Italic, ts.Underline, ts.Strike, ts.colorRGB);

			UpdateUI();
		}

		/// <summary>
		/// Pushes TextStyle into the controls. The colours round-trip through MacUtils' integer
		/// form, and the font and size use the same fallbacks as the model-based setters.
		/// </summary>
		private void UpdateUI()
		{
			boldButton.State = TextStyle.Bold ? NSCellStateValue.On : NSCellStateValue.Off;
			italicButton.State = TextStyle.Italic ? NSCellStateValue.On : NSCellStateValue.Off;
			underlineButton.State = TextStyle.Underline ? NSCellStateValue.On : NSCellStateValue.Off;
			strikeButton.State = TextStyle.Strike ? NSCellStateValue.On : NSCellStateValue.Off;

			fontColorPicker.Color = MacUtils.GetColorAsNSColor(TextStyle.color);
			textColorRect.Layer.BackgroundColor = fontColorPicker.Color.CGColor;

			backColorPicker.Color = MacUtils.GetColorAsNSColor(TextStyle.backColor);
			backgroundColorRect.Layer.BackgroundColor = backColorPicker.Color.CGColor;

			if (textStyleComboBox.items.Contains(TextStyle.FontName))
			{
				textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf(TextStyle.FontName));
			}
			else
			{
				try
				{
					if (textStyleComboBox.items.Contains("Verdana"))
					{
						textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf("Verdana"));
					}
					else if (textStyleComboBox.items.Contains("Arial"))
					{
						textStyleComboBox.SelectItem(textStyleComboBox.items.IndexOf("Arial"));
					}
					else
					{
						textStyleComboBox.SelectItem(0);
					}
				}
				catch
				{						
					textStyleComboBox.SelectItem(0);
				}
			}

			if (textSizeComboBox.items.Contains(TextStyle.FontSize.ToString()))
			{
				textSizeComboBox.SelectItem(textSizeComboBox.items.IndexOf(TextStyle.FontSize.ToString()));
			}
			else
			{
				textSizeComboBox.StringValue = TextStyle.FontSize.ToString();
			}
		}

		/// <summary>
		/// Its signature matches a selection-change handler. The active view fills ts by reference;
		/// with no active view, ts keeps TextStyleEx's defaults.
		/// </summary>
		public void GetTextStyleFromSelection(object sender, ArrayList selectedItems)
		{		  

			var ts = new TextStyleEx();
			Global.app.activeView?.GetTextStyle(ref ts);

			if (ts != null)
			{	
				// Only the font, size and style flags come from the selection. The colours come
				// from the current usedFontColor and usedBkColor, and the back pattern is fixed at
				// 1.
				TextStyle = new TextStyle(ts.FontName, ts.FontSize, MacUtils.GetColorAsInt(usedFontColor), MacUtils.GetColorAsInt(usedBkColor),
				1, ts.Bold, ts.Italic, ts.Underline, ts.Strike, ts.colorRGB);

				UpdateUI();
			}
			else
			{
				// Reached only when the view replaced ts with null.
				SetDefaultTextStyle();
			}
		}
		
		/// <summary>
		/// Returns MacUtils' integer form of the colour, which the UpdateTextStyle colour fields
		/// take.
		/// </summary>
		private int SetColor(NSColor c)
		{	   
			return MacUtils.GetColorAsInt(c);
		}

		/// <summary>
		/// A subview that is an NSControl is switched and not searched further; any other view is
		/// searched recursively, so controls inside the swatch views and containers are reached.
		/// </summary>
		private void EnableView(NSView view, bool enabled)
		{		
			foreach (var subview in view.Subviews)
			{
				if (subview is NSControl control)
				{
					control.Enabled = enabled;
				}
				else
				{
					EnableView(subview, enabled);
				}
			}		   
		}

		/// <summary>
		/// Disposes each outlet and clears its property; a second call finds nulls and does
		/// nothing. The two code-built colour wells are not released here.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (backgroundColorButton != null)
			{
				backgroundColorButton.Dispose();
				backgroundColorButton = null;
			}

			if (backgroundColorImage != null)
			{
				backgroundColorImage.Dispose();
				backgroundColorImage = null;
			}

			if (backgroundColorRect != null)
			{
				backgroundColorRect.Dispose();
				backgroundColorRect = null;
			}

			if (boldButton != null)
			{
				boldButton.Dispose();
				boldButton = null;
			}

			if (italicButton != null)
			{
				italicButton.Dispose();
				italicButton = null;
			}

			if (strikeButton != null)
			{
				strikeButton.Dispose();
				strikeButton = null;
			}

			if (textColorButton != null)
			{
				textColorButton.Dispose();
				textColorButton = null;
			}

			if (textColorImage != null)
			{
				textColorImage.Dispose();
				textColorImage = null;
			}

			if (textColorRect != null)
			{
				textColorRect.Dispose();
				textColorRect = null;
			}

			if (textSizeComboBox != null)
			{
				textSizeComboBox.Dispose();
				textSizeComboBox = null;
			}

			if (textStyleComboBox != null)
			{
				textStyleComboBox.Dispose();
				textStyleComboBox = null;
			}

			if (underlineButton != null)
			{
				underlineButton.Dispose();
				underlineButton = null;
			}

			if (clearFormattingButton != null)
			{
				clearFormattingButton.Dispose();
				clearFormattingButton = null;
			}
		}
	}
}
