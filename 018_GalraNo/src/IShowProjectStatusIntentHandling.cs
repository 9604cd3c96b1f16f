/*
 * Declares the managed side of a native protocol for a show-project-status intent. An implementer
 * resolves the project name and seven boolean parameters named for status fields (duration, finish
 * date, start date, work, cost, remaining duration, percent complete), then handles the intent.
 * Every method reports through a completion callback instead of a return value. The attributes
 * above the interface give each method's selector, parameter types and the block proxy that adapts
 * its callback. They mark every member except the confirm step as required, so the interface
 * carries only the required members.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using Intents;
using CoreFoundation;
using ObjCRuntime;

namespace GalraNo
{
	// The runtime uses the wrapper type named here to present a conforming native object as this
	// interface. The ProtocolMember entries describe the same native methods as the Export
	// selectors below, so the two must be kept in step whenever a method is added, renamed or
	// retyped.
	[Protocol (Name = "ShowProjectStatusIntentHandling", WrapperType = typeof (ShowProjectStatusIntentHandlingWrapper))]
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
	public interface IShowProjectStatusIntentHandling : INativeObject, IDisposable
	{
		// Final step: the implementer builds a ShowProjectStatusIntentResponse, for example with
		// the success factory that takes a value string, and passes it to the completion. The
		// callback must be called to deliver the answer.
		[Export ("handleShowProjectStatus:completion:")]
		void HandleShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V2))] Action<ShowProjectStatusIntentResponse> completion);

		// All seven boolean resolvers share one signature and one block proxy. Each answers with
		// an INBooleanResolutionResult for the intent parameter of the same name.
		[Export ("resolveGetDurationForShowProjectStatus:withCompletion:")]
		void ResolveGetDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetFinishDateForShowProjectStatus:withCompletion:")]
		void ResolveGetFinishDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetStartDateForShowProjectStatus:withCompletion:")]
		void ResolveGetStartDateForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetWorkForShowProjectStatus:withCompletion:")]
		void ResolveGetWorkForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetCostForShowProjectStatus:withCompletion:")]
		void ResolveGetCostForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetRemainingDurationForShowProjectStatus:withCompletion:")]
		void ResolveGetRemainingDurationForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		[Export ("resolveGetPercentCompleteForShowProjectStatus:withCompletion:")]
		void ResolveGetPercentCompleteForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V3))] Action<INBooleanResolutionResult> completion);

		// This is the only string resolver here. Its block proxy is the same one the open-project
		// protocol uses for its project-name resolver, because both complete with an
		// INStringResolutionResult.
		[Export ("resolveProjectNameForShowProjectStatus:withCompletion:")]
		void ResolveProjectNameForShowProjectStatus (ShowProjectStatusIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion);
	}
}
