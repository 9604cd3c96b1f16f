// Stands in for the widgets of Nevron.Nov.UI (NWidget, NWindow, NChildWindow, NDesktop, NLabel, NImageBox, the El Capitan theme): properties are kept, nothing is drawn.
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.UI
{
    public enum ENVisibility
    {
        Visible,
        Hidden,
        Collapsed,
    }

    public enum ENScrollMode
    {
        Never,
        WhenNeeded,
        Always,
    }

    public enum ENAlign
    {
        Left,
        Center,
        Right,
        Fit,
    }

    public enum ENMultiLengthUnit
    {
        Dip,
        Relative,
        Percentage,
    }

    public struct NMultiLength
    {
        public NMultiLength(ENMultiLengthUnit unit, double value)
        {
            Unit = unit;
            Value = value;
        }

        public ENMultiLengthUnit Unit;
        public double Value;
    }

    public class NInputEvent : NEventArgs
    {
        public NInputEvent(NEvent ev, NNode target) : base(ev, target)
        {
        }
    }

    public class NPointerEvent : NInputEvent
    {
        public NPointerEvent(NEvent ev, NNode target, NPoint position) : base(ev, target)
        {
            Position = position;
        }

        public NPoint Position { get; private set; }
    }

    public class NItemEvent : NEventArgs
    {
        public NItemEvent(NEvent ev, NNode target, NNode item) : base(ev, target)
        {
            Item = item;
        }

        public NNode Item { get; private set; }
    }

    public class NWidget : NElement
    {
        public static readonly NSchema NWidgetSchema = NSchema.Create(typeof(NWidget), null);

        public ENVisibility Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public NFont Font { get; set; }
        public double PreferredWidth { get; set; } = double.NaN;
        public double PreferredHeight { get; set; } = double.NaN;
        public bool AllowDrop { get; set; }
        public NCommander Commander { get; } = new NCommander();
        public bool DisplayInvalidated { get; private set; }

        public event Function<NEventArgs> Click;
        public event Function<NQueryCommandTargetEventArgs> QueryCommandTarget;

        public void InvalidateDisplay()
        {
            // Only records the request here; in Nevron it makes the widget be painted again.
            DisplayInvalidated = true;
        }

        public NNode GetCommandTarget()
        {
            NQueryCommandTargetEventArgs args = new NQueryCommandTargetEventArgs { CommandTarget = this };
            QueryCommandTarget?.Invoke(args);
            return args.CommandTarget;
        }

        public void PerformClick()
        {
            NPointerEvent ev = new NPointerEvent(new NEvent("Click"), this, new NPoint());
            if (OnClick(ev))
                return;
            Click?.Invoke(ev);
        }

        protected virtual bool OnKeyDown(NInputEvent ev)
        {
            return false;
        }

        protected virtual bool OnKeyUp(NInputEvent ev)
        {
            return false;
        }

        protected virtual bool OnPointerMove(NPointerEvent ev)
        {
            return false;
        }

        protected virtual bool OnClick(NPointerEvent ev)
        {
            return false;
        }

        protected virtual void OnChildAdded(NItemEvent ev)
        {
        }

        protected virtual void OnChildRemoved(NItemEvent ev)
        {
        }

        internal override void OnChildAdded(NNode child)
        {
            OnChildAdded(new NItemEvent(new NEvent("ChildAdded"), this, child));
        }

        internal override void OnChildRemoved(NNode child)
        {
            OnChildRemoved(new NItemEvent(new NEvent("ChildRemoved"), this, child));
        }
    }

    public class NLabel : NWidget
    {
        public NLabel()
        {
        }

        public NLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class NImageBox : NWidget
    {
        public NImageBox(NImage image)
        {
            Image = image;
        }

        public NImage Image { get; set; }
    }

    public class NWindow : NWidget
    {
        static readonly NChild ContentChild = NSchema.For(typeof(NWindow)).AddChild("Content", typeof(NWidget));

        public NWidget Content
        {
            get { return (NWidget)GetChild(ContentChild); }
            set { SetChild(ContentChild, value); }
        }

        /// <summary>Dots per inch of the device the window shows on.</summary>
        public double Resolution { get; private set; } = 96;

        public NSize Size { get; set; }

        /// <summary>The area that waits to be painted.</summary>
        public NRectangle InvalidRect { get; private set; }

        public void Invalidate(NRectangle rect)
        {
            InvalidRect = rect;
        }

        /// <summary>The peer tells the resolution of its device.</summary>
        internal void ACM(double resolution)
        {
            Resolution = resolution;
        }

        /// <summary>Paints the window into context; what was invalid is left to be shown.</summary>
        internal void bCM(Nevron.Nov.Internal.rCS context)
        {
            if (InvalidRect.Width > 0 && InvalidRect.Height > 0)
                context.DirtyRegion = NRegion.FromRectangle(InvalidRect);
            InvalidRect = NRectangle.Zero;
        }
    }

    public class NChildWindow : NWindow
    {
        public object Host { get; private set; }

        public void SetHost(object host)
        {
            Host = host;
        }
    }

    public class NDesktop
    {
        public NWindowCollection Windows { get; } = new NWindowCollection();
    }

    public class NWindowCollection : NElementCollection<NWindow>
    {
    }

    public class NMacElCapitanTheme : NTheme
    {
        public NMacElCapitanTheme() : base("Mac El Capitan")
        {
        }
    }
}
