using Nevron.Nov.Dom;
using Nevron.Nov.Internal;

namespace Nevron.Nov.Mac
{
	/// <summary>
	/// Hosts the native menu items built from toolkit menus, so that their command sources stay
	/// attached and find their target through the host.
	/// </summary>
	public class NMacHost
	{
		public NMacHost(FunctionResult<NNode> getCommandTarget)
		{
			m_MenuItemContainer = new NMacMenuItemContainer(getCommandTarget);
		}

		internal void RegisterMenuItem(NMacMenuItem menuItem)
		{
			m_MenuItemContainer.MenuItems.Add(menuItem);
		}

		private readonly NMacMenuItemContainer m_MenuItemContainer;
	}
}
