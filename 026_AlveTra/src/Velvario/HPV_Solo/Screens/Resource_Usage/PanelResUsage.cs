/*
 * Paints a resource usage view. When a ResourceUsageGen is attached, painting clips to the client
 * area and hands drawing to it, and Timescale rewinds the view to the project's earliest start.
 * Painting does nothing until resUsage is set.
 */
using System;
using AlveTra.PseudoInteractions;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace Velvario.HPV_Solo.Screens.Resource_Usage
{
    public class PanelResUsage : Panel
    {
        public HScrollBarAdv hScrollBar;
        public ResourceUsageGen resUsage;
        AlveTra.Rectangle clip = new AlveTra.Rectangle(0, 0, 0, 0);
        Int32 panelMouseY = -1;

        public PanelResUsage()
        {
        }

        protected void OnPaintBackground(PaintEventArgs pevent)
        {

        }

        public virtual void Show()
        {
            if (this.resUsage != null)
            {
            }
        }

        protected void OnPaint(PaintEventArgs pevent)
        {
            if (this.resUsage != null)
            {
                // A repaint region starting at (0, 34) moves the clip's top to 34, which leaves
                // the top 34 pixels untouched; any other region clips from 0.
                if (pevent.ClipRectangle.X == 0 && pevent.ClipRectangle.Y == 34)
                {
                    this.clip.Y = 34;
                }
                else
                {
                    this.clip.Y = 0;
                }
                this.clip.Width = this.ClientSize.Width;
                this.clip.Height = this.ClientSize.Height;
                pevent.Graphics.SetClip(this.clip, CombineMode.Replace);
                this.resUsage.Draw(pevent.Graphics);
            }
        }

        /// <summary>
        /// Requires resUsage and hScrollBar to be set; it resets both hScroll and the bar to 0.
        /// </summary>
        public void Timescale()
        {
            this.resUsage.hScroll = 0;
            this.resUsage.unit.hDate = new System.DateTime(this.resUsage.mFile.EarliestStart.Ticks);
            this.hScrollBar.Value = 0;
            this.Invalidate(true);
        }

        protected new void OnMouseUp(MouseEventArgs e) { this.panelMouseY = e.Y; }
    }
}
