/*
 * Backs an AppKit combo box with an in-memory list of strings, answering count, item value and
 * lookup from that list, which the constructor keeps by reference.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac
{
    public class FileFormatDataSource : NSComboBoxDataSource
    {
        readonly List<String> source;

        public FileFormatDataSource(List<String> source)
        {
            this.source = source;
        }

        public override nint IndexOfItem(NSComboBox comboBox, string value)
        {
            // The lookup ignores case under the invariant culture, and FindIndex yields -1 when no
            // entry matches.
            return source.FindIndex(n => n.Equals(value, StringComparison.InvariantCultureIgnoreCase));
        }

        public override nint ItemCount(NSComboBox comboBox)
        {
            return source.Count;
        }

        public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
        {
            return NSObject.FromObject(source[(int)index]);
        }
    }
}
