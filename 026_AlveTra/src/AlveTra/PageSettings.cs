using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    /// <summary>
    /// Mimicks the printer settings class: the page range to print and the default page.
    /// </summary>
    public class PrinterSettings : ICloneable
    {
        public PageSettings DefaultPageSettings;
        public PrintRange PrintRange = PrintRange.AllPages;
        public int FromPage;
        public int ToPage;

        public PrinterSettings()
        {
            DefaultPageSettings = new PageSettings(this);
        }

        public object Clone()
        {
            PrinterSettings clone = (PrinterSettings)MemberwiseClone();
            clone.DefaultPageSettings = (PageSettings)DefaultPageSettings.Clone();
            clone.DefaultPageSettings.PrinterSettings = clone;
            return clone;
        }
    }

    /// <summary>
    /// Mimicks the page settings class: paper, margins and orientation of a printed page. Sizes
    /// and margins are in hundredths of an inch; a landscape page swaps the paper's width and
    /// height.
    /// </summary>
    public class PageSettings : ICloneable
    {
        public PrinterSettings PrinterSettings;
        public PaperSize PaperSize = new PaperSize("Letter", 850, 1100) { Kind = PaperKind.Letter };
        public Margins Margins = new Margins(100, 100, 100, 100);
        public bool Landscape;

        public PageSettings(PrinterSettings printerSettings)
        {
            PrinterSettings = printerSettings;
        }

        public Rectangle Bounds
        {
            get { return Landscape ? new Rectangle(0, 0, PaperSize.Height, PaperSize.Width) : new Rectangle(0, 0, PaperSize.Width, PaperSize.Height); }
        }

        public object Clone()
        {
            PageSettings clone = (PageSettings)MemberwiseClone();
            clone.Margins = (Margins)Margins.Clone();
            return clone;
        }
    }

    public class PaperSize
    {
        public string PaperName;
        public int Width;
        public int Height;
        public PaperKind Kind = PaperKind.Custom;

        public PaperSize(string name, int width, int height)
        {
            PaperName = name;
            Width = width;
            Height = height;
        }
    }

    public enum PaperKind
    {
        Custom = 0,
        Letter = 1,
        A4 = 9
    }
}
