/*
 * Base NSView for project screens that ties a named view definition to the window's document,
 * tracks the user's selection and reports frame resizes. SetActiveView makes the view named by
 * viewName the document's active view. Subclasses supply Populate, FillScreen and Print, and may
 * override the empty hooks for printing and navigation. Selection goes through SelectedItems,
 * which raises SelectionChanged on every assignment, while SelectedItem reads from gridView first
 * when one is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.CommonAppLogic;

namespace Velvario.ProjectMac
{
    [Register("AbstractPVScreen")]
    public abstract class AbstractPVScreen : NSView
    {
        /// <summary>
        /// SetActiveView uses this as the key into the document's Views collection, so it must name
        /// a view held there.
        /// </summary>
        public string viewName;
        public MppPlusUtils.ToggleableFunctionalities screenFunc;
        public GridView gridView;

        public abstract List<RibbonButtonEnum> EnableButtons { get; }

        #region Constructors

        public AbstractPVScreen(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AbstractPVScreen(NSCoder coder) : base(coder)
        {
        }

        public AbstractPVScreen(CGRect rect) : base(rect)
        {
        }

        #endregion


        public void SetActiveView()
        {
            if (Document != null)
            {
                Document.mppFile.ActiveViewData = Document.mppFile.Views[viewName];

                // if it is resource type - then reprocess resource data
                if (Document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.Resource)
                {
                    Document.mppFile.reprocessResourceData();
                }
            }
        }

        public abstract void Populate(bool newItems = true);
        public abstract void FillScreen();
        public abstract NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false);

        public virtual void BeforePrint()
        { }

        public virtual void AfterPrint()
        { }

        public virtual void ScrollToTask()
        { }

        public virtual void GoToID(object mObject, int mID)
        { }

        public virtual void GoToDate(DateTime date)
        { }

        public virtual void SplitTask()
        { }

        public Action SelectionChanged;

        List<object> _selectedItems;
        public List<object> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                // The callback fires on every set, including when the same list or null is
                // assigned again, so handlers must cope with repeated notifications.
                _selectedItems = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged();
                }
            }
        }

        public object SelectedItem
        {
            get
            {
                // When a grid is attached, its own selection wins and the cached list is not
                // consulted at all.
                if(gridView != null)
                {
                    return gridView.GetSelectedItem();
                }
                var list = SelectedItems;
                if (list == null || list.Count == 0)
                {
                    return null;
                }
                return list[0];
            }
            set
            {
                // A single item is wrapped in a one-element list and null clears the selection.
                // Both paths go through SelectedItems, so both raise SelectionChanged.
                if (value != null)
                {
                    SelectedItems = new List<object> { value };
                }
                else
                {
                    SelectedItems = null;
                }
            }
        }

        public virtual List<RibbonButtonEnum> DisableButtons { get { return null; } }

        public bool isDirty = true;

        MyDocument _document;
        public MyDocument Document
        {
            get
            {
                // The last document found is kept in _document, so the property still returns it
                // after the view leaves its window or controller. It stays null only until the
                // view has first been seen in a window with a controller.
                if (this.Window != null && this.Window.WindowController != null)
                {
                    _document = this.Window.WindowController.Document as MyDocument;
                }
                return _document;
            }
        }

        public override void ViewWillDraw()
        {
            base.ViewWillDraw();
        }

        public event EventHandler FrameSizeChanged;

        public override void SetFrameSize(CGSize newSize)
        {
            // The comparison must run before base.SetFrameSize, because afterwards Frame.Size
            // already equals newSize and no change would ever be detected.
            bool changed = false;
            if (newSize != this.Frame.Size)
            {
                changed = true;
            }
            base.SetFrameSize(newSize);
            if (changed)
            {
                // invoke related event
                if(FrameSizeChanged != null)
                {
                    FrameSizeChanged(this, EventArgs.Empty);
                }
            }

            // The document's current screen is resized on every call, even when the size did not
            // change and even when that screen is a different view from this one.
            if (Document != null)
            {
                var currentScreen = Document.CurrentScreen;
                if (currentScreen is INewScreen)
                {
                    ((INewScreen)currentScreen).Resize();
                }
            }
        }
    }
}
