/*
 * Shows a small modal window that asks for a name and blocks until the user saves or closes it.
 * Show builds a label, a prefilled text field and two buttons, then runs the window as the
 * application's modal session. It returns whether Save was pressed, along with the field's final
 * text. Every way of closing the window (Save, Cancel, Escape or the title-bar close button)
 * passes through WillClose, which ends the modal loop.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.PVScreens.AiStatusReport
{
    public sealed class AiStatusReportNameDialog
    {
        const float WindowWidth = 370;
        const float WindowHeight = 120;
        const float Margin = 20;
        const float ButtonGap = 8;

        public static (bool Confirmed, string Name) Show(string title, string prompt, string initialName, string saveTitle, string cancelTitle)
        {
            using (var window = new NSWindow(new CGRect(0, 0, WindowWidth, WindowHeight), NSWindowStyle.Closable | NSWindowStyle.Titled, NSBackingStore.Buffered, false))
            {
                window.Title = title;
                // AppKit frames measure y from the bottom, so with a height of 120 the label sits
                // at y 80 and the input below it at y 50. Both span the width minus 20 on each
                // side, which is 330.
                var label = new NSTextField(new CGRect(Margin, WindowHeight - 40, WindowWidth - (Margin * 2), 20))
                {
                    StringValue = prompt ?? string.Empty,
                    Editable = false,
                    Selectable = false,
                    Bordered = false,
                    DrawsBackground = false,
                    Alignment = NSTextAlignment.Left,
                    LineBreakMode = NSLineBreakMode.ByWordWrapping
                };

                var input = new NSTextField(new CGRect(Margin, WindowHeight - 70, WindowWidth - (Margin * 2), 24))
                {
                    StringValue = initialName ?? string.Empty,
                    Editable = true,
                    Selectable = true,
                    Bezeled = true,
                    DrawsBackground = true
                };

                // Escape as the key equivalent fires Cancel and Return fires Save; both buttons
                // are placed by the constraints below rather than by frames.
                var cancelButton = new NSButton
                {
                    Title = cancelTitle,
                    KeyEquivalent = "\u001B",
                    TranslatesAutoresizingMaskIntoConstraints = false
                };

                var saveButton = new NSButton
                {
                    Title = saveTitle,
                    KeyEquivalent = "\r",
                    TranslatesAutoresizingMaskIntoConstraints = false
                };

                // Only the Save handler sets this; the closure captures it, and it is read after
                // the modal loop ends.
                bool confirmed = false;

                window.ContentView.AddSubview(label);
                window.ContentView.AddSubview(input);
                window.ContentView.AddSubview(cancelButton);
                window.ContentView.AddSubview(saveButton);

                // Save is pinned 20 from the right edge and 10 from the bottom, and Cancel sits 8
                // to its left with matching bottoms.
                NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
                {
                    saveButton.WidthAnchor.ConstraintEqualTo(105),
                    saveButton.TrailingAnchor.ConstraintEqualTo(window.ContentView.TrailingAnchor, -Margin),
                    saveButton.BottomAnchor.ConstraintEqualTo(window.ContentView.BottomAnchor, -10),
                    cancelButton.WidthAnchor.ConstraintEqualTo(90),
                    cancelButton.TrailingAnchor.ConstraintEqualTo(saveButton.LeadingAnchor, -ButtonGap),
                    cancelButton.BottomAnchor.ConstraintEqualTo(saveButton.BottomAnchor)
                });

                window.InitialFirstResponder = input;

                // StopModal ends RunModalForWindow, so without this handler closing the window
                // would leave Show blocked.
                window.WillClose += (_, __) =>
                {
                    NSApplication.SharedApplication.StopModal();
                };
                cancelButton.Activated += (_, __) =>
                {
                    window.Close();
                };
                saveButton.Activated += (_, __) =>
                {
                    confirmed = true;
                    window.Close();
                };

                window.Center();
                // Blocks here until WillClose calls StopModal.
                NSApplication.SharedApplication.RunModalForWindow(window);
                window.OrderOut(null);

                // The text is returned even when Confirmed is false and is neither trimmed nor
                // checked for empty, so callers must check Confirmed and validate the name.
                return (confirmed, input.StringValue);
            }
        }
    }
}
