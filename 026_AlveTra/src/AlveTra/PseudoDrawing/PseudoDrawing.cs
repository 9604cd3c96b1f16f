using System;


namespace AlveTra.PseudoDrawing
{
    #region Collections

    #region Enums

    /// <summary>
    /// Alignment along one axis: Near is start, Far is end.
    /// </summary>
    public enum StringAlignment
    {
        Near, Center, Far
    };

    public enum SmoothingMode
    {
        /// <summary>
        /// The graphic is rendered with the highest possible speed without consideration of the rendering quality.
        /// </summary>
        HighSpeed,

        /// <summary>
        /// Specifies the default mode.
        /// </summary>
        Default,

        /// <summary>
        /// High speed, high quality rendering mode (with antialiasing).
        /// </summary>
        AntiAlias,
    }

    public enum StringTrimming
    {
        /// <summary>
        /// No trimming.
        /// </summary>
        None,

        /// <summary>
        /// Trim off to make the last visible character fit an E
        /// </summary>
        Character,

        /// <summary>
        /// Trim off to make the last visible word fit.
        /// </summary>
        Word,

        /// <summary>
        /// Put an elipsis (...) at the end of a trimmed string.
        /// </summary>
        EllipsisCharacter,

        /// <summary>
        /// Put an elipsis (...) at the end of the last visible word that fits.
        /// </summary>
        EllipsisWord,

        /// <summary>
        /// Put an elipsis (...) in the middle of the string, which presumes that the string is a path; so the beginning and end are kept.
        /// </summary>
        EllipsisPath
    }

    /// <summary>
    /// Bit flags, combinable with bitwise OR; 0x1 is not used.
    /// </summary>
    [Flags]
    public enum TextFormatFlags
    {
        /// <summary>
        /// Each flag is a distinct power of two so combinations stay unambiguous.
        /// </summary>
        Right = 0x2,
        Left = 0x4,
        HorizontalCenter = 0x8,
        Top = 0x10,
        NoPrefix = 0x20,
        WordBreak = 0x40,
        NoPadding = 0x80
    }

    /// <summary>
    /// How a new clip region is combined with the current one.
    /// </summary>
    public enum CombineMode
    {
        Replace,
        Intersect,
        Union,
        Xor,
        Exclude,
        Complement
    }

    /// <summary>
    /// Border style for button outlines; None draws no border.
    /// </summary>
    public enum ButtonBorderStyle
    {
        None,
        Dotted,
        Dashed,
        Solid,
        Inset,
        Outset
    }

    /// <summary>
    /// Styles combine bitwise, e.g. Bold | Italic is 3; Regular is 0, the absence of all flags.
    /// </summary>
    [Flags]
    public enum FontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    /// <summary>
    /// Custom means a dash pattern is supplied separately.
    /// </summary>
    public enum DashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom,
    }

    /// <summary>
    /// Style of a 3D border edge drawn around a control.
    /// </summary>
    public enum Border3DStyle
    {
        Adjust,
        Bump,
        Etched,
        Flat,
        Raised,
        RaisedInner,
        RaisedOuter,
        Sunken,
        SunkenInner,
        SunkenOuter
    }

    /// <summary>
    /// Horizontal text alignment within a cell or control.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left,
        Right,
        Center
    }
    #endregion

    
    #endregion //End Collections
}

namespace AlveTra.PseudoInteractions
{
    /// <summary>
    /// Key handler delegate for the platform-neutral interaction layer.
    /// </summary>
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
