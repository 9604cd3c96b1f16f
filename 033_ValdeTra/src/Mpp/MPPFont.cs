/*
 * Shares one immutable font object per name, size and style through a locked static cache, and
 * also declares a mutable fill with a pattern and two colours, and the kinds of predecessor link
 * errors. Fonts can only be had from Get, so two requests with the same values return the same
 * object.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    [Flags]
    public enum MPPFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    /// <summary>
    /// A font of the project model: name, size in points and style. Fonts are shared: Get returns
    /// the one instance of a name, size and style.
    /// </summary>
    public sealed class MPPFont
    {
        /// <summary>
        /// Only Get adds entries and none are removed, so every font requested stays for the life
        /// of the process.
        /// </summary>
        private static readonly Dictionary<string, MPPFont> s_fonts = new Dictionary<string, MPPFont>();

        private readonly string m_name;
        private readonly float m_size;
        private readonly MPPFontStyle m_style;

        private MPPFont(string name, float size, MPPFontStyle style)
        {
            m_name = name;
            m_size = size;
            m_style = style;
        }

        public static MPPFont Get(string name, float size, MPPFontStyle style)
        {
            // Invariant formatting keeps the key independent of the user's decimal separator; e.g.
            // Arial, 10.5, Bold|Italic gives "Arial|10.5|3". Names are matched case-sensitively.
            string key = name + "|" + size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + (int)style;
            lock (s_fonts)
            {
                MPPFont font;
                if (!s_fonts.TryGetValue(key, out font))
                {
                    font = new MPPFont(name, size, style);
                    s_fonts.Add(key, font);
                }
                return font;
            }
        }

        public string Name { get { return m_name; } }
        public float Size { get { return m_size; } }
        public MPPFontStyle Style { get { return m_style; } }
        public bool Bold { get { return (m_style & MPPFontStyle.Bold) != 0; } }
        public bool Italic { get { return (m_style & MPPFontStyle.Italic) != 0; } }
        public bool Underline { get { return (m_style & MPPFontStyle.Underline) != 0; } }
        public bool Strikeout { get { return (m_style & MPPFontStyle.Strikeout) != 0; } }

        public override string ToString()
        {
            // Uses the current culture for the size and the flag names for the style, e.g. "Arial,
            // 10pt, Bold, Italic"; Regular adds nothing.
            return m_name + ", " + m_size.ToString(System.Globalization.CultureInfo.CurrentCulture) + "pt" + (m_style != MPPFontStyle.Regular ? ", " + m_style : "");
        }
    }

    /// <summary>
    /// Fill of a bar or a shape: the pattern with its fore and back colours.
    /// </summary>
    public class MPPBackground
    {
        public MPPColor ForeColor;
        public MPPColor BackColor;
        public int Pattern;

        public MPPBackground(MPPColor foreColor, MPPColor backColor, int pattern)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            Pattern = pattern;
        }
    }

    public enum MPPPredecessorExceptionType
    {
        None,
        InvalidSyntax,
        SelfReference,
        SplittingPredecessors,
        CIRCULAR_DEPENDENCY,
        InvalidId,
        /// <summary>
        /// Aliases share values: NoException and kNone are None, and kInvalidId is InvalidId.
        /// </summary>
        NoException = None,
        kNone = None,
        kInvalidId = InvalidId
    }
}
