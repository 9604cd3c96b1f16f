using System.Text;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A note in both forms: the RTF the file stores and its plain text.
    /// </summary>
    public class MPPNote
    {
        public string RTFText;
        public string PlainText;

        public MPPNote(string text, bool isRtf)
        {
            text = text ?? "";
            if (isRtf)
            {
                RTFText = text;
                PlainText = RichTextStripper.StripRichTextFormat(text);
            }
            else
            {
                PlainText = text;
                RTFText = text.Length == 0 ? "" : MPPFile.TextToRtf(Escape(text));
            }
        }

        public bool isEmpty
        {
            get { return string.IsNullOrEmpty(PlainText) && string.IsNullOrEmpty(RTFText); }
        }

        /// <summary>
        /// Escapes the RTF special characters, turns line breaks into paragraphs and characters
        /// beyond ASCII into \u escapes, so the RTF is plain single-byte text.
        /// </summary>
        private static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            string normalized = text.Replace("\r\n", "\n").Replace('\r', '\n');
            foreach (char c in normalized)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\par ");
                else if (c == '\t') sb.Append("\\tab ");
                else if (c > 127) sb.Append("\\u").Append((short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return PlainText;
        }
    }
}
