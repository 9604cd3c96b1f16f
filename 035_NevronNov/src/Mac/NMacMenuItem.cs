/*
 * Wraps native AppKit menu items as widget elements and ties them to the command system. An
 * NMacMenuItem holds its native item and disables it at construction. NMacMenuItemCommandSource,
 * once attached to such an item, subscribes to its Activated event to run the command and
 * unsubscribes on detach. It also copies the command's enabled state onto the native item when an
 * update reports it.
 */
using Nevron.Nov.Dom;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	public class NMacMenuItem : NWidget
	{
		#region Constructors

		public NMacMenuItem()
		{
		}

		/// <summary>
		/// The native item starts disabled until a command source update enables it.
		/// </summary>
		public NMacMenuItem(AppKit.NSMenuItem nsMenuItem)
		{
			m_NativeMenuItem = nsMenuItem;
			m_NativeMenuItem.Enabled = false;
		}

		static NMacMenuItem()
		{
			NMacMenuItemSchema = NSchema.Create(typeof(NMacMenuItem), NWidget.NWidgetSchema);
		}

		#endregion

		#region Fields

		internal AppKit.NSMenuItem m_NativeMenuItem;

		public static readonly NSchema NMacMenuItemSchema;

		#endregion
	}

	public class NMacMenuItemCollection : NElementCollection<NMacMenuItem>
	{
		#region Constructors

		public NMacMenuItemCollection()
		{
		}

		static NMacMenuItemCollection()
		{
			s_Schema = NSchema.Create(typeof(NMacMenuItemCollection), NElementCollection<NMacMenuItem>.NElementCollectionSchema);
		}

		#endregion

		#region Fields

		internal static NSchema s_Schema;

		#endregion
	}

	public class NMacMenuItemCommandSource : NCommandSource
	{
		#region Constructors

		public NMacMenuItemCommandSource()
		{
		}

		public NMacMenuItemCommandSource(NCommand command)
			: base(command)
		{
		}

		static NMacMenuItemCommandSource()
		{
			NMacMenuItemCommandSourceSchema = NSchema.Create(typeof(NMacMenuItemCommandSource), NCommandSource.NCommandSourceSchema);
			// Changes the inherited UpdateWhenDisplayed default to false for this schema only.
			NCommandSource.UpdateWhenDisplayedProperty.SetDefaultValue(NMacMenuItemCommandSourceSchema, false);
		}

		#endregion

		#region Fields

		public static readonly NSchema NMacMenuItemCommandSourceSchema;

		#endregion

		#region Protected Overrides

		protected override void AttachToSource(NElement element)
		{
			// The base attach runs first, and the click handler is hooked only when the element is
			// an NMacMenuItem.
			base.AttachToSource(element);

			NMacMenuItem menuItem = element as NMacMenuItem;
			if (menuItem != null)
				menuItem.m_NativeMenuItem.Activated += OnMenuItemClick;
		}

		protected override void DetachFromSource(NElement element)
		{
			// Unhooking mirrors AttachToSource and happens before the base detach, the reverse of
			// the attach order.
			NMacMenuItem menuItem = element as NMacMenuItem;
			if (menuItem != null)
				menuItem.m_NativeMenuItem.Activated -= OnMenuItemClick;

			base.DetachFromSource(element);
		}

		protected override void UpdateOwnerElementCore(NUpdateCommandSourceEventArgs args)
		{
			NMacMenuItem menuItem = OwnerElement as NMacMenuItem;
			if (menuItem == null)
				return;

			// Only the enabled state is copied to the native item; other update flags are ignored
			// here.
			if (args.UpdateEnabled)
				menuItem.m_NativeMenuItem.Enabled = args.Enabled;
		}

		protected virtual void OnMenuItemClick(object sender, System.EventArgs args)
		{
			// The command runs with the empty parameter between the MacUIService ICM and GCM
			// calls.
			MacUIService.Instance.ICM();

			ExecuteCommand(NCommandAction.EmptyParameter);

			MacUIService.Instance.GCM();
		}

		#endregion
	}
}
