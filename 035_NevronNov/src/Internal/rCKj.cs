using System;
using System.Threading;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
using CoreGraphics;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal
{
	internal class rCKj : Erjb, ICacheItemPainter
    {
		private NList<SAQb> YCKj;
		private readonly object AdKj = new object();
		private AutoResetEvent bdKj;
		internal Cfjb CdKj;

		public rCKj(CGContext target, double nativeResolution)
		{
			CdKj = new jdKj(target, nativeResolution);
		}

		public bool PaintCacheItem(MacPaintCacheItem cacheItem, lxxb placement)
		{
			xC(new ddKj(cacheItem, placement));
			return true;
		}

		/// <summary>
		/// Worker loop: under the lock, swaps the pending list with an emptied one and runs the
		/// taken commands outside it. Stops when the list becomes null or the end marker command
		/// runs.
		/// </summary>
		internal void WCKj()
		{
			NList<SAQb> nList = new NList<SAQb>(100);
			try
			{
				while (true)
				{
					lock (AdKj)
					{
						NList<SAQb> nList2 = YCKj;
						YCKj = nList;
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
						SAQb sAQb = rvx[i];
						try
						{
							sAQb.pA(CdKj);
						}
						catch (Exception ex)
						{
							NTrace.WriteException("Threaded graphics command failed", ex);
						}
						if (sAQb == vxpb.xxpb)
						{
							return;
						}
					}
					nList.tvx = 0;
					// With nothing queued the thread yields instead of blocking.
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
			// The queue must exist before the worker starts.
			YCKj = new NList<SAQb>();
			base.Ad();
			bdKj = DrawingThread.Execute(this);
		}

		internal override void YC()
		{
			base.YC();
			// Waits at most one second for the worker, then drops the queue so the loop exits.
			bdKj.WaitOne(1000);
			YCKj = null;
			bdKj = null;
		}

		internal override void xC(SAQb toExecute)
		{
			// Enqueues under the same lock the worker uses to swap lists.
			lock (AdKj)
			{
				YCKj.Add(toExecute);
			}
		}
		private class ddKj : SAQb
		{
			private MacPaintCacheItem hdKj;

			private lxxb IdKj;

			public ddKj(MacPaintCacheItem visualRoot, lxxb dispatchData)
			{
				hdKj = visualRoot;
				IdKj = dispatchData;
			}

			public override void pA(Cfjb painter)
			{
				((ICacheItemPainter)(object)painter.YGjb).PaintCacheItem(hdKj, IdKj);
			}
		}

		internal class jdKj : Cfjb
		{
			private CGContext OdKj;
			private double pdKj;

			internal jdKj(CGContext context, double nativeResolution)
				: base(null, NMatrix.Identity, null)
			{
				OdKj = context;
				pdKj = nativeResolution;
			}

			internal override void WC()
			{
				MdKj();
				base.WC();
			}

			internal override void vC()
			{
				base.vC();
				ndKj();
			}

			private void MdKj()
			{
				// The painter is created when the work starts and disposed when it ends.
				YGjb = new QuartzGraphics(OdKj, pdKj, applyDeviceScaling: true);
			}

			private void ndKj()
			{
				((QuartzGraphics)(object)YGjb).Dispose();
			}
		}
	}
}
