// Stands in for Apple's AppKit framework (layout anchors and constraints, gesture recognizers) on this host: constraints are kept, not solved; a recognizer fires its action when a view's click is sent to it.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4,
		Leading = 5,
		Trailing = 6,
		Width = 7,
		Height = 8,
		CenterX = 9,
		CenterY = 10,
		LastBaseline = 11,
		FirstBaseline = 12,
	}

	public enum NSLayoutRelation : long
	{
		LessThanOrEqual = -1,
		Equal = 0,
		GreaterThanOrEqual = 1,
	}

	[Register ("NSLayoutConstraint", true)]
	public class NSLayoutConstraint : NSObject
	{
		internal NSLayoutConstraint (NSObject firstItem, NSLayoutAttribute firstAttribute, NSLayoutRelation relation, NSObject secondItem, NSLayoutAttribute secondAttribute, nfloat constant)
		{
			FirstItem = firstItem;
			FirstAttribute = firstAttribute;
			Relation = relation;
			SecondItem = secondItem;
			SecondAttribute = secondAttribute;
			Constant = constant;
		}

		public NSObject FirstItem { get; }
		public NSLayoutAttribute FirstAttribute { get; }
		public NSLayoutRelation Relation { get; }
		public NSObject SecondItem { get; }
		public NSLayoutAttribute SecondAttribute { get; }
		public nfloat Constant { get; set; }
		public float Priority { get; set; } = 1000;
		public bool Active { get; set; }

		public static void ActivateConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var constraint in constraints)
				constraint.Active = true;
		}

		public static void DeactivateConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var constraint in constraints)
				constraint.Active = false;
		}
	}

	[Register ("NSLayoutAnchor", true)]
	public class NSLayoutAnchor<AnchorType> : NSObject where AnchorType : NSObject
	{
		internal NSLayoutAnchor (NSView view, NSLayoutAttribute attribute)
		{
			View = view;
			Attribute = attribute;
		}

		internal NSView View { get; }
		internal NSLayoutAttribute Attribute { get; }

		NSLayoutConstraint Make (NSLayoutRelation relation, NSLayoutAnchor<AnchorType> anchor, nfloat constant) =>
			new NSLayoutConstraint (View, Attribute, relation, anchor?.View, anchor?.Attribute ?? NSLayoutAttribute.NoAttribute, constant);

		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor<AnchorType> anchor) => Make (NSLayoutRelation.Equal, anchor, 0);
		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.Equal, anchor, constant);
		public NSLayoutConstraint ConstraintGreaterThanOrEqualTo (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.GreaterThanOrEqual, anchor, constant);
		public NSLayoutConstraint ConstraintLessThanOrEqualTo (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.LessThanOrEqual, anchor, constant);
	}

	[Register ("NSLayoutXAxisAnchor", true)]
	public class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor>
	{
		internal NSLayoutXAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute)
		{
		}
	}

	[Register ("NSLayoutYAxisAnchor", true)]
	public class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor>
	{
		internal NSLayoutYAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute)
		{
		}
	}

	[Register ("NSLayoutDimension", true)]
	public class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
	{
		internal NSLayoutDimension (NSView view, NSLayoutAttribute attribute) : base (view, attribute)
		{
		}

		public NSLayoutConstraint ConstraintEqualTo (nfloat constant) => new NSLayoutConstraint (View, Attribute, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, constant);
		public NSLayoutConstraint ConstraintGreaterThanOrEqualTo (nfloat constant) => new NSLayoutConstraint (View, Attribute, NSLayoutRelation.GreaterThanOrEqual, null, NSLayoutAttribute.NoAttribute, constant);
		public NSLayoutConstraint ConstraintLessThanOrEqualTo (nfloat constant) => new NSLayoutConstraint (View, Attribute, NSLayoutRelation.LessThanOrEqual, null, NSLayoutAttribute.NoAttribute, constant);
	}

	public enum NSGestureRecognizerState : long
	{
		Possible,
		Began,
		Changed,
		Ended,
		Cancelled,
		Failed,
		Recognized = Ended,
	}

	[Register ("NSGestureRecognizer", true)]
	public class NSGestureRecognizer : NSObject
	{
		readonly Action action;

		public NSGestureRecognizer ()
		{
		}

		public NSGestureRecognizer (Action action)
		{
			this.action = action;
		}

		protected internal NSGestureRecognizer (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSView View { get; internal set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSGestureRecognizerState State { get; set; }

		/// <summary>
		/// This always gives the origin, where AppKit gives the location of the current mouse event
		/// in the view.
		/// </summary>
		public virtual CGPoint LocationInView (NSView view) => CGPoint.Empty;

		public virtual void MouseDown (NSEvent mouseEvent)
		{
		}

		public virtual void MouseUp (NSEvent mouseEvent)
		{
		}

		public virtual void MouseDragged (NSEvent mouseEvent)
		{
		}

		/// <summary>
		/// Enabled is not checked, so a disabled recognizer still fires here, where AppKit's does
		/// not; State reads Recognized only while the action runs.
		/// </summary>
		internal void Recognize ()
		{
			State = NSGestureRecognizerState.Recognized;
			action?.Invoke ();
			State = NSGestureRecognizerState.Possible;
		}
	}

	[Register ("NSClickGestureRecognizer", true)]
	public class NSClickGestureRecognizer : NSGestureRecognizer
	{
		public NSClickGestureRecognizer ()
		{
		}

		public NSClickGestureRecognizer (Action action) : base (action)
		{
		}

		protected internal NSClickGestureRecognizer (NativeHandle handle) : base (handle)
		{
		}

		/// <summary>
		/// Recognize never consults this or ButtonMask: each click sent to the recognizer fires it
		/// once, where AppKit waits for the required number of clicks with the given button.
		/// </summary>
		public virtual nint NumberOfClicksRequired { get; set; } = 1;
		public virtual nuint ButtonMask { get; set; } = 1;
	}
}
