/*
 * Shows a modal window that edits the Gantt bar style of one task in one view. The constructor
 * picks the starting style from the view's bar styles, preferring the task's own override of the
 * same bar type. When the nib wakes, an embedded style editor is filled from that style. OK copies
 * the editor's models back, records an undo step, and then either hands the style to the
 * collaboration manager or stores it as the task's single override for the view. Reset removes the
 * override, and Cancel closes the window without writing anything.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using static MppPlusUtils;
using SolroTro.Funks;
using AlveTra;
using AlveTra.Collaborative_Gantt_Chart;
using PrinoZa;

namespace Velvario.ProjectMac
{
	[Register ("FormatBarDialog")]
	public class FormatBarDialog : NSWindowController
	{
		MyDocument document;
        FormatBarStyleController barController;

	    /// <summary>
	    /// The style being edited. GetStyle fills it, InitializeViewModel reads it, and the OK
	    /// handler writes the edited values back into it.
	    /// </summary>
	    BarStyleGanttChartEx style;
        /// <summary>
        /// Default colour handed to the editor view. Its components are 138/255, 187/255 and
        /// 237/255, about 0.54, 0.73 and 0.93, fully opaque.
        /// </summary>
        NSColor fore = NSColor.FromCalibratedRgba(138 / 255.0F, 187 / 255.0F, 237 / 255.0F, 1F);
        ViewData _view;
        Task _task;

        /// <summary>
        /// Invoked only by OK outside collaboration, after the task's format has been updated.
        /// </summary>
        public Action OkWasPressed;

        #region Constructors

        public FormatBarDialog () : base ("FormatBarDialog")
		{
			
		}

        /// <summary>
        /// GetStyle runs here so that style is already set when AwakeFromNib calls
        /// InitializeViewModel.
        /// </summary>
        public FormatBarDialog(ViewData view, Task task, MyDocument document) : base("FormatBarDialog")
        {
            _view = view;
            _task = task;
            this.document = document;
            GetStyle();
        }

        // Called when created from unmanaged code
        public FormatBarDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]

		public FormatBarDialog(NSCoder coder) : base(coder) 
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{

        }
        #endregion

        /// <summary>
        /// Returns without showing anything when the document denies the format-bar function.
        /// Otherwise RunModalForWindow blocks until StopModal is called from windowWillClose, and
        /// the window is then ordered out.
        /// </summary>
        public void showDialog ()
		{
			if (!document.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.formatBarWindow))
			{
				return;
			}

			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		/// <summary>
		/// Every button path ends in Close, which reaches here and ends the modal loop started in
		/// showDialog.
		/// </summary>
		[Export ("windowWillClose:")]
		public void WindowWillClose (Foundation.NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}

        /// <summary>
        /// The shared colour panel is closed as well, so it does not stay on screen after the
        /// dialog goes away.
        /// </summary>
        public override void Close()
        {
            NSColorPanel.SharedColorPanel?.Close();
            base.Close();
        }

        /// <summary>
        /// Starts from a default style, which is what remains when no view style qualifies.
        /// </summary>
        private void GetStyle()
        {
            style = new BarStyleGanttChartEx();

            ArrayList styleList = _view.BarStyles;
            // The task's own formatting for this view, looked up by view name, or null when it has
            // none.
            ValdeTra.Mpp.Format format = _task.Styles.Contains(_view.Name) ? (ValdeTra.Mpp.Format)_task.Styles[_view.Name] : null;

            // The list is reversed so that later entries in the view's bar styles are tried first.
            var tempStyles = styleList.ToList();
            tempStyles.Reverse();
            // select the appropriate style
            foreach (BarStyleGanttChart mStyle in tempStyles)
            {
                // Skips view styles whose show and hide flags do not match this task.
                if (Task.CheckStyleGantt(_task, mStyle.Style_ShowForTasks, mStyle.Style_HideForTasks))
                {
                    // is there a style in the commondata that matches this one, if so use it instead
                    BarStyleGanttChartEx taskStyle = null;
                    if (format != null && format.HasBarStyles)
                    {
                        foreach (BarStyleGanttChartEx mLoop in format.BarStyles)
                        {
                            if (mLoop == null)
                                throw new Exception("mLoop is null");

                            // The first override with the same bar type as the view style is taken
                            // as the task-level replacement.
                            if (mLoop.Bar_Type == mStyle.Bar_Type)
                            {
                                taskStyle = mLoop;
                                break;
                            }
                        }
                    }

                    // View styles with this bit set are never chosen here, so the search moves on
                    // to the next one.
                    if ((mStyle.Style_ShowForTasks & 0x10000000) != 0x10000000) // has limits
                    {
                        // use the first style that fits into the date range for this task
                        double realdtStart, realdtFinish;


                        // Only a style whose from and to dates resolve for this task is used;
                        // otherwise the loop keeps looking.
                        if (Task.SetDrawStartFinish(_task, out realdtStart, out realdtFinish, mStyle.Style_From, mStyle.Style_To, 1.0F, true))
                        {
                            if (taskStyle != null)
                            {
                                // use the one that matches the type, but the dates from the view
                                style = new BarStyleGanttChartEx(taskStyle.Start_Shape, taskStyle.Start_Type,
                                    taskStyle.Start_Color,
                                    taskStyle.Middle_Shape, taskStyle.Middle_Pattern, taskStyle.Middle_Color,
                                    taskStyle.End_Shape, taskStyle.End_Type, taskStyle.End_Color,
                                    taskStyle.Bar_Left, taskStyle.Bar_Right, taskStyle.Bar_Top, taskStyle.Bar_Bottom,
                                    taskStyle.Bar_Inside,
                                    taskStyle.Bar_Type);

                            }
                            else
                            {
                                style = new BarStyleGanttChartEx(mStyle.Start_Shape, mStyle.Start_Type,
                                     mStyle.Start_Color,
                                     mStyle.Middle_Shape, mStyle.Middle_Pattern, mStyle.Middle_Color,
                                     mStyle.End_Shape, mStyle.End_Type, mStyle.End_Color,
                                     mStyle.Bar_Left, mStyle.Bar_Right, mStyle.Bar_Top, mStyle.Bar_Bottom,
                                     mStyle.Bar_Inside,
                                     mStyle.Bar_Type);

                            }

                            // The first qualifying style ends the search.
                            break;
                        }
                    }
                }
            }

            // Set on whichever style was chosen, the default one included.
            style.Color_RGB = true;
        }

        /// <summary>
        /// Copies style into the editor's four models, turning the stored integer colours into
        /// NSColor values.
        /// </summary>
        private void InitializeViewModel()
        {
            if (style == null)
                return;

            barController.View.StartShapeModel = new FormatBarStyle.ShapeModel()
            {
                Shape = style.Start_Shape,
                Type = style.Start_Type,
                Color = MacUtils.GetColorAsNSColor(style.Start_Color),
            };

            barController.View.EndShapeModel = new FormatBarStyle.ShapeModel()
            {
                Shape = style.End_Shape,
                Type = style.End_Type,
                Color = MacUtils.GetColorAsNSColor(style.End_Color),
            };

            barController.View.MiddleShapeModel = new FormatBarStyle.MiddleModel()
            {
                Shape = style.Middle_Shape,
                Pattern = style.Middle_Pattern,
                Color = MacUtils.GetColorAsNSColor(style.Middle_Color),
            };

            barController.View.BarTextModel = new FormatBarStyle.TextModel()
            {
                BarLeft = style.Bar_Left,
                BarInside = style.Bar_Inside,
                BarRight = style.Bar_Right,
                BarTop = style.Bar_Top,
                BarBottom = style.Bar_Bottom,
            };
        }
        #region NSWindow

        public override void WindowDidLoad()
		{
			base.WindowDidLoad ();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// The editor view is sized to the placeholder, added to it and given its default colour.
        /// Its models are filled, and InitializeView runs only after that.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            //initialize FormatBarStyleView
            barController = new FormatBarStyleController();
            barController.View.Frame = new CGRect(0, 0, formatBarStyleView.Frame.Width, formatBarStyleView.Frame.Height);
            formatBarStyleView.AddSubview(barController.View);
            barController.View.DefaultColor = fore;
            InitializeViewModel();
            barController.View.InitializeView();
            
            SetLanguage();


            // Reset records an undo action before anything changes.
            resetButton.Activated += (sender, e) =>
            {
                _view.mFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Style,
                    null, ClassType.No_Task, 0xFFFF, default(Guid?));

                // In collaboration only the reset request is sent; the local format is left
                // untouched.
                if (AlveTra.Global.app.InCollaboration)
                {
                    CollaborationManager.Instance.ResetBarStyle(_task.UniqueID);
                    Close();
                }
                else
                {
                    // The format is created if missing, so a task without one still ends up with
                    // an entry holding no bar styles.
                    ValdeTra.Mpp.Format format = _task.Styles.Contains(_view.Name) ? (ValdeTra.Mpp.Format)_task.Styles[_view.Name] : null;
                    if (format == null)
                    {
                        format = new ValdeTra.Mpp.Format();
                        _task.Styles.Add(_view.Name, format);
                    }
                    format.HasBarStyles = false;
                    format.BarStyles.Clear();

                    // The editor is refilled from the unchanged style before closing. Reset does
                    // not invoke OkWasPressed.
                    InitializeViewModel();
                    barController.View.InitializeView();
                    Close();
                }
            };

            // Copies every editable field from the models back into style, converting colours to
            // integers. Bar_Type and Color_RGB keep the values GetStyle gave them.
            okButton.Activated += (sender, e) =>
            {
                style.Start_Shape = barController.View.StartShapeModel.Shape;
                style.Start_Type = barController.View.StartShapeModel.Type;
                style.Start_Color = MacUtils.GetColorAsInt(barController.View.StartShapeModel.Color);
                style.Middle_Shape = barController.View.MiddleShapeModel.Shape;
                style.Middle_Pattern = barController.View.MiddleShapeModel.Pattern;
                style.Middle_Color = MacUtils.GetColorAsInt(barController.View.MiddleShapeModel.Color);
                style.End_Shape = barController.View.EndShapeModel.Shape;
                style.End_Type = barController.View.EndShapeModel.Type;
                style.End_Color = MacUtils.GetColorAsInt(barController.View.EndShapeModel.Color);
                style.Bar_Left = barController.View.BarTextModel.BarLeft;
                style.Bar_Right = barController.View.BarTextModel.BarRight;
                style.Bar_Inside = barController.View.BarTextModel.BarInside;
                style.Bar_Top = barController.View.BarTextModel.BarTop;
                style.Bar_Bottom = barController.View.BarTextModel.BarBottom;
                
                // The undo step is registered before the format or the collaboration state is
                // changed.
                _view.mFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Style,
                   null, ClassType.No_Task, 0xFFFF, default(Guid?));

                if (AlveTra.Global.app.InCollaboration)
                {
                    CollaborationManager.Instance.SetBarStyle(_task.UniqueID, style);
                    Close();
                }
                else
                {
                    ValdeTra.Mpp.Format format = _task.Styles.Contains(_view.Name) ? (ValdeTra.Mpp.Format)_task.Styles[_view.Name] : null;
                    if (format == null)
                    {
                        format = new ValdeTra.Mpp.Format();
                        _task.Styles.Add(_view.Name, format);
                    }
                    // Any earlier override for this view is replaced by exactly one style.
                    format.HasBarStyles = true;
                    format.BarStyles.Clear();
                    format.BarStyles.Add(style);

                    // turn top and bottom on for a row for the viewdata
                    foreach (BarStyleGanttChart mStyle in _view.BarStyles)
                    {
                        if (mStyle.Bar_Type == style.Bar_Type)
                        {
                            if (style.Bar_Bottom != 0xFFFF)
                                _view.TextBottom[mStyle.Style_Row] = 1;

                            if (style.Bar_Top != 0xFFFF)
                                _view.TextTop[mStyle.Style_Row] = 1;
                        }
                    }
                    OkWasPressed?.Invoke();
                    Close();
                }

            };

            // Cancel writes nothing back and registers no undo action.
            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ProjectPlus_PCL.HelpPhase.Task));
            };
        }

        /// <summary>
        /// Only the help, cancel and OK titles are localised here; the reset button keeps its nib
        /// title.
        /// </summary>
        private void SetLanguage()
        {
            helpBtn.Title = MyDocument.GetRibbonItemText("kHelp", 15);
            cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
            okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSView formatBarStyleView { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton resetButton { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null behind a null check, so calling this again does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Clean previously established outlets
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (formatBarStyleView != null)
            {
                formatBarStyleView.Dispose();
                formatBarStyleView = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (resetButton != null)
            {
            
                resetButton.Dispose();
                resetButton = null;
            }

            if (helpBtn != null)
            {

                helpBtn.Dispose();
                helpBtn = null;
            }
        }

		#endregion
	}
}
