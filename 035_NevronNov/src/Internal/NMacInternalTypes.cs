/*
 * Internal enums for modal, drag and event-flag state, plus handler interfaces for menu item
 * activation and for events that arrive with a context object.
 */
using Nevron.Nov.Mac;

namespace Nevron.Nov.Internal
{
    internal enum NMacModalState : int
    {
        None = 0,
        Running = 1,
        Stopped = 2,
    }

    internal interface INMacMenuItemActivationHandler
    {
        void OnActivated(NMacMenuItem item);
    }

    internal enum NMacEventFlags : short
    {
        None = 0,
    }

    internal interface INMacEventHandler
    {
        bool HandleEvent(MacPaintCacheItem ev, lxxb context);
    }

    internal enum NMacDragState : int
    {
        None = 0,
        Started = 1,
        Ended = 2,
    }
}
