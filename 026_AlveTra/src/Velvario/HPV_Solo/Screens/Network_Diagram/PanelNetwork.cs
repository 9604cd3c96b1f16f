using System;
using AlveTra;
using AlveTra.PseudoInteractions;

namespace Velvario.HPV_Solo.Screens.Network_Diagram
{
    /// <summary>
    /// The drawing surface of the network diagram screen. It holds the zoom in percent and hands it
    /// to the diagram, which draws and lays out its boxes at that zoom.
    /// </summary>
    public class PanelNetwork : Panel
    {
        public const int ZoomMin = 25;
        public const int ZoomMax = 400;

        /// <summary>
        /// The steps of ZoomIn and ZoomOut, the zoom dialog's fixed choices between the limits.
        /// </summary>
        static readonly int[] ZoomLevels = { ZoomMin, 50, 75, 100, 200, ZoomMax };

        public NetworkDiagram networkDiagram;

        int m_Zoom = 100;
        public int Zoom
        {
            get { return m_Zoom; }
            set
            {
                m_Zoom = value;
                if (networkDiagram != null)
                {
                    networkDiagram.Zoom = value;
                    networkDiagram.SizePixelsReset();
                }
            }
        }

        public void OnPaint(PaintEventArgs pevent)
        {
            if (networkDiagram != null)
                networkDiagram.Draw(pevent.Graphics, Zoom);
        }

        public void ChangeZoom(int newZoom)
        {
            Zoom = Math.Min(Math.Max(newZoom, ZoomMin), ZoomMax);
        }

        /// <summary>
        /// Moves to the next fixed level above the current zoom.
        /// </summary>
        public void ZoomIn()
        {
            foreach (int level in ZoomLevels)
                if (level > Zoom)
                {
                    Zoom = level;
                    return;
                }
        }

        /// <summary>
        /// Moves to the next fixed level below the current zoom.
        /// </summary>
        public void ZoomOut()
        {
            for (int i = ZoomLevels.Length - 1; i >= 0; i--)
                if (ZoomLevels[i] < Zoom)
                {
                    Zoom = ZoomLevels[i];
                    return;
                }
        }

        public bool ZoomInState()
        {
            return Zoom < ZoomMax;
        }

        public bool ZoomOutState()
        {
            return Zoom > ZoomMin;
        }

        /// <summary>
        /// Ends the editing of a box field: the diagram's fields are shown read-only, so only the
        /// selected field is let go.
        /// </summary>
        public void HideEditControl()
        {
            if (networkDiagram != null)
                networkDiagram.SelectedField = null;
        }

        /// <summary>
        /// The arrow keys move the focus to the nearest box in their direction; with Shift the box
        /// is added to the selection.
        /// </summary>
        public void ProcessKey(Keys key)
        {
            if (networkDiagram == null || networkDiagram.FocusedTask == null)
                return;
            bool shift = (key & Keys.Shift) == Keys.Shift;
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                    networkDiagram.MoveLeft(shift);
                    break;
                case Keys.Right:
                    networkDiagram.MoveRight(shift);
                    break;
                case Keys.Up:
                    networkDiagram.MoveUp(shift);
                    break;
                case Keys.Down:
                    networkDiagram.MoveDown(shift);
                    break;
                default:
                    return;
            }
            Invalidate(true);
        }
    }
}
