/*
 * Combines a text field with a stepper pinned to its right edge, both editing one numeric value.
 * The value is a percent, duration, work, units, a StepperModel or a plain number. Assigning Data
 * sets the stepper's range and increment for that type, stores a private clone and shows it as
 * text. When typing ends, or just before a stepper click, the text is parsed back into the same
 * type and reassigned through Data. A stepper click writes its new value into the clone and
 * reassigns it too, so the text and StepperWasChanged stay in step. Init must run, through the
 * frame constructor or AwakeFromNib, before any member that touches the subviews.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.support.Validators;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registered under this name with the Objective-C runtime so nib files can create the control.
	/// </summary>
	[Register("TextFieldWithStepper")]
	public class TextFieldWithStepper:NSControl
	{
		MyNSTextField textField;
		MyStepper stepper;
		bool _editable;
		NSColor _textColor;
		/// <summary>
		/// Read only when a duration is assigned to Data; true lowers the stepper minimum from 0 to
		/// -99999.
		/// </summary>
		public bool negativeDuration = false;
		/// <summary>
		/// When true, end-of-edit handling skips local validation and forwards notifications and
		/// EditingEnded even if the text could not be parsed.
		/// </summary>
		public bool IsInEditableGridCell = false;
		/// <summary>
		/// Raised after typing ends and the text has been parsed, unless parsing or validation
		/// stops it outside a grid cell.
		/// </summary>
		public Action EditingEnded;
		public Action EditingStarted;

		public bool Editable
		{ 
			get
			{ 
				return _editable;
			}
			set
			{ 
				// Turning editing off also disables the stepper and hides the text background.
				_editable = value;
				textField.Editable = _editable;
				stepper.Enabled = _editable;
				textField.DrawsBackground = _editable;
			}
		}

		/// <summary>
		/// Private copy of the last value given to Data; stepper clicks and text parsing mutate or
		/// replace this copy, not the caller's object.
		/// </summary>
		object tempData;

		/// <summary>
		/// Last StepperModel assigned; dataFromString writes parsed text straight into it.
		/// </summary>
		StepperModel currentModel = null;
		public Action<ushort> OnKeyUp;
		public Action<NSNotification> OnDidEditing;

		public override NSFocusRingType FocusRingType
		{
			get
			{
				return base.FocusRingType;
			}
			set
			{
				// Forwarded because the inner text field is what actually takes focus.
				textField.FocusRingType = value;
				base.FocusRingType = value;
			}
		}

		public NSColor TextColor
		{ 
			get
			{
				return _textColor;
			}
			set
			{ 
				_textColor = value;
				textField.TextColor = _textColor;
			}
		}

		public MyNSTextField TextField
		{
			get
			{
				return textField;
			}
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				textField.Enabled = value;
				stepper.Enabled = value;
			}
		}

		public override bool RefusesFirstResponder
		{
			get
			{
				return base.RefusesFirstResponder;
			}
			set
			{
				base.RefusesFirstResponder = value;
				textField.RefusesFirstResponder = value;
			}
		}

		public NSText CurrentEditor
		{
			get
			{
				return textField.CurrentEditor;
			}
		}

		/// <summary>
		/// Each supported type gets its own stepper range, e.g. percent 0–100 in steps of 5, work
		/// 0–999 in steps of 1, units 0–1000000000 in steps of 5.
		/// </summary>
		public object Data
		{
			get
			{
				return tempData;
			}
			set
			{
				// Null clears the stored value only; the stepper, the text and StepperWasChanged
				// are left untouched.
				if (value == null)
				{
					tempData = null;
					return;
				}
				if(value is MPPPercent)
				{
					stepper.MaxValue = 100;
					stepper.MinValue = 0;
					stepper.Increment = 5;
					stepper.DoubleValue = (double)(value as MPPPercent).Percent;
				}
				else if(value is MPPDuration)
				{
					stepper.MaxValue = 99999;
					if(negativeDuration)
						stepper.MinValue = -99999;
					else
						stepper.MinValue = 0;
					stepper.Increment = 1;
					stepper.DoubleValue = (double)(value as MPPDuration).Duration;
				}
				else if(value is MPPWork)
				{
					stepper.MinValue = 0;
					stepper.MaxValue = 999;
					stepper.Increment = 1;
					stepper.DoubleValue = (double)(value as MPPWork).Work;
				}
				else if(value is MPPUnits)
				{
					stepper.MinValue = 0;
					stepper.MaxValue = 1000000000;
					stepper.Increment = 5;
					stepper.DoubleValue = (double)(value as MPPUnits).Percent;
				}
				else if(value is StepperModel)
				{
					StepperModel model = (StepperModel)value;
					currentModel = model;
					stepper.MinValue = model.Min;
					stepper.MaxValue = model.Max;
					stepper.Increment = model.Increment;
					stepper.DoubleValue = model.Value;
				}
				else if(Data.GetType().IsGenericType && Data.GetType().GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					stepper.MinValue = 0;
					stepper.MaxValue = Double.MaxValue;
					stepper.Increment = 1;
					stepper.DoubleValue = Convert.ToDouble(value);
				}
				else
				{ 
					// Unsupported types throw before tempData or the text change.
					throw new ArgumentException("data type not yet suppoted");
				}
				// The text comes from the clone's ToString, e.g. a StepperModel with Value 3 and
				// Suffix "d" shows "3 d".
				tempData = cloneData(value);
				textField.StringValue = tempData.ToString();
				// Raised on every non-null assignment, including those made by stepper clicks and
				// by text parsing.
				StepperWasChanged?.Invoke();
			}
		}

		public override string StringValue
		{
			get
			{
				return textField.StringValue;
			}
			set
			{
				textField.StringValue = value;
			}
		}

		public Action StepperWasChanged;

		/// <summary>
		/// Does not call Init; the nib path builds the subviews in AwakeFromNib instead.
		/// </summary>
		public TextFieldWithStepper(NativeHandle handle) : base (handle)
		{
		}

		public TextFieldWithStepper(CGRect frame) : base(frame)
		{
			Init();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			Init();
		}

		/// <summary>
		/// Runs the validator for the stored type, and the validator's FormatException message
		/// becomes errorMsg. StepperModel and plain numbers have no validator and return false.
		/// tempData must be non-null because GetType is called on it.
		/// </summary>
		public bool IsValid(out string errorMsg)
		{
			errorMsg = null;

			MPPFile parentFile = getParentFileForData(tempData);

			Type dataType = tempData.GetType();
			string stringValue = textField.StringValue;

			try
			{
				// Duration and work text is checked with the duration validator only when it is
				// non-empty and the file's default task mode is manually scheduled; otherwise it
				// passes.
				if (dataType == typeof(MPPDuration) || dataType == typeof(MPPWork))
				{
					if (stringValue != String.Empty)
					{
						if (parentFile.DefaultSettings.DefaultTaskMode.Equals(MPPTaskModeEnum.MANUALLY_SCHEDULED))
						{
							(new DurationValidator(parentFile)).GetValidatedUserInput(stringValue);
						}
					}
					return true;
				}
				else if (dataType == typeof(MPPPercent))
				{
					(new CompleteValidator(parentFile.Lang)).GetValidatedUserInput(stringValue);
					return true;
				}
				else if (dataType == typeof(MPPUnits))
				{
					(new UnitsValidator(parentFile.Lang)).GetValidatedUserInputForWork(stringValue);
					return true;
				}
			}

			catch (FormatException e)
			{
				errorMsg = e.Message;
				return false; 
			}
			return false;
			
		}

		/// <summary>
		/// Raises willActivate before normal mouse handling so the owner can parse typed text
		/// before the stepper changes its value.
		/// </summary>
		class MyStepper:NSStepper
		{
			public Action willActivate;
			public override void MouseDown(NSEvent theEvent)
			{ 
				willActivate?.Invoke();
				base.MouseDown(theEvent);
			}
		}

		public void Init()
		{
			textField = new MyNSTextField(Bounds);
			textField.DrawsBackground = true;
			textField.Bordered = false;
			textField.OnKeyUp = (keyCode) =>
			{
				OnKeyUp?.Invoke(keyCode);
			};

			textField.OnDidEditing = (notification) =>
			{ 
				if(IsInEditableGridCell)
				{
					OnDidEditing?.Invoke(notification);
					return;
				}

				// For movement code 16 the text is validated first, and an invalid entry
				// suppresses OnDidEditing.
				NSObject movement = notification.UserInfo["NSTextMovement"];
				if (movement is NSNumber)
				{
					NSNumber movementCode = (NSNumber)movement;
					if ((movementCode.Int32Value == 16))
					{
						var errorMsg = "";
						if (!IsValid(out errorMsg))
						{
							return;
						}
					}
				}
				if (OnDidEditing != null)
				{
					// An empty percent becomes "0" before the handler runs, so the handler sees a
					// number.
					if (tempData.GetType() == typeof(MPPPercent) && string.IsNullOrWhiteSpace(StringValue))
					{
						StringValue = "0";
					}
					OnDidEditing(notification);
				}
			};

			// A successful parse goes through the Data setter, which re-clones, syncs the stepper
			// and raises StepperWasChanged. A failed parse outside a grid cell ends silently.
			textField.EditingEnded += (object sender, EventArgs e) => {
				MPPFile parentFile = getParentFileForData(tempData);

				var dataObj = dataFromString(textField.StringValue, parentFile, tempData.GetType());
				if (dataObj != null)
				{
					Data = dataObj;
				}
				else
				{
					if (!IsInEditableGridCell)
					{
						return;
					}
				}
				var errorMsg = "";
				if (!IsInEditableGridCell && !IsValid(out errorMsg))
				{
					return;
				}

				EditingEnded?.Invoke();
			};

			textField.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			stepper = new MyStepper();
			stepper.SizeToFit();
			// The stepper keeps its natural width at the right edge over the full height. The text
			// field takes the rest plus 3 points, so the two overlap slightly.
			stepper.Frame = new CGRect(Bounds.Width - stepper.Frame.Width, 0, stepper.Frame.Width, Bounds.Height);
			stepper.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.HeightSizable;
			stepper.ValueWraps = false;

			textField.Frame = new CGRect(0, 0, Bounds.Width - stepper.Frame.Width + 3, Bounds.Height); 
			AddSubview(textField);
			AddSubview(stepper);

			// Typed text is adopted before the click is applied, so stepping starts from it, e.g.
			// typing 40 into a percent and stepping up gives 45.
			stepper.willActivate += () =>
			{
				if (tempData == null)
				{
					return;
				}

				MPPFile parentFile = getParentFileForData(tempData);

				var dataObj = dataFromString(textField.StringValue, parentFile, tempData.GetType());
				if (dataObj != null)
				{
					Data = dataObj;
				}
			};

			// Copies the stepper value into tempData by type. Durations are rebuilt rather than
			// mutated, and plain numbers are replaced by the double. Reassigning Data then
			// refreshes the text.
			stepper.Activated += (object sender, EventArgs e) =>
			{ 
				Console.WriteLine("Stepper activated in textfield with stepper");
				if(Data is MPPPercent)
				{ 
					((MPPPercent)tempData).Percent = (decimal)stepper.DoubleValue;
				}
				else if(Data is MPPDuration)
				{
					tempData = new MPPDuration(((MPPDuration)Data).ParentFile, (decimal)stepper.DoubleValue, ((MPPDuration)Data).Type, false , false);
				}
				else if(Data is MPPWork)
				{
					((MPPWork)tempData).Work = (decimal)stepper.DoubleValue;
				}
				else if(Data is MPPUnits)
				{
					((MPPUnits)tempData).Percent = (decimal)stepper.DoubleValue;
				}
				else if(Data is StepperModel)
				{
					((StepperModel)tempData).Value = stepper.DoubleValue;
				}
				else
				{
					tempData = stepper.DoubleValue;
				}
				Data = tempData;
			};
		}

		public override bool BecomeFirstResponder()
		{
			return textField.BecomeFirstResponder();
		}

		public override void MouseDown(NSEvent theEvent)
		{
			Console.WriteLine("MouseDown in textfiedwithstepper");

			base.MouseDown(theEvent);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			Console.WriteLine("MouseUp in textfiedwithstepper");

			base.MouseUp(theEvent);
		}

		/// <summary>
		/// Generic numeric value with bounds, increment and a display suffix; Min defaults to 0 and
		/// Max to double.MaxValue.
		/// </summary>
		public class StepperModel:ICloneable
		{
			public double Min{ get; set;}
			public double Max { get; set; } = Double.MaxValue;
			public double Increment { get; set; }
			public double Value{ get; set;}
			public string Suffix {get; set;} = "";
			public bool SpaceBeforeSuffix{ get; set; } = true;

			public object Clone()
			{
				return new StepperModel(){ Min = Min, Max = Max, Increment = Increment, Value = Value, Suffix = Suffix, SpaceBeforeSuffix = SpaceBeforeSuffix };
			}

			public override string ToString()
			{
				// E.g. Value 2.5 with Suffix "h" gives "2.5 h", or "2.5h" when SpaceBeforeSuffix
				// is false; the number is formatted in the current culture.
				return Value.ToString() + (SpaceBeforeSuffix ? " " : "") + Suffix;
			}
		}

		/// <summary>
		/// Copies each MPP type into a new object with the same parent file; units are copied
		/// through the string form of their percent.
		/// </summary>
		private object cloneData(object value)
		{
			if(value is MPPPercent)
				return new MPPPercent((value as MPPPercent).ParentFile, (value as MPPPercent).Percent);
			else if(value is MPPDuration)
				return new MPPDuration((value as MPPDuration).ParentFile, value as MPPDuration);
			else if(value is MPPWork)
				return new MPPWork((value as MPPWork).ParentFile, (value as MPPWork).Work);
			else if(value is MPPUnits)
				return new MPPUnits((value as MPPUnits).ParentFile, (value as MPPUnits).Percent.ToString());
			else if(value is StepperModel)
				return ((StepperModel)value).Clone();
			else if(Data.GetType().IsGenericType && Data.GetType().GetGenericTypeDefinition() == typeof(Nullable<>))
				return value;
			else
				throw new ArgumentException(@"Data type not supported");
		}

		/// <summary>
		/// A zero result is kept only when the trimmed text starts with "0" (for percent it must be
		/// exactly "0"); otherwise null signals that the text could not be parsed.
		/// </summary>
		private object dataFromString(String text, MPPFile parentFile, Type dataType)
		{
			try
			{
				if(dataType == typeof(MPPDuration))
				{
					if (text != String.Empty)
					{
						if (parentFile.DefaultSettings.DefaultTaskMode.Equals(MPPTaskModeEnum.MANUALLY_SCHEDULED))
						{
							(new DurationValidator(parentFile)).GetValidatedUserInput(text);
						}
					}
					MPPDuration data = new MPPDuration(parentFile, text);
					// Needs tempData to be a duration; when it is in milliseconds, the text is
					// parsed again as milliseconds.
					if((tempData as MPPDuration).Type == TimeUnitsEnum.Milliseconds)
					{
						data = new MPPDuration(parentFile, text, isMilliseconds:true);
					}
					if (data.Duration == decimal.Zero && !text.Trim().StartsWith("0"))
						return null;
					return data;
				}
				else if(dataType == typeof(MPPPercent))
				{
					MPPPercent data = new MPPPercent(parentFile, text);
					if (data.Percent == decimal.Zero && text.Trim() != "0")
						return null;
					return data;
				}
				else if(dataType == typeof(MPPWork))
				{
					MPPWork data = new MPPWork(parentFile, text);
					if (data.Work == decimal.Zero && !text.Trim().StartsWith("0"))
						return null;
					return data;
				}
				else if(dataType == typeof(MPPUnits))
				{
					MPPUnits data = new MPPUnits(parentFile, text);
					if (data.Percent == decimal.Zero && !text.Trim().StartsWith("0"))
						return null;
					return data;
				}
				else if(currentModel != null)
				{
					// Mutates the stored model itself; the Data setter later clones it.
					currentModel.Value = Convert.ToDouble(text);
					return currentModel;
				}
				else
				{ 
					return Convert.ToDouble(text);
				}
			}
			catch (Exception)
			{
				// Any failure, including a validator's FormatException, yields null, so callers
				// treat the text as unparseable.
				return null;
			}
		}

		/// <summary>
		/// Matches the type on Data, which is the same object as tempData, and returns null for
		/// StepperModel and plain numbers.
		/// </summary>
		private MPPFile getParentFileForData(object data)
		{ 
			if(Data is MPPPercent)
			{
				return (data as MPPPercent).ParentFile;
			}
			else if(Data is MPPDuration)
			{
				return (data as MPPDuration).ParentFile;
			}
			else if(Data is MPPWork)
			{
				return (data as MPPWork).ParentFile;
			}
			else if(Data is MPPUnits)
			{
				return (data as MPPUnits).ParentFile;
			}
			else
				return null;
		}
	}
}
