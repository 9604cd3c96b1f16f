/*
 * Hosts a NOV widget inside an AppKit view. Constructing it with a widget creates an NChildWindow
 * attached to this view and makes the widget that window's content. Disposing removes the window
 * from the desktop's window list. The parameterless constructor leaves both the widget and the
 * window unset.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Nevron.Nov.Graphics;
using Nevron.Nov.Text;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
    public class NNovWidgetHost : NNovChildWindowHost
    {
        #region Constructors
        public NNovWidgetHost()
        {
        }
        public NNovWidgetHost(NWidget widget)
        {
            Construct(widget);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the host widget.
        /// </summary>
        public NWidget Widget
        {
            get
            {
                return m_HostedWidget;
            }
        }
        #endregion

        #region Disposing
        /// <summary>
        /// Removes the window only on a managed dispose while a window is held. The field is then
        /// cleared, so a second dispose skips the removal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Window != null)
            {
                NApplication.Desktop.Windows.Remove(m_Window);
                m_Window = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Throws ArgumentNullException for a null widget before any state is set.
        /// </summary>
        private void Construct(NWidget widget)
        {
            if (widget == null)
                throw new ArgumentNullException("widget");

            m_HostedWidget = widget;

            NChildWindow window = NApplication.CreateChildWindow<NChildWindow>();
            window.SetHost(this);
            window.Content = widget;
            m_Window = window;
        }
        #endregion

        #region Fields
        private NWidget m_HostedWidget;
        private NChildWindow m_Window;
        #endregion
    }
}
