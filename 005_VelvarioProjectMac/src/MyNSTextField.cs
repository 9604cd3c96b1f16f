/*
 * Text-field cell editor for the editable grid that filters the end of editing in the project
 * goals dialog, forwards key releases and can check a predecessor entry. When PredecessorFlag is
 * set, IsValid parses the text against the MPP file and returns a localized message for the first
 * rule that fails.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Drawing;
using RectangleF = CoreGraphics.CGRect;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
namespace Velvario.ProjectMac
{
	[Register("MyNSTextField")]
	public class MyNSTextField : NSTextField
    {
        /// <summary>
        /// IsValid needs this both to parse relations and to pick the message language; without it,
        /// validation is skipped.
        /// </summary>
        public MPPFile _mFile;
        public Action<ushort> OnKeyUp;
        public Action<NSNotification> OnDidEditing;
        public EditableGrid ParentGrid;
        /// <summary>
        /// Compared with a whole-number entry to detect self reference; the default -1 never
        /// matches because only values above -1 are checked.
        /// </summary>
        public int Row = -1;
        public bool PredecessorFlag = false;
		public MyNSTextField()
		{
			Init();
		}

		public MyNSTextField(CGRect frameRect, EditableGrid editableGrid = null, MPPFile file = null) : base (frameRect)
		{
            ParentGrid = editableGrid;
            _mFile = file;
			Init();
		}

		public MyNSTextField(NSCoder coder) : base(coder)
		{
			Init();
		}

		public MyNSTextField(NSObjectFlag t) : base(t)
		{
			Init();
		}

		public MyNSTextField(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Init(); 
		}
             
        void Init()
        {

        }

		public void SetInitialEditorSelection(bool selectText)
		{
			if (this.CurrentEditor != null)
			{
				this.CurrentEditor.SelectedRange = selectText
					? new NSRange(0, StringValue.Length)
					: new NSRange(StringValue.Length, 0);
			}
		}

        /// <summary>
        /// Return (16) always ends editing, and movement 0 ends it only if ShouldEndEditing agrees;
        /// other movements and null notifications are swallowed without calling the base.
        /// </summary>
        public override void DidEndEditing(NSNotification notification)
        {
            if (ParentGrid != null && ParentGrid.IsProjectGoalsDialog)
            {
                if (notification != null)
                {
                    var userinfo = notification.UserInfo["NSTextMovement"];
                    if (userinfo is NSNumber)
                    {
                        if (((NSNumber)userinfo).Int32Value == 16)
                        {
                            EndEditing(notification);
                        }
                        else if (((NSNumber)userinfo).Int32Value == 0 && ShouldEndEditing())
                        {
                            EndEditing(notification);
                        }
                    }
                }
            }
            else
            {
                EndEditing(notification);
            }
        }

        /// <summary>
        /// The rules run in order: nothing parsed gives invalid syntax, extra comma pieces give a
        /// splitting error, and a bare number equal to Row gives self reference. Returns true with
        /// a null message when the flag is off, the text is blank or no file is set.
        /// </summary>
        public bool IsValid(out string errorMsg)
        {
            errorMsg = null;
            if (PredecessorFlag && !string.IsNullOrWhiteSpace(StringValue) && _mFile != null)
            {
                MPPRelationList relations = new MPPRelationList(_mFile, StringValue, null);
                if (relations.Count == 0)
                {

                    errorMsg = new MPPPredecessorsException(MPPPredecessorExceptionType.InvalidSyntax).GetPredecessorExceptionMessage(_mFile.Lang);
                    return false;
                }
                var splitTask = StringValue.Split(",".ToCharArray());
                // The second test holds only with at least two non-comma characters. "1,x" has 2
                // pieces and length 3, so it fails if just one relation parsed; "," has 2 pieces
                // and length 1, so it is let through.
                if (splitTask.Length > relations.Count && splitTask.Length < StringValue.Length)
                {
                    errorMsg = new MPPPredecessorsException(MPPPredecessorExceptionType.SplittingPredecessors).GetPredecessorExceptionMessage(_mFile.Lang);
                    return false;
                }
                int isValid;
                // Example: with Row 5, the text "5" fails, while "5,6" does not parse as an
                // integer and passes this check.
                if (Int32.TryParse(StringValue, out isValid) && isValid > -1 && Row == isValid)
                {
                    errorMsg = new MPPPredecessorsException(MPPPredecessorExceptionType.SelfReference).GetPredecessorExceptionMessage(_mFile.Lang);
                    return false;
                }
            }
            return true;
        }

        private bool ShouldEndEditing()
        {
			// Looser than the combo rule: any non-empty text is accepted, so only an empty value
			// in an unchanged cell keeps editing open.
			return (ParentGrid.PreviousSelectedCell.Row > -1 && !ParentGrid.PreviousSelectedCell.Equals(ParentGrid.NewSelectedCell))
				|| !string.IsNullOrEmpty(StringValue);
		}

        public void EndEditing(NSNotification notification)
        {
            if (OnDidEditing != null)
            {
                OnDidEditing(notification);
            }
            base.DidEndEditing(notification);
        }

        public override void KeyDown(NSEvent theEvent)
        {
            base.KeyDown(theEvent);
        }

        public override void KeyUp(NSEvent theEvent)
        {
            if(OnKeyUp != null)
            {
                    // Every key code, arrows included, goes to OnKeyUp.
                    OnKeyUp(theEvent.KeyCode);
            }
            base.KeyUp(theEvent);
        }
    }
}
