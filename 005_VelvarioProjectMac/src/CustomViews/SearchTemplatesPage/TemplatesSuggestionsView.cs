/*
 * Shows a "Suggested search:" label followed by one clickable text field per suggestion from the
 * online templates client, laid out left to right in one row.
 */
using CoreGraphics;
using Foundation;
using System;
using AppKit;
using Velvario.ProjectMac.CustomViews.CustomControls;
using ObjCRuntime;
using SolroTro;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    [Register("TemplatesSuggestionsView")]
    public class TemplatesSuggestionsView : NSView
    {
        private static readonly OnlineTemplatesClient OnlineTemplatesClient = new OnlineTemplatesClient();
        /// <summary>
        /// Must be set before Initialize, because each suggestion copies the delegate when it is
        /// created and later changes are not seen.
        /// </summary>
        public Action<string> MouseClick;

        public TemplatesSuggestionsView(NativeHandle handle) : base (handle)
        {
        }


        [Export("initWithCoder:")]
        public TemplatesSuggestionsView (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        /// <summary>
        /// Neither constructor nor AwakeFromNib calls this, so the owner must call it after setting
        /// MouseClick.
        /// </summary>
        public void Initialize()
        {
            var suggestedSearch = new TextFieldWithHoverAndClick("Suggested search:", false);
            suggestedSearch.SetFrameOrigin(new CGPoint(0, 0));
            AddSubview(suggestedSearch);
            // Starts 5 points inside the label's right edge, so the first suggestion overlaps it
            // slightly; each later field is placed at the running x, which then grows by that
            // field's width.
            var startingPosition = suggestedSearch.Frame.Width - 5;
            foreach (var suggestion in OnlineTemplatesClient.SuggestionList)
            {
                var view = new TextFieldWithHoverAndClick(suggestion, true);
                view.MouseClick = MouseClick;
                view.SetFrameOrigin(new CGPoint(startingPosition, 0));
                startingPosition += view.Frame.Width;
                AddSubview(view);
            }
        }
    }
}
