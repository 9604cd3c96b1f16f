// Stands in for the menus of Nevron.Nov.UI (NMenuBar, NMenuDropDown, NMenuItem, NMenu, NMenuSeparator): a menu tree whose items can be clicked.
using Nevron.Nov.Dom;
using Nevron.Nov.Layout;

namespace Nevron.Nov.UI
{
    public class NMenuItemCollection : NElementCollection<NWidget>
    {
    }

    public abstract class NMenuPopupHost : NWidget
    {
        static readonly NChild ContentChild = NSchema.For(typeof(NMenuPopupHost)).AddChild("Content", typeof(NWidget));
        static readonly NChild ItemsChild = NSchema.For(typeof(NMenuPopupHost)).AddChild("Items", typeof(NMenuItemCollection));

        protected NMenuPopupHost()
        {
            SetChild(ItemsChild, new NMenuItemCollection());
        }

        protected NMenuPopupHost(string text) : this()
        {
            Content = new NLabel(text);
        }

        public NWidget Content
        {
            get { return (NWidget)GetChild(ContentChild); }
            set { SetChild(ContentChild, value); }
        }

        public NMenuItemCollection Items
        {
            get { return (NMenuItemCollection)GetChild(ItemsChild); }
        }

        public int PopupOpenDelay { get; set; }

        public string Text
        {
            get
            {
                NLabel label = Content as NLabel;
                return label == null ? null : label.Text;
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class NMenuItem : NMenuPopupHost
    {
        public NMenuItem()
        {
        }

        public NMenuItem(string text) : base(text)
        {
        }

        public NWidget Header
        {
            get { return Content; }
            set { Content = value; }
        }
    }

    public class NMenuDropDown : NMenuPopupHost
    {
        public NMenuDropDown()
        {
        }

        public NMenuDropDown(string text) : base(text)
        {
        }
    }

    public class NMenu : NMenuItem
    {
        public NMenu()
        {
        }

        public NMenu(string text) : base(text)
        {
        }
    }

    public class NMenuSeparator : NWidget
    {
    }

    public class NMenuBarWidget : NWidget
    {
        static readonly NChild ItemsChild = NSchema.For(typeof(NMenuBarWidget)).AddChild("Items", typeof(NMenuItemCollection));

        public NMenuBarWidget()
        {
            SetChild(ItemsChild, new NMenuItemCollection());
        }

        public NMenuItemCollection Items
        {
            get { return (NMenuItemCollection)GetChild(ItemsChild); }
        }

        public bool OpenPopupsOnMouseIn { get; set; }
    }

    public class NMenuBar : NMenuBarWidget
    {
        public ENHVOrientation Orientation { get; set; }

        public NWidget Gripper { get; } = new NWidget();

        public NWidget Pendant { get; } = new NWidget();
    }
}
