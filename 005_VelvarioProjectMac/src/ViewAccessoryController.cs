/*
 * Drives the accessory panel added to the print dialog. On load it reads the AdvancedPrintSettings
 * held by the given ViewData, sets each checkbox, label and stepper from it, and wires their
 * events. Each option handler writes the new value in the same order: to the advanced settings, to
 * the ViewData, and to the dictionary of the NSPrintInfo held as RepresentedObject. It then calls
 * ChangeSettingToRefreshPreview so the print panel redraws its preview. AwakeFromNib reads _data,
 * so only the four-argument constructor supplies what loading needs.
 */
using System;
using Foundation;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using ValdeTra;
using ValdeTra.Mpp;
using AlveTra;
using System.Drawing;

namespace Velvario.ProjectMac
{
	[Register("ViewAccessoryController")]
  public class ViewAccessoryController : NSViewController, INSPrintPanelAccessorizing
  {
    /// <summary>
    /// Source of the advanced settings and target of the print flags written back on each change;
    /// only the four-argument constructor sets it.
    /// </summary>
    ViewData _data;
    /// <summary>
    /// Cast from _data in AwakeFromNib; every handler updates it together with _data.
    /// </summary>
    AdvancedPrintSettings _advancedSettings;
    /// <summary>
    /// Only used to decide whether the timescale button stays visible.
    /// </summary>
    INewScreen _screen;

    /// <summary>
    /// Set by the owner to open the timescale dialog; if it is null, the button only refreshes the
    /// preview.
    /// </summary>
    public Action ShowTimescaleDialog;

    /// <summary>
    /// Owner of the page setup that the setup button opens.
    /// </summary>
    MyDocument _document;

    /// <summary>
    /// Used to initialize object from unmanaged memory
    /// </summary>
    /// <param name="handle"></param>
    public ViewAccessoryController(NativeHandle handle) : base(handle)
    {
      Initialize();
    }
    [Export("initWithCoder:")]
    public ViewAccessoryController(NSCoder coder) : base(coder)
    {
      Initialize();
    }
    /// <summary>
    /// Loads the ViewAccessory nib from the main bundle; this constructor leaves _data, _screen and
    /// _document unset.
    /// </summary>
    public ViewAccessoryController() : base("ViewAccessory", NSBundle.MainBundle)
    {
      Initialize();
    }
    public ViewAccessoryController(ValdeTra.Mpp.ViewData view, INewScreen screen, MyDocument document) : base("ViewAccessory", NSBundle.MainBundle)
    {
      Initialize();
      _data = view;
      _screen = screen;
      _document = document;
    }

    void Initialize()
    {
      // Note: this .ctor should not contain any initialization logic.
    }

    public override void AwakeFromNib()
    {
      // Note: this version of AwakeFromNib() will be called after all outlets are initialized.
      base.AwakeFromNib();
      // The stored settings object is cast once, and every later handler changes this same
      // instance.
      _advancedSettings = (AdvancedPrintSettings)_data.AdvancedPrintSettings;

      // Has* flags decide whether an option can be used, and Print* flags give its current on or
      // off state.
      allColumnsCheckBox.Enabled = _advancedSettings.HasAllColumns;
      allColumnsCheckBox.State = _advancedSettings.PrintAllColumns ? NSCellStateValue.On : NSCellStateValue.Off;

      allColumnsCheckBox.Activated += (sender, e) => { SetValueForAllColumns(); };

      // The stepper accepts whole numbers from 1 to 255 in steps of 1 and starts at the stored
      // count; for example, a count of 3 is shown as "3".
      firstColumnsStepper.mppData = new TextFieldWithStepper.StepperModel() { Min = 1, Max = 255, Increment = 1, Value = _advancedSettings.PrintColumnsCount, SpaceBeforeSuffix = false };
      firstColumnsStepper.mppDataType = ValdeTra.Mpp.MPPFieldType.MPPNumber;
      firstColumnsStepper.SetText(_advancedSettings.PrintColumnsCount.ToString());
      firstColumnsStepper.IsPlaceHolderShown = false;

      firstColumnsCheckBox.Enabled = _advancedSettings.HasColumns;
      firstColumnsLabel.Enabled = _advancedSettings.HasColumns;
      // Gray text marks the label as disabled to match its Enabled value, which comes from
      // HasColumns.
      firstColumnsLabel.TextColor = firstColumnsLabel.Enabled ? NSColor.Black : NSColor.Gray;
      firstColumnsStepper.Editable = _advancedSettings.HasColumns;
      firstColumnsCheckBox.State = _advancedSettings.PrintColumns ? NSCellStateValue.On : NSCellStateValue.Off;

      firstColumnsCheckBox.Activated += (sender, e) => { SetValueForFirstColumns(); };
      // Changing the count also switches the first-columns checkbox on (see StepperChangedValue).
      firstColumnsStepper.StepperValueChanged += () => { StepperChangedValue(); };

      notesCheckBox.Enabled = _advancedSettings.HasNotes;
      notesCheckBox.State = _advancedSettings.PrintNotes ? NSCellStateValue.On : NSCellStateValue.Off;
      notesCheckBox.Activated += (sender, e) => { SetValueForNotes(); };

      blankPagesCheckBox.State = _advancedSettings.PrintBlankPages ? NSCellStateValue.On : NSCellStateValue.Off;
      blankPagesCheckBox.Activated += (sender, e) => { SetValueForBlankPages(); };

      customizeTimescaleButton.Title = AppDelegate.lang.ValueForKey("kPrint_CustomizeTimescale");
      customizeTimescaleButton.Activated += (sender, e) =>
      {
        // The preview is refreshed after the call returns, whether or not a handler was set.
        ShowTimescaleDialog?.Invoke();
        ChangeSettingToRefreshPreview();
      };
      // The timescale button stays visible only for the Gantt chart, task usage, resource usage,
      // team planner and resource graph screens.
      if (!(_screen is NewGanttChartScreen) && !(_screen is NewTaskUsageScreen) && !(_screen is NewResourceUsageScreen) && !(_screen is NewTeamPlannerScreen) && !(_screen is NewResourceGraphScreen))
        customizeTimescaleButton.Hidden = true;
			// The title prefix follows AppDelegate.IsProjectPlan, as the Title property does.
			setUpButton.Title = (AppDelegate.IsProjectPlan ? "Project Plan 365 " : "Project Viewer 365 ") + AppDelegate.lang.ValueForKey("kFRMPageSetup_PageSetup");
      // Opens page setup on its Scaling tab for the owning document, then refreshes the preview.
      setUpButton.Activated += (sender, e) => { _document.ShowPageSetup(true, PageSetupTabs.Scaling); ChangeSettingToRefreshPreview(); };
      needHelpButton.Title = AppDelegate.lang.ValueForKey("kPrint_NeedHelpPrinting");
      // The title is redrawn as right-aligned, underlined text in the theme colour.
      needHelpButton.AttributedTitle = new NSAttributedString(needHelpButton.Title, font: needHelpButton.Font, foregroundColor: AppDelegate.themeColor, underlineStyle: NSUnderlineStyle.Single, paragraphStyle: new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Right });
      needHelpButton.Alignment = NSTextAlignment.Right;
      // Opens the help page through the shared workspace.
      needHelpButton.Activated += (sender, e) => { AppKit.NSWorkspace.SharedWorkspace.OpenUrl(new Foundation.NSUrl("https://help.example/articles/print-for-mac/")); };
    }

    [Export("localizedSummaryItems")]
    public NSDictionary[] LocalizedSummaryItems()
    {
      // An empty array adds no lines to the print panel's summary.
      return new NSDictionary[] { };
    }

    [Export("keyPathsForValuesAffectingPreview")]
    public NSSet KeyPathsForValuesAffectingPreview()
    {
      // this key path is sent on ever option update, so it's useful for e.g. ganged options
      return new NSSet(new string[] { "representedObject.HorizontallyCentered" });
    }

    public override string Title
    {
      get
      {
				// The tab title is chosen by product flag only; a value given to the setter is not
				// returned here.
				if (AppDelegate.IsProjectPlan)
            return "Project Plan 365";
        else
            return "Project Viewer 365";
      }
      set
      {
        base.Title = value;
      }
    }

    void StepperChangedValue()
    {
      // Editing the count implies the first columns should be printed, so the checkbox is ticked
      // before the values are saved.
      if (firstColumnsCheckBox.State == NSCellStateValue.Off)
        firstColumnsCheckBox.State = NSCellStateValue.On;
      SetValueForFirstColumns();
    }

    /// <summary>
    /// This method helps to refresh the preview when the field is on the NSPrintInfo dictionary. 
    ///
    /// SetValueForKey is key value observable method - which will help to update the preview of printing when the value is set / chenged.
    /// Here we get the Attribute value the same value & then set again to refresh the print preview.
    /// </summary>
    public void ChangeSettingToRefreshPreview()
    {
      // Note that you are re-setting values that the NSPrintInfo represents, not the controller itself.
      // The preview is driven from the NSPrintInfo, which can be changed by both controllers and the print panel.
      var hor = RepresentedObject.ValueForKey(new NSString("HorizontallyCentered"));
      // Writing the unchanged value back raises a key-value change for the key named in
      // KeyPathsForValuesAffectingPreview, so the preview is rebuilt while the setting stays the
      // same.
      RepresentedObject.SetValueForKey(hor, new NSString("HorizontallyCentered"));
    }

    void SetValueForNotes()
    {
      // The same checkbox state goes to the settings, to ViewData and then to the printNotes key
      // of the print info dictionary.
      _advancedSettings.PrintNotes = notesCheckBox.State == NSCellStateValue.On;
      _data.PrintNotes = notesCheckBox.State == NSCellStateValue.On;
      ((NSPrintInfo)RepresentedObject).Dictionary.SetValueForKey(NSObject.FromObject(notesCheckBox.State == NSCellStateValue.On), new NSString("printNotes"));
      ChangeSettingToRefreshPreview();
    }

    void SetValueForAllColumns()
    {
      // Same pattern as notes, under the printAllColumns key.
      _advancedSettings.PrintAllColumns = allColumnsCheckBox.State == NSCellStateValue.On;
      _data.PrintAllSheetColumns = allColumnsCheckBox.State == NSCellStateValue.On;
      ((NSPrintInfo)RepresentedObject).Dictionary.SetValueForKey(NSObject.FromObject(allColumnsCheckBox.State == NSCellStateValue.On), new NSString("printAllColumns"));
      ChangeSettingToRefreshPreview();
    }

    void SetValueForBlankPages()
    {
      // Same pattern as notes, under the printBlankPages key.
      _advancedSettings.PrintBlankPages = blankPagesCheckBox.State == NSCellStateValue.On;
      _data.PrintBlankPages = blankPagesCheckBox.State == NSCellStateValue.On;
      ((NSPrintInfo)RepresentedObject).Dictionary.SetValueForKey(NSObject.FromObject(blankPagesCheckBox.State == NSCellStateValue.On), new NSString("printBlankPages"));
      ChangeSettingToRefreshPreview();
    }

    void SetValueForFirstColumns()
    {
      NSPrintInfo printInfo = (NSPrintInfo)RepresentedObject;

      // Text that is not an integer falls back to 3 and shows an informational message; an empty
      // field, for example, is saved as 3.
      if (!int.TryParse(firstColumnsStepper.StringValue, out int firstColumnsCountValue))
      {
        firstColumnsCountValue = 3;
        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kNumberParseErrorMessage"), NSAlertStyle.Informational);
      }

      // Both the checkbox state and the count go to both settings objects and then to the
      // printColumns and printColumnsCount keys.
      _advancedSettings.PrintColumns = firstColumnsCheckBox.State == NSCellStateValue.On;
      _advancedSettings.PrintColumnsCount = firstColumnsCountValue;
      _data.PrintFirstColumns = firstColumnsCheckBox.State == NSCellStateValue.On;
      _data.PrintFirstXColumns = firstColumnsCountValue;

      printInfo.Dictionary.SetValueForKey(NSObject.FromObject(firstColumnsCheckBox.State == NSCellStateValue.On), new NSString("printColumns"));
      printInfo.Dictionary.SetValueForKey(NSObject.FromObject(firstColumnsCountValue), new NSString("printColumnsCount"));

      ChangeSettingToRefreshPreview();
    }

    public new ViewAccessory View
    {
      get
      {
        // The cast expects the nib's root view to be a ViewAccessory.
        return (ViewAccessory)base.View;
      }
    }

    [Outlet]
    NSButton allColumnsCheckBox { get; set; }

    [Outlet]
    NSButton blankPagesCheckBox { get; set; }

    [Outlet]
    NSButton customizeTimescaleButton { get; set; }

    [Outlet]
    NSButton firstColumnsCheckBox { get; set; }

    [Outlet]
    NSTextField firstColumnsLabel { get; set; }

    [Outlet]
    MPPFieldEditor firstColumnsStepper { get; set; }

    [Outlet]
    NSButton needHelpButton { get; set; }

    [Outlet]
    NSButton notesCheckBox { get; set; }

    [Outlet]
    NSButton setUpButton { get; set; }


    void ReleaseDesignerOutlets()
    {
      // Each outlet's native wrapper is disposed and its reference cleared so it is not used after
      // release.
      if (needHelpButton != null)
      {
        needHelpButton.Dispose();
        needHelpButton = null;
      }
      if (allColumnsCheckBox != null)
      {
        allColumnsCheckBox.Dispose();
        allColumnsCheckBox = null;
      }
      if (blankPagesCheckBox != null)
      {
        blankPagesCheckBox.Dispose();
        blankPagesCheckBox = null;
      }
      if (customizeTimescaleButton != null)
      {
        customizeTimescaleButton.Dispose();
        customizeTimescaleButton = null;
      }
      if (setUpButton != null)
      {
        setUpButton.Dispose();
        setUpButton = null;
      }
      if (firstColumnsCheckBox != null)
      {
        firstColumnsCheckBox.Dispose();
        firstColumnsCheckBox = null;
      }
      if (firstColumnsLabel != null)
      {
        firstColumnsLabel.Dispose();
        firstColumnsLabel = null;
      }
      if (firstColumnsStepper != null)
      {
        firstColumnsStepper.Dispose();
        firstColumnsStepper = null;
      }
      if (notesCheckBox != null)
      {
        notesCheckBox.Dispose();
        notesCheckBox = null;
      }
    }
  }
}
