/*
 * Runs a modal window where the user sets up to two comparisons, joined by AND or OR, for one
 * column's auto filter, and writes the result back to that column's SelectedItem. When the nib
 * loads, AwakeFromNib fills the comparison lists according to the column's field type. It fills
 * the value lists from the sorted values that autoFilter builds over the currently filtered tasks
 * or resources, plus any relation list values, and then puts the column's existing filter back
 * into the controls. On OK, each row's comparison and either its picked list entry or its
 * comma-separated typed text becomes filter values, and the new item replaces the old one only if
 * it passes every check. On failure an alert is shown and the window stays open; showDialog blocks
 * in a modal loop that WindowWillClose ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
    /// <summary>
    /// Registered with the Objective-C runtime under this name so the nib can create the
    /// controller. The three-argument constructor is the one that supplies the file, column and
    /// filter; the other constructors leave those fields null, and AwakeFromNib and SetLanguage
    /// read them.
    /// </summary>
    [Register ("CustomAutoFilterDialog")]
    public class CustomAutoFilterDialog : NSWindowController
    {
        /// <summary>
        /// The file supplies the language strings, the column title tables and the field conversion
        /// for typed values.
        /// </summary>
        MPPFile file;
        /// <summary>
        /// Both the source and the target of the dialog: its SelectedItem fills the controls on
        /// load, and OkButtonClick replaces it with the new item.
        /// </summary>
        ColumnAutoFilter column;
        /// <summary>
        /// Builds the list of existing values offered in both value combo boxes.
        /// </summary>
        AutoFilter autoFilter;
        /// <summary>
        /// Invoked only after a valid item has been stored in column.SelectedItem, and before the
        /// window closes, so a listener already sees the new filter.
        /// </summary>
        public Action OnOKWasPressed;

        /// <summary>
        /// The fields are set in the body, after base(...) names the nib. AwakeFromNib can only
        /// read them if the window has not loaded yet, which holds when the nib is loaded on first
        /// access to Window.
        /// </summary>
        public CustomAutoFilterDialog(MPPFile file, ColumnAutoFilter column, AutoFilter autoFilter) : base ("CustomAutoFilterDialog")
        {
            this.file = file;
            this.column = column;
            this.autoFilter = autoFilter;
        }

        public CustomAutoFilterDialog() : base ("CustomAutoFilterDialog")
        {
        }

        public CustomAutoFilterDialog(NativeHandle handle) : base (handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public CustomAutoFilterDialog (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        #region Outlets

        /// <summary>
        /// Outlets stay null until the nib is loaded, so any code that touches them, including
        /// SetLanguage, has to run from AwakeFromNib or later.
        /// </summary>
        [Outlet]
        NSButton andRadioButton { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        StrictComboBox comboBoxFilterType1 { get; set; }

        [Outlet]
        StrictComboBox comboBoxFilterType2 { get; set; }

        [Outlet]
        StrictComboBox comboBoxFilterValue1 { get; set; }

        [Outlet]
        StrictComboBox comboBoxFilterValue2 { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSBox nameBox { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton orRadioButton { get; set; }

        [Outlet]
        NSTextField showRowsLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls it, so a second call finds only nulls and
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (andRadioButton != null)
            {
                andRadioButton.Dispose();
                andRadioButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (comboBoxFilterType1 != null)
            {
                comboBoxFilterType1.Dispose();
                comboBoxFilterType1 = null;
            }

            if (comboBoxFilterType2 != null)
            {
                comboBoxFilterType2.Dispose();
                comboBoxFilterType2 = null;
            }

            if (comboBoxFilterValue1 != null)
            {
                comboBoxFilterValue1.Dispose();
                comboBoxFilterValue1 = null;
            }

            if (comboBoxFilterValue2 != null)
            {
                comboBoxFilterValue2.Dispose();
                comboBoxFilterValue2 = null;
            }

            if (nameBox != null)
            {
                nameBox.Dispose();
                nameBox = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (orRadioButton != null)
            {
                orRadioButton.Dispose();
                orRadioButton = null;
            }

            if (showRowsLabel != null)
            {
                showRowsLabel.Dispose();
                showRowsLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }

        #endregion

        #region InitializeMethods

        void Initialize()
        {
        }

        #endregion

        #region language_software

        /// <summary>
        /// Besides the localized captions, this fills both comparison lists, and both lists depend
        /// on the column's field type. It reads column and file and writes to the outlets, so it
        /// needs the three-argument constructor and a loaded nib; AwakeFromNib calls it before it
        /// restores the stored comparisons.
        /// </summary>
        public void SetLanguage()
        {
            // The two rows get separate but identical lists, so each combo box owns its own
            // FilterType objects.
            List<object> filterTypes1 = new List<object>();
            List<object> filterTypes2 = new List<object>();

            // NONE must stay the first entry in each list: OkButtonClick reads any index of
            // 0 or less as no comparison.
            filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.NONE));
            filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.NONE));

            // Cost, date, number, percent, work, Int32 and the listed enumerated field types get
            // equality, ordering and within comparisons, but no text matching. For example, an
            // MPPDate column ends up with NONE plus eight entries, nine in all.
            if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPAccrueType) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPBookingType) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPConstraintType) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPCost) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDate) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPEarnedValueMethod) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPNumber) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPPercent) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPTaskType) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPWork) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPWorkgroup) ||
                MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(System.Int32))
            {
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN));

                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN));
            }
            else if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPBool))
            {
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));

                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));
            }
            else
            {
                // Every other field type, text among them, gets all eight comparisons plus the
                // three text-matching ones, giving twelve entries with NONE.
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.CONTAINS));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN));
                filterTypes1.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY));

                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.EQUALS));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.CONTAINS));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN));
                filterTypes2.Add(new AutoFilter.FilterType(file, AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY));
            }


            // Assigning replaces whatever list the combo box held, so a repeated SetLanguage call
            // rebuilds the lists instead of appending to them.
            this.comboBoxFilterType1.ItemsObjects = filterTypes1;
            this.comboBoxFilterType2.ItemsObjects = filterTypes2;


            // Captions come from two lookups, file.Lang and MyDocument.GetRibbonText, each keyed
            // by its own string key.
            this.showRowsLabel.StringValue = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_ShowRowsLabel");

            // Any class type other than Task reads the resource column table here.
            if (this.column.ClassType == ClassType.Task)
            {
                // The null-coalescing turns a missing custom name into "", so the check below
                // falls back to the column's built-in Name in both cases.
                this.nameBox.Title = this.file.ColumnsTask[this.column.FieldType].CustomName ?? string.Empty;

                if (this.nameBox.Title == "")
                    this.nameBox.Title = this.file.ColumnsTask[this.column.FieldType].Name;
            }
            else
            {
                this.nameBox.Title = this.file.ColumnsResource[this.column.FieldType].CustomName ?? string.Empty;

                if (this.nameBox.Title == "")
                    this.nameBox.Title = this.file.ColumnsResource[this.column.FieldType].Name;
            }

            this.andRadioButton.Title = MyDocument.GetRibbonText("kFRMCustomAutoFilter_And");
            this.orRadioButton.Title = MyDocument.GetRibbonText("kFRMCustomAutoFilter_Or");

            this.okButton.Title = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_Ok");
            this.cancelButton.Title = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_Cancel");

            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

            this.Window.Title = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_Title");

        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Records that the dialog was opened, using the runtime class name as the label.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        /// <summary>
        /// Called when foundation objects have been deserialized
        /// </summary>
        public override void AwakeFromNib()
        {
            // Called once the nib's objects exist, so this is the first point where the outlets
            // can be wired and filled.
            base.AwakeFromNib();

            // Cancel only closes the window, and column.SelectedItem is left as it was.
            this.cancelButton.Activated += delegate {
                Close();
            };

            // OK validates and stores the filter, and it closes the window only when that
            // succeeds.
            this.okButton.Activated += OkButtonClick;


            // Help opens the external link that the link builder returns for the auto filter
            // topic.
            helpBtn.Activated += (o, e) => MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Calculations.Data.FunkType.AutoFilter));

            SetLanguage();

            
            List<object> uniqueObjects, listFilterValues2;


            // Task columns draw their values from the filtered task list and resource columns from
            // the filtered resource list; any other class type passes null to GetList.
            ArrayList AllTheTasks = null;
            if (this.column.ClassType == ClassType.Task)
            {
                AllTheTasks = AlveTra.Global.app.upperView.View.AllFiltredTasks;

            }
            else if (this.column.ClassType == ClassType.Resource)
            {
                AllTheTasks = AlveTra.Global.app.upperView.View.AllFiltredResource;
            }

            

            uniqueObjects = new List<object>();

            listFilterValues2 = new List<object>();

            // Each sorted value is added to both lists, so the two value combo boxes share the
            // same AutoFilterItemValue objects.
            foreach (AutoFilterItemValue afi in this.autoFilter.GetList(AllTheTasks, this.column.FieldType).SortedList)
            {
                uniqueObjects.Add(afi);
                listFilterValues2.Add(afi);
            }

            // Relation list values go after the column's own values. Each is wrapped in an
            // AutoFilterItemValue with a null first argument and the column's field and class
            // type, so both lists hold one element type.
            if (this.column.RelationList != null)
            {
                foreach (object value in this.column.RelationList.Values)
                {
                    AutoFilterItemValue item = new AutoFilterItemValue(null, value, this.column.FieldType, this.column.ClassType);

                    uniqueObjects.Add(item);

                    listFilterValues2.Add(item);
                }
            }

            this.comboBoxFilterValue1.ItemsObjects = uniqueObjects;
            this.comboBoxFilterValue2.ItemsObjects = listFilterValues2;

            // Selects the stored comparison by text. The stored enum is turned into a FilterType,
            // and its ToString is matched against the ToString of each list entry. If no entry
            // matches, FindIndex returns -1, and that value goes to SelectItem unchanged.
            this.comboBoxFilterType1.StringValue = new AutoFilter.FilterType(file, column.SelectedItem.Value1.FilterType).ToString();
            this.comboBoxFilterType1.SelectItem(comboBoxFilterType1.ItemsObjects.ToList<object>().FindIndex(x => x.ToString().Equals(comboBoxFilterType1.StringValue)));
            

            // A null First means no value was stored for this row, so the value box is left
            // untouched.
            if (column.SelectedItem.Value1.First != null)
            {
                // A field reference is shown as its column title in brackets, with First cast to
                // an int as the index into the title table. That bracketed form is what
                // OkButtonClick recognises as a field reference, so a restored entry round-trips.
                if (column.SelectedItem.Value1.ValueType == AutoFilterValue.ValueEnum.FIELD)
                {
                    if (this.column.ClassType == ClassType.Task)
                    {
                        this.comboBoxFilterValue1.StringValue = "[" + this.file.Column_Titles.TASK_COLUMNS[(int)column.SelectedItem.Value1.First] + "]";
                    }
                    else
                    {
                        this.comboBoxFilterValue1.StringValue = "[" + this.file.Column_Titles.RESOURCE_COLUMNS[(int)column.SelectedItem.Value1.First] + "]";
                    }
                }
                else if (column.SelectedItem.Value1.ValueType == AutoFilterValue.ValueEnum.READ || column.SelectedItem.Value1.ValueType == AutoFilterValue.ValueEnum.VALUE)
                {
                    // A null Second marks a single value; when Second is set, the row holds a pair
                    // and is shown as "first,second".
                    if (column.SelectedItem.Value1.Second == null)
                    {
                        // When the single value's Value is an ArrayList, its items are joined with
                        // single spaces. For example, items "A", "B" and "C" give "A B C".
                        AutoFilterItemValue value = (AutoFilterItemValue)column.SelectedItem.Value1.Values[0];
                        if (value.Value is ArrayList)
                        {
                            var str = "";
                            foreach (var item in (ArrayList)value.Value)
                            {

                                if (str != string.Empty) str += " ";
                                str += item.ToString();
                            }
                            this.comboBoxFilterValue1.StringValue = str;
                        }
                        else
                        {
                            // Otherwise the first stored value's ToString is shown as is.
                            this.comboBoxFilterValue1.StringValue = column.SelectedItem.Value1.Values[0].ToString();
                        }
                    }
                    else
                        this.comboBoxFilterValue1.StringValue = column.SelectedItem.Value1.Values[0].ToString() + "," + column.SelectedItem.Value1.Values[1].ToString();
                }
                
                // A list entry is selected only when its ToString equals the restored text
                // exactly. Otherwise nothing is selected, and on OK the text goes through the
                // typed-text parsing path.
                int _comboBoxFilterValue1Index = comboBoxFilterValue1.ItemsObjects.ToList<object>().FindIndex(x => x.ToString().Equals(comboBoxFilterValue1.StringValue));

                if (_comboBoxFilterValue1Index >= 0)
                    this.comboBoxFilterValue1.SelectItem(_comboBoxFilterValue1Index);
            }

            // A DEFAULT join counts as AND, so only an explicit OR turns the OR radio button on.
            this.andRadioButton.State = column.SelectedItem.AndOr == AutoFilter.AndOrEnum.AND || column.SelectedItem.AndOr == AutoFilter.AndOrEnum.DEFAULT ? NSCellStateValue.On : NSCellStateValue.Off;
            this.orRadioButton.State = column.SelectedItem.AndOr == AutoFilter.AndOrEnum.OR ? NSCellStateValue.On : NSCellStateValue.Off;


            // The second row is restored the same way as the first, except that a single value is
            // shown with its plain ToString, without joining ArrayList items.
            this.comboBoxFilterType2.StringValue = new AutoFilter.FilterType(file, column.SelectedItem.Value2.FilterType).ToString();
            this.comboBoxFilterType2.SelectItem(comboBoxFilterType2.ItemsObjects.ToList<object>().FindIndex(x => x.ToString().Equals(comboBoxFilterType2.StringValue)));

            if (column.SelectedItem.Value2.First != null)
            {
                if (column.SelectedItem.Value2.ValueType == AutoFilterValue.ValueEnum.FIELD)
                {
                    if (this.column.ClassType == ClassType.Task)
                    {
                        this.comboBoxFilterValue2.StringValue = "[" + this.file.Column_Titles.TASK_COLUMNS[(int)column.SelectedItem.Value2.First] + "]";
                    }
                    else
                    {
                        this.comboBoxFilterValue2.StringValue = "[" + this.file.Column_Titles.RESOURCE_COLUMNS[(int)column.SelectedItem.Value2.First] + "]";
                    }
                }
                else if (column.SelectedItem.Value2.ValueType == AutoFilterValue.ValueEnum.READ || column.SelectedItem.Value2.ValueType == AutoFilterValue.ValueEnum.VALUE)
                {
                    if (column.SelectedItem.Value2.Second == null)
                        this.comboBoxFilterValue2.StringValue = column.SelectedItem.Value2.Values[0].ToString();
                    else
                        this.comboBoxFilterValue2.StringValue = column.SelectedItem.Value2.Values[0].ToString() + "," + column.SelectedItem.Value2.Values[1].ToString();
                }

                // Same exact-text match as for the first value box, here against the second box's
                // list.
                int _comboBoxFilterValue1Index = comboBoxFilterValue2.ItemsObjects.ToList<object>().FindIndex(x => x.ToString().Equals(comboBoxFilterValue2.StringValue));

                if (_comboBoxFilterValue1Index >= 0)
                    this.comboBoxFilterValue2.SelectItem(_comboBoxFilterValue1Index);
            }
        }

        /// <summary>
        /// Builds a fresh item from both rows and checks it at three levels: typed-text parsing,
        /// the empty-value rules for certain field types, and item.IsValid. Either custom exception
        /// stops processing and shows its localized alert; the column keeps its old filter and the
        /// window stays open. Exceptions of any other type are not caught here.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Working on a new item means nothing reaches column.SelectedItem until every
                // check below has passed.
                AutoFilterListItemValueTag item = new AutoFilterListItemValueTag();

                // The item's name is the text of the generic "All" tag built for this file.
                item.FilterName = (new AutoFilterListItemGenericTag(this.file, AutoFilterListItemGenericTag.GenericInformationTypes.All)).ToString();
                object filter1 = null;
                // Index 0 of both type lists is always the NONE entry added first in
                // SetLanguage, so "> 0" treats both "nothing selected" (-1) and that first entry
                // as no comparison; filter1 stays null and Value1 gets NONE.
                if (this.comboBoxFilterType1.SelectedIndex > 0)
                    filter1 = this.comboBoxFilterType1.ItemsObjects[(int)this.comboBoxFilterType1.SelectedIndex];

                // The FilterType object's own GetType returns the comparison enum that the
                // assignment needs.
                if (filter1 == null)
                    item.Value1.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
                else
                    item.Value1.FilterType = (filter1 as AutoFilter.FilterType).GetType();

                object value1 = null;
                // Any selected list entry, including the first, is taken as the selected object;
                // with nothing selected (-1) the value goes through the typed-text branch below
                // and is parsed from the combo box text.
                if (this.comboBoxFilterValue1.SelectedIndex >= 0)
                    value1 = this.comboBoxFilterValue1.ItemsObjects[(int)this.comboBoxFilterValue1.SelectedIndex];
                // A picked list entry whose text is wrapped in brackets is read as a reference to
                // another field; any other picked entry is used as a literal value.
                if (value1 != null)
                {
                    // For example, "[Start]" becomes "Start" once the first and last characters
                    // are cut. The title is mapped to a field ID for the column's class type and
                    // stored with ValueType FIELD.
                    if (value1.ToString().StartsWith("[") && value1.ToString().EndsWith("]"))
                    {
                        ColumnTitles titles = this.file.Column_Titles;

                        var cs = value1.ToString().Substring(1, value1.ToString().Length - 2);
                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value1.FilterType;
                        _value.Add(new AutoFilterItemValue(null, titles.GetFieldIDByTitle(this.column.ClassType, cs), this.column.FieldType, this.column.ClassType));
                        _value.ValueType = AutoFilterValue.ValueEnum.FIELD;

                        item.Add(_value);
                    }
                    else
                    {

                        // A picked literal is stored as the list object itself, with ValueType
                        // VALUE.
                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value1.FilterType;
                        _value.Add(value1);
                        _value.ValueType = AutoFilterValue.ValueEnum.VALUE;

                        item.Add(_value);
                    }
                }
                else
                {
                    // Typed text is split on commas: one part is a single value, two parts are a
                    // pair such as "3,7", and more parts are rejected. Splitting "" yields one
                    // empty part, so the first-part branch always runs.
                    try
                    {
                        ArrayList values = new ArrayList(this.comboBoxFilterValue1.StringValue.Split(','));

                        object value1Obj = null;
                        object value2Obj = null;
                        if (values.Count > 2) throw new InvalidCustomAutoFilterValueException();

                        // Text comparisons (contains, does not contain, contains exactly) keep the
                        // raw string. All other comparisons convert the part into a field value of
                        // the column's type through MPPField.CreateField, and duration columns are
                        // refused for them before any conversion.
                        if (values.Count >= 1)
                            if ((int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS ||
                                (int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN ||
                                (int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY)
                            {
                                value1Obj = values[0];
                            }
                            else
                            {
                                if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration))
                                {
                                    throw new InvalidCustomAutoFilterTypeException();
                                }
                                value1Obj = MPPField.CreateField(this.file, this.column.ClassType, this.column.FieldType, values[0].ToString(), false);
                            }

                        // A second part is handled by the same rules as the first and fills
                        // value2Obj; with one part, value2Obj stays null.
                        if (values.Count == 2)
                            if ((int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS ||
                                (int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN ||
                                (int)item.Value1.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY)
                            {
                                value2Obj = values[1];
                            }
                            else
                            {
                                if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration))
                                {
                                    throw new InvalidCustomAutoFilterTypeException();
                                }
                                value2Obj = MPPField.CreateField(this.file, this.column.ClassType, this.column.FieldType, values[1].ToString(), false);
                            }

                        // Both values are always added, with the second possibly null. First and
                        // Second keep the raw parsed objects; a null Second marks a single value,
                        // which is how AwakeFromNib later chooses between showing "a" and "a,b".
                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value1.FilterType;
                        _value.Add(new AutoFilterItemValue(null, value1Obj, this.column.FieldType, this.column.ClassType));
                        _value.Add(new AutoFilterItemValue(null, value2Obj, this.column.FieldType, this.column.ClassType));
                        _value.First = value1Obj;
                        _value.Second = value2Obj;
                        item.Add(_value);
                    }
                    catch
                    {
                        // Every failure inside the parsing block, including the conversion
                        // throwing on bad text, comes out as the value exception and its error
                        // alert.
                        throw new InvalidCustomAutoFilterValueException();
                    }

                    // Marks the first condition as coming from typed text.
                    item.Value1.ValueType = AutoFilterValue.ValueEnum.READ;

                }

                // An empty first value is refused for date, duration, duration variance, relation
                // list, text list, calendar, string and cost rate table columns unless a non-null
                // list entry is selected. For other field types an empty value is left to
                // item.IsValid.
                if (this.comboBoxFilterValue1.StringValue == "")
                {
                    if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDate) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDurationVariance) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPRelationList) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPTextList) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPXCalendar) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(string) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPCostRateTable))
                        if (this.comboBoxFilterValue1.SelectedIndex == -1 || this.comboBoxFilterValue1.ItemsObjects[(int)this.comboBoxFilterValue1.SelectedIndex] == null)
                            throw new InvalidCustomAutoFilterValueException();
                }


                // Any state other than AND being on is saved as OR.
                if (this.andRadioButton.State == NSCellStateValue.On)
                    item.AndOr = AutoFilter.AndOrEnum.AND;
                else
                    item.AndOr = AutoFilter.AndOrEnum.OR;


                object filter2 = null;
                // The second condition is optional: with no comparison chosen it stays
                // NONE, and the checks further down that look at NONE let an empty
                // second row through.
                if (this.comboBoxFilterType2.SelectedIndex > 0)
                    filter2 = this.comboBoxFilterType2.ItemsObjects[(int)this.comboBoxFilterType2.SelectedIndex];
                // Same mapping as the first row: NONE when nothing, or the leading NONE entry, is
                // selected.
                if (filter2 == null)
                    item.Value2.FilterType = AutoFilter.FilterType.FilterTypesEnum.NONE;
                else
                    item.Value2.FilterType = (filter2 as AutoFilter.FilterType).GetType();

                // The second value is resolved like the first: a picked list entry is a literal or
                // a bracketed field reference, and otherwise the typed text is parsed.
                object value2 = null;
                if (this.comboBoxFilterValue2.SelectedIndex >= 0)
                    value2 = this.comboBoxFilterValue2.ItemsObjects[(int)this.comboBoxFilterValue2.SelectedIndex];
                if (value2 != null)
                {
                    if (value2.ToString().StartsWith("[") && value2.ToString().EndsWith("]"))
                    {
                        ColumnTitles titles = this.file.Column_Titles;

                        var cs = value2.ToString().Substring(1, value2.ToString().Length - 2);
                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value2.FilterType;
                        _value.Add(new AutoFilterItemValue(null, titles.GetFieldIDByTitle(this.column.ClassType, cs), this.column.FieldType, this.column.ClassType));
                        _value.ValueType = AutoFilterValue.ValueEnum.FIELD;

                        item.Add(_value);
                    }
                    else
                    {

                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value2.FilterType;
                        _value.Add(value2);
                        _value.ValueType = AutoFilterValue.ValueEnum.VALUE;

                        item.Add(_value);
                    }
                }
                else
                {
                    try
                    {
                        // The second row's text uses the same comma rules as the first, with one
                        // difference for duration columns shown below.
                        ArrayList values = new ArrayList(this.comboBoxFilterValue2.StringValue.Split(','));

                        object _value1Obj = null;
                        object _value2Obj = null;
                        if (values.Count > 2) throw new InvalidCustomAutoFilterValueException();

                        if (values.Count >= 1)
                            if ((int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS ||
                                (int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN ||
                                (int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY)
                            {
                                _value1Obj = values[0];
                            }
                            else
                            {
                                // Unlike the first row, the duration refusal here is skipped when
                                // the second comparison is NONE. For example, an unused second row
                                // on a duration column passes this check with its empty text.
                                if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration) && item.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                                {
                                    throw new InvalidCustomAutoFilterTypeException();
                                }
                                _value1Obj = MPPField.CreateField(this.file, this.column.ClassType, this.column.FieldType, values[0].ToString(), false);
                            }

                        // A second typed part follows the same rules and refuses duration columns
                        // whatever the comparison is.
                        if (values.Count == 2)
                            if ((int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS ||
                                (int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN ||
                                (int)item.Value2.FilterType == (int)AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY)
                            {
                                _value2Obj = values[1];
                            }
                            else
                            {
                                if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration))
                                {
                                    throw new InvalidCustomAutoFilterTypeException();
                                }
                                _value2Obj = MPPField.CreateField(this.file, this.column.ClassType, this.column.FieldType, values[1].ToString(), false);
                            }

                        // Mirrors the first row: both values are always added, and Second stays
                        // null for a single value.
                        AutoFilterValue _value = new AutoFilterValue();
                        _value.FilterType = item.Value2.FilterType;
                        _value.Add(new AutoFilterItemValue(null, _value1Obj, this.column.FieldType, this.column.ClassType));
                        _value.Add(new AutoFilterItemValue(null, _value2Obj, this.column.FieldType, this.column.ClassType));
                        _value.First = _value1Obj;
                        _value.Second = _value2Obj;
                        item.Add(_value);
                    }
                    catch
                    {
                        throw new InvalidCustomAutoFilterValueException();
                    }

                    // Marks the second condition as coming from typed text.
                    item.Value2.ValueType = AutoFilterValue.ValueEnum.READ;

                }

                // The empty-value rule for the second row applies only when a comparison was
                // chosen, so an empty, unused second row is accepted.
                if (this.comboBoxFilterValue2.StringValue == "" && item.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                {
                    if (MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDate) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDuration) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPDurationVariance) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPRelationList) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPTextList) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPXCalendar) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(string) ||
                    MPPFields.GetType(this.column.FieldType, this.column.ClassType) == typeof(MPPCostRateTable))
                        if (this.comboBoxFilterValue2.SelectedIndex == -1 || this.comboBoxFilterValue2.ItemsObjects[(int)this.comboBoxFilterValue2.SelectedIndex] == null)
                            throw new InvalidCustomAutoFilterValueException();
                }

                // The last check. Only a valid item replaces the column's filter; an invalid one
                // raises the value exception and the old filter stays.
                if (item.IsValid())
                    column.SelectedItem = item;
                else
                    throw new InvalidCustomAutoFilterValueException();

                // The callback runs after the new item is stored and before the window closes.
                if ((this.OnOKWasPressed != null))
                {
                    this.OnOKWasPressed();
                }

                // Closing the window is how the modal loop started in showDialog ends, through
                // WindowWillClose.
                this.Close();
            }
            catch (InvalidCustomAutoFilterValueException)
            {
                // The alert runs its own modal loop. Once it is dismissed the dialog stays open
                // with the user's input intact, so it can be corrected.
                NSAlert alert = new NSAlert();
                alert.MessageText = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_MsgError");
                alert.RunModal();
            }
            catch (InvalidCustomAutoFilterTypeException)
            {
                // Separate message for the field-type error.
                NSAlert alert = new NSAlert();
                alert.MessageText = this.file.Lang.ValueForKey("kFRMCustomAutoFilter_TypeMsgError");
                alert.RunModal();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Blocks the caller until StopModal is called, which WindowWillClose does, so code after
        /// showDialog runs only once the window is closing.
        /// </summary>
        public void showDialog()
        {
            // Centres the window before showing it, then runs it as an application-modal window.
            this.BecomeFirstResponder();

            this.Window.Center();

            NSApplication.SharedApplication.RunModalForWindow(this.Window);
        }

        /// <summary>
        /// Exported under the windowWillClose: selector, so AppKit calls it when the window closes
        /// with this controller as its delegate. It ends the modal loop, ends any sheet for the
        /// window and hides the window.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
            NSApplication.SharedApplication.EndSheet(Window);
            Window.OrderOut(this);
        }
        #endregion       

        #region Actions

        /// <summary>
        /// The radio buttons' state is read only when OK is pressed, in OkButtonClick, so clicking
        /// them changes nothing else right away.
        /// </summary>
        [Action("RadioButtonClicked:")]
        void RadioButtonClicked(NSButton sender)
        {
        }


        #endregion

    }
}
