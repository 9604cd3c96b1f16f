/*
 * Keeps all text in the Rtf string, appends to it, and derives Lines by splitting that string on
 * CRLF.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class RichTextBox
    {
        public string[] Lines
        {
            // Empty entries are kept, so "a\r\nb\r\n" yields three lines: "a", "b" and an empty
            // one.
            get => Rtf.Split(new[] { "\r\n" }, StringSplitOptions.None);
            internal set { }
        }

        public string Rtf { get; internal set; }
        public int Height { get; set; }
        public int Width { get; set; }

        public void AppendText(string textToAppend) => Rtf += textToAppend;

        public Point GetPositionFromCharIndex()
        {
            return new Point(0, 0);
        }
    }
}
