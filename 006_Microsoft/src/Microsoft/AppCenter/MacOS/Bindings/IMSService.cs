/*
 * Empty managed face of the native MSService protocol, wrapped by MSServiceWrapper.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.MacOS.Bindings
{
	[Protocol (Name = "MSService", WrapperType = typeof (MSServiceWrapper))]
	public interface IMSService : INativeObject, IDisposable
	{
	}
}
