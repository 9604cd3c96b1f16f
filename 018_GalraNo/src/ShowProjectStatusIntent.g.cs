using System;
using System.ComponentModel;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using ApiDefinition;

namespace GalraNo {
	[Register ("ShowProjectStatusIntent", true)]
	public class ShowProjectStatusIntent : global::Intents.INIntent {
		const string selGetCost = "getCost";
		static readonly IntPtr selGetCostHandle = Selector.GetHandle ("getCost");
		const string selGetDuration = "getDuration";
		static readonly IntPtr selGetDurationHandle = Selector.GetHandle ("getDuration");
		const string selGetFinishDate = "getFinishDate";
		static readonly IntPtr selGetFinishDateHandle = Selector.GetHandle ("getFinishDate");
		const string selGetPercentComplete = "getPercentComplete";
		static readonly IntPtr selGetPercentCompleteHandle = Selector.GetHandle ("getPercentComplete");
		const string selGetRemainingDuration = "getRemainingDuration";
		static readonly IntPtr selGetRemainingDurationHandle = Selector.GetHandle ("getRemainingDuration");
		const string selGetStartDate = "getStartDate";
		static readonly IntPtr selGetStartDateHandle = Selector.GetHandle ("getStartDate");
		const string selGetWork = "getWork";
		static readonly IntPtr selGetWorkHandle = Selector.GetHandle ("getWork");
		const string selProjectName = "projectName";
		static readonly IntPtr selProjectNameHandle = Selector.GetHandle ("projectName");
		const string selSetGetCost_ = "setGetCost:";
		static readonly IntPtr selSetGetCost_Handle = Selector.GetHandle ("setGetCost:");
		const string selSetGetDuration_ = "setGetDuration:";
		static readonly IntPtr selSetGetDuration_Handle = Selector.GetHandle ("setGetDuration:");
		const string selSetGetFinishDate_ = "setGetFinishDate:";
		static readonly IntPtr selSetGetFinishDate_Handle = Selector.GetHandle ("setGetFinishDate:");
		const string selSetGetPercentComplete_ = "setGetPercentComplete:";
		static readonly IntPtr selSetGetPercentComplete_Handle = Selector.GetHandle ("setGetPercentComplete:");
		const string selSetGetRemainingDuration_ = "setGetRemainingDuration:";
		static readonly IntPtr selSetGetRemainingDuration_Handle = Selector.GetHandle ("setGetRemainingDuration:");
		const string selSetGetStartDate_ = "setGetStartDate:";
		static readonly IntPtr selSetGetStartDate_Handle = Selector.GetHandle ("setGetStartDate:");
		const string selSetGetWork_ = "setGetWork:";
		static readonly IntPtr selSetGetWork_Handle = Selector.GetHandle ("setGetWork:");
		const string selSetProjectName_ = "setProjectName:";
		static readonly IntPtr selSetProjectName_Handle = Selector.GetHandle ("setProjectName:");

		static readonly IntPtr class_ptr = Class.GetHandle ("ShowProjectStatusIntent");

		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public ShowProjectStatusIntent () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public ShowProjectStatusIntent (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected ShowProjectStatusIntent (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal ShowProjectStatusIntent (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		public virtual NSNumber GetCost {
			[Export ("getCost", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetCostHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetCostHandle));
				}
				return ret;
			}
			[Export ("setGetCost:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetCost_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetCost_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetDuration {
			[Export ("getDuration", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetDurationHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetDurationHandle));
				}
				return ret;
			}
			[Export ("setGetDuration:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetDuration_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetDuration_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetFinishDate {
			[Export ("getFinishDate", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetFinishDateHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetFinishDateHandle));
				}
				return ret;
			}
			[Export ("setGetFinishDate:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetFinishDate_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetFinishDate_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetPercentComplete {
			[Export ("getPercentComplete", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetPercentCompleteHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetPercentCompleteHandle));
				}
				return ret;
			}
			[Export ("setGetPercentComplete:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetPercentComplete_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetPercentComplete_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetRemainingDuration {
			[Export ("getRemainingDuration", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetRemainingDurationHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetRemainingDurationHandle));
				}
				return ret;
			}
			[Export ("setGetRemainingDuration:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetRemainingDuration_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetRemainingDuration_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetStartDate {
			[Export ("getStartDate", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetStartDateHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetStartDateHandle));
				}
				return ret;
			}
			[Export ("setGetStartDate:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetStartDate_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetStartDate_Handle, value__handle__);
				}
			}
		}

		public virtual NSNumber GetWork {
			[Export ("getWork", ArgumentSemantic.Copy)]
			get {
				NSNumber ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSend (Handle, selGetWorkHandle));
				} else {
					ret = Runtime.GetNSObject<NSNumber> (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selGetWorkHandle));
				}
				return ret;
			}
			[Export ("setGetWork:", ArgumentSemantic.Copy)]
			set {
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetGetWork_Handle, value__handle__);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetGetWork_Handle, value__handle__);
				}
			}
		}

		public virtual string ProjectName {
			[Export ("projectName")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (Messaging.IntPtr_objc_msgSend (Handle, selProjectNameHandle));
				} else {
					return CFString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, selProjectNameHandle));
				}
			}
			[Export ("setProjectName:")]
			set {
				var nsvalue = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (Handle, selSetProjectName_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle, selSetProjectName_Handle, nsvalue);
				}
				CFString.ReleaseNative (nsvalue);
			}
		}
	}
}
