/*
 * Menu-bar widget with a private constructor. It ignores child additions and removals and refuses
 * key, pointer-move and click input.
 */
using AppKit;
using CoreGraphics;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
using Nevron.Nov.Layout;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
    internal class NMacSystemMenuHost : NMenuBarWidget
    {
		#region Constructors

		private NMacSystemMenuHost()
        {			
		}
		#endregion
				
		#region Overrides

		/// <summary>
		/// Each input override returns false, which reports the event as unhandled.
		/// </summary>
		protected override bool OnKeyUp(NInputEvent ev)
        {
			return false;
        }
		protected override bool OnKeyDown(NInputEvent ev)
		{
			return false;
		}
		protected override bool OnPointerMove(NPointerEvent ev)
        {
			return false;
		}
		protected override bool OnClick(NPointerEvent ev)
        {
			return false;
        }

		protected override void OnChildAdded(NItemEvent ev)
		{
		}
		protected override void OnChildRemoved(NItemEvent ev)
		{
		}
		#endregion
    }
}
