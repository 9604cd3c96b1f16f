using System;
using Foundation;
using Intents;
using ObjCRuntime;
using GalraNo;

namespace GalraNo
{
	/// <include file="../../docs/api/GalraNo/ShowProjectStatusHandling.xml" path="/Documentation/Docs[@DocId='T:GalraNo.ShowProjectStatusIntentResponseCode']/*" />
	[Native]
	public enum ShowProjectStatusIntentResponseCode : long {
		/// <summary>ShowProjectStatusIntentResponseCode.Unspecified</summary>
		Unspecified = 0,
		
		/// <summary>ShowProjectStatusIntentResponseCode.Ready</summary>
		Ready = 1,
		
		/// <summary>ShowProjectStatusIntentResponseCode.ContinueInApp</summary>
		ContinueInApp = 2,
		
		/// <summary>ShowProjectStatusIntentResponseCode.InProgress</summary>
		InProgress = 3,
		
		/// <summary>ShowProjectStatusIntentResponseCode.Success</summary>
		Success = 4,
		
		/// <summary>ShowProjectStatusIntentResponseCode.Failure</summary>
		Failure = 5,
		
		/// <summary>ShowProjectStatusIntentResponseCode.FailureRequiringAppLaunch</summary>
		FailureRequiringAppLaunch = 6,
		
		/// <summary>ShowProjectStatusIntentResponseCode.NoSelectedField</summary>
		NoSelectedField = 100,
		
		/// <summary>ShowProjectStatusIntentResponseCode.NoOpenProject</summary>
		NoOpenProject = 101,
		
		/// <summary>ShowProjectStatusIntentResponseCode.EmptyMsgForNoResp</summary>
		EmptyMsgForNoResp = 102,
		
	}
	
	/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='T:GalraNo.IShowProjectStatusIntentHandling']/*" />
	[Protocol (Name="ShowProjectStatusIntentHandling", WrapperType = typeof (ShowProjectStatusIntentHandlingWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "HandleShowProjectStatus", Selector = "handleShowProjectStatus:completion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<ShowProjectStatusIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V2) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetDurationForShowProjectStatus", Selector = "resolveGetDurationForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetFinishDateForShowProjectStatus", Selector = "resolveGetFinishDateForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetStartDateForShowProjectStatus", Selector = "resolveGetStartDateForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetWorkForShowProjectStatus", Selector = "resolveGetWorkForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetCostForShowProjectStatus", Selector = "resolveGetCostForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetRemainingDurationForShowProjectStatus", Selector = "resolveGetRemainingDurationForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveGetPercentCompleteForShowProjectStatus", Selector = "resolveGetPercentCompleteForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INBooleanResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V3) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveProjectNameForShowProjectStatus", Selector = "resolveProjectNameForShowProjectStatus:withCompletion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<INStringResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V1) })]
	[ProtocolMember (IsRequired = false, IsProperty = false, IsStatic = false, Name = "ConfirmShowProjectStatus", Selector = "confirmShowProjectStatus:completion:", ParameterType = new Type [] { typeof (ShowProjectStatusIntent), typeof (Action<ShowProjectStatusIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V2) })]
	public interface IShowProjectStatusIntentHandling : INativeObject, IDisposable {

		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.HandleShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{GalraNo.ShowProjectStatusIntentResponse})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("handleShowProjectStatus:completion:")]
		[Preserve (Conditional = true)]
		void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetDurationForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetFinishDateForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetStartDateForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetWorkForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetCostForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetRemainingDurationForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveGetPercentCompleteForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INBooleanResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);


		/// <include file="../../docs/api/GalraNo/IShowProjectStatusIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IShowProjectStatusIntentHandling.ResolveProjectNameForShowProjectStatus(GalraNo.ShowProjectStatusIntent,System.Action{Intents.INStringResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion);

	}
}
