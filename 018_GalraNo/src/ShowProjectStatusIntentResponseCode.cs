/*
 * Result codes for a show-project-status response, carried as native longs; the response class
 * casts to and from this type.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Intents;
using CoreFoundation;
using ObjCRuntime;

namespace GalraNo
{
	[Native]
	public enum ShowProjectStatusIntentResponseCode : long
	{
		Unspecified = 0,
		Ready = 1,
		ContinueInApp = 2,
		InProgress = 3,
		Success = 4,
		Failure = 5,
		FailureRequiringAppLaunch = 6,
		NoSelectedField = 100,
		NoOpenProject = 101,
		EmptyMsgForNoResp = 102
	}
}
