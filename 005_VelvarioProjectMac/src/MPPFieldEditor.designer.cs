using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Linq;
using Velvario.GlobalTemplate;
using CylaNex.SharedModels;

namespace Velvario.ProjectMac
{
    [Register("MPPFieldEditor")]
    public class MPPFieldEditor : NSView
    {
		public Action<string> editingEnded;
		public Action editingStarted;
		public Action editorClosed;
		public Action DatePickerValueChanged;
		public Action StepperValueChanged;	
        public bool IsListStrict = true;
        public bool isEditable;
		public bool allowKeyboardForLists;
		public bool IsInEditableGridCell;
		public bool IsInViewGridCell;
		public bool datePickerShowsClock = true;
		public ValdeTra.Mpp.MPPFieldType mppDataType;
		public NSTextField placeHolderLabel;
		public bool IsBlueRectangleShown = true;
        public bool IsForPredecessors;
		public bool AllowsCommaSeparatedItems;
		public bool IsNibEditControl = true;
		public object mppData;
		public ValdeTra.Mpp.MPPFile parentFile;
		public bool negativeDuration;
        private bool				 incompleteDateFormat;
		public EditableGrid ParentGrid;
		public bool DisplayNoneAsOption { get; set; }

        public bool IsForFinishDate { get; set; }
        DateTime CurrentDate;
		public List<string> ItemList;
		private NSView _popupContainer;
		private TextFieldWithDropdown dropDown;
		public Action<ushort> OnKeyUp;
		public Action<NSNotification> OnDidEditing;
		private FocusCurrentEditorDelegate FocusCurrentEditor;
		private CheckValueIsValidDelegate CheckValueIsValid;

		public bool IsForProjectGoals { get; set; }

		/// <summary>
		/// The frame to set editors to if they are aggregated by a ProjectGoalsEditorView.
		/// </summary>
		private CGRect editorFrame { get { return new CGRect(this.Bounds.X + 2, this.Bounds.Y - 0.25, this.Bounds.Width, this.Bounds.Height); } }

		public string StringValue
        {
			get
			{
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    return ((NSControl)CurrentControl).StringValue;
                }
                else {
                    return placeHolderLabel.StringValue;
                }
            }
        }
        public ValdeTra.Mpp.MPPDate DateValue
        {
            get
            {
                return (mppData as ValdeTra.Mpp.MPPDate);
            }
        }

        public NSView PopupContainer
        {
            get
            {
                if(_popupContainer != null)
                {
                    return _popupContainer;
                }
                return Superview;
            }
            set
            {
                _popupContainer = value;
            }
        }

        public bool IsEditing
        {
            get
            {
                return isEditable && editorType != EditorType.None;
            }
        }

        bool _isEditControlForGrid = false;
        bool _isPlaceHolderShown = false;
        public enum EditorType { TextField, DatePicker, ItemPicker, ItemChecker, None, Stepper }
        public EditorType editorType = EditorType.None;
        public int fieldType = -1;
        public bool CanEnterText = true;

        public MPPFieldEditor(NativeHandle handle) : base(handle)
        {
        }

        public MPPFieldEditor(CGRect frame):base(frame)
        {
            _isEditControlForGrid = true;
            Init();
        }

        //not used for grid editor
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Init();
        }
        public void Init()
        {
            placeHolderLabel = new NSTextField(Bounds);
            placeHolderLabel.Bordered = false;
            placeHolderLabel.BackgroundColor = NSColor.Clear;
            placeHolderLabel.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            placeHolderLabel.Cell.UsesSingleLineMode = true;
			placeHolderLabel.Editable = false;
			placeHolderLabel.RefusesFirstResponder = true;
			_isPlaceHolderShown = true;
            AddSubview(placeHolderLabel);
        }

        public bool FirstResponder
        {
            get;set;
        }
       
        public bool IsPlaceHolderShown
        {
            get { return _isPlaceHolderShown; }
            set
            {
                if (_isPlaceHolderShown != value)
                {
                    _isPlaceHolderShown = value;
                    if (_isPlaceHolderShown)
                    {
                        AddSubview(placeHolderLabel);
                    }
                    else
                    {
                        placeHolderLabel.RemoveFromSuperview();

                        StartEditing();
                    }
                }
            }
        }

        public void ForceStartEditing()
        {
            if (Enabled)
            {
                StartEditing();
            }
        }

        public void SetText(string text)
        {
            placeHolderLabel.StringValue = text;

            if (!IsPlaceHolderShown || FirstResponder)
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    if (CurrentControl is TextFieldWithStepper)
                    {
                        ((TextFieldWithStepper)CurrentControl).StringValue = text;
                    }                    
                    else if (CurrentControl is DatePickerDropDown)
                    {
                        ((DatePickerDropDown)CurrentControl).StringValue = text;
                    }
                    else if (CurrentControl is NSTextField)
                    {
                        ((NSTextField)CurrentControl).StringValue = text;
                    }
                    else if (CurrentControl is NSComboBox)
                    {
                        ((NSComboBox)CurrentControl).StringValue = text;
                    }
                }
            }
        }

        // should used in all places when stringValue is required(such as getting start/end date)
        public string GetRightStringValue()
        {
            if (mppDataType == ValdeTra.Mpp.MPPFieldType.MPPDate)
            {
                string dateFormat = ((ValdeTra.Mpp.DateFormat)this.parentFile.OptionsViewDate.Patterns[this.parentFile.OptionsViewDate.Default]).ToString();
                DateTime date = GetDate();
                if (date.ToString(dateFormat) == StringValue || incompleteDateFormat || dateFormat == string.Empty)
                {
                    return date.ToShortDateString() + " " + date.ToShortTimeString();
                }
                else
                {
                    if (ParseDate(StringValue, out var newDate))
                    {
                        return newDate.ToString(dateFormat);
                    }
                }
            }

            if(StringValue.ToCharArray().Length == 1 && StringValue.ToCharArray()[0] == (char)127)
            {
                return "";
            }
            return StringValue;
        }
        public DateTime GetRightDateValue()
        {
            DateTime date = (DateTime)this.DateValue;
            var format = ((ValdeTra.Mpp.DateFormat)this.parentFile.OptionsViewDate.Patterns[this.parentFile.OptionsViewDate.Default]).Pattern;
            if(!(date.ToString(format) == StringValue && incompleteDateFormat))
            {
                ParseDate(StringValue, out date, true);
            }
            return date;
        }
        /// <summary>
        /// Try to parse the user enetered text
        /// </summary>
        /// <param name="text">The user entered text</param>
        /// <param name="newDate">The parsed date if any</param>
        /// <returns>True if is a valid client time </returns>
        public bool ParseDate(string text, out DateTime newDate, bool allowEmpty = false)
        {
            ValdeTra.Mpp.MPPDate mppDate = null;
            bool customDate = this.parentFile.OptionsViewDate != null && this.parentFile.OptionsViewDate.Default == 14;
            var format = ((ValdeTra.Mpp.DateFormat)this.parentFile.OptionsViewDate.Patterns[this.parentFile.OptionsViewDate.Default]).Pattern;
            if (customDate)
            {
                try
                {
                    newDate = DateTime.ParseExact(text, format, System.Globalization.CultureInfo.CurrentCulture);
                    mppDate = new ValdeTra.Mpp.MPPDate(this.parentFile, text, allowEmpty);
                }
                catch(Exception ex)
                {
                    Console.Write(ex);
					DateTime defaultDate = GetDate();
					try
					{
						defaultDate = DateTime.Parse(text);
						// for only date split time, i.e. 4/1/2021, default time will be used
						if (defaultDate.TimeOfDay.TotalSeconds == 0)
						{
							defaultDate = defaultDate + CurrentDate.TimeOfDay;
						}
						incompleteDateFormat = true;
						((DatePickerDropDown)this.CurrentControl).DateTime = defaultDate;
					}
					catch
					{
						newDate = new DateTime(defaultDate.Ticks);
						return false;
					}
					mppDate = new ValdeTra.Mpp.MPPDate(this.parentFile, defaultDate.ToString(), allowEmpty);
				}
            }
            else
            {
                mppDate = new ValdeTra.Mpp.MPPDate(this.parentFile, text, allowEmpty);
                if(!ValdeTra.src.util.DateUtil.HasTextExplicitTime(text, mppDate.Date, new HashSet<string> { System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator,
                    System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator,
                    ":" }.ToArray()))
                    {
                    mppDate.Date = ValdeTra.src.util.DateUtil.AddDefaultStartOrEndTimeOfDay(this.parentFile, mppDate.Date, this.IsForFinishDate);
                }
            }
            newDate = mppDate.Date;
            return mppDate.correct && mppDate.inrange;
        }

        private DateTime GetDate()
        {
            try
            {
                if (!IsPlaceHolderShown || FirstResponder)
                {
                    if (Subviews.Length > 0 && CurrentControl != null)
                    {                        
                        if (CurrentControl is DatePickerDropDown)
                        {
                            return ((DatePickerDropDown)CurrentControl).DateTime;
                        }
                    }
                }
            }
            catch { }
            return DateTime.MinValue;
        }

        public void SetDate(DateTime date)
        {
            try
            {
                if (!IsPlaceHolderShown || FirstResponder)
                {
                    if (Subviews.Length > 0 && CurrentControl != null)
                    {
                        if (CurrentControl is DatePickerDropDown)
                        {
                            ((DatePickerDropDown)CurrentControl).DateTime = date;
                        }
                    }
                }
            }
            catch { }
        }

        public override void MouseUp(NSEvent theEvent)
        {
            if (Superview is EditableGrid.EditableGridCell)
            {
                base.MouseUp(theEvent);
            }
            else
            {
                Console.WriteLine(string.Format("{0} in MPPFieldEditor", theEvent.Type));
                //custom behavior
                if (isEditable && theEvent.ClickCount == 1)
                {
                    StartEditing();
                }
            }
        }

        public TextFieldWithDropdown MPPFiledDropDown
        {
            get 
            { 
                return dropDown; 
            }
        }

        void startStringEditor(bool predecessorsEditControl = false)
        {
            this.editorType = EditorType.TextField;
            placeHolderLabel.RemoveFromSuperview();
            MyNSTextField textField = new MyNSTextField(IsForProjectGoals ? new CGRect(this.Bounds.X + 1, this.Bounds.Y + 1, this.Bounds.Width - 2, this.Bounds.Height - 2) : new CGRect(this.Bounds.Location, new CGSize(this.Bounds.Width - 3, this.Bounds.Height)), this.ParentGrid, this.parentFile);
            textField.PredecessorFlag = predecessorsEditControl;
            textField.Row = (Cell != null && Cell.PRow != null) ? Cell.PRow.RowIndex + 1 : -1;
            textField.UsesSingleLineMode = true;
            textField.Cell.Wraps = false;
            textField.Cell.Scrollable = true;
			textField.DrawsBackground = true;
			textField.Bordered = false;

			textField.StringValue = placeHolderLabel.StringValue;
            textField.OnKeyUp = OnKeyUp;
            textField.OnDidEditing = OnDidEditing;

            if (!this.IsBlueRectangleShown)
            {
                textField.FocusRingType = NSFocusRingType.None;
            }

            textField.EditingEnded += (sender, e) => {
                if (predecessorsEditControl && !string.IsNullOrWhiteSpace(textField.StringValue))
                {
                    string err;
                    textField.IsValid(out err);
                }
                else {
                    EndedEditing(textField.StringValue, true);
                }
            };

            if (predecessorsEditControl)
            {
                CheckValueIsValid = (out string err) =>
                {
                    return textField.IsValid(out err);
                };
            }

            textField.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            AddSubview(textField);
            if ( this.FirstResponder || this.IsPlaceHolderShown)
            {
                textField.BecomeFirstResponder();
                if (NSUserDefaults.StandardUserDefaults.BoolForKey("SpellCheckWasDisabledByUser"))
                {
                    SetSpellingMode(false);
                }
                else {
                    SetSpellingMode(true);
                }
                if (textField.CurrentEditor != null)
                {
                    textField.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(textField.StringValue.Length), (IntPtr)0);
                    SetControlFontAndColor(textField);
                    //if enter by press mouse button and first column
                    if(Cell != null && Cell.PRow.ParentGrid.WasEnteredByMouse && fieldType == 14 && Cell.Tag != null)
                    {
                        if (textField.CurrentEditor is NSTextView editor)
                        {
                            AlveTra.PseudoDrawing.Font cellFont = Cell.GetFont();
                            NSFont font = MacUtils.getFont(cellFont.Name, (float)(cellFont.Size * 1.15f), cellFont.Bold, cellFont.Italic, false);
                            if (font != null)
                            {
                                textField.Font = font;
                           
                                var x = this.Frame.X;
                                var mousePosX = Cell.PRow.ParentGrid.MousePosition.X;
                                var indent = Cell.Indent * Cell.PRow.ParentGrid.ZoomX / 100f;
                                var charIndex = editor.CharacterIndex(new CGPoint(mousePosX - x - indent, 0));

                                editor.SelectedRange = new Foundation.NSRange((int)charIndex, 0);
                            }
                        }
                    }
                        
                }
            }
            if(textField.CurrentEditor != null)
            {
                textField.SetInitialEditorSelection(this.IsForProjectGoals && ParentGrid != null && ParentGrid.WasEnteredByMouse);
            }
        }
       
        private void SetSpellingMode(bool enable)
        {

            if (Window != null)
            {
                try
                {
                    NSTextView textView = (NSTextView)Window.FirstResponder;
                    textView.ContinuousSpellCheckingEnabled = enable;
                    textView.AutomaticSpellingCorrectionEnabled = enable;
                    textView.GrammarCheckingEnabled = enable;
                }
                catch (System.InvalidCastException)
                { }
            }
        }

        private void SetControlFontAndColor(NSControl control)
        {
            if(Cell == null || control == null)
            {
                return;
            }

            AlveTra.PseudoDrawing.Font font = Cell.GetFont();
            NSFont cellFont = MacUtils.getFont(font.Name, (float)(font.Size * 1.15f), font.Bold, font.Italic, false);
            if (font != null && cellFont != null)
            {
                try
                {
                    SetControlFont(control, cellFont);
                    SetControlColor(control, Velvario.ProjectMac.CustomViews.CollaborationControls.CustomNSTextField.GetNSColor(Cell.GetColor()));
                }
                catch (Exception)
                {
                    SetControlFont(control, NSFont.SystemFontOfSize(12));
                    SetControlColor(control, NSColor.Black);
                }
            }
        }

        private void SetControlColor(NSControl control, NSColor color)
        {
            if(control is DatePickerDropDown)
            {
                ((DatePickerDropDown)control).TextColor = color;
            }            
            else if(control is TextFieldWithStepper)
            {
                ((TextFieldWithStepper)control).TextField.TextColor = color;
            }
            else if(control is NSTextField)
            {
                ((NSTextField)control).TextColor = color;
            }
            else {
                TextColor = color;
            }

        }

        private void SetControlFont(NSControl control, NSFont font)
        {
            if (control is DatePickerDropDown || control is ComboBoxWithCheckboxes || control is ComboBoxWithResources || control is ComboBoxWithTeamMembers)
            {
                control.Font = font;
            }
            else if (control is TextFieldWithStepper)
            {
                ((TextFieldWithStepper)control).TextField.Font = font;
            }
            else {
                control.Font = font;
            }
        }

        void startStepperEditor()
        {
            editorType = EditorType.Stepper;
            placeHolderLabel.RemoveFromSuperview();
            TextFieldWithStepper stepperField = new TextFieldWithStepper(Bounds);
			SetControlFontAndColor(stepperField.TextField);
			stepperField.IsInEditableGridCell = IsInEditableGridCell;
			stepperField.negativeDuration = negativeDuration;
            stepperField.Data = mppData;

            stepperField.StringValue = placeHolderLabel.StringValue;
			stepperField.OnKeyUp = OnKeyUp;
			stepperField.OnDidEditing = OnDidEditing;

            if(!this.IsBlueRectangleShown)
            {
                stepperField.FocusRingType = NSFocusRingType.None;
            }
			stepperField.EditingEnded += () => {
                string err;
                if (IsInEditableGridCell || stepperField.IsValid(out err))
                {
                    EndedEditing(stepperField.StringValue, true);
                }

                if (stepperField.CurrentEditor != null)
                {
                    stepperField.CurrentEditor.SelectAll(stepperField);
                }
            };
            stepperField.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin;
            AddSubview(stepperField);
            if (this.FirstResponder || this.IsPlaceHolderShown)
            {

                stepperField.BecomeFirstResponder();
                if(stepperField.CurrentEditor != null)
                {
                    stepperField.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(stepperField.StringValue.Length), (IntPtr)0);
                }
            }
            stepperField.StepperWasChanged += () => {
                StepperValueChanged?.Invoke();
                if (stepperField.CurrentEditor != null)
                {
                    stepperField.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(0), (IntPtr)stepperField.StringValue.Length);
                }
            };

            CheckValueIsValid = (out string err) =>
			{
				return stepperField.IsValid(out err);
			};

			FocusCurrentEditor = () =>
			{
				stepperField.BecomeFirstResponder();
                if(stepperField.CurrentEditor != null)
                {
                    stepperField.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(0), (IntPtr)stepperField.StringValue.Length);
                }
			};
		}

        /// <returns>The frame to set the correct editor frame to, in regards to being an Edit control for the grid or not.</returns>
        private CGRect GetCorrectEditorFrame()
        {
            if (this.IsForProjectGoals)
            {
                return this.editorFrame;
            }
            else
            {
                if (this._isEditControlForGrid)
                {
                    return this.Bounds;
                }
                else
                {
                    return new CGRect(this.Bounds.X - 2, this.Bounds.Y, this.Bounds.Width + 2, this.Bounds.Height - 2);
                }
            }
        }

        void startDateEditor()
        {
            this.editorType = EditorType.DatePicker;
            this.placeHolderLabel.RemoveFromSuperview();

            this.AddWhiteViewOverCellForVentura();

            DatePickerDropDown datePicker = new DatePickerDropDown(this.GetCorrectEditorFrame(), ParentGrid);

            datePicker.CanEnterText = CanEnterText;

            if (IsInViewGridCell)
            {
                datePicker.AutoresizingMask = NSViewResizingMask.MaxYMargin;
                datePicker.ItemHeight += 3;
                datePicker.Frame = new CGRect(datePicker.Frame.X, datePicker.Frame.Y, datePicker.Frame.Width, datePicker.Frame.Height + (AppDelegate.IsVenturaOrHigher ? 0 : 5));
            }
            datePicker.showsClock = datePickerShowsClock;
            datePicker.StringValue = placeHolderLabel.StringValue;
            if (mppData == null)
            {
                mppData = new ValdeTra.Mpp.MPPDate(parentFile, "", false);
            }
            CurrentDate = ((ValdeTra.Mpp.MPPDate)mppData).Date;
            if (((ValdeTra.Mpp.MPPDate)mppData).Date == DateTime.MinValue)
            {
                datePicker.DateTime = DateTime.Today;
            }
            else
            {
                datePicker.DateTime = ((ValdeTra.Mpp.MPPDate)mppData).Date;
            }

            if(!this.IsBlueRectangleShown)
            {
                datePicker.FocusRingType = NSFocusRingType.None;
            }
			datePicker.OnKeyUp = OnKeyUp;
			datePicker.OnDidEditing = OnDidEditing;
			datePicker.EditingEnded += (sender, e) => {
                if(this.DateFormat == null)
                {
                    EndedEditing(new ValdeTra.Mpp.MPPDate(
                        (this.mppData as ValdeTra.Mpp.MPPDate).ParentFile,
                        datePicker.DateTime).ToString(8));
                    return;
                }
                EndedEditing(datePicker.DateTime.ToString(this.DateFormat));

            }; 

            datePicker.Changed += (object sender, EventArgs e) => {
                ValdeTra.Mpp.MPPDate newSDate = null; 
                try
                {
                    newSDate = new ValdeTra.Mpp.MPPDate(this.parentFile, datePicker.StringValue, false); 
                }
                catch { }
                if (((DateTime)newSDate >= new DateTime(1984, 1, 1) && (DateTime)newSDate <= new DateTime(2149, 12, 31)) || (this.parentFile != null && this.parentFile.FocusedTask != null && this.parentFile.FocusedTask.IsManual))
                {
                    if (newSDate != null && newSDate.IsValid() && newSDate.correct)
                    {
                        if (IsInEditableGridCell)
                        {
                            datePicker.DateTime = newSDate.Date;
                        }
                        mppData = newSDate;
                        DatePickerValueChanged?.Invoke();
                    }
                }
                else if (newSDate.ToString() != "NA")
                {
                    string customDateFormat = this.parentFile != null ? (((ValdeTra.Mpp.DateFormat)this.parentFile.OptionsViewDate.Patterns[this.parentFile.OptionsViewDate.Default]).ToString()).ToLower() : System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ToString();
                    int count = 0;
                    foreach (char c in customDateFormat)
                    {
                        count += c == 'y' ? 1 : 0;
                    }
                    Match m = new Regex(@"\d{4}").Match(datePicker.StringValue);
                    if (m.Success)
                    {
                        if (count == 4)
                        {
                            NSAlert alert = new NSAlert();
                            alert.MessageText = AppDelegate.lang.ValueForKeyNewLine("kWarning_DateNotInRange");
                            alert.RunModal();
                        }
                        else
                        {
                            NSAlert alert = new NSAlert();
                            alert.MessageText = AppDelegate.lang.ValueForKey("kWarning_DateSwitchTo4DigitsYear");
                            alert.RunModal();
                        }

                    }
                }

            };
            this.AddSubview(datePicker);
            if (this.FirstResponder || this.IsPlaceHolderShown)
            {
                datePicker.BecomeFirstResponder();
                if (datePicker.CurrentEditor != null)
                {
                    datePicker.SetInitialEditorSelection(this.IsForProjectGoals && ParentGrid != null && ParentGrid.WasEnteredByMouse);
                }
            }

            this.dropDown = datePicker;
            datePicker.changedValueInPicker = (date, shouldClosePicker) => {

                if (this.IsForProjectGoals)
                {
                    datePicker.DateTime = date;
                    datePicker.StringValue = date.ToString();
                    this.EndedEditing(date.ToString());
                }
                else
                {
                    var d = (this.mppData as ValdeTra.Mpp.MPPDate);
                    if (d == null) { return; }

                    ValdeTra.Mpp.MPPDate newDate = new ValdeTra.Mpp.MPPDate(d.ParentFile, date);
                    if (((DateTime)newDate >= new DateTime(1984, 1, 1) && (DateTime)newDate <= new DateTime(2149, 12, 31)) || (this.parentFile.FocusedTask != null && this.parentFile.FocusedTask.IsManual))
                    {
                        if (this.DateFormat == null)
                        {
                            placeHolderLabel.StringValue = newDate.ToString();
                            datePicker.StringValue = newDate.ToString();

                        }
                        else
                        {
                            placeHolderLabel.StringValue = date.ToString(this.DateFormat);
                            datePicker.StringValue = date.ToString(this.DateFormat);
                        }

                        mppData = newDate;
                        DatePickerValueChanged?.Invoke();

                        if (shouldClosePicker)
                        {
                            datePicker.EndEditing(new NSText() { Value = datePicker.StringValue });
                            ClosePopover();
                            Cell?.PRow?.ParentGrid?.HideEditControl();
                        }

                        if (this.IsInEditableGridCell)
                        {
                            EndedEditing(datePicker.StringValue);
                        }
                    }
                    else
                    {
                        NSAlert alert = new NSAlert();
                        alert.MessageText = AppDelegate.lang.ValueForKeyNewLine("kWarning_DateNotInRange");
                        alert.RunModal();
                    }
                }
            };

            SetControlFontAndColor(datePicker);
        }

        internal void Focus()
        {
            FocusCurrentEditor?.Invoke();
        }

        internal bool IsValueValid(out string err)
        {
            if (CheckValueIsValid != null)
            {
                return CheckValueIsValid(out err);
            }

            err = null;
            return true;
        }

        public string DateFormat
        {
            get; set;
        }
        public bool Enabled
        {
            get
            {
                if(Subviews.Length > 0 && CurrentControl != null)
                {
                    return ((NSControl)CurrentControl).Enabled;
                }
                return false;
            }
            set
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    ((NSControl)CurrentControl).Enabled = value;
                }
            }
        }

        public bool Editable
        {
            get
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    if (CurrentControl is TextFieldWithStepper)
                    {
                        return ((TextFieldWithStepper)CurrentControl).Editable;
                    }                    
                    else if (CurrentControl is DatePickerDropDown)
                    {
                        return ((DatePickerDropDown)CurrentControl).Enabled;
                    }
                    else if (CurrentControl is StrictComboBox)
                    {
                        return ((StrictComboBox)CurrentControl).Enabled;
                    }
                    else if (CurrentControl is NSTextField)
                    {
                        return ((NSTextField)CurrentControl).Editable;
                    }
                    else if (CurrentControl is NSComboBox)
                    {
                        return ((NSComboBox)CurrentControl).Editable;
                    }
                }
                return true;
            }
            set
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    if (CurrentControl is TextFieldWithStepper)
                    {
                        ((TextFieldWithStepper)CurrentControl).Editable = value;
                    }
                    else if (CurrentControl is DatePickerDropDown)
                    {
                        ((DatePickerDropDown)CurrentControl).Enabled = value;
                    }
                    else if (CurrentControl is StrictComboBox)
                    {
                        ((StrictComboBox)CurrentControl).Enabled = value;
                    }
                    else if (CurrentControl is NSTextField)
                    {
                        ((NSTextField)CurrentControl).Editable = value;
                        ((NSTextField)CurrentControl).DrawsBackground = value;
                    }
                    else if (CurrentControl is NSComboBox)
                    {
                        ((NSComboBox)CurrentControl).Editable = value;
                    }
                }
            }
        }

        public NSColor TextColor
        {
            get
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    if (CurrentControl is TextFieldWithStepper)
                    {
                        return  ((TextFieldWithStepper)CurrentControl).TextColor;
                    }
                    else if (CurrentControl is NSTextField)
                    {
                        return ((NSTextField)CurrentControl).TextColor;
                    }
                    else if (CurrentControl is NSComboBox)
                    {
                        return (((NSComboBox)CurrentControl).TextColor);
                    }
                }
                return NSColor.Clear;
            }
            set
            {
                if (Subviews.Length > 0 && CurrentControl != null)
                {
                    if (CurrentControl is TextFieldWithStepper)
                    {
                        ((TextFieldWithStepper)CurrentControl).TextColor = value;
                    }
                    else if (CurrentControl is NSTextField)
                    {
                        ((NSTextField)CurrentControl).TextColor = value;
                    }
                    else if (CurrentControl is NSComboBox)
                    {
                        ((NSComboBox)CurrentControl).TextColor = value;
                    }
                }
            }
        }


        public NSView CurrentControl
        {
            get
            {
                return exceedingControl != null && Subviews.Length > 1 ? Subviews[1] : Subviews[0];
            }
        }

        public AlveTra.GridControl.TCell Cell
        {
            get; internal set;
        }



        public MyNSComboBox MPPFieldMyNSComboBox
        {
            get
            {
                return combo;
            }
        }

        private MyNSComboBox combo;
        private CustomBackgroundNSView exceedingControl;
        private void AddWhiteViewOverCellForVentura()
        {
            if (AppDelegate.IsVenturaOrHigher)
            {
                exceedingControl = new CustomBackgroundNSView(new CGRect(Bounds.X, Bounds.Y, Bounds.Width - 3, Bounds.Height));
                exceedingControl.backgroundColor = NSColor.White;
                this.AddSubview(exceedingControl);
            }
        }
        private void startItemPickerEditor(ValdeTra.Mpp.MPPFile parentFile, ValdeTra.Mpp.MPPFieldType mppType, int fieldType)
        {
            if (combo != null && ParentGrid != null && ParentGrid.IsProjectGoalsDialog)
            {
                combo = null;
            }
            List<string> valuesList;
            if (mppType != ValdeTra.Mpp.MPPFieldType.MPPTextList)
            {
                valuesList = getStringValuesForEnumerableMPPType(parentFile, mppType, (int)fieldType);
            }
            else
            {
                valuesList = ItemList;
            }

            if(DisplayNoneAsOption)
            {
                valuesList.Insert(0, parentFile.GetProjectCalendar().Name + " (" + AppDelegate.lang.ValueForKey("kFRMCal_ProjCal") + ")");
            }

            editorType = EditorType.ItemPicker;
            placeHolderLabel.RemoveFromSuperview();

            AddWhiteViewOverCellForVentura();

            if (allowKeyboardForLists) //ComboBox text edit field
            {
                if ((IsListStrict && !IsForPredecessors) || AllowsCommaSeparatedItems)
                {
                    combo = new StrictComboBox(GetCorrectEditorFrame(), ParentGrid);
                    ((StrictComboBox)combo).items = valuesList;
                }
                else
                {
                    combo = new ComboBoxWithAutoComplete(GetCorrectEditorFrame());
                    ((ComboBoxWithAutoComplete)combo).items = valuesList;
                }



                if (String.IsNullOrEmpty(placeHolderLabel.StringValue))
                {
                    if (valuesList.Count > 0)
                    {
                        combo.SelectItem(0);
                    }
                }
                else {
                    combo.StringValue = placeHolderLabel.StringValue;//may be invalid value
                }
                if (!this.IsBlueRectangleShown)
                {
                    combo.FocusRingType = NSFocusRingType.None;
                }


                if(!AppDelegate.IsVenturaOrHigher)
                {
                    combo.Bordered = false;
                }
                    combo.OnKeyUp = OnKeyUp;
                combo.OnDidEditing = OnDidEditing;
                combo.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                combo.AllowsCommaSeparatedItems = AllowsCommaSeparatedItems;
                AddSubview(combo);
                if (this.FirstResponder || this.IsPlaceHolderShown)
                {
                    combo.BecomeFirstResponder();
                    if (combo.CurrentEditor != null)
                    {
                        combo.SetInitialEditorSelection(this.IsForProjectGoals && ParentGrid != null && ParentGrid.WasEnteredByMouse);
                    }
                }
                if (IsNibEditControl)
                {
                    combo.Activated += (sender, e) =>
                    {
                        combo.UsesDataSource = combo.Completes = false;
                        EndedEditing(combo.StringValue, true);
                    };
                }
                else
                {
                    if (!AllowsCommaSeparatedItems)
                    {
                        combo.SelectionIsChanging += (object s, EventArgs ev) =>
                        {
                            var comboBox = ((Foundation.NSNotification)s).Object as NSComboBox;
                            placeHolderLabel.StringValue = comboBox.PlaceholderString = comboBox.StringValue;
                            comboBox.BecomeFirstResponder();
                        };
                    }
                    combo.EditingEnded += (sender, e) =>
                    {
                        combo.UsesDataSource = combo.Completes = false;
                        combo.ResignFirstResponder();
                        EndedEditing(combo.StringValue, true);
                    };
                }
            }
            else
            {
                NSPopUpButton dropdown = new NSPopUpButton(Bounds, false);
                dropdown.AddItems(valuesList.ToArray());
                if (!AppDelegate.IsVenturaOrHigher)
                {
                    dropdown.Bordered = false;
                }
                dropdown.SelectItem(placeHolderLabel.StringValue);
                if (!this.IsBlueRectangleShown)
                {
                    dropdown.FocusRingType = NSFocusRingType.None;
                }

                dropdown.Activated += (sender, e) =>
                {
                    EndedEditing(dropdown.SelectedItem.Title, true);
                };
                dropdown.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                AddSubview(dropdown);
                if (this.FirstResponder || this.IsPlaceHolderShown)
                {
                    dropdown.BecomeFirstResponder();
                    if (dropdown.CurrentEditor != null)
                    {
                        dropdown.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(dropdown.StringValue.Length), (IntPtr)0);
                    }

                }
            }
        }

        private void startItemCheckerEditor()
        {
            if (parentFile == null)
            {
                throw new ArgumentException("parentFile required for editing data of type MPPTextList");
            }

            editorType = EditorType.ItemChecker;
            placeHolderLabel.RemoveFromSuperview();

            AddWhiteViewOverCellForVentura();

            ComboBoxWithCheckboxes combo;

            ValdeTra.Mpp.Task task = Cell.Tag as ValdeTra.Mpp.Task;
            combo = new ComboBoxWithCheckboxes(Bounds, task, parentFile.GetAllResources());

            if (!this.IsBlueRectangleShown)
            {
                combo.FocusRingType = NSFocusRingType.None;
            }
            combo.StringValue = placeHolderLabel.StringValue;
            dropDown = combo;
            combo.EditingEnded += (sender, e) =>
            {
                EndedEditing(combo.StringValue, true);
            };
            combo.OnKeyUp = OnKeyUp;
            combo.OnDidEditing = OnDidEditing;
            combo.rowChanged = (row) =>
            {
                string[] currentValue = placeHolderLabel.StringValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                SortedList<string, string> dict = new SortedList<string, string>();
                bool check = false;
                if (!string.IsNullOrEmpty(placeHolderLabel.StringValue))
                {

                    string cellValue = currentValue.Last();


                    foreach (ValdeTra.Mpp.Resource r in parentFile.AllResources)
                    {
                        if (r.Name.Equals(cellValue))
                        {
                            check = true;
                        }
                    }
                }

                if (check || string.IsNullOrEmpty(placeHolderLabel.StringValue))
                {
                    foreach (string s in currentValue)
                    {
                        var key = s.Trim();
                        int indexofopenbracket = key.IndexOf("[");

                        if (indexofopenbracket != -1)
                        {
                            key = key.Substring(0, indexofopenbracket).Trim();
                        }

                        dict[key] = s;
                    }
                }



                foreach (var itemDict in combo.items)
                {
                    string key = itemDict.Key.Trim();
                    if (itemDict.Value)
                    {
                        if (!dict.ContainsKey(key))
                        {
                            dict[key] = itemDict.Key.Trim();
                        }
                    }
                    else
                    {
                        if (dict.ContainsKey(key))
                        {
                            dict[key] = "";
                        }
                    }
                }
                StringBuilder sb = new StringBuilder();

                foreach (String s in dict.Values)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        sb.Append(s).Append(",");
                    }
                }
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                combo.StringValue = sb.ToString();
                placeHolderLabel.StringValue = sb.ToString();

            };

            combo.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            if (IsInViewGridCell)
            {
                combo.AutoresizingMask = NSViewResizingMask.MaxYMargin;
                combo.ItemHeight += 3;
                combo.Frame = new CGRect(combo.Frame.X, combo.Frame.Y, combo.Frame.Width, combo.Frame.Height + (AppDelegate.IsVenturaOrHigher ? 0 : 5));
            }

            AddSubview(combo);
            if (this.FirstResponder || this.IsPlaceHolderShown)
            {
                combo.BecomeFirstResponder();
            }
            if (combo.CurrentEditor != null)
            {
                combo.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(combo.StringValue.Length), (IntPtr)0);
            }
            SetControlFontAndColor(combo);
        }

        public void startComboBoxWithTeamMembersEditor()
        {
            editorType = EditorType.ItemChecker;
            placeHolderLabel.RemoveFromSuperview();

            AddWhiteViewOverCellForVentura();

            ComboBoxWithTeamMembers combo = new ComboBoxWithTeamMembers(Bounds, Cell.Tag as ValdeTra.Mpp.Resource);

            if (!this.IsBlueRectangleShown)
            {
                combo.FocusRingType = NSFocusRingType.None;
            }
            combo.StringValue = placeHolderLabel.StringValue;
            dropDown = combo;
            combo.EditingEnded += (sender, e) =>
            {
                EndedEditing(combo.StringValue, true);
            };
            combo.OnKeyUp = OnKeyUp;
            combo.OnDidEditing = OnDidEditing;
            combo.rowChanged = (row) =>
            {
                combo.StringValue = combo.items[row];
                combo.ClosePopover();
                EndEditing();

            };

            combo.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            AddSubview(combo);

            if (this.FirstResponder || this.IsPlaceHolderShown)
            {
                combo.BecomeFirstResponder();
            }
            if (combo.CurrentEditor != null)
            {
                combo.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(combo.StringValue.Length), (IntPtr)0);
            }
        }

        private void startComboBoxWithResourcesEditor()
        {
            editorType = EditorType.ItemPicker;
            placeHolderLabel.RemoveFromSuperview();

            AddWhiteViewOverCellForVentura();

            ComboBoxWithResources combo = new ComboBoxWithResources(AlveTra.Global.app.mFile.GetAllResources());
            combo.Frame = Bounds;
            if (!this.IsBlueRectangleShown)
            {
                combo.FocusRingType = NSFocusRingType.None;
            }
            combo.StringValue = placeHolderLabel.StringValue;
            combo.SelectResource(placeHolderLabel.StringValue);
            dropDown = combo;
            combo.EditingEnded += (sender, e) =>
            {
                EndedEditing(combo.StringValue, true);
            };
            combo.OnKeyUp = OnKeyUp;
            combo.OnDidEditing = OnDidEditing;
            combo.RowChanged = (row) =>
            {
                combo.StringValue = combo.GetResourceNameAtIndex(row);
                combo.ClosePopover();
                EndEditing();
            };

            combo.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            AddSubview(combo);
            if (this.FirstResponder || this.IsPlaceHolderShown)
            {
                combo.BecomeFirstResponder();
            }
            if (combo.CurrentEditor != null)
            {
                combo.CurrentEditor.SelectedRange = new Foundation.NSRange((IntPtr)(combo.StringValue.Length), (IntPtr)0);
            }
            SetControlFontAndColor(combo);
        }

        void StartTasksPicker(CustomViews.TasksPicker.PickerType type, bool selectText = true)
        {
            if (parentFile == null)
            {
                throw new ArgumentException("parentFile required for editing data of type MPPTextList");
            }

            editorType = EditorType.ItemChecker;
            placeHolderLabel.RemoveFromSuperview();

            AddWhiteViewOverCellForVentura();
            ValdeTra.Mpp.Task t = null;


            if (this.IsForProjectGoals)
            {
                this.NeverCloseEditor = true;
                if (!string.IsNullOrEmpty(this.placeHolderLabel.StringValue))
                {
                    t = Dialogs.ProjectGoalsDialog.GetTaskByTaskNameColumnValue(this.parentFile, this.placeHolderLabel.StringValue);
                }
            }

			var tasksPickerEditCtrl = new CustomViews.TasksPicker.TasksPickerEditControl(parentFile, IsForProjectGoals ? editorFrame : Bounds, IsForProjectGoals ? this.parentFile.getTaskByUniqueID(0) : (Cell.Tag as ValdeTra.Mpp.Task), ParentGrid, type, t, this.IsForProjectGoals);

			if (!this.IsBlueRectangleShown)
			{
				tasksPickerEditCtrl.FocusRingType = NSFocusRingType.None;
			}

			tasksPickerEditCtrl.StringValue = placeHolderLabel.StringValue;
			dropDown = tasksPickerEditCtrl;

			tasksPickerEditCtrl.EditingEnded += (sender, e) =>
			{
				if (tasksPickerEditCtrl.GetExceptionIfExists() == ValdeTra.Mpp.MPPPredecessorExceptionType.NoException)
				{
					EndedEditing(tasksPickerEditCtrl.StringValue, true);
				}
			};
			CheckValueIsValid = (out string err) =>
			{
				return tasksPickerEditCtrl.IsValid(out err);
			};
			tasksPickerEditCtrl.OnKeyUp = OnKeyUp;
			tasksPickerEditCtrl.OnDidEditing = OnDidEditing;
			tasksPickerEditCtrl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			AddSubview(tasksPickerEditCtrl);
			if (this.FirstResponder || this.IsPlaceHolderShown)
			{
				tasksPickerEditCtrl.BecomeFirstResponder();
			}
			tasksPickerEditCtrl.SetInitialState(selectText);

			if (IsForProjectGoals)
			{
				tasksPickerEditCtrl.Dismissed += (int id) =>
				{
					NeverCloseEditor = false;

					ValdeTra.Mpp.Task selectedTask = null;
					if (id > -1)
						selectedTask = (ValdeTra.Mpp.Task)parentFile.AllTasks.Find(obj => ((ValdeTra.Mpp.Task)obj).UniqueID == id);

					if (selectedTask == null)
					{
						var allNodes = tasksPickerEditCtrl.GetAllTaskNodes(null);
						if (allNodes != null)
						{
							var selectedNode = allNodes.Find((n) => { return n.Checked; });
							if (selectedNode != null)
								selectedTask = selectedNode.Task;
						}
					}

					if (selectedTask != null)
					{
						tasksPickerEditCtrl.StringValue = selectedTask.ID.ToString() + ". " + (!string.IsNullOrEmpty(selectedTask.Name) ? selectedTask.Name : "");
					}
					else
					{
						tasksPickerEditCtrl.StringValue = "";
					}

					if (tasksPickerEditCtrl != null)
						tasksPickerEditCtrl.RemoveFromSuperview();

					if (dropDown != null)
						dropDown.RemoveFromSuperview();

					if (ParentGrid != null)
					{
						ParentGrid.NeedToUpdateGridCellValue = true;
		                var nextRow = ParentGrid.NewSelectedCell.Row + 1;
						ParentGrid.DeselectAll();
		                EndedEditing(tasksPickerEditCtrl.StringValue);
						ParentGrid.SelectionFocus = new ValdeTra.BitMatrix.Coord(nextRow, 1);
						ParentGrid.SetSelectedStateForCell(nextRow, 1, true);
					}


				};
			}
		}

		public void StartEditing()
        {
            CheckValueIsValid = null;
            FocusCurrentEditor = null;
            DisplayNoneAsOption = false;

            if (isEditable && editorType != EditorType.None)
            {
                return;
            };
            editingStarted?.Invoke();

			switch (mppDataType)
            {
                case ValdeTra.Mpp.MPPFieldType.MPPDuration:
                case ValdeTra.Mpp.MPPFieldType.MPPCost:
                case ValdeTra.Mpp.MPPFieldType.STRING:
                case ValdeTra.Mpp.MPPFieldType.MPPRate:
                case ValdeTra.Mpp.MPPFieldType.MPPNumber:

                    if (fieldType == 1)
                    {
						if (!AppDelegate.Enterprise)
						{
							startComboBoxWithTeamMembersEditor();
							break;
						}
                    }

                    if (fieldType == 47)
                    {
                        if ((Cell?.Tag is ValdeTra.Mpp.Task) || IsForProjectGoals)
                        {
                            StartTasksPicker(CustomViews.TasksPicker.PickerType.Predecessors, !IsForProjectGoals ? Cell?.PRow?.ParentGrid?.WasEnteredByMouse ?? false : true);
                            break;
                        }
                    }

                    if (fieldType == 48)
                    {
                        if ((Cell?.Tag is ValdeTra.Mpp.Task) || IsForProjectGoals)
                        {
                            StartTasksPicker(CustomViews.TasksPicker.PickerType.Successors, !IsForProjectGoals ? Cell?.PRow?.ParentGrid?.WasEnteredByMouse ?? false : true);
                            break;
                        }
                    }
                    if (fieldType == 20)
                    {
                        startStepperEditor();
                        break;
                    }
                    startStringEditor(fieldType == 47 || fieldType == 48);
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPPPercent:
                case ValdeTra.Mpp.MPPFieldType.MPPUnits:
                case ValdeTra.Mpp.MPPFieldType.INT:
                case ValdeTra.Mpp.MPPFieldType.MPPBarCode:
                    startStepperEditor();
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPPDate:
                    startDateEditor();
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPPRelationList:
                    if(fieldType == -1)
                    {
                        throw new ArgumentException("MPPFieldEditor requires fieldType to be set when data type is MPPRelationList");
                    }
                    else if(fieldType == 49)
                    {
                        startItemCheckerEditor();
                        break;
                    }
                    startStringEditor();
                    break;

                case ValdeTra.Mpp.MPPFieldType.MPPConstraintType:
                case ValdeTra.Mpp.MPPFieldType.MPPTaskType:
                case ValdeTra.Mpp.MPPFieldType.MPPBool:
                case ValdeTra.Mpp.MPPFieldType.MPPStatus:
                case ValdeTra.Mpp.MPPFieldType.MPPEarnedValueMethod:
                case ValdeTra.Mpp.MPPFieldType.MPPResourceType:
                case ValdeTra.Mpp.MPPFieldType.MPPWorkContour:
                case ValdeTra.Mpp.MPPFieldType.MPPAccrueType:
                case ValdeTra.Mpp.MPPFieldType.MPPBookingType:
                case ValdeTra.Mpp.MPPFieldType.MPPAccrueAt:
                case ValdeTra.Mpp.MPPFieldType.MPPCostRateTable:
                case ValdeTra.Mpp.MPPFieldType.MPPTaskMode:
                    startItemPickerEditor(this.parentFile, mppDataType, fieldType);
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPXCalendar:
                    this.DisplayNoneAsOption = true;
                    startItemPickerEditor(this.parentFile, mppDataType, fieldType);
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPPSprint:
                case ValdeTra.Mpp.MPPFieldType.MPPBoardColumn:
                case ValdeTra.Mpp.MPPFieldType.MPPOutlineCodeListType:
                    startItemPickerEditor(this.parentFile, mppDataType, fieldType);
                    break;
                case ValdeTra.Mpp.MPPFieldType.MPPTextList:
                    if (fieldType == 49)
                        startComboBoxWithResourcesEditor();
                    else if (ItemList != null)
                        startItemPickerEditor(this.parentFile, mppDataType, this.fieldType);
                    break;
                default:
                    throw new NotImplementedException("data type not supported yet");
            }

        }
       
        [Export("cancelOperation:")]
        public void cancelOperation(NSObject sender)
        {
            AbortEditing();
        }

        public void EndEditing()
        {
            if (IsEditing)
            {
                Window.MakeFirstResponder(Window.ContentView);
            }
        }

        public Action OnAbort;
        bool aborting = false;
        public void AbortEditing()
        {
            OnAbort?.Invoke();
            aborting = true;
            CloseEditor();
            aborting = false;
        }

        private void ClosePopover()
        {
            if(dropDown != null)
            {
                dropDown.ClosePopover();
            }
        }

        public bool NeverCloseEditor = false;
        public void CloseEditor()
        {
            if (NeverCloseEditor)
                return;

            if (IsPlaceHolderShown)
            {
                if (Subviews.Length > 0 && Subviews[0] == exceedingControl)
                {
                    exceedingControl = null;
                }
                while (Subviews.Length > 0)
                {
                    Subviews[0].RemoveFromSuperview();
                }

                placeHolderLabel.Frame = Bounds;
                AddSubview(placeHolderLabel);
            }
			ClosePopover();
			dropDown = null;
			editorType = EditorType.None;
			editorClosed?.Invoke();
		}

        public void EndedEditing(String newValue, bool valid = true)
        {
            if (!aborting)
            {
                if (valid)
                {
                    CloseEditor();

                    if (editingEnded != null)
                    {
                        editingEnded(newValue);
                    }
                }
                else
                {
                   CloseEditor();
                    NSAlert alert = new NSAlert();
                    alert.MessageText = "Value must be between x and y";
                    alert.RunModal();
                }
            }

            if (fieldType == ValdeTra.Mpp.Column.TASK_ACTIVE && newValue.Equals("no", StringComparison.OrdinalIgnoreCase) && this.parentFile.FocusedTask.PercentComplete.ToString() != "0%")
            {
                NSAlert alert = new NSAlert();
                alert.MessageText = MyDocument.GetRibbonText("kInactivate_ProgressError");
                alert.RunModal();
            }
        }

        public static List<string> getStringValuesForEnumerableMPPType(ValdeTra.Mpp.MPPFile parentFile, ValdeTra.Mpp.MPPFieldType mppType, int fieldType = 0)
        {
            switch (mppType)
            {
                case ValdeTra.Mpp.MPPFieldType.MPPAccrueAt:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPAccrueAt, ValdeTra.Mpp.MPPAccrueAtEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPAccrueType:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPAccrueType, ValdeTra.Mpp.AccrueTypeEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPBookingType:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPBookingType, ValdeTra.Mpp.MPPBookingTypeEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPBool:
                    var items = ValdeTra.Mpp.MPPBool.GetList(parentFile);
                    return new List<string> { items[0].ToString(), items[1].ToString() };
                case ValdeTra.Mpp.MPPFieldType.MPPConstraintType:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPConstraintType, ValdeTra.Mpp.ConstraintTypeEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPCostRateTable:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPCostRateTable, ValdeTra.Mpp.MPPCostRateTableEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPEarnedValueMethod:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPEarnedValueMethod, ValdeTra.Mpp.MPPEarnedValueMethodEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPResourceType:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPResourceType, ValdeTra.Mpp.MPPResourceTypeEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPStatus:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPStatus, ValdeTra.Mpp.MPPStatusTypeEnum>(parentFile);
				case ValdeTra.Mpp.MPPFieldType.MPPTaskMode:
					return new List<string> { AppDelegate.lang.HPVDictionary["kTaskMode_Auto"].ToString(), AppDelegate.lang.HPVDictionary["kTaskMode_Manually"].ToString() };
                case ValdeTra.Mpp.MPPFieldType.MPPTaskType:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPTaskType, ValdeTra.Mpp.MPPTaskTypeEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPWorkContour:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPWorkContour, ValdeTra.Mpp.MPPWorkContourEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPPWorkgroup:
                    return getStringValuesForEnumerableMPPType<ValdeTra.Mpp.MPPWorkgroup, ValdeTra.Mpp.MPPWorkgroupEnum>(parentFile);
                case ValdeTra.Mpp.MPPFieldType.MPXCalendar:
                    List<string> baseCalendars = new List<string>();
                    foreach (ValdeTra.Mpp.MPXCalendar baseCalendar in parentFile.BaseCalendars)
                    {
                        baseCalendars.Add(baseCalendar.Name);
                    }
                    return baseCalendars;
                case ValdeTra.Mpp.MPPFieldType.MPPSprint:
                    int currentSprintIndex = -1;
                    if (parentFile.FocusedTask != null)
                    {
                        currentSprintIndex = parentFile.FocusedTask.Sprint.Index;
                    }
                    else
                    {
                        currentSprintIndex = 0;
                    }

                    List<string> availableSprint = new List<string>();
                    for (int i = 0; i < parentFile.Sprints.Count; i++)
                    {
                        ValdeTra.src.mpp.Agile.Sprint sprint = parentFile.Sprints[i];
                        availableSprint.Add(sprint.Title);
                    }
                    return availableSprint;
                case ValdeTra.Mpp.MPPFieldType.MPPBoardColumn:
                    int currentColIndex = -1;
                    if (parentFile.FocusedTask != null)
                    {
                        currentColIndex = parentFile.FocusedTask.BoardStatus.Index;
                    }
                    else
                    {
                        currentColIndex = 0;
                    }
                    List<string> availableBoardColsTitles = new List<string>();

                    for (int i = 0; i < parentFile.BoardColumns.Count; i++)
                    {
                        ValdeTra.src.mpp.Agile.BoardColumn boardCol = parentFile.BoardColumns[i];
                        availableBoardColsTitles.Add(boardCol.Title);
                    }

                    return availableBoardColsTitles;
                case ValdeTra.Mpp.MPPFieldType.MPPOutlineCodeListType:

                    int genericCustomFieldId;
                    if (fieldType == parentFile.RiskManagement.RiskFieldId)
                    {
                        var customField = (ValdeTra.Mpp.CustomField)parentFile.Task_Custom_Fields[fieldType];
                        genericCustomFieldId = 0x0B400000 | (fieldType & 0xFFFF);
                        if (!parentFile.Outline_Code.LookupTables.ContainsKey(genericCustomFieldId))
                            return new List<string>();
                        var riskOptions = new List<string>(parentFile.Outline_Code.LookupTables[genericCustomFieldId]
                            .Select(def => def.Value));
                        riskOptions.Insert(0, "");
                        return riskOptions;
                    }
                    else
                    {
                        ValdeTra.Mpp.CustomField cField = null;
                        if (parentFile.Task_Enterprise_Extra_Fields.ContainsKey(fieldType))
                        {
                            cField = (ValdeTra.Mpp.CustomField)parentFile.Task_Enterprise_Extra_Fields[fieldType];
                        }

                        if (parentFile.Resource_Enterprise_Extra_Fields.ContainsKey(fieldType))
                        {
                            cField = (ValdeTra.Mpp.CustomField)parentFile.Resource_Enterprise_Extra_Fields[fieldType];
                        }
                        

                        if (cField != null)
                        {
                            return cField.GetLookupValues();
                        }
                        else
                        {
                            return new List<String>();
                        }
                    }
                default:
                    throw new NotImplementedException("implementation missing for provided mppType");
            }
        }

        private static List<string> getStringValuesForEnumerableMPPType<MPPEnumType, UnderlayingEnum>(ValdeTra.Mpp.MPPFile parentFile)
        {
            List<String> stringValues = new List<string>();

            // select between constructor which takes file or constructor which does not
            var actionType1 = typeof(MPPEnumType).GetConstructor(new Type[] { typeof(ValdeTra.Mpp.MPPFile), typeof(UnderlayingEnum) });
            var actionType2 = (actionType1 == null) ? typeof(MPPEnumType).GetConstructor(new Type[] { typeof(UnderlayingEnum) }) : null;
            if (actionType1 == null && actionType2 == null)
            {
                throw new ArgumentException("One of the following constructor must exist: " + typeof(MPPEnumType).Name + "(MPPFile parentFile, " + typeof(UnderlayingEnum).Name + " value), or " +
                    typeof(MPPEnumType).Name + "(" + typeof(UnderlayingEnum).Name + " value)");
            }

            foreach (UnderlayingEnum enumValue in Enum.GetValues(typeof(UnderlayingEnum)))
            {
                MPPEnumType field;
                if (actionType1 != null)
                {
                    field = (MPPEnumType)actionType1.Invoke(new object[] { parentFile, enumValue });
                }
                else
                {
                    field = (MPPEnumType)actionType2.Invoke(new object[] { enumValue });
                }
                stringValues.Add(field.ToString());
            }
            return stringValues;
        }

		public class MyPopoverDelegate: NSPopoverDelegate
        {
            public Action didClose;

            public override void DidClose(Foundation.NSNotification notification)
            {
                didClose?.Invoke();
            }
        }

        private delegate bool CheckValueIsValidDelegate(out string err);

        private delegate void FocusCurrentEditorDelegate();
    }
}
