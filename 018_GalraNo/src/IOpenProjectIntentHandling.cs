/*
 * Declares the managed side of a native protocol for handling an open-project intent. An
 * implementer resolves the project name and then handles the intent, and each step answers by
 * invoking the completion callback it was given rather than by returning a value. The attributes
 * mark both methods as required and list a confirm step as optional, so the interface itself
 * carries only the two required members.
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
	[Protocol (Name = "OpenProjectIntentHandling", WrapperType = typeof (OpenProjectIntentHandlingWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "HandleOpenProject", Selector = "handleOpenProject:completion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<OpenProjectIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V0) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveProjectNameForOpenProject", Selector = "resolveProjectNameForOpenProject:withCompletion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<INStringResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V1) })]
	[ProtocolMember (IsRequired = false, IsProperty = false, IsStatic = false, Name = "ConfirmOpenProject", Selector = "confirmOpenProject:completion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<OpenProjectIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V0) })]
	public interface IOpenProjectIntentHandling : INativeObject, IDisposable
	{
		// The selector must match the native protocol exactly. The block proxy adapts the native
		// completion block, so calling the Action delivers the response object back to the caller.
		[Export ("handleOpenProject:completion:")]
		void HandleOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion);

		[Export ("resolveProjectNameForOpenProject:withCompletion:")]
		void ResolveProjectNameForOpenProject (OpenProjectIntent intent, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion);
	}
}
