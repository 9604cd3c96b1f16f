/*
 * An NSPopover subclass that keeps a per-document record of live popovers and copies its open or
 * closed state into the document's IsPopoverShown flag. A popover joins its document's list the
 * first time ParentDocument gets a non-null value. If no document is set, Show takes
 * MyDocument.CurrentDocument. The lists hold weak references, so GetAllInstancesForDocument yields
 * only popovers still alive, and CloseAllPopovers closes each of them through ClosePopover.
 * Dispose removes dead entries and its own entry, and drops the document key once that list is
 * empty.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register ("CustomPopover")]
    public class CustomPopover : NSPopover
    {
        public bool IsPopoverShown = false;
        
        #region Constructors
        public CustomPopover(NativeHandle handle) : base (handle)
        {
          
        }
        
        [Export ("initWithCoder:")]
        public CustomPopover (NSCoder coder) : base (coder)
        {
           
        }

        public CustomPopover() : base()
        {
        
        }

        #endregion

        /// <summary>
        /// The document flag is raised before the popover appears.
        /// </summary>
        public override void Show(CGRect relativePositioningRect, NSView positioningView, NSRectEdge preferredEdge)
        {
            SetIsPopoverShownFlag(true);
           
            base.Show(relativePositioningRect, positioningView, preferredEdge);
        }


        /// <summary>
        /// With no document yet, it adopts the current document, which also registers this popover;
        /// if neither exists, the flag is not written.
        /// </summary>
        private void SetIsPopoverShownFlag(bool value)
        {
            if (ParentDocument == null)
            {
                if (MyDocument.CurrentDocument != null)
                {
                
                    ParentDocument = MyDocument.CurrentDocument;
                    ParentDocument.IsPopoverShown = value;
                }
            }
            else
            {
                ParentDocument.IsPopoverShown = value;
            }
        }

        /// <summary>
        /// Clears the document flag and then closes; a plain Close call does not update the flag
        /// here.
        /// </summary>
        public void ClosePopover()
        {
            SetIsPopoverShownFlag(false); 
            
            Close();
            
        }


        /// <summary>
        /// A null document falls back to the current one; with neither, nothing is closed.
        /// </summary>
        public static void CloseAllPopovers(MyDocument doc)
        {
            if (doc == null)
                doc = MyDocument.CurrentDocument;

            if (doc == null)
                return;
            
            foreach (var popover in GetAllInstancesForDocument(doc))
            {
                popover.ClosePopover();
            }
            
        }
        
        

        /// <summary>
        /// Keys hold documents strongly and values hold popovers weakly; a key stays until Dispose
        /// empties its list.
        /// </summary>
        private static Dictionary<MyDocument, List<WeakReference<CustomPopover>>> _documentButtonInstances = new Dictionary<MyDocument, List<WeakReference<CustomPopover>>>();

        /// <summary>
        /// Lazy iterator: it yields nothing for an unknown document and skips references whose
        /// popover was collected.
        /// </summary>
        public static IEnumerable<CustomPopover> GetAllInstancesForDocument(MyDocument document)
        {
            if (_documentButtonInstances.TryGetValue(document, out var list))
            {
                foreach (var weakRef in list)
                {
                    if (weakRef.TryGetTarget(out var button))
                    {
                        yield return button;
                    }
                }
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && _parentDocument != null && _documentButtonInstances.TryGetValue(_parentDocument, out var list))
            {
                // Removes both collected entries and this popover's own entry in one pass.
                list.RemoveAll(weakRef => !weakRef.TryGetTarget(out var button) || button == this);
                if (list.Count == 0)
                    _documentButtonInstances.Remove(_parentDocument);
            }
            base.Dispose(disposing);
        }


        #region Document Reference
        
        MyDocument _parentDocument = null;
        
        public MyDocument ParentDocument
        {
            get { return _parentDocument;}
            set
            {
                // The first document wins, so a popover is never listed under two documents.
                if (_parentDocument != null) return;
                
                _parentDocument = value;
                if (_parentDocument != null)
                {
                    // The list is created when the first popover registers for a document.
                    if(!_documentButtonInstances.ContainsKey(_parentDocument))
                        _documentButtonInstances[_parentDocument] = new List<WeakReference<CustomPopover>>();
                
                    _documentButtonInstances[_parentDocument].Add(new WeakReference<CustomPopover>(this));
                }
                
            }
        }

        

        #endregion
    }
}
