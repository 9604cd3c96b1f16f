// Stands in for the printing of Nevron.Nov.UI (NPrintDialog, NPrintDocument and its events, paper sizes and orientations) that an integration prints natively.
using System;
using Nevron.Nov.Graphics;
using Nevron.Nov.Text;

namespace Nevron.Nov.UI
{
    public enum ENPageOrientation
    {
        Portrait,
        Landscape,
    }

    public enum ENPrintRangeMode
    {
        AllPages,
        CustomPages,
        SelectedPages,
    }

    public struct NPaperSize
    {
        public NPaperSize(NLength width, NLength height)
        {
            Width = width;
            Height = height;
        }

        public NLength Width;
        public NLength Height;

        public double WidthInDIPs => Width.ConvertToDIPs();
        public double HeightInDIPs => Height.ConvertToDIPs();

        public NSize ConvertToDIPs() => new NSize(WidthInDIPs, HeightInDIPs);
    }

    public class NCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class NBeginPrintEventArgs : NCancelEventArgs
    {
    }

    public class NEndPrintEventArgs : EventArgs
    {
    }

    public class NQueryPageSettingsEventArgs : NCancelEventArgs
    {
        public NQueryPageSettingsEventArgs(NPaperSize paperSize, ENPageOrientation orientation)
        {
            m_PaperSize = paperSize;
            m_PageOrientation = orientation;
        }

        public NPaperSize PaperSize
        {
            get { return m_PaperSize; }
            set
            {
                m_PaperSize = value;
                vQt = true;
            }
        }

        public ENPageOrientation PageOrientation
        {
            get { return m_PageOrientation; }
            set
            {
                m_PageOrientation = value;
                WQt = true;
            }
        }

        /// <summary>Whether the paper size was set.</summary>
        internal bool vQt;
        /// <summary>Whether the orientation was set.</summary>
        internal bool WQt;

        NPaperSize m_PaperSize;
        ENPageOrientation m_PageOrientation;
    }

    public class NPrintPageEventArgs : NCancelEventArgs
    {
        public NPrintPageEventArgs(NGraphics2D graphics, NRectangle pageBounds)
        {
            Graphics = graphics;
            PageBounds = pageBounds;
        }

        public NGraphics2D Graphics { get; private set; }
        public NRectangle PageBounds { get; private set; }
        public bool HasMorePages { get; set; }
    }

    public class NPrintDocument
    {
        public string DocumentName { get; set; } = "";

        public event Function<NBeginPrintEventArgs> BeginPrint;
        public event Function<NEndPrintEventArgs> EndPrint;
        public event Function<NQueryPageSettingsEventArgs> QueryPageSettings;
        public event Function<NPrintPageEventArgs> PrintPage;

        public virtual void OnBeginPrint(NBeginPrintEventArgs args) => BeginPrint?.Invoke(args);
        public virtual void OnEndPrint(NEndPrintEventArgs args) => EndPrint?.Invoke(args);
        public virtual void OnQueryPageSettings(NQueryPageSettingsEventArgs args) => QueryPageSettings?.Invoke(args);
        public virtual void OnPrintPage(NPrintPageEventArgs args) => PrintPage?.Invoke(args);
    }

    public class NPrintDialog
    {
        public NPrintDocument PrintDocument { get; set; }
        public string PrinterName { get; set; }
        public ENPrintRangeMode PrintRangeMode { get; set; }
        public NRangeI CustomPageRange { get; set; }
        public int NumberOfCopies { get; set; } = 1;
        public bool Collate { get; set; } = true;
    }
}
