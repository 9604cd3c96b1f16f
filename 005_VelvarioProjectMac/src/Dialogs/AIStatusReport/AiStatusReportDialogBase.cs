using System;
using System.IO;
using System.Reflection;
using AppKit;
using CoreGraphics;
using VelvarioUPS_LocalDialogs;

namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    // Base class for AI Status Report dialogs for Mac.
    // It provides common functionality for sizing the dialog based on content, translating strings from the dynamic language file, and reading embedded image resources from VelvarioUPS_LocalDialogs.
    // This base class is used by this AI Status Report dialogs (after save, after schedule, etc.) and is not meant to be used directly as a dialog.
    public abstract class AiStatusReportDialogBase : HtmlDialogHostWK
    {
        /// <summary>
        /// Passing true hides the whole header, including the close button. Subclasses that need a
        /// close button pass false.
        /// </summary>
        protected AiStatusReportDialogBase(bool hideCloseButton = true) : base()
        {
            HideHeader = hideCloseButton;
            IsUPSDialog = true;
        }

        /// <summary>
        /// Without a screen, the fixed 500x400 size is kept. Otherwise it is clamped to the visible
        /// frame, leaving 30 points of height free; for example, 350 visible gives 320.
        /// </summary>
        protected void InitDialogSize()
        {
            Size = new CGSize(500, 400);

            var screen = Window?.Screen;
            if (screen == null)
                return;

            var visibleFrame = screen.VisibleFrame;
            var width = Math.Min(Size.Width, visibleFrame.Width);
            var height = Math.Min(Size.Height, visibleFrame.Height - 30);

            Size = new CGSize(width, height);
        }

        protected static string GetTranslation(string key, string fallback)
        {
            var translation = AppDelegate.lang?.ValueForKey(key);
            // A missing entry can come back as an empty string or as text containing "no such
            // key". Both fall back to the built-in English.
            return string.IsNullOrEmpty(translation) || translation.Contains("no such key")
                ? fallback
                : translation;
        }

        protected static string ReadImageAsBase64FromVelvarioLocalDialogs(string file)
        {
            // Resource names are namespace-qualified, so file uses dots in place of folders, as in
            // "AIStatusReport.Images.calendar.png".
            using (Stream s = typeof(UPSLocalDialogs).GetTypeInfo().Assembly.GetManifestResourceStream($"{nameof(VelvarioUPS_LocalDialogs)}.LocalDialogs." + file))
            {
                if (s == null)
                {
                    throw new InvalidOperationException($"Unable to load embedded image resource: {file}");
                }

                using (MemoryStream memory = new MemoryStream())
                {
                    s.CopyTo(memory);
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
        }
    }
}
