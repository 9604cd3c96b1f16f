/*
 * Lays out search results as a grid of template boxes, six per row, inside the scroll view's
 * document view. Setting DataSource clears and rebuilds every box and grows the document view tall
 * enough for all rows. It then wires each box to open a description window that receives the full
 * box list, the clicked index and the document. Items mirrors the boxes currently shown, and the
 * page controller walks it to load thumbnails.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.CustomViews.SearchTemplatesPage.TemplateDescriptionView;
using ObjCRuntime;
using SolroTro.Models.OnlineTemplates;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    [Register ("TemplatesCollectionView")]
    public class TemplatesCollectionView : NSScrollView
    {
        /// <summary>
        /// Passed on to each description window; the page controller assigns it when its nib wakes.
        /// </summary>
        public MyDocument Document;


        private const int OFFSET = 5;
        private const int TEMPLATE_BOX_SIZE = 230;
        private const int COLUMNS = 6;
        /// <summary>
        /// The scroll view's document view, captured at wake-up; every box is added to it.
        /// </summary>
        private NSView clipView;


        public TemplatesCollectionView (NativeHandle handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TemplatesCollectionView (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize ()
        {
        }

        private List<SearchResponseModel> _dataSource;
        public List<SearchResponseModel> DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                ArrangeViews();
                SetButtonEvents();
            }
        }
        public List<TemplateBox> Items { get; private set; }

        /// <summary>
        /// Items and clipView are only set here, so DataSource must not be assigned before the nib
        /// wakes.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Items = new List<TemplateBox>();
            clipView = this.DocumentView;
        }

        private void ArrangeViews()
        {
            // A null source leaves the current boxes in place.
            if (_dataSource == null) return;
            foreach (var item in clipView.Subviews)
            {
                item.RemoveFromSuperview();
                item.Dispose();
            }
            Items.Clear();

            // The row count is rounded up and multiplied by box size plus gap: 13 results give (13
            // + 5) / 6 = 3 rows, and 3 * 235 = 705 points. The view only ever grows here, never
            // shrinks.
            var requiredHeight = (_dataSource.Count + COLUMNS - 1) / COLUMNS * (TEMPLATE_BOX_SIZE + OFFSET);
            if (clipView.Frame.Height < requiredHeight)
            {
                clipView.SetFrameSize(new CGSize(clipView.Frame.Width, requiredHeight));
            }

            var x = OFFSET;
            // AppKit's origin is at the bottom left, so the first row goes at the top: in a
            // 705-point view it sits at y = 705 - 5 - 230 = 470.
            var y = (int)clipView.Frame.Height - OFFSET - TEMPLATE_BOX_SIZE;
            var i = 0;

            foreach (var item in _dataSource)
            {
                var box = new TemplateBox(item.Name, item.Description, item.MppUrl, item.ImageUrl);
                box.SetFrameOrigin(new CGPoint(x, y));
                clipView.AddSubview(box);
                Items.Add(box);

                i++;
                // After every sixth box, x goes back to the left edge and y drops by one row.
                if (i % COLUMNS == 0)
                {
                    x = OFFSET;
                    y = y - TEMPLATE_BOX_SIZE - OFFSET;
                }
                else
                {
                    x += TEMPLATE_BOX_SIZE + OFFSET;
                }
            }

            ScrollToTop();
        }

        public void SetButtonEvents()
        {
            foreach (var item in Items)
            {
                item.Activated += () => {
                    // The index is looked up at click time and gives the description window its
                    // starting position in the full list.
                    var templateDescription = new TemplateDescriptionWindowController(Items, Items.IndexOf(item), Document);
                    templateDescription.ShowDialog();
                };
            }

        }

        public void ScrollToTop()
        {
            // Scrolling to the view's full height shows the top row, since y grows upward.
            DocumentView.ScrollPoint(new CGPoint(0, clipView.Frame.Height));
        }
    }
}
