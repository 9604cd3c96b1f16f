/*
 * A widget whose single schema child is a collection of Mac menu items, and both constructors
 * create that collection empty. The second constructor also answers command-target queries by
 * calling the supplied function.
 */
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Mac;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal;

internal class NMacMenuItemContainer : NWidget
{
    #region Static

    public static NSchema NMacMenuItemContainerSchema;
    public static NChild MenuItemsChild;

    static NMacMenuItemContainer()
    {
        NMacMenuItemContainerSchema = NSchema.Create(typeof(NMacMenuItemContainer), NWidget.NWidgetSchema);
        NMacMenuItemContainerSchema.MakeContainer();

        MenuItemsChild = NMacMenuItemContainerSchema.AddChild("MenuItems", typeof(NMacMenuItemCollection));
    }

    #endregion

    public NMacMenuItemContainer()
    {
        this.MenuItems = new NMacMenuItemCollection();
    }

    public NMacMenuItemContainer(FunctionResult<NNode> getCommandTarget)
    {
        this.MenuItems = new NMacMenuItemCollection();
        // The function runs on every query, so the target reflects current state rather than the
        // state at construction.
        this.QueryCommandTarget += (args) => args.CommandTarget = getCommandTarget();
    }

    /// <summary>
    /// Gets or sets the menu items.
    /// </summary>
    internal NMacMenuItemCollection MenuItems
    {
        get => (NMacMenuItemCollection)GetChild(MenuItemsChild);
        set => SetChild(MenuItemsChild, value);
    }
}
