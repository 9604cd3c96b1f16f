/*
 * Adapts an NDragDropSource to AppKit's dragging-source callbacks: it reports the allowed effects
 * as the operation mask, cancels a drag by posting an escape key event, and passes the final
 * operation back as effects.
 */
using CoreGraphics;
using AppKit;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Bridges a toolkit drag source to AppKit. Allowed effects and the final operation are
	/// translated by NativeConvert.
	/// </summary>
	internal class NativeDraggingSource : NSDraggingSource
	{
		private NDragDropSource m_DragDropSource;
		private NSView m_View;
		internal NativeDraggingSource(NDragDropSource dragDropSource, NSView view)
		{
			m_DragDropSource = dragDropSource;
			m_View = view;
		}

		public override NSDragOperation DraggingSourceOperationMaskForLocal(bool isLocal)
		{
			// Returns the same mask whether or not the drag is local.
			return NativeConvert.ToNSDragOperation(m_DragDropSource.AllowedEffects);
		}

		public override void DraggedImageMovedTo(NSImage image, CGPoint screenPoint)
		{
			// Checked on every image move; when the source answers Cancel for the mouse-button
			// state, a key-down with the escape character is posted at the front of the
			// application's event queue.
			if (m_DragDropSource.QUO(ENQueryDragActionReason.MouseButtonState) == ENDragAction.Cancel)
			{
				var charEvt = new string(new[] { '\u001b' });
				var escapeKeyEvt = NSEvent.KeyEvent(NSEventType.KeyDown, CGPoint.Empty, 0, 0, 0, null, charEvt, charEvt, false, 53);
				NSApplication.SharedApplication.PostEvent(escapeKeyEvt, true);
			}
		}

		public override void DraggedImageEndedAtOperation(NSImage image, CGPoint screenPoint, NSDragOperation operation)
		{
			m_DragDropSource.SUO(NativeConvert.ToDragDropEffects(operation));
		}
	}
}
