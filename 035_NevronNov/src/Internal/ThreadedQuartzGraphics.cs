/*
 * Queues painting commands on the caller's thread and runs them on a drawing thread against a
 * QuartzPaintContext, which creates a QuartzGraphics in WC and disposes it in vC. Ad opens a fresh
 * queue and starts the drawing thread, xC appends to the queue under QueueLock, and YC waits up to
 * one second for the thread's event before dropping the queue.
 */
using System;
using System.Threading;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
using CoreGraphics;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal
{
	internal class ThreadedQuartzGraphics : Erjb, ICacheItemPainter
    {
		private NList<SAQb> PendingCommands;
		private readonly object QueueLock = new object();
		private AutoResetEvent ExecutedEvent;
		internal Cfjb PaintContext;

		public ThreadedQuartzGraphics(CGContext target, double nativeResolution)
		{
			PaintContext = new QuartzPaintContext(target, nativeResolution);
		}

		public bool PaintCacheItem(MacPaintCacheItem cacheItem, lxxb placement)
		{
			xC(new PaintCacheItemCommand(cacheItem, placement));
			return true;
		}

		internal void RunCommands()
		{
			// Each pass swaps the pending list with the drained one under the lock, so producers
			// keep appending while commands run outside it. A null list, which YC leaves behind,
			// ends the loop.
			NList<SAQb> nList = new NList<SAQb>(100);
			try
			{
				while (true)
				{
					lock (QueueLock)
					{
						NList<SAQb> nList2 = PendingCommands;
						PendingCommands = nList;
						nList = nList2;
					}
					if (nList == null)
					{
						break;
					}
					int tvx = nList.tvx;
					SAQb[] rvx = nList.rvx;
					for (int i = 0; i < tvx; i++)
					{
						SAQb command = rvx[i];
						try
						{
							command.pA(PaintContext);
						}
						catch (Exception ex)
						{
							NTrace.WriteException("Threaded graphics command failed", ex);
						}
						if (command == vxpb.xxpb)
						{
							return;
						}
					}
					nList.tvx = 0;
					// When nothing was queued, the thread yields with Sleep(0) instead of blocking
					// on an event.
					if (tvx == 0)
					{
						Thread.Sleep(0);
					}
				}
			}
			catch (Exception ex)
			{
				NTrace.WriteException("Threaded graphics failed", ex);
			}
		}

        internal override void Ad()
		{
			PendingCommands = new NList<SAQb>();
			base.Ad();
			ExecutedEvent = DrawingThread.Execute(this);
		}

		internal override void YC()
		{
			base.YC();
			ExecutedEvent.WaitOne(1000);
			PendingCommands = null;
			ExecutedEvent = null;
		}

		internal override void xC(SAQb toExecute)
		{
			lock (QueueLock)
			{
				PendingCommands.Add(toExecute);
			}
		}
		private class PaintCacheItemCommand : SAQb
		{
			private MacPaintCacheItem cacheItem;

			private lxxb placement;

			public PaintCacheItemCommand(MacPaintCacheItem visualRoot, lxxb dispatchData)
			{
				cacheItem = visualRoot;
				placement = dispatchData;
			}

			/// <summary>
			/// Runs on the drawing thread and paints through the QuartzGraphics that the paint
			/// context holds in YGjb.
			/// </summary>
			public override void pA(Cfjb painter)
			{
				((ICacheItemPainter)(object)painter.YGjb).PaintCacheItem(cacheItem, placement);
			}
		}

		internal class QuartzPaintContext : Cfjb
		{
			private CGContext Context;
			private double NativeResolution;

			internal QuartzPaintContext(CGContext context, double nativeResolution)
				: base(null, NMatrix.Identity, null)
			{
				Context = context;
				NativeResolution = nativeResolution;
			}

			internal override void WC()
			{
				CreateGraphics();
				base.WC();
			}

			internal override void vC()
			{
				base.vC();
				DisposeGraphics();
			}

			private void CreateGraphics()
			{
				YGjb = new QuartzGraphics(Context, NativeResolution, applyDeviceScaling: true);
			}

			private void DisposeGraphics()
			{
				((QuartzGraphics)(object)YGjb).Dispose();
			}
		}
	}
}
