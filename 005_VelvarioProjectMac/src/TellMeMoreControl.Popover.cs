/*
 * Builds the searchable list of ribbon actions shown in the Tell Me panel.
 * TellMePopoverView.Initialize stores the document, then collects a cell model for each ribbon
 * button it can describe. Each button goes to one of four builders by type, and rejected or
 * duplicate buttons are dropped. The result is sorted by title, and the same list instance is
 * handed to a new data source and a new delegate for the table. The nib outlets must be connected
 * before Initialize runs, because the setup styles and reads them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using Velvario.ProjectMac.TellMeMore;
namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registered under this Objective-C name so a nib or storyboard can instantiate the view by
    /// class name; both constructors run Initialize.
    /// </summary>
    [Register("TellMeMorePopover")]
    public class TellMeMorePopover : NSView
    {
        public TellMeMorePopover(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TellMeMorePopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public void Initialize()
        {

        }

        private void ReleaseDesignerOutlets()
        {
        }
    }

    [Register("TellMePopoverView")]
    public class TellMePopoverView : NSView
    {
        /// <summary>
        /// Null until Initialize runs; GetRibbonButtons passes it to
        /// RibbonButton.GetAllInstancesForDocument, so the list depends on it being set first.
        /// </summary>
        MyDocument _document;

        /// <summary>
        /// Target size in points for row icons built from lockable, left-image and checkbox
        /// buttons; font buttons are scaled to their own ImageSize instead.
        /// </summary>
        public readonly CGSize ImageSize = new CGSize(21, 21);
        public TellMePopoverView(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TellMePopoverView(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The controller calls this each time it rebuilds the panel, so every call makes a fresh
        /// data source and delegate over the document's current buttons.
        /// </summary>
        public void Initialize(MyDocument document)
        {
            _document = document;

            InitTableViewCustomDelegates();
        }

        /// <summary>
        /// These accessors expose the private outlets so the controller can wire search events and
        /// position the table and its host view.
        /// </summary>
        public TellMeSearchField GetSearchField()
        {
            return searcher;
        }

        public NSTableView GetTableView()
        {
            return tablewView;
        }

        public NSView GetHostView()
        {
            return tableHostView;
        }

        /// <summary>
        /// The header is built first, then the sorted model list is gathered, then the table
        /// delegates are wired, then the views are styled.
        /// </summary>
        private void InitTableViewCustomDelegates()
        {
            InitTableHeaderView();

            var buttons = GetRibbonButtons();
            // OrderBy is a stable sort using the default string comparer, so models with equal
            // titles keep their collection order; for example "Paste" sorts before "Print".
            buttons = buttons.OrderBy(model => model.Title).ToList();

            // The data source and delegate both receive the same sorted list instance, so row
            // indexes in both refer to the same model.
            tablewView.DataSource = null;
            var source = new TableViewSourceCustom(_document, tablewView, buttons);
            tablewView.DataSource = source;

            tablewView.Delegate = null;
            var customDelegate = new TableViewCustomDelegate(_document, tablewView, buttons);
            tablewView.Delegate = customDelegate;

            // The outer view is clear and borderless, so only the rounded host view and search
            // field show as framed boxes with a 0.8-point light gray border and 5-point corners.
            WantsLayer = true;
            Layer.BorderWidth = 0;
            Layer.BorderColor = NSColor.Clear.CGColor;
            Layer.BackgroundColor = NSColor.Clear.CGColor;

            tableHostView.WantsLayer = true;
            tableHostView.Layer.BorderWidth = 0.8f;
            tableHostView.Layer.BorderColor = NSColor.LightGray.CGColor;
            tableHostView.Layer.BackgroundColor = NSColor.White.CGColor;
            tableHostView.Layer.CornerRadius = 5;

            searcher.WantsLayer = true;
            searcher.Layer.BorderWidth = 0.8f;
            searcher.Layer.BorderColor = NSColor.LightGray.CGColor;
            searcher.Layer.BackgroundColor = NSColor.White.CGColor;
            searcher.Layer.CornerRadius = 5; 
            searcher.FocusRingType = NSFocusRingType.Exterior;

            // With no highlight style, AppKit draws no selection background for rows.
            tablewView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
        }

        /// <summary>
        /// Returns at most one model per button accepted by a builder, in the order the document
        /// returns its buttons. Duplicates are judged by TellMeControlHelper.ButtonAlreadyAdded.
        /// </summary>
        private List<TellMeCellModel> GetRibbonButtons()
        {
            var buttonsForTable = new List<TellMeCellModel>();
            var buttons = RibbonButton.GetAllInstancesForDocument(_document);

            foreach (RibbonButton buttonItem in buttons)
            {
                try
                {
                    TellMeCellModel buttonModel = null;
                    // Casts are tried in the order LockableButton, LeftImageLockableButton,
                    // FontViewButton, CustomRibbonCheckBox, and the first match picks the builder.
                    // A button of none of these types leaves the model null.
                    var lockableButton = buttonItem as LockableButton;

                    if (lockableButton != null)
                    {
                        buttonModel = GetLockableButtonModel(lockableButton);
                    }
                    else
                    {
                        var leftImageLockableButton = buttonItem as LeftImageLockableButton;

                        if (leftImageLockableButton != null)
                        {
                            buttonModel = GetLeftImageLockableButtonModel(leftImageLockableButton);
                        }
                        else
                        {
                            var fontButton = buttonItem as FontViewButton;

                            if (fontButton != null)
                            {
                                buttonModel = GetFontControllerButton(fontButton);
                            }
                            else
                            {
                                var customRibbonCheckBox = buttonItem as CustomRibbonCheckBox;

                                if (customRibbonCheckBox != null)
                                {
                                    buttonModel = GetCheckBoxRibbonButton(customRibbonCheckBox);
                                }
                            }
                        }
                    }
                    // A null model means no builder matched or the matching builder rejected the
                    // button.
                    if (buttonModel == null)
                    {
                        continue;
                    }
                    // The first model accepted wins; a later model judged the same is skipped.
                    if (!TellMeControlHelper.ButtonAlreadyAdded(buttonsForTable, buttonModel))
                    {
                        buttonsForTable.Add(buttonModel);
                    }
                }
                catch (Exception e)
                {
                    // A failure on one button is tracked and the loop moves on, so one bad button
                    // cannot empty the whole list.
                    Tracking.TrackError(e);
                }
            }

            return buttonsForTable;
        }

        /// <summary>
        /// Rejects buttons that are not ribbon functionality, have no image or have an empty title,
        /// as well as buttons restricted by app or subscription type. The shown title is adjusted
        /// for the button type by GetCorrectTitle.
        /// </summary>
        private TellMeCellModel GetLockableButtonModel(LockableButton lockableButton)
        {
            if (!lockableButton.IsRibbonFunctionality || lockableButton.Image == null || string.IsNullOrEmpty(lockableButton.Title))
            {
                return null;
            }

            if (TellMeControlHelper.IsRestrictedByAppOrSubscriptionType(lockableButton.ButtonProperties))
            {
                return null;
            }

            var title = TellMeControlHelper.GetCorrectTitle(lockableButton.ButtonTypeProperty, lockableButton.Title);

            return new TellMeCellModel
            {
                Button = lockableButton,
                Image = new NSImage(lockableButton.Image.CGImage, ImageSize),
                Title = title,
                IsEnabled = lockableButton.Enabled,
                IsHidden = lockableButton.Hidden,
                ButtonProperties = lockableButton.ButtonProperties
            };
        }

        /// <summary>
        /// Applies the same checks as the lockable builder. It also drops buttons that have an
        /// assigned triangle button unless HasSpecificBehaviour is true, so only the four
        /// view-related types keep such buttons.
        /// </summary>
        private TellMeCellModel GetLeftImageLockableButtonModel(LeftImageLockableButton leftImageLockableButton)
        {
            if (!leftImageLockableButton.IsRibbonFunctionality || leftImageLockableButton.Image == null || string.IsNullOrEmpty(leftImageLockableButton.Title))
            {
                return null;
            }

            if (TellMeControlHelper.IsRestrictedByAppOrSubscriptionType(leftImageLockableButton.ButtonProperties))
            {
                return null;
            }

            if (leftImageLockableButton.AssignedTriangleButton != null && !HasSpecificBehaviour(leftImageLockableButton))
            {
                return null;
            }

            var title = leftImageLockableButton.Title;

            // Replace removes every occurrence of LeftImageLockableButton.ExtraSpace, so padding
            // used on the ribbon does not reach the list title.
            if (title.Contains(LeftImageLockableButton.ExtraSpace))
            {
                title = title.Replace(LeftImageLockableButton.ExtraSpace, "");
            }

            var hasSpecificBehaviour = HasSpecificBehaviour(leftImageLockableButton);
            return new TellMeCellModel()
            {
                Button = leftImageLockableButton,
                Image = new NSImage(leftImageLockableButton.Image.CGImage, ImageSize),
                Title = title,
                IsEnabled = leftImageLockableButton.Enabled,
                IsHidden = leftImageLockableButton.Hidden,
                HasSpecificBehaviour = hasSpecificBehaviour,
                ButtonProperties = leftImageLockableButton.ButtonProperties
            };
        }

        /// <summary>
        /// Font buttons need an image bundle path. The icon is loaded from that path and scaled to
        /// the button's own ImageSize, and the title is looked up from LangKeyTitle.
        /// </summary>
        private TellMeCellModel GetFontControllerButton(FontViewButton fontViewButton)
        {
            if (string.IsNullOrEmpty(fontViewButton.ImageBundle))
            {
                return null;
            }

            if (TellMeControlHelper.IsRestrictedByAppOrSubscriptionType(fontViewButton.ButtonProperties))
            {
                return null;
            }

            var image = MacUtils.loadImageFromBundle(fontViewButton.ImageBundle);
            return new TellMeCellModel()
            {
                Button = fontViewButton,
                Image = new NSImage(image.CGImage, fontViewButton.ImageSize),
                Title = MyDocument.GetRibbonButtonTitle(fontViewButton.LangKeyTitle),
                IsEnabled = fontViewButton.Enabled,
                IsHidden = fontViewButton.Hidden,
                ButtonProperties = fontViewButton.ButtonProperties
            };
        }

        /// <summary>
        /// Works like the font builder, but the icon is scaled to the shared 21 by 21 ImageSize.
        /// </summary>
        private TellMeCellModel GetCheckBoxRibbonButton(CustomRibbonCheckBox customRibbonCheckBoxButton)
        {
            if (string.IsNullOrEmpty(customRibbonCheckBoxButton.ImageBundle))
            {
                return null;
            }

            if (TellMeControlHelper.IsRestrictedByAppOrSubscriptionType(customRibbonCheckBoxButton.ButtonProperties))
            {
                return null;
            }

            var image = MacUtils.loadImageFromBundle(customRibbonCheckBoxButton.ImageBundle);

            return new TellMeCellModel()
            {
                Button = customRibbonCheckBoxButton,
                Image = new NSImage(image.CGImage, ImageSize),
                Title = MyDocument.GetRibbonButtonTitle(customRibbonCheckBoxButton.LangKeyTitle),
                IsEnabled = customRibbonCheckBoxButton.Enabled,
                IsHidden = customRibbonCheckBoxButton.Hidden,
                ButtonProperties = customRibbonCheckBoxButton.ButtonProperties
            };
        }

        /// <summary>
        /// True only for the container, grouping, grouping drill path and grouping wizard view
        /// types.
        /// </summary>
        private bool HasSpecificBehaviour(LeftImageLockableButton button)
        {
            return button.ButtonTypeProperty == RibbonButtonItemType.Custom_ViewContainers || button.ButtonTypeProperty == RibbonButtonItemType.Custom_ViewGroupings ||
                button.ButtonTypeProperty == RibbonButtonItemType.Custom_ViewGroupingsDrillPath || button.ButtonTypeProperty == RibbonButtonItemType.Custom_ViewGroupingWizard;
        }

        /// <summary>
        /// Gives the header a 26-point frame with a light gray background and adds a 28-point bold
        /// label holding the localized "TellMe_Control_Actions" text. The label is not editable or
        /// selectable.
        /// </summary>
        private void InitTableHeaderView()
        {
            tablewView.HeaderView.WantsLayer = true;
            tablewView.HeaderView.Layer.BackgroundColor = NSColor.FromRgb(250, 250, 250).CGColor;
            tablewView.HeaderView.Frame = new CGRect(0, 0, tablewView.Frame.Width, 26);

            var title = new NSTextField()
            {
                Frame = new CGRect(0, 0, tablewView.Frame.Width, 28),
                StringValue = MyDocument.GetRibbonItemText("TellMe_Control_Actions", 15),
                Font = NSFont.BoldSystemFontOfSize(14),
                Alignment = NSTextAlignment.Left,
                Editable = false,
                Selectable = false
            };

            title.WantsLayer = true;
            title.Layer.BackgroundColor = NSColor.FromRgb(250, 250, 250).CGColor;
            tablewView.HeaderView.AddSubview(title);
        }

        /// <summary>
        /// Lowercases the search text before passing it to the data source filter, so the filter
        /// receives lowercase input.
        /// </summary>
        private void SearchBarTextChanged(object sender, EventArgs e)
        {
            var query = searcher.StringValue.ToLower();
            (tablewView.DataSource as TableViewSourceCustom).Filter(query);
        }

        [Outlet]
        private TellMeSearchField searcher { get; set; }

        [Outlet]
        private NSView tableHostView { get; set; }

        [Outlet]
        private NSTableView tablewView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and nulls it, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (searcher != null)
            {
                searcher.Dispose();
                searcher = null;
            }

            if (tablewView != null)
            {
                tablewView.Dispose();
                tablewView = null;
            }

            if (tableHostView != null)
            {
                tableHostView.Dispose();
                tableHostView = null;
            }
        }
    }
}
