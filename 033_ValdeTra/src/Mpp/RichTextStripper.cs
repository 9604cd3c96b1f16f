using System.Collections.Generic;
using System.Text;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Turns RTF into its plain text: groups, control words and destinations such as the font
    /// and colour tables are dropped; paragraphs become line breaks; \'hh and \u escapes become
    /// their characters. Text that is not RTF comes back as it is.
    /// </summary>
    public static class RichTextStripper
    {
        private static readonly HashSet<string> Destinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer",
            "headerl", "headerr", "footerl", "footerr", "listtable", "listoverridetable",
            "rsidtbl", "generator", "xmlnstbl", "themedata", "colorschememapping", "latentstyles",
            "datastore", "fldinst", "filetbl", "revtbl", "author", "operator", "title", "subject",
            "company", "doccomm", "keywords", "comment", "nonshppict", "bkmkstart", "bkmkend"
        };

        public static string StripRichTextFormat(string inputRtf)
        {
            // Null input yields an empty string, never null.
            if (inputRtf == null) return string.Empty;
            // Only the prefix after leading whitespace is checked; text that is not RTF is
            // returned unchanged, including that whitespace.
            if (!inputRtf.TrimStart().StartsWith("{\\rtf")) return inputRtf;

            StringBuilder text = new StringBuilder();
            // \'hh bytes are decoded as Latin-1 whatever code page the document declares, so byte
            // E9 becomes é.
            Encoding ansi = Encoding.Latin1;
            // Holds the skip flag and the uc count in force outside each open group.
            Stack<(bool skip, int uc)> groups = new Stack<(bool, int)>();
            bool skip = false;
            int uc = 1;
            int pendingSkip = 0;
            int i = 0;
            int length = inputRtf.Length;

            while (i < length)
            {
                char c = inputRtf[i];
                if (c == '{')
                {
                    groups.Push((skip, uc));
                    i++;
                }
                else if (c == '}')
                {
                    // An unmatched closing brace leaves the current state as it is.
                    if (groups.Count > 0) (skip, uc) = groups.Pop();
                    i++;
                }
                else if (c == '\\' && i + 1 < length)
                {
                    char next = inputRtf[i + 1];
                    if (next == '\\' || next == '{' || next == '}')
                    {
                        // An escaped brace or backslash counts as one fallback character.
                        if (pendingSkip > 0) pendingSkip--;
                        else if (!skip) text.Append(next);
                        i += 2;
                    }
                    else if (next == '*')
                    {
                        // \* marks the group as an ignorable destination; skipping lasts until its
                        // closing brace.
                        skip = true;
                        i += 2;
                    }
                    else if (next == '\'')
                    {
                        // Both hex digits must be present; if they do not parse, the four
                        // characters are still passed over.
                        if (i + 3 < length && int.TryParse(inputRtf.Substring(i + 2, 2), System.Globalization.NumberStyles.HexNumber, null, out int code))
                        {
                            if (pendingSkip > 0) pendingSkip--;
                            else if (!skip) text.Append(ansi.GetString(new[] { (byte)code }));
                        }
                        i += 4;
                    }
                    else if (char.IsLetter(next))
                    {
                        // Reads the control word's letters and an optional signed number; for
                        // example, "\fs24 x" gives word fs and arg 24.
                        int start = i + 1;
                        int j = start;
                        while (j < length && char.IsLetter(inputRtf[j])) j++;
                        string word = inputRtf.Substring(start, j - start);
                        int argStart = j;
                        if (j < length && (inputRtf[j] == '-' || char.IsDigit(inputRtf[j])))
                        {
                            j++;
                            while (j < length && char.IsDigit(inputRtf[j])) j++;
                        }
                        int? arg = j > argStart ? int.Parse(inputRtf.Substring(argStart, j - argStart)) : (int?)null;
                        // One space after a control word is its delimiter and is not text.
                        if (j < length && inputRtf[j] == ' ') j++;
                        i = j;

                        if (Destinations.Contains(word))
                        {
                            skip = true;
                        }
                        else if (word == "uc")
                        {
                            uc = arg ?? 1;
                        }
                        else if (word == "u" && arg.HasValue)
                        {
                            if (!skip) text.Append((char)(arg.Value < 0 ? arg.Value + 65536 : arg.Value));
                            // The fallback count is set even inside a skipped group.
                            pendingSkip = uc;
                        }
                        else if (!skip)
                        {
                            // Any other control word, such as a formatting word, adds nothing.
                            if (word == "par" || word == "line" || word == "sect" || word == "page") text.Append('\n');
                            else if (word == "tab") text.Append('\t');
                            else if (word == "emdash") text.Append('\u2014');
                            else if (word == "endash") text.Append('\u2013');
                            else if (word == "bullet") text.Append('\u2022');
                            else if (word == "lquote") text.Append('\u2018');
                            else if (word == "rquote") text.Append('\u2019');
                            else if (word == "ldblquote") text.Append('\u201C');
                            else if (word == "rdblquote") text.Append('\u201D');
                        }
                    }
                    else
                    {
                        // \~ is a non-breaking space; other control symbols are dropped.
                        if (next == '~' && !skip) text.Append('\u00A0');
                        i += 2;
                    }
                }
                else
                {
                    // Raw line breaks in the source are not text; breaks come only from \par,
                    // \line, \sect and \page.
                    if (c != '\r' && c != '\n')
                    {
                        if (pendingSkip > 0) pendingSkip--;
                        else if (!skip) text.Append(c);
                    }
                    i++;
                }
            }

            // Trailing breaks, such as one from a final \par, are removed.
            return text.ToString().TrimEnd('\n');
        }
    }
}
