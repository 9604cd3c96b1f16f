/*
 * Ribbon button that tracks the mouse entering and leaving to drive custom tooltips, and keeps a
 * static per-document list of weak references to its instances. Every constructor installs a
 * tracking area, which UpdateTrackingAreas replaces whenever AppKit asks. Entering shows the
 * tooltip through CustomTooltipHelper, and a mouse down or exit hides it. Assigning ParentDocument
 * registers the button, GetAllInstancesForDocument enumerates the buttons still alive, and Dispose
 * unregisters one. Setting ButtonTypeProperty fills ButtonProperties from
 * RibbonButtonItemsManager's dictionary.
 */
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using System;
using ValdeTra.src.util;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// All four constructors, including the nib and coder paths, run Initialize so each instance
    /// gets a tracking area.
    /// </summary>
    [Register("RibbonButton")]
    public class RibbonButton : NSButton
    {
        public RibbonButton(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public RibbonButton(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public RibbonButton(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public RibbonButton() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            AddTrackingArea();
        }


        // Static dictionary to track all instances per document
        private static Dictionary<MyDocument, List<WeakReference<RibbonButton>>> _documentButtonInstances = new Dictionary<MyDocument, List<WeakReference<RibbonButton>>>();

        /// <summary>
        /// Retrieves all active RibbonButton instances associated with a specific document.
        /// </summary>
        /// <param name="document">The document to query.</param>
        /// <returns>An enumerable of RibbonButton instances.</returns>
        public static IEnumerable<RibbonButton> GetAllInstancesForDocument(MyDocument document)
        {
            // The iterator runs lazily at enumeration time; an unregistered document yields
            // nothing, and collected buttons are skipped but stay listed until a Dispose prunes
            // them.
            if (_documentButtonInstances.TryGetValue(document, out var weakRefs))
            {
                foreach (var weakRef in weakRefs)
                {
                    if (weakRef.TryGetTarget(out var instance))
                    {
                        yield return instance;
                    }
                }
            }
        }

        /// <summary>
        /// Removes this instance from the tracking dictionary.
        /// Call this method when the button is being removed or disposed.
        /// </summary>
        public void Dispose()
        {            
            // Does nothing for a button never given a document; otherwise it also drops every
            // reference whose target has already been collected.
            if (_parentDocument != null && _documentButtonInstances.TryGetValue(_parentDocument, out var weakRefs))
            {
                // Remove the weak reference to this instance
                weakRefs.RemoveAll(weakRef => !weakRef.TryGetTarget(out var target) || (weakRef.TryGetTarget(out target) && target == this));
                                
                // Removing the empty list also releases the dictionary's strong reference to the
                // document key.
                if (weakRefs.Count == 0)
                {
                    // Clean up if no references remain
                    _documentButtonInstances.Remove(_parentDocument);
                }
            }
        }

        private MyDocument _parentDocument;

        /// <summary>
        /// Gets or sets the parent document associated with this RibbonButton.
        /// Setting the document tracks this instance in the static dictionary.
        /// </summary>
        public MyDocument ParentDocument
        {
            get => _parentDocument;
            set
            {
                // The document can be set only once; later assignments are ignored while it is
                // non-null.
                if (_parentDocument != null)
                    return;
                
                _parentDocument = value;
                if (_parentDocument != null)
                {
                    // Ensure the dictionary has an entry for this document
                    if (!RibbonButton._documentButtonInstances.ContainsKey(_parentDocument))
                    {
                        RibbonButton._documentButtonInstances[_parentDocument] = new List<WeakReference<RibbonButton>>();
                    }

                    // Add a weak reference to this instance
                    RibbonButton._documentButtonInstances[_parentDocument].Add(new WeakReference<RibbonButton>(this));
                }
            }
        }

        private RibbonButtonItemsManager.RibbonButtonItem _buttonProperties;
        public RibbonButtonItemsManager.RibbonButtonItem ButtonProperties
        {
            get
            {
                return _buttonProperties;
            }
            set
            {
                _buttonProperties = value;
            }
        }

        RibbonButtonItemsManager.RibbonButtonItemType _buttonTypeProperty;

        public RibbonButtonItemsManager.RibbonButtonItemType ButtonTypeProperty
        {
            get
            {
                return _buttonTypeProperty;
            }
            set
            {
                this._buttonTypeProperty = value;
                SetButtonProperties();
            }
        }

        /// <summary>
        /// None leaves the button plain, and properties already set are kept. An unknown type
        /// leaves ButtonProperties null.
        /// </summary>
        public void SetButtonProperties()
        {
            if (ButtonTypeProperty == RibbonButtonItemsManager.RibbonButtonItemType.None)//Regular button
            {
                return;
            }
            if (ButtonProperties != null)
            {
                return;
            }

            if (RibbonButtonItemsManager.RibbonButtonItemsDictionary.ContainsKey(ButtonTypeProperty))
            {
                ButtonProperties = RibbonButtonItemsManager.RibbonButtonItemsDictionary[ButtonTypeProperty];
            }
        }

        private NSTrackingArea trackingArea;

        /// <summary>
        /// The tracking area covers the bounds as they are at call time, and ActiveAlways delivers
        /// enter and exit events even when the window is not key.
        /// </summary>
        private void AddTrackingArea()
        {
            // Create a new tracking area
            trackingArea = new NSTrackingArea(this.Bounds,
                (NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseEnteredAndExited),
                this,
                null);

            // Add the tracking area to the button
            this.AddTrackingArea(trackingArea);
        }


        public bool MouseIn { get; set; } = false;
        /// <summary>
        /// Both positions are in window coordinates; CGPoint.Empty marks "no recorded position".
        /// </summary>
        CGPoint _lastMousePosition, _mousePositionOnMouseDown = CGPoint.Empty;
        public CGPoint MousePositionOnMouseDown => _mousePositionOnMouseDown;
        public CGPoint LastMousePosition => _lastMousePosition;

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            _lastMousePosition = theEvent.LocationInWindow;
            MouseIn = true;

            CustomTooltipHelper.OnMouseEntered(ParentDocument, ButtonProperties, this, true);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            _lastMousePosition = theEvent.LocationInWindow;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            // The mouse-down position copies the last entered or moved location, not this event's
            // own location.
            _mousePositionOnMouseDown = _lastMousePosition;
            MouseIn = false;
            CustomTooltipHelper.HideTooltip(ParentDocument);

            if (ParentDocument != null)
                ParentDocument.ViewNamesControlController.OnDocumentMouseDown(theEvent, new MyNSWindow());
        }
        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            // Leaving the button clears both recorded positions, so a later read returns Empty.
            _lastMousePosition = _mousePositionOnMouseDown = CGPoint.Empty;
            MouseIn = false;
            CustomTooltipHelper.OnMouseExited(ParentDocument);            
            
        }

        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();
            // The old area is removed before a new one is added, so areas don't pile up and the
            // new one matches the current bounds.
            if (trackingArea != null)
            {
                this.RemoveTrackingArea(trackingArea);
            }

            AddTrackingArea();
        }
    }
}
