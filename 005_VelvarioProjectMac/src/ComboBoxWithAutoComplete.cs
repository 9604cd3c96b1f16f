/*
 * Builds an NSComboBox whose entries come from a string list wrapped in a private data source and
 * which completes typed text with the first entry that starts with it. Assigning items replaces
 * the data source, and reading it returns null until one has been set. Completion and the data
 * source are turned on at construction or nib wake-up and turned off again when the box leaves its
 * superview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
    [Register("ComboBoxWithAutoComplete")]
    public class ComboBoxWithAutoComplete : MyNSComboBox
    {
        public IList<string> items
        {
            get
            {
                if (DataSource == null)
                    return null;
                return (DataSource as ComboBoxDataSource).items;
            }
            set
            {
                // The list is stored by reference, not copied.
                DataSource = new ComboBoxDataSource(value);
            }
        }

        private class ComboBoxDataSource : NSComboBoxDataSource
        {
            public readonly IList<string> items;

            public ComboBoxDataSource(IList<string> fields)
            {
                items = fields;
            }

            public override nint ItemCount(NSComboBox comboBox)
            {
                return items.Count;
            }

            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                return new NSString(items[(int)index]);
            }

            public override nint IndexOfItem(NSComboBox comboBox, string value)
            {
                // Exact, case-sensitive lookup through IList.IndexOf; returns -1 when the value is
                // missing.
                return items.IndexOf(value);
            }

            /// <summary>
            /// Matches by prefix using the invariant culture and ignoring case, and returns the
            /// first match in list order. With ["Apple", "apricot"], typing "ap" gives "Apple".
            /// Returns "" when nothing matches or the list is empty.
            /// </summary>
            public override string CompletedString(NSComboBox comboBox, string uncompletedString)
            {
                if (items != null && items.Count > 0)
                    return items.FirstOrDefault(n => n != null &&
                                                     n.StartsWith(uncompletedString,
                                                         StringComparison.InvariantCultureIgnoreCase)) ?? "";
                return "";
            }
        }

        public ComboBoxWithAutoComplete()
        {
            init();
        }

        /// <summary>
        /// Unlike the other constructors, this one does not call init.
        /// </summary>
        public ComboBoxWithAutoComplete(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        public ComboBoxWithAutoComplete(CGRect frameRect) : base(frameRect)
        {
            init();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            init();
        }

        void init()
        {
            Completes = true;
            UsesDataSource = true;
        }

        public override void RemoveFromSuperview()
        {
            base.RemoveFromSuperview();
            UsesDataSource = false;
            Completes = false;
        }

        /// <summary>
        /// Hides, rather than overrides, the base property, so null is ignored only when the value
        /// is set through a ComboBoxWithAutoComplete reference; any other string replaces the text.
        /// </summary>
        public new string StringValue {
            get { return base.StringValue; }
            set
            {
                if (value == null)
                    return;
                base.StringValue = value;
            }
        }
    }
}
