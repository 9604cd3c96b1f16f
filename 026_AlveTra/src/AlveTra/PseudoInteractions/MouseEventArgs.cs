/*
 * Carries one mouse event's button, click count, position and wheel delta as read-only values set
 * in the constructor. Location builds a new Point on each read. MouseButtons is a flags enum with
 * None as zero, so buttons can be combined.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra.PseudoInteractions
{
    public class MouseEventArgs : EventArgs
    {
        public MouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
        {
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
            Delta = delta;
        }

        public MouseButtons Button { get; }
        public int Clicks { get; }
        public int X { get; }
        public int Y { get; }
        public int Delta { get; }
        public Point Location => new Point(X, Y);
    }

    [Flags]
    public enum MouseButtons
    {
        None = 0,
        Left = 1,
        Right = 2,
        Middle = 4
    }
}
