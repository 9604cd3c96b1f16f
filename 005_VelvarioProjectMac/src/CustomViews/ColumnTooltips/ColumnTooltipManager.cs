/*
 * Holds one shared tooltip for table columns behind a lazily created singleton. Initialize must
 * run first to create the tooltip; until then ShowAt does nothing. ShowAt attaches the tooltip to
 * the content view of the current document's window and starts a show timer only when no show is
 * already pending. HideNow and HideTooltipIfNeeded pass straight through to the tooltip.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.ColumnTooltips {
	public class ColumnTooltipManager {
		private static ColumnTooltipManager m_Instance;
		public static ColumnTooltipManager Instance {
			get {
				// Created on first access; every later access returns the same instance.
				if (m_Instance == null) {
					m_Instance = new ColumnTooltipManager();
				}
				return m_Instance;
			}
		}

		private Tooltip m_ColumnTooltip;

		private ColumnTooltipManager () {
		}

		public void Initialize(MyDocument hostDocument) {
			m_ColumnTooltip = Tooltip.Create();
			// Keeps the tooltip's own width and height but moves its origin to 0,0.
			m_ColumnTooltip.Frame = new CGRect(0, 0, m_ColumnTooltip.Frame.Width, m_ColumnTooltip.Frame.Height);
		}

		public void HideTooltipIfNeeded() {
			m_ColumnTooltip.HideTooltipIfNeeded();
		}

		/// <summary>
		/// When a document is closed but a tooltip for it is meant to appear in x milliseconds, 
		/// you still want to make sure that the tooltip does not appear.
		/// </summary>
		public void HideNow() {
			m_ColumnTooltip.HideNow();
		}

		public void ShowAt(float x, float y, int fieldType, bool areElementsOfTypeTask, MyDocument document) {
			if (m_ColumnTooltip == null) {
				return;
			}
			// A new show is scheduled only when none is pending and the tooltip allows it, so
			// repeated calls leave a running timer alone.
			if (!m_ColumnTooltip.isScheduledToShow && m_ColumnTooltip.canBeScheduledToShow) {
				m_ColumnTooltip.RemoveFromSuperview();
				// Cancels any leftover timer before the tooltip is reattached.
				m_ColumnTooltip.timerUntilVisible?.Invalidate();
				m_ColumnTooltip.RemoveFromSuperview();
				var hostView = GetHostView();
				if (hostView == null) {
					return;
				}
				m_ColumnTooltip.Host = hostView;
				CGPoint newPoint = new CGPoint(x, y);
				// The timer starts and the pending flag is set only if the tooltip accepts the
				// data for this field type and point; otherwise a later call can try again.
				if (m_ColumnTooltip.SetDataSuccessfully(areElementsOfTypeTask, fieldType, newPoint, document)) {
					m_ColumnTooltip.StartTimerUntilVisible();
					m_ColumnTooltip.isScheduledToShow = true;
				}
			}
		}

		private NSView GetHostView() {
			var document = MyDocument.CurrentDocument;
			// Any null link in the chain gives null, and ShowAt then returns without showing.
			var hostView = document?.embeddedView?.Window?.ContentView;
			if (hostView == null) {
				hostView = null;
			}
			return hostView;
		}
	}
}
