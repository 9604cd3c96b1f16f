using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.Crashes.MacOS.Bindings {
	// @interface MSErrorAttachmentLog : NSObject
	[BaseType (typeof(NSObject))]
	interface MSErrorAttachmentLog {
	    // +(instancetype)attachmentWithBinary:(NSData *)data filename:(NSString *)filename contentType:(NSString *)contentType;
        [Static, Export ("attachmentWithBinary:filename:contentType:")]
        MSErrorAttachmentLog AttachmentWithBinaryData(NSData data, [NullAllowed] string filename, string contentType);

        // +(instancetype)attachmentWithText:(NSString *)text filename:(NSString *)filename;
        [Static, Export ("attachmentWithText:filename:")]
        MSErrorAttachmentLog AttachmentWithText(string text, [NullAllowed] string fileName);
	}
}
