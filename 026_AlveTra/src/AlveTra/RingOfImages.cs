/*
 * Keeps up to three page-sized bitmaps that are handed out in turn and reused, so pages do not
 * each hold their own image. Each request takes the next slot in round-robin order and creates
 * that slot's bitmap the first time. It then records the requester as the slot's Owner, replacing
 * whoever held it before. Disposing the ring disposes every bitmap it has created.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class RingOfImages : IDisposable
    {
        public const int MaximumFullPagesStored = 3;

        public readonly Size PageSize;

        private RingImage[] Images = new RingImage[MaximumFullPagesStored];
        public int CurrentIndex = 0;
        public PageImage Owner = null;

        public RingOfImages(Size PageSize)
        {
            this.PageSize = PageSize;
        }

        public RingImage GetNextImage(PageImage WhoNeedsIt)
        {
            int TargetSlot = NextRoundRobinIndex;

            if (Images[TargetSlot] == null)
            {
                Images[TargetSlot] = new RingImage();
                Images[TargetSlot].Image = new Bitmap(PageSize.Width, PageSize.Height);
            }

            Images[TargetSlot].Owner = WhoNeedsIt;

            return Images[TargetSlot];
        }

        public int NextRoundRobinIndex
        {
            // Every read advances the index, so it must be read only once per request. Starting
            // from 0, successive reads return 1, 2, 0, 1 and so on, so slot 1 is the first one
            // filled.
            get { return CurrentIndex = ++CurrentIndex < MaximumFullPagesStored ? CurrentIndex : 0; }
        }

        public void Dispose()
        {
            foreach (var item in Images)
            {
                if (item != null)
                    item.Dispose();
            }
        }

        public class RingImage : IDisposable
        {
            public Bitmap Image;
            public PageImage Owner;

            /// <summary>
            /// Sets Image to null after disposing it, so calling Dispose again does nothing.
            /// </summary>
            public void Dispose()
            {
                if (Image != null)
                    Image.Dispose();

                Image = null;
            }
        }
    }
}
