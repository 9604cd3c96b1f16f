/*
 * Controls tooltip timing for ribbon buttons on behalf of a document's CustomButtonTooltip. When
 * the pointer enters a button, a one-second timer shows the tooltip only if the pointer is still
 * there and neither the Tell Me view nor a popover is showing. When the pointer leaves, a 150 ms
 * timer hides the tooltip unless the pointer moved onto the tooltip panel or onto another button.
 * The static HoveringButton flag links those two paths. HideTooltip cancels the pending show
 * timer, hides the panel and re-enables screen events; GetTooltipTitle builds the title text.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra.src.util;
using Velvario.ProjectMac;

namespace Velvario.ProjectMac
{
    public static class CustomTooltipHelper
    {
        /// <summary>
        /// Shared by all documents: entering sets it, leaving clears it, and the exit timer treats
        /// a later true as the pointer having moved straight onto another button.
        /// </summary>
        private static bool HoveringButton = false;
        public static void OnMouseEntered(MyDocument document, RibbonButtonItemsManager.RibbonButtonItem buttonProperties, NSButton sender, bool clearPreviousTooltip = true)
        {
            if (buttonProperties == null) 
            {
                return;
            }
               

            // Without a document or its tooltip object, hovering has no effect.
            if (document != null && document.CustomButtonTooltip != null)
            {
                if(document.TellMeControlController.IsTellMeViewVisible() || document.IsPopoverShown)
                    return;
                
                // Hiding first also invalidates any earlier show timer, so only the latest button
                // can show.
                if(clearPreviousTooltip)
                    HideTooltip(document);
                
                HoveringButton = true;

                // A one-shot timer after 1.0 s; storing it in Timer lets HideTooltip cancel it
                // before it fires.
                document.CustomButtonTooltip.Timer = NSTimer.CreateScheduledTimer(1.0,_ =>
                {
                    // If the pointer already rests on the panel, the current tooltip is left as it
                    // is.
                    if(document.CustomButtonTooltip.TooltipView.MouseIn) return;
                    
                    if(document.TellMeControlController.IsTellMeViewVisible() || document.IsPopoverShown)
                    {
                        HideTooltip(document);
                        return;
                    }

                    if (sender is RibbonButton RibbonButton)
                    {
                        if (!RibbonButton.MouseIn)
                        {
                            HideTooltip(document);
                            return;
                        }

                        // If a mouse-down position was recorded (not CGPoint.Empty) and differs
                        // from LastMousePosition, the tooltip is hidden instead of shown.
                        if (RibbonButton.MousePositionOnMouseDown != CGPoint.Empty &&
                            RibbonButton.MousePositionOnMouseDown != RibbonButton.LastMousePosition)
                        {
                            HideTooltip(document);
                            return;
                        }
                    }



                    // Senders that are not RibbonButton skip the hover checks above.
                    document.CustomButtonTooltip.ShowTooltip(buttonProperties, sender);
                });
            }
            
               
        }

        public static void OnMouseExited(MyDocument document)
        {
            if (document != null && document.CustomButtonTooltip != null)
            {
                HoveringButton = false;
                document.CustomButtonTooltip.ExitTimer = NSTimer.CreateScheduledTimer(0.150, _ =>
                {
                    if(document.CustomButtonTooltip.TooltipView.MouseIn) return;
                    // Example: leaving button A clears the flag, and entering button B within 150
                    // ms sets it again, so this timer resets it and leaves B's tooltip handling
                    // alone.
                    if (HoveringButton)
                    {
                        HoveringButton = false;
                        return;
                    }
                    
                    HideTooltip(document);
                });
            }
        }



        /// <summary>
        /// Only the show timer is cancelled; a pending exit timer still runs and may hide again.
        /// </summary>
        public static void HideTooltip(MyDocument document)
        {
            if (document != null && document.CustomButtonTooltip != null)
            {
                document.CustomButtonTooltip.Timer?.Invalidate();
                document.CustomButtonTooltip.HideTooltip();

                if (document.CurrentScreen is INewScreen screenWithEvents)
                    screenWithEvents.EnableEvents();
            }
        }

        

        /// <summary>
        /// The type checks run in order and the first match wins. If none match, the title stays
        /// empty, so a shortcut alone yields a leading space, for example " ⌘S". Any exception,
        /// including one from a null document at the Tell Me check, falls back to the
        /// RibbonButton's title key without a shortcut.
        /// </summary>
        public static string GetTooltipTitle(MyDocument document, NSButton button, String shortcut)
        {
            String toolTipTitle = String.Empty;
            try
            {
                string title = String.Empty;
                if (button is LeftImageLockableButton leftImageLockableButton)
                {
                    title = AppDelegate.lang.ValueForKey(leftImageLockableButton.LangKeyTitle);
                }
                else if (button is LockableButton lockableButton)
                {
                    title = AppDelegate.lang.ValueForKey(lockableButton.LangKeyTitle);
                }
                else if (button is CustomRibbonCheckBox checkBox)
                {
                    title = AppDelegate.lang.ValueForKey(checkBox.LangKeyTitle);
                }
                else if(button is FontViewButton fontViewButton)
                {
                    title = AppDelegate.lang.ValueForKey(fontViewButton.LangKeyTitle);
                }
                else if (document.TellMeControlController.GetTellMeButton().Title == button.Title)
                {
                    title = AppDelegate.lang.ValueForKey("TellMe_Control_Short");
                }
                        
                if (!String.IsNullOrEmpty(shortcut))
                {
                    title += " " + shortcut;
                }
                toolTipTitle = title;
                
            }
            catch (Exception)
            {
                if (button is RibbonButton RibbonButton && RibbonButton.ButtonProperties != null)
                {
                    toolTipTitle = AppDelegate.lang.ValueForKey(RibbonButton.ButtonProperties.TooltipTitleLangKey);
                }
            }

            if (!String.IsNullOrEmpty(toolTipTitle))
            {
                // Removes ampersands and ellipses, so "Save..." becomes "Save".
                toolTipTitle = toolTipTitle.Replace("&", "");
                toolTipTitle = toolTipTitle.Replace("...", "");
            }
            return toolTipTitle;
        }
    }
}
