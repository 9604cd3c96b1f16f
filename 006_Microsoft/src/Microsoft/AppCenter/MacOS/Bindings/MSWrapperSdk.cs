using System;
using ObjCRuntime;
using Foundation;

namespace Microsoft.AppCenter.MacOS.Bindings
{
	// @interface MSWrapperSdk : NSObject
	[BaseType (typeof(NSObject))]
	interface MSWrapperSdk
	{
		// -(nonnull instancetype)initWithWrapperSdkVersion:(NSString * _Nullable)wrapperSdkVersion wrapperSdkName:(NSString * _Nullable)wrapperSdkName wrapperRuntimeVersion:(NSString * _Nullable)wrapperRuntimeVersion liveUpdateReleaseLabel:(NSString * _Nullable)liveUpdateReleaseLabel liveUpdateDeploymentKey:(NSString * _Nullable)liveUpdateDeploymentKey liveUpdatePackageHash:(NSString * _Nullable)liveUpdatePackageHash;
		[Export ("initWithWrapperSdkVersion:wrapperSdkName:wrapperRuntimeVersion:liveUpdateReleaseLabel:liveUpdateDeploymentKey:liveUpdatePackageHash:")]
		IntPtr Constructor ([NullAllowed] string wrapperSdkVersion, [NullAllowed] string wrapperSdkName, [NullAllowed] string wrapperRuntimeVersion, [NullAllowed] string liveUpdateReleaseLabel, [NullAllowed] string liveUpdateDeploymentKey, [NullAllowed] string liveUpdatePackageHash);

		// -(BOOL)isEqual:(MSWrapperSdk * _Nonnull)wrapperSdk;
		[Export ("isEqual:")]
		bool IsEqual (MSWrapperSdk wrapperSdk);

		// @property (readonly, nonatomic, strong, nullable) NSString * liveUpdateDeploymentKey;
		[NullAllowed, Export ("liveUpdateDeploymentKey")]
		string LiveUpdateDeploymentKey { get; }

		// @property (readonly, nonatomic, strong, nullable) NSString * liveUpdatePackageHash;
		[NullAllowed, Export ("liveUpdatePackageHash")]
		string LiveUpdatePackageHash { get; }

		// @property (readonly, nonatomic, strong, nullable) NSString * liveUpdateReleaseLabel;
		[NullAllowed, Export ("liveUpdateReleaseLabel")]
		string LiveUpdateReleaseLabel { get; }

		// @property (readonly, nonatomic, strong, nullable) NSString * wrapperRuntimeVersion;
		[NullAllowed, Export ("wrapperRuntimeVersion")]
		string WrapperRuntimeVersion { get; }

		// @property (readonly, nonatomic, strong, nullable) NSString * wrapperSdkName;
		[NullAllowed, Export ("wrapperSdkName")]
		string WrapperSdkName { get; }

		// @property (readonly, nonatomic, strong, nullable) NSString * wrapperSdkVersion;
		[NullAllowed, Export ("wrapperSdkVersion")]
		string WrapperSdkVersion { get; }
	}
}
