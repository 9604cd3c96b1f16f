/*
 * A table column that calls widthChanged with the new width when its Width setter changes the
 * value; setting the same width raises nothing.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using System;

namespace Velvario.ProjectMac
{
    internal class MyNSTableColumn : NSTableColumn
    {
        /// <summary>
        /// Left null, no callback runs.
        /// </summary>
        public Action<nfloat> widthChanged;


        public MyNSTableColumn(string str) :base(str)
        {
        }

        public override nfloat Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                var oldWidth = base.Width;
                base.Width = value;
                if (oldWidth != value)
                {
                    widthChanged?.Invoke(Width);
                }
            }
        }
    }
}
