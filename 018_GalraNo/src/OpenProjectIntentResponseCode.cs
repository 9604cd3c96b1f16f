/*
 * Result codes for an open-project response, carried as native longs; 0–6 form the common range
 * and 100–102 are app-specific codes.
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
	public enum OpenProjectIntentResponseCode : long
	{
		Unspecified = 0,
		Ready = 1,
		ContinueInApp = 2,
		InProgress = 3,
		Success = 4,
		Failure = 5,
		FailureRequiringAppLaunch = 6,
		ToManyAttempts = 100,
		EmptyMsgForNoResp = 101,
		ErrorWhileOpeningFile = 102
	}
}
