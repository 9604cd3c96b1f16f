using System;
using Foundation;
using Intents;
using ObjCRuntime;
using GalraNo;

namespace GalraNo
{
	/// <include file="../../docs/api/GalraNo/OpenProjectHandling.xml" path="/Documentation/Docs[@DocId='T:GalraNo.OpenProjectIntentResponseCode']/*" />
	[Native]
	public enum OpenProjectIntentResponseCode : long {
		/// <summary>OpenProjectIntentResponseCode.Unspecified</summary>
		Unspecified = 0,
		
		/// <summary>OpenProjectIntentResponseCode.Ready</summary>
		Ready = 1,
		
		/// <summary>OpenProjectIntentResponseCode.ContinueInApp</summary>
		ContinueInApp = 2,
		
		/// <summary>OpenProjectIntentResponseCode.InProgress</summary>
		InProgress = 3,
		
		/// <summary>OpenProjectIntentResponseCode.Success</summary>
		Success = 4,
		
		/// <summary>OpenProjectIntentResponseCode.Failure</summary>
		Failure = 5,
		
		/// <summary>OpenProjectIntentResponseCode.FailureRequiringAppLaunch</summary>
		FailureRequiringAppLaunch = 6,
		
		/// <summary>OpenProjectIntentResponseCode.ToManyAttempts</summary>
		ToManyAttempts = 100,
		
		/// <summary>OpenProjectIntentResponseCode.EmptyMsgForNoResp</summary>
		EmptyMsgForNoResp = 101,
		
		/// <summary>OpenProjectIntentResponseCode.ErrorWhileOpeningFile</summary>
		ErrorWhileOpeningFile = 102,
		
	}
	
	/// <include file="../../docs/api/GalraNo/IOpenProjectIntentHandling.xml" path="/Documentation/Docs[@DocId='T:GalraNo.IOpenProjectIntentHandling']/*" />
	[Protocol (Name="OpenProjectIntentHandling", WrapperType = typeof (OpenProjectIntentHandlingWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "HandleOpenProject", Selector = "handleOpenProject:completion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<OpenProjectIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V0) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ResolveProjectNameForOpenProject", Selector = "resolveProjectNameForOpenProject:withCompletion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<INStringResolutionResult>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V1) })]
	[ProtocolMember (IsRequired = false, IsProperty = false, IsStatic = false, Name = "ConfirmOpenProject", Selector = "confirmOpenProject:completion:", ParameterType = new Type [] { typeof (OpenProjectIntent), typeof (Action<OpenProjectIntentResponse>) }, ParameterByRef = new bool [] { false, false }, ParameterBlockProxy = new Type [] { null, typeof (ObjCRuntime.Trampolines.NIDActionArity1V0) })]
	public interface IOpenProjectIntentHandling : INativeObject, IDisposable {

		/// <include file="../../docs/api/GalraNo/IOpenProjectIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IOpenProjectIntentHandling.HandleOpenProject(GalraNo.OpenProjectIntent,System.Action{GalraNo.OpenProjectIntentResponse})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("handleOpenProject:completion:")]
		[Preserve (Conditional = true)]
		void HandleOpenProject (OpenProjectIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V0))] Action<OpenProjectIntentResponse> completion);


		/// <include file="../../docs/api/GalraNo/IOpenProjectIntentHandling.xml" path="/Documentation/Docs[@DocId='M:GalraNo.IOpenProjectIntentHandling.ResolveProjectNameForOpenProject(GalraNo.OpenProjectIntent,System.Action{Intents.INStringResolutionResult})']/*" />
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("resolveProjectNameForOpenProject:withCompletion:")]
		[Preserve (Conditional = true)]
		void ResolveProjectNameForOpenProject (OpenProjectIntent intent, [BlockProxy (typeof(ObjCRuntime.Trampolines.NIDActionArity1V1))] Action<INStringResolutionResult> completion);

	}
}
