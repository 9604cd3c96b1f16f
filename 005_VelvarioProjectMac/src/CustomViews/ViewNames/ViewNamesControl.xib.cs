/*
 * Shows the active view's name in a vertical label and, when that label's container is clicked,
 * opens a floating list of views on the left of the document window. The controller gets the list
 * view from the document's popover, wires its callbacks and adds it to the first window's content
 * view. It then refreshes the rows, places the list, shows it and turns off the document's screen
 * events. Hiding the list, either on a click outside it or on request, turns screen events back
 * on. A static helper builds each row's cell from a ViewNameCellModel.
 */
using System;
using System.Linq;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.CustomControls;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.ViewNames
{
    #region ModelAndView

    /// <summary>
    /// Data for one row of the view list; when IsLine is set, the row is drawn as a thin separator
    /// and its name and check state are not shown.
    /// </summary>
    public class ViewNameCellModel
    {
        public bool IsChecked { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsLine { get; set; }
    }

    /// <summary>
    /// Bare view class registered for the nib; both constructors run an empty Initialize.
    /// </summary>
    [Register(nameof(ViewNamesControl))]
    public class ViewNamesControl : NSView
    {
        public ViewNamesControl(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ViewNamesControl(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }

    #endregion ModelAndView

    [Register(nameof(ViewNamesControlController))]
    public class ViewNamesControlController : NSViewController
    {
        [Outlet]
        ClickableView viewNameContainer { get; set; }

        [Outlet]
        NSTextField viewNameLabel { get; set; }

        public MyDocument Document;
        /// <summary>
        /// Set once a list view has been set up and had its callbacks wired; the list view stays
        /// attached and is reused on later clicks.
        /// </summary>
        bool _initialisedViewNames;
        ViewNamesPopover _viewNamesCustomView;

        public ViewNamesControlController(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ViewNamesControlController(NSCoder coder) : base(coder)
        {
        }

        public ViewNamesControlController() : base(nameof(ViewNamesControl), NSBundle.MainBundle)
        {
        }

        //strongly typed view accessor
        public new ViewNamesControl View => (ViewNamesControl)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            viewNameLabel.TextColor = AppDelegate.themeColor;

            //Make the label vertical.
            viewNameLabel.RotateByAngle(-90);

            // The container needs a backing layer before its layer background colour can be set.
            viewNameContainer.WantsLayer = true;
            viewNameContainer.Layer.BackgroundColor = NSColor.White.CGColor;

            viewNameContainer.WasMouseDown += () => { LeftSideLabelContainerMouseDown(); };
        }

        public void SetViewLabelValue(string viewName)
        {
            viewNameLabel.StringValue = viewName;
        }

        public void LeftSideLabelContainerMouseDown()
        {
            // The list view is set up again when it has never been set up, is null, or has been
            // detached from any superview; otherwise the existing attached view is reused.
            if (!_initialisedViewNames || _viewNamesCustomView == null || _viewNamesCustomView.Superview == null)
            {
                var view = Document.GetViewNamesPopover().ContentViewController.View as ViewNamesPopover;
                if (view != null)
                {
                    view.Initialize(Document);
                    view.ViewWasChanged = (viewName) =>
                    {
                        viewNameLabel.StringValue = viewName;
                    };
                    view.ShouldClosePopover = () =>
                    {
                        HidePopover();
                    };
                    _initialisedViewNames = true;
                    // If the held view still sits in some superview, it is detached and replaced
                    // by the newly obtained view, which is then added to this document's window.
                    if (_viewNamesCustomView == null)
                    {
                        _viewNamesCustomView = view;
                    }
                    if (_viewNamesCustomView.Superview == null)
                    {
                        InitViewNamesCustomView();
                    }
                    else
                    {
                        _viewNamesCustomView.RemoveFromSuperview();
                        _viewNamesCustomView = view;
                        InitViewNamesCustomView();
                    }
                }
            }

            // Rows are refreshed on every open so the check marks and selection match the current
            // active view and view bar state.
            _viewNamesCustomView.RefreshTableViewData();

            // The list is placed further right when the view bar is shown, which keeps it clear of
            // the bar.
            nfloat leftConstant = 20;
            if (Document.IsViewBarDisplayed)
            {
                leftConstant = 88;
            }

            //Move the popup to the left of the screen
            var displayHeight = (viewNameLabel.Superview.Superview.Frame.Height - _viewNamesCustomView.Frame.Height) / 2;
            // The list is centred against the label's grandparent, with y held at 0 or above; for
            // example, 600 minus 400 halved gives y = 100, while a list taller than that parent
            // gives y = 0.
            nfloat y = displayHeight > 0 ? displayHeight : 0;
            _viewNamesCustomView.Frame = new CGRect(new CGPoint(leftConstant, y), _viewNamesCustomView.Frame.Size);

            _viewNamesCustomView.Hidden = false;

            // Focus moves to the table so that it, not the surrounding view, receives the next key
            // and mouse input.
            _viewNamesCustomView.Superview.ResignFirstResponder();
            _viewNamesCustomView.TableView.BecomeFirstResponder();

            // Disable screen click event when the popup window is opened so that clicking on the screen will not switch the view.
            Document.DisableScreenEvents();
        }

        public void InitViewNamesCustomView()
        {
            // With no window controller there is no window to host the list, so nothing is added.
            if (Document.WindowControllers.Length == 0)
            {
                return;
            }
            var mainView = Document.WindowControllers[0].Window?.ContentView;
            mainView?.AddSubview(_viewNamesCustomView);
        }

        public void OnDocumentMouseDown(NSEvent theEvent, MyNSWindow window)
        {
            // The click point is converted into content view coordinates, which are the
            // coordinates the list view's frame uses since it is a subview of the content view.
            var location = theEvent.LocationInWindow;
            CGPoint point = window.ContentView.ConvertPointFromView(location, null);
            if (_viewNamesCustomView != null)
            {
                if (!_viewNamesCustomView.Frame.Contains(point))
                {
                    _viewNamesCustomView.Hidden = true;
                    Document.EnableScreenEvents();
                }
            }
        }

        /// <summary>
        /// Hides the list and turns screen events back on; it does nothing if the list was never
        /// created.
        /// </summary>
        public void HidePopover()
        {
            if (_viewNamesCustomView != null)
            {
                _viewNamesCustomView.Hidden = true;
                Document.EnableScreenEvents();
            }
        }

        /// <summary>
        /// Disposes the outlet objects and clears the references.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (viewNameContainer != null)
            {
                viewNameContainer.Dispose();
                viewNameContainer = null;
            }

            if (viewNameLabel != null)
            {
                viewNameLabel.Dispose();
                viewNameLabel = null;
            }
        }
    }

    public static class ViewNamesControlHelper
    {
        public static NSTableCellView CreateCell(ViewNameCellModel model)
        {
            // Each call builds a new cell with no reuse, so the look always follows the model's
            // current values.
            var cell = new NSTableCellView();
            cell.Identifier = "Cell";
            if (!model.IsLine)
            {
                if (model.IsChecked)
                {
                    // Checked rows get a 15×15 tick at x=5, and the text starts at x=30 whether or
                    // not a tick is shown, so names stay aligned.
                    var imageView = new NSImageView(new CGRect(5, 5, 15, 15));
                    imageView.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ViewIcons/checkIcon.png").CGImage, new CGSize(15, 15));
                    cell.AddSubview(imageView);
                    cell.ImageView = imageView;
                }
                // The text field is read-only, borderless and has a clear background, so it reads
                // as a plain label and the row highlight shows through.
                cell.TextField = new NSTextField(new CGRect(30, 0, 118, 20));
                cell.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
                cell.TextField.Font = NSFont.SystemFontOfSize(13);
                cell.AddSubview(cell.TextField);

                cell.TextField.BackgroundColor = NSColor.Clear;
                cell.TextField.Bordered = false;
                cell.TextField.Selectable = false;
                cell.TextField.Editable = false;
                cell.TextField.StringValue = model.DisplayName;
            }
            else
            {
                // A separator is a 1 pt light grey bar at y=2, which sits inside the 5 pt height
                // that the table delegate gives to separator rows.
                var horizontalBottomLine = new NSView(new CGRect(28, 2, 140, 1));
                horizontalBottomLine.WantsLayer = true;
                horizontalBottomLine.Layer.BackgroundColor = NSColor.LightGray.CGColor;
                cell.AddSubview(horizontalBottomLine);
            }
            return cell;
        }
    }
}
