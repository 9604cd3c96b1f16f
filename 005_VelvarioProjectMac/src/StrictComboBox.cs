namespace Velvario.ProjectMac
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Foundation;
    using AppKit;
    using ObjCRuntime;
    using ValdeTra.src.util;

    /// <summary>
    /// The StrictComboBox view.
    /// </summary>
    [Register("StrictComboBox")]
    public class StrictComboBox : MyNSComboBox
    {
        /// <summary>
        /// The Boolean value indicating whether the TokenField is explicitly being edited or not (see usage below).
        /// </summary>
        public bool EndedEditing;

        /// <summary>
        /// When set, MouseDown ignores clicks unless UPSHelper reports an active business plan.
        /// </summary>
        public bool ShouldCheckForBusinessSubscription;

        /// <summary>
        /// The previous value holder. Is required to ensure we do not re-assign self-reference to change handler.
        /// </summary>
        private string prevValue;

        /// <summary>
        /// Setting this always creates a new data source, which resets the last selected index to
        /// -1. The getter needs DataSource to be a StrictComboBoxDataSource.
        /// </summary>
        public IList<object> ItemsObjects
        {
            get => DataSource == null ? null : (DataSource as StrictComboBoxDataSource).items;
            set
            {
                DataSource = new StrictComboBoxDataSource(value);
                UsesDataSource = true;
                ReloadData();
            }
        }

        public IList<string> items
        {
            get
            {
                if (DataSource == null)
                {
                    return null;
                }

                var nsObjects = (DataSource as StrictComboBoxDataSource).items;
                // Only the first element is checked. A list that starts with a string is treated
                // as all strings.
                if (nsObjects.Count > 0 && nsObjects[0] is string)
                {
                    return nsObjects.Cast<string>().ToList();
                }

                return nsObjects.Select(item => item.ToString()).ToList();
            }

            set
            {
                // value must not be null, because Cast on a null sequence throws
                // ArgumentNullException.
                DataSource = new StrictComboBoxDataSource(value.Cast<object>().ToList());
                UsesDataSource = true;
                ReloadData();
            }
        }

        /// <summary>
        /// The DataSource of the StrictComboBox.
        /// </summary>
        private class StrictComboBoxDataSource : NSComboBoxDataSource
        {
            /// <summary>
            /// The recommendations list. Usually assigned at the instantiation phase.
            /// </summary>
            public readonly IList<object> items;

            /// <summary>
            /// Gets the last selected value.
            /// </summary>
            /// <returns>The last selected value.</returns>
            public string GetLastSelectedValue()
            {
                // -1 means that no index has been recorded.
                if (this.LastSelecetedIndex == -1)
                {
                    return null;
                }

                return this.items[this.LastSelecetedIndex] is string
                    ? (string)this.items[this.LastSelecetedIndex]
                    : this.items[this.LastSelecetedIndex].ToString();
            }

            /// <summary>
            /// The last selected index holder with a minus one default value.
            /// </summary>
            public int LastSelecetedIndex = -1;

            public StrictComboBoxDataSource(IList<object> fields)
            {
                // The caller's list is stored as it is, so later changes to that list show up
                // here.
                this.items = fields;
            }

            /// <summary>
            /// The number of possible candidates/recommendations.
            /// </summary>
            /// <param name="comboBox">The StrictComboBox.</param>
            /// <returns>The number of possible candidates/recommendations.</returns>
            public override nint ItemCount(NSComboBox comboBox)
            {
                return this.items.Count;
            }

            /// <summary>
            /// Gets the object value for the combobox item at a given index.
            /// Recommendation value is reserved for the string representation of items.
            /// </summary>
            /// <param name="comboBox">The StrictComboBox.</param>
            /// <param name="index">The index value.</param>
            /// <returns>The object value for the combobox item at a given index.</returns>
            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                return new NSString(this.items[(int)index].ToString() ?? "");
            }

            /// <summary>
            /// Locates an item in the data source that matches a specified value and returns its index.
            /// </summary>
            /// <param name="comboBox">The StrictComboBox.</param>
            /// <param name="value">A value to search for in the data source.</param>
            /// <returns></returns>
            public override nint IndexOfItem(NSComboBox comboBox, string value)
            {
                // IList.IndexOf compares with Equals, so only string items with exactly the same
                // text match. The result is -1 when nothing matches.
                return this.items.IndexOf(value);
            }

            /// <summary>
            /// Gets the first value that began with the given prefix.
            /// The first value in our recommendations list that begins with the given prefix.
            /// </summary>
            /// <param name="comboBox">The StrictComboBox.</param>
            /// <param name="uncompletedString">The uncompleted string.</param>
            /// <returns>The first value that began with the given prefix.</returns>
            public override string CompletedString(NSComboBox comboBox, string uncompletedString)
            {
                // The match is a case-sensitive prefix match. An empty prefix returns the first
                // non-null item. When nothing matches, the result is "" and never null, and
                // callers test for it with IsNullOrEmpty.
                return this.items is {Count: > 0}
                    ? this.items.FirstOrDefault(n => n != null && n.ToString()
                        .StartsWith(uncompletedString, StringComparison.InvariantCulture))?.ToString() ?? ""
                    : "";
            }
        }

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        /// <value>The string value.</value>
        public new string StringValue
        {
            get => base.StringValue;
            set
            {
                // Null is ignored so prevValue never becomes null. SelectionChanged can pass null
                // here when the sender is not a notification from a StrictComboBox.
                if (value == null)
                {
                    return;
                }

                base.StringValue = value;
                // prevValue always holds the last value that was accepted. SelectionChanged
                // restores it when the text matches no item.
                this.prevValue = this.StringValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StrictComboBox"/> class.
        /// </summary>
        public StrictComboBox()
        {
            init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StrictComboBox"/> class.
        /// </summary>
        /// <param name="handle">The NativeHandle instance.</param>
        public StrictComboBox(NativeHandle handle)
            : base(handle)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="StrictComboBox"/> class.
        /// </summary>
        /// <param name="frameRect">The CGRect instance.</param>
        public StrictComboBox(CoreGraphics.CGRect frameRect, EditableGrid editableGrid = null)
            : base(frameRect)
        {
            // Inside the project goals dialog, Changed and SelectionChanged do nothing and KeyUp
            // does its own completion.
            this.ParentGrid = editableGrid;
            init();
        }

        /// <summary>
        /// Awakes from nib.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            init();
        }

        /// <summary>
        /// Removes from superview.
        /// </summary>
        public override void RemoveFromSuperview()
        {
            base.RemoveFromSuperview();

            // MouseDown turns both of these back on and rebuilds the data source.
            this.UsesDataSource = false;
            this.Completes = false;
        }

        private void init()
        {
            Changed += (object sender, EventArgs e) =>
            {
                if (this.ParentGrid != null && this.ParentGrid.IsProjectGoalsDialog)
                {
                    return;
                }

                // EditingEnded sets this flag. When comma lists are allowed, the first Changed
                // after it clears the flag and skips completion, so the joined list is not
                // replaced by a single item.
                if (this.EndedEditing && this.AllowsCommaSeparatedItems)
                {
                    this.EndedEditing = false;
                    return;
                }

                var completedString = DataSource.CompletedString(this, this.StringValue);
                // Example: with the item "Project", typing "pro" completes to "Project", which is
                // longer and contains "pro", so the typed text stays. Typing "xyz" completes to
                // "", so nothing changes.
                if (!string.IsNullOrEmpty(completedString))
                {
                    // This is absolutely OK since combobox marks the rest of the text after the cursor as (selected) highlighted meaning that it's hinting the number: 0187, and you can still manipulate the text after selection.
                    if (this.StringValue.Length < completedString.Length && completedString.ToLowerInvariant().Contains(this.StringValue.ToLowerInvariant()))
                    {
                        return;
                    }

                    // NOTE: Assigning would change plainly the value of the combobox (if typed with more than a single character, so we need to handle this).
                    this.StringValue = completedString;
                }
            };

            SelectionChanged += (object sender, EventArgs e) =>
            {
                if (this.ParentGrid != null && this.ParentGrid.IsProjectGoalsDialog)
                {
                    return;
                }

                if (this.EndedEditing && this.AllowsCommaSeparatedItems)
                {
                    return;
                }

                // Text that is a prefix of no item is undone by going back to prevValue.
                if (string.IsNullOrEmpty(DataSource.CompletedString(this, this.StringValue)))
                {
                    // Revert back to the previous value if not an appropriate element (which we do not error-catch).
                    this.StringValue = ((sender as NSNotification)?.Object as StrictComboBox)?.prevValue;
                }

                // After this, prevValue of the sender is set to the resulting text, so the next
                // invalid entry reverts to this point.
                ((StrictComboBoxDataSource)this.DataSource).LastSelecetedIndex = (int)this.SelectedIndex;
                var lastSelectedValue = ((StrictComboBoxDataSource)this.DataSource).GetLastSelectedValue();
                if (!string.IsNullOrEmpty(lastSelectedValue))
                {
                    ((sender as NSNotification)?.Object as StrictComboBox).StringValue = lastSelectedValue;
                    this.StringValue = lastSelectedValue;
                }

                ((sender as NSNotification)?.Object as StrictComboBox).prevValue = this.StringValue;
            };

            EditingEnded += (object sender, EventArgs e) =>
            {
                // The flag is set at every end of editing but is only cleared in Changed when
                // comma lists are allowed.
                this.EndedEditing = true;
                if (!string.IsNullOrEmpty(this.StringValue))
                {
                    // Free text is never kept. A comma list is rebuilt from matching items. Any
                    // other unlisted value becomes its first prefix match, or "" if there is none.
                    // items.Contains is case-sensitive.
                    if (this.AllowsCommaSeparatedItems && this.StringValue.Contains(","))
                    {
                        this.StringValue = GetItemsSeparatedByComma(this.StringValue);
                    }
                    else if (this.items.Contains(this.StringValue) == false)
                    {
                        this.StringValue = DataSource.CompletedString(this, this.StringValue);
                    }
                }
            };

            // Constant configurations around the ComboBox.
            Completes = true;
            // This is set even before any items are assigned. ItemsObjects and items set it again.
            UsesDataSource = true;
        }

        /// <summary>
        /// Entries are trimmed and matched to items without regard to case, and the result keeps
        /// the spelling used in the list. Example: "alpha, BETA" with the items "Alpha" and "Beta"
        /// gives "Alpha, Beta". Fewer than two matches gives "". Any exception also gives "".
        /// </summary>
        public string GetItemsSeparatedByComma(string selectedValuesStr)
        {
            try
            {
                var selectedValues = selectedValuesStr
                    .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                    .Select(item => item.Trim().ToLowerInvariant()).Where(item => !string.IsNullOrEmpty(item))
                    .ToList();
                if (selectedValues.Count > 0)
                {
                    var selectedItemsFromList = new List<string>();
                    foreach (var item in selectedValues)
                    {
                        foreach (var listValue in this.items)
                        {
                            var lowercaseListValue = listValue;
                            if (!string.IsNullOrEmpty(lowercaseListValue) &&
                               lowercaseListValue.Trim().ToLowerInvariant().Equals(item))
                            {
                                selectedItemsFromList.Add(listValue);
                            }
                        }
                    }

                    var newSelectedStr = string.Empty;
                    if (selectedItemsFromList.Count > 1)
                    {
                        newSelectedStr = string.Join(", ", selectedItemsFromList);
                    }

                    return newSelectedStr;
                }
            }
            catch (Exception)
            { }

            return "";
        }

        /// <summary>
        /// Completes the combo box in case we have already typed a value.
        /// </summary>
        /// <param name="theEvent">The key change event.</param>
        public override void KeyUp(NSEvent theEvent)
        {
            if (this.ParentGrid == null || !this.ParentGrid.IsProjectGoalsDialog || this.items == null)
            {
                base.KeyUp(theEvent);
                return;
            }

            // Is the key a letter or a space.
            var isSpace = theEvent.KeyCode == 49;
            // Location - 1 drops the character just typed before the caret, and the key from the
            // event is appended in lower case instead. Example: typing "pr" with the item
            // "Project" fills in "Project" and selects the range (2, 5), which is "oject".
            if ((!string.IsNullOrEmpty(theEvent.Characters) && char.IsLetter(theEvent.Characters, 0)) | isSpace)
            {
                // Find out which part of the text is already typed.
                var typedText = (int)this.CurrentEditor.SelectedRange.Location > 0 ? this.CurrentEditor.Value.Substring(0, (int)this.CurrentEditor.SelectedRange.Location - 1) : "";
                // Concatenate it with the new letter and lower case.
                typedText = (typedText + (isSpace ? " " : theEvent.Characters)).ToLowerInvariant();

                // Iterate through items to find the correct entry.
                foreach (var item in this.items)
                {
                    // Continue if the item text starts with the typed text.
                    if (item.ToLowerInvariant().StartsWith(typedText))
                    {
                        // Fill it in.
                        this.CurrentEditor.Value = item.ToString();
                        // Select what was not typed.
                        this.CurrentEditor.SelectedRange = new NSRange(typedText.Length, item.Length - typedText.Length);
                        // Stop searching.
                        return;
                    }
                }

                // Fill in what was typed.
                this.CurrentEditor.Value = typedText;
            }

            // This is reached when no item starts with the typed text, and for keys that are
            // neither letters nor spaces.
            base.KeyUp(theEvent);
        }

        /// <summary>
        /// Mouses the down.
        /// </summary>
        /// <param name="theEvent">The Mouse down event.</param>
        public override void MouseDown(NSEvent theEvent)
        {
            // Make sure that this combo box is allowed only as business plan
            if (this.ShouldCheckForBusinessSubscription && UPSHelper.Instance.IsActiveBusinessPlan() == false)
            {
                // The click is swallowed, so the list never opens.
                return;
            }

            if (!this.UsesDataSource)
            {
                this.UsesDataSource = true;
                this.Completes = true;
                // Assigning items to itself recreates the data source from the current items as
                // strings and reloads it.
                this.items = this.items;
            }

            base.MouseDown(theEvent);
        }
    }
}
