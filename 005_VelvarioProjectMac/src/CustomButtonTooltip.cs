/*
 * Builds and places a hover tooltip panel for ribbon buttons: a bordered view holding a bold
 * title, a word-wrapped message and an optional link-style button. The first time ParentDocument
 * is set, Init builds these views, and RefreshView builds them again later; until then TooltipView
 * is null. ShowTooltip fills the labels from a button's item properties and measures the message.
 * It then sizes the panel and centres it under the button within the ribbon's parent view. It also
 * records the link id for the button's click handler and disables events on the current screen
 * when that screen supports it. HideTooltip only hides the panel and clears its hover flag;
 * CustomTooltipHelper schedules the Timer and ExitTimer stored here and re-enables screen events.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using System.Collections.Generic;
using System.Globalization;
using SolroTro.Funks;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;

namespace Velvario.ProjectMac
{
    public class CustomButtonTooltip
    {
        #region Attributes
        /// <summary>
        /// Panel holding the title, message and learn-more button; Init replaces it, and
        /// RefreshView and UpdateViewPositionWhenEnterInRtcMode move it between superviews.
        /// </summary>
        private CustomTooltipView _tooltipView;
        private NSTimer _tooltipTimer;
        private NSTimer _exitTimer;
        private MyDocument _parentDocument;
        private NSTextField _tooltipTitleLabel;
        private NSTextField _tooltipMessageLabel;
        private NSButton _learnMoreButton;
        
        /// <summary>
        /// -1 means no link, and LearnMoreButtonActivated then does nothing; every ShowTooltip call
        /// sets it to the item's FunkLinkID or back to -1.
        /// </summary>
        private int _currentFunkLinkId = -1;
        
        #endregion
        #region Public Properties
        public CustomTooltipView TooltipView
        {
            get { return _tooltipView; }
        }
        
        public NSTimer Timer
        {
            get { return _tooltipTimer; }
            set { _tooltipTimer = value; }
        }
        public NSTimer ExitTimer
        {
            get { return _exitTimer; }
            set { _exitTimer = value; }
        }
        public MyDocument ParentDocument
        {
            get { return _parentDocument;}
            // Once a document is held, later assignments return early, so Init runs only for the
            // first assignment.
            set
            {
                
                if (_parentDocument != null) return;
                _parentDocument = value;
                
                Init();
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Each run creates a new panel and new subviews, so nothing from an earlier ShowTooltip
        /// survives; the frames set here are starting values that ShowTooltip replaces.
        /// </summary>
        private void Init()
        {
            // The 250x100 size only applies until the first ShowTooltip, which sets the panel
            // frame on every show.
            _tooltipView = new CustomTooltipView(new CGRect(0, 0, nfloat.Parse("250"), nfloat.Parse("100")));
            _tooltipView.ParentDocument = _parentDocument;
            
            _tooltipTitleLabel = new NSTextField(new CGRect(nfloat.Parse("10"), nfloat.Parse("25"), nfloat.Parse("230"), nfloat.Parse("25")))
            {
                Editable = false,
                Selectable = false,
                Font = NSFont.BoldSystemFontOfSize(nfloat.Parse("11.5", CultureInfo.InvariantCulture)),
                Alignment = NSTextAlignment.Left
            };
            
            // The message label wraps words and can grow in height; ShowTooltip keeps its X of 10
            // by reusing Frame.X for both labels.
            _tooltipMessageLabel = new NSTextField(new CGRect(nfloat.Parse("10"), nfloat.Parse("8"), nfloat.Parse("230"), nfloat.Parse("30")))
            {
                Editable = false,
                Selectable = false,
                Font = NSFont.SystemFontOfSize(nfloat.Parse("11.2", CultureInfo.InvariantCulture)),
                Alignment = NSTextAlignment.Left,
                UsesSingleLineMode = false,
                LineBreakMode = NSLineBreakMode.ByWordWrapping,
                AutoresizingMask = NSViewResizingMask.HeightSizable
            };
            
            // Create a button to open the link
            _learnMoreButton = new NSButton(new CGRect(nfloat.Parse("13"), nfloat.Parse("5"), nfloat.Parse("230"), nfloat.Parse("20")))
            {
                Title = AppDelegate.lang.ValueForKey("kLearnMore"), // Message to display on the button
                Bordered = false, // Make it look like a hyperlink
                Alignment = NSTextAlignment.Left,
                ContentTintColor = NSColor.FromRgb(0, 102, 178), // Blue color like a hyperlink
                BezelStyle = NSBezelStyle.RegularSquare,
                Font = NSFont.BoldSystemFontOfSize(nfloat.Parse("11.3", CultureInfo.InvariantCulture))
            };
            // Clicks are routed through _currentFunkLinkId, so one handler serves every button the
            // tooltip is shown for.
            _learnMoreButton.Activated += LearnMoreButtonActivated;
            
            _tooltipView.AddSubview(_learnMoreButton);
            _tooltipView.AddSubview(_tooltipTitleLabel);
            _tooltipView.AddSubview(_tooltipMessageLabel);
            
            // The labels, the button and the panel all get the same near-white fill so that the
            // subviews blend into the panel; WantsLayer is set before Layer is touched so that
            // each view is layer-backed and has a layer to style.
            CGColor backgroundTooltipColor = NSColor.FromRgb(252, 252, 252).CGColor;
            _tooltipMessageLabel.WantsLayer = true;
            _tooltipMessageLabel.Layer.BackgroundColor = backgroundTooltipColor;
            _tooltipMessageLabel.Layer.BorderWidth = 0;
            _tooltipMessageLabel.Bordered = false;
            
            _tooltipTitleLabel.WantsLayer = true;
            _tooltipTitleLabel.Layer.BackgroundColor = backgroundTooltipColor;
            _tooltipTitleLabel.Layer.BorderWidth = 0;
            _tooltipTitleLabel.Bordered = false;
            
            _learnMoreButton.WantsLayer = true;
            _learnMoreButton.Layer.BackgroundColor = backgroundTooltipColor;

            
            // If embeddedView has no superview, the panel stays detached until ShowTooltip adds it
            // to the ribbon's superview.
            _parentDocument.embeddedView.Superview?.AddSubview(_tooltipView);
            _tooltipView.Hidden = true;
            _tooltipView.WantsLayer = true;
            _tooltipView.Layer.BorderColor = NSColor.LightGray.CGColor;
            _tooltipView.Layer.CornerRadius = nfloat.Parse("5");
            _tooltipView.Layer.BorderWidth = nfloat.Parse("0.8", CultureInfo.InvariantCulture);
            _tooltipView.Layer.BackgroundColor = backgroundTooltipColor;
            
            
        }

        /// <summary>
        /// Does nothing until a document is set; otherwise it detaches the current panel and
        /// rebuilds everything through Init, so the new panel starts hidden with default frames.
        /// </summary>
        public void RefreshView()
        {
            if(_parentDocument == null) { 
                return;
            }
            if (_tooltipView.Superview != null)
            {
                _tooltipView.RemoveFromSuperview();
            }

            Init();
        }
        
        /// <summary>
        /// Opens a link only when the last ShowTooltip recorded a FunkLinkID for its button.
        /// </summary>
        private void LearnMoreButtonActivated(object sender, EventArgs e)
        {
            if (_currentFunkLinkId != -1)
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(_currentFunkLinkId));
            }
        }

        /// <summary>
        /// Worked width and position example with margins 5. A message measuring 200 wide gives
        /// content width 210, title width 220 and panel width 230. For a button at X 100 with width
        /// 40, the centre is 120, so X is max(5, 120 - 115) = 5. For a button at X 900 on a
        /// 1000-wide ribbon, X is 805, but 805 + 230 + 5 &gt; 1000, so it becomes 1000 - 5 - 230 =
        /// 765.
        /// </summary>
        public void ShowTooltip(RibbonButtonItemsManager.RibbonButtonItem buttonProperties, NSButton button)
        {
            try
            {
                NSView ribbonView = _parentDocument.Ribbon.Superview;
                // Converts the ribbon view's frame origin, read as a point in the button's
                // coordinate space, into window coordinates (a null target means the window); the
                // result serves as the button's absolute position.
                CGPoint buttonAbsoluteLocation = button.ConvertPointToView(ribbonView.Frame.Location, null);
                
                // Used both as the gap around the panel edges and as the spacing between its rows.
                int margins = 5; //extra margins
                
                //get label measurements
                string shortcut = ShortcutsHelper.GetShortcutString(buttonProperties.Shortcut);

                // A button without a message key gets an empty message, which the branch below
                // sizes by the learn-more button instead.
                _tooltipMessageLabel.StringValue = buttonProperties.TooltipMessageLangKey != null ? AppDelegate.lang.ValueForKey(buttonProperties.TooltipMessageLangKey) : "";
                _tooltipTitleLabel.StringValue =  CustomTooltipHelper.GetTooltipTitle(_parentDocument,button, shortcut);
                // The measurement is limited to 220 wide and 300 high, so long messages wrap
                // rather than widening the panel past that limit.
                CGSize messageLabelSize = _tooltipMessageLabel.SizeThatFits(new CGSize(220, 300));
                
                //when the message is empty, size the content by the learn more button
                if (String.IsNullOrEmpty(_tooltipMessageLabel.StringValue))
                {
                    // With no message, the message row takes no height, and the learn-more
                    // button's fitted width sets the content width so that the link still fits.
                    messageLabelSize.Height = 0;
                    messageLabelSize.Width = _learnMoreButton.SizeThatFits(new CGSize(220,300)).Width;
                }
                
                //build tooltip base on label messages
                nfloat tooltipContentConstrainedWidth = messageLabelSize.Width + 10; 
                nfloat tooltipMessageLabelHeight = messageLabelSize.Height;
                // Width given to the title label: content width plus 10.
                nfloat tooltipWidth = tooltipContentConstrainedWidth + 10;
                nfloat titleLabelHeight = _tooltipTitleLabel.Frame.Height;
                // Panel width is content width plus four margins, for example 210 + 20 = 230.
                nfloat tooltipViewWidth = tooltipContentConstrainedWidth + (4 * margins); //extra margin and header icon width
                
                //calculate the x position to show the tooltip based on parent view
                double xTooltip = Math.Max(margins,
                   (
                       (buttonAbsoluteLocation.X + button.Frame.Width / 2)
                       - tooltipViewWidth / 2
                   )
                );
               
                //make sure there is the same margin at the right side of tooltip maintaing _tooltipViewWidth if it is possible
                if ((xTooltip + tooltipViewWidth + margins) > ribbonView.Frame.Width)
                {
                    // Shifts the panel left so it ends one margin before the ribbon's right edge;
                    // this runs after the left clamp, so the right edge wins when the ribbon is
                    // narrower than the panel plus two margins.
                    xTooltip = ribbonView.Frame.Width - margins - tooltipViewWidth;
                }

                //if there is a funk link so it should be shown a tooltip with a learn more button
                if (buttonProperties.FunkLinkID == null)
                {
                    // With no link, the hidden button's row is left out of the height below.
                    _currentFunkLinkId = -1;
                    _learnMoreButton.Hidden = true;
                    
                    //calculate tootip height
                    nfloat tooltipHeight =  tooltipMessageLabelHeight + titleLabelHeight + (2 * margins);
                    
                    // Places the panel below the button with one margin of gap; for Y 500, button
                    // height 40 and height 65, the origin Y is 500 - 40 - 65 - 5 = 390.
                    _tooltipView.Frame = new CGRect(xTooltip, buttonAbsoluteLocation.Y - button.Frame.Height - tooltipHeight - margins,
                        tooltipViewWidth, tooltipHeight);

                    // The message sits 2 above the hidden button's Y of 5, at 7, and the title is
                    // stacked above the message, overlapping it by one margin.
                    _tooltipMessageLabel.Frame = new CGRect(_tooltipMessageLabel.Frame.X, _learnMoreButton.Frame.Y +2, tooltipContentConstrainedWidth, messageLabelSize.Height);
                    _tooltipTitleLabel.Frame = new CGRect(_tooltipMessageLabel.Frame.X, _tooltipMessageLabel.Frame.Height +  _tooltipMessageLabel.Frame.Y - margins,  tooltipWidth,  titleLabelHeight);
                }
                else
                {
                    // Stored so that the learn-more click opens this button's link.
                    _currentFunkLinkId = buttonProperties.FunkLinkID.Value;
                    _learnMoreButton.Hidden = false;

                    //calculate tootip height
                    nfloat tooltipHeight =  _learnMoreButton.Frame.Height + tooltipMessageLabelHeight + titleLabelHeight + (2 * margins);
                    
                    _tooltipView.Frame = new CGRect(xTooltip,  buttonAbsoluteLocation.Y - button.Frame.Height- tooltipHeight - margins,
                        tooltipViewWidth, tooltipHeight);
                    
                    // The message starts one margin above the visible button: 5 + 20 + 5 = 30.
                    _tooltipMessageLabel.Frame = new CGRect(_tooltipMessageLabel.Frame.X, _learnMoreButton.Frame.Y + _learnMoreButton.Frame.Height + margins, tooltipContentConstrainedWidth, messageLabelSize.Height);
                    // The title Y is the message's top minus a margin, for example 30 + 30 - 5 =
                    // 55.
                    _tooltipTitleLabel.Frame = new CGRect(_tooltipMessageLabel.Frame.X, _tooltipMessageLabel.Frame.Height +  _tooltipMessageLabel.Frame.Y - margins,  tooltipWidth,  titleLabelHeight);
                }
                
                // The panel may be detached after Init or RefreshView, so it is attached to the
                // ribbon's superview on first show.
                if (_tooltipView.Superview == null)
                {
                    ribbonView.AddSubview(_tooltipView);
                }
                
                _tooltipView.Hidden = false;
                
                // Screen events stay disabled while the tooltip is visible;
                // CustomTooltipHelper.HideTooltip enables them again.
                if (_parentDocument.CurrentScreen is INewScreen screenWithEvents)
                {
                    screenWithEvents.DisableEvents();

                }
                
            }
            catch (System.Exception e1)
            {
                // A failure leaves whatever labels and frames were already set and reports the
                // button's title key with the error.
                Tracking.TrackError(e1, new Dictionary<string, string> { { "ButtonName", buttonProperties.TooltipTitleLangKey } });
            }
        }
        

        

        /// <summary>
        /// Clearing MouseIn lets CustomTooltipHelper's pending timers stop treating the pointer as
        /// being over the panel.
        /// </summary>
        public void HideTooltip()
        {
            _tooltipView.MouseIn = false;
            _tooltipView.Hidden = true;
            
        }

        
        /// <summary>
        /// Moves the panel under the ribbon's superview; any failure, such as a missing ribbon, is
        /// only reported.
        /// </summary>
        public void UpdateViewPositionWhenEnterInRtcMode()
        {
            try
            {
                _tooltipView.RemoveFromSuperview();
                _parentDocument.Ribbon.Superview.AddSubview(_tooltipView);
            }
            catch (Exception e)
            {
                Tracking.TrackError(e, null);
            }
        }
        #endregion
    }
}
