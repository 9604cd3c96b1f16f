/*
 * Base controller for a wizard page. It holds a validity flag that starts true and raises
 * ValidityChanged only when an assignment actually changes it, so setting the same value twice
 * fires the event once. Subclasses supply ControlTitle and may override RefreshControl and
 * PerformKeyDown, which do nothing here, with PerformKeyDown returning false.
 */
using System;
using Foundation;
using AppKit;
using Microsoft.AppCenter.Crashes;

namespace Velvario.ProjectMac
{
    public class WizardController : NSViewController
    {
        private bool _valid = true;

        public WizardController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WizardController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public WizardController(string name, NSBundle bundle) : base(name, bundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public event EventHandler ValidityChanged;

        public virtual string ControlTitle { get; set; }

        public bool Valid
        {
            get { return _valid; }
            set
            {
                // The comparison is made before the assignment, so the event reports only a real
                // change.
                var validityChanged = _valid != value;

                _valid = value;

                if (validityChanged)
                {
                    ValidityChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public virtual void RefreshControl()
        {

        }

        public virtual bool PerformKeyDown(NSEvent theEvent)
        {
            return false;
        }
    }
}
