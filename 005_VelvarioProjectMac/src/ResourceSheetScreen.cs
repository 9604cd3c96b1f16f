/*
 * Shows the project's resources in a grid. AwakeFromNib passes the outlet grid to the base class
 * and turns off row reordering. Populate then builds a view-model package from the document's
 * project file and fills the grid with it. Print copies the grid for the current document or the
 * one passed in, and GoToID scrolls to and selects the row of a resource by its ID.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra;
using ValdeTra.Mpp;
using AlveTra;
using System.Collections.Generic;

namespace Velvario.ProjectMac
{
    [Register("ResourceSheetScreen")]
    public class ResourceSheetScreen : AbstractPVScreen
    {
        [Outlet]
        public GridView gridView { get; private set; }

        public ResourceSheetScreen(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ResourceSheetScreen(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Resource_Sheet"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.resourceSheetScreen;
        }

        public override void FillScreen()
        {
            Populate();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The base class keeps its own gridView member, which this outlet property hides, so
            // the same instance is given to it after base.AwakeFromNib.
            base.gridView = gridView;
            //disable reordering in Resource Sheet
            gridView.canReorderRowsByDraggingColumn = -1;
        }

        public override void Populate(bool newItems = true)
        {
            try
            {
                // The package is built from Document.mppFile and cast back to
                // GridViewModelPackage; if it is of another type, the cast gives null and that
                // null is passed on.
                var gridViewPackage = gridView.gridViewModel.GenerateViewModelPackage(Document.mppFile);
                gridView.Populate(Document.mppFile, gridViewPackage as Velvario.CommonAppLogic.GridViewModelPackage, 30);
                // isDirty is cleared only when filling succeeds; after an exception it keeps its
                // earlier value.
                isDirty = false;
            }
            catch (Exception ex)
            {
                // On any failure, the stack trace goes to the console and a 600 by 300 alert sheet
                // is shown over the window. Once the alert returns, the document that owns the
                // window is closed.
                Console.WriteLine(ex.StackTrace);
                NSAlert alert = new NSAlert() { MessageText = "Error: " + ex.Message };
                alert.Window.SetContentSize(new CoreGraphics.CGSize(600, 300));
                alert.RunSheetModal(Window);
                NSDocumentController.SharedDocumentController.DocumentForWindow(Window).Close();
            }
        }

        public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                // The enabled buttons cover sorting, filtering, tables, column insertion, auto
                // filter, the three levelling actions and fill; a new list is built on each read.
                return new List<RibbonButtonEnum>()
                {
                    RibbonButtonEnum.Sort,
                    RibbonButtonEnum.Filter,
                    RibbonButtonEnum.Tables,
                    RibbonButtonEnum.InsertColumn,
                    RibbonButtonEnum.AutoFilter,
                    RibbonButtonEnum.LevelAll,
                    RibbonButtonEnum.LevelResources,
                    RibbonButtonEnum.ClearLevelling,
                    RibbonButtonEnum.Fill
                };
            }
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            MyDocument doc;
            // With no window, the caller's document is used; with a window, myDocument is ignored
            // in favour of the screen's Document.
            if (Window == null)
                doc = myDocument;
            else
                doc = Document;
            return AppDelegate.CopyGridForPrint(gridView, doc);
        }

        public override void GoToID(object mObject, int mID)
        {
            List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>> gridContent = gridView.gridContent;
            if (gridContent.Count <= 0)
            {
                return;
            }
            for (int j = 0; j < gridContent.Count; j++)
            {
                // Column 0 of each row carries the mppItem, read as a Resource. Each row whose ID
                // equals mID is scrolled to and selected, so when IDs repeat, the last match ends
                // up selected.
                if ((gridContent[j][0].mppItem as Resource).ID == mID)
                {
                    gridView.ScrollRowToVisible(j);
                    // All cells are cleared first so that only the matched row stays selected.
                    gridView.selectionMatrix.SetAll(false);
                    gridView.selectionMatrix.SetRow(j, true);
                    // Marks the grid for redraw so the new selection is shown.
                    gridView.NeedsDisplay = true;
                }
            }
        }

        void ReleaseDesignerOutlets()
        {
            // Disposes the native wrapper of the outlet and clears the reference so it is not used
            // after release.
            if (gridView != null)
            {
                gridView.Dispose();
                gridView = null;
            }
        }
    }
}
