/*
 * Control that raises OnCursorChanged only when a different Cursor instance is assigned. Its
 * screen and client conversions return the point unchanged.
 */
using AlveTra.PseudoInteractions;
using System;

namespace AlveTra.Screens
{
    public class UserControl : Control
    {
        private Cursor m_Cursor;
        public Cursor Cursor
        {
            get
            {
                return m_Cursor;
            }

            set
            {
                // The comparison is by reference and happens before the store. Assigning
                // Cursors.Hand again while it is current raises nothing; switching to or from null
                // does raise the event.
                var e = m_Cursor != value;
                m_Cursor = value;
                if (e)
                {
                    OnCursorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler OnCursorChanged;
        public PseudoDrawing.Point MousePosition { get; set; }
        public event EventHandler Resize;
        public bool Created { get; set; } = true;
        public MouseButtons MouseButtons { get; set; }
        public Keys ModifierKeys { get; set; }

        /// <summary>
        /// No offset is applied, so screen and client coordinates are the same here.
        /// </summary>
        public PseudoDrawing.Point PointToScreen(PseudoDrawing.Point point) 
        {
            return point;
        }

        public PseudoDrawing.Point PointToClient(PseudoDrawing.Point point)
        {
            return point;
        }
    }
}
