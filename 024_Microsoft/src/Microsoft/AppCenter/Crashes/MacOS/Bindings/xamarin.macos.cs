using Foundation;
using ObjCRuntime;

namespace Microsoft.AppCenter.Crashes.MacOS.Bindings
{
    // @inteface MSCrashesDelegate
    [BaseType(typeof(NSObject), BackwardsCompatibleCodeGeneration=false)]
    [Model]
    [Protocol]
    interface MSCrashesDelegate
    {
        /*
        * @required
        /// Return the custom crash metadata you want to send along with a crash report
        - (NSArray<MSErrorAttachmentLog *> *)attachmentsWithCrashes:(MSCrashes *)crashes forErrorReport:(MSErrorReport *)errorReport;
        */
        [Export("attachmentsWithCrashes:forErrorReport:")]
        NSArray AttachmentsWithCrashes(MSCrashes crashes, MSErrorReport msReport);

        /**
         * @optional
         * Called after processing a crash report
         *
         * @param crashes an instance of crashes
         * @param errorReport the error report that we processed, if there are no errors this is nil
         * @param error the error causing the failure, if there are no errors this is nil
         */
        [NoDefaultValue]
        [Export("crashes:didFailSendingErrorReport:withError:")]
        void CrashesDidFailSendingErrorReport(MSCrashes crashes, MSErrorReport msReport, NSError error);

        /**
         * @optional
         * Called after processing a crash report and successfully send it to server.
         *
         * @param crashes an instance of crashes
         * @param errorReport the error report that we processed, if there are no errors this is nil
         */
        [NoDefaultValue]
        [Export("crashes:didSucceedSendingErrorReport:")]
        void CrashesDidSucceedSendingErrorReport(MSCrashes crashes, MSErrorReport msReport);

        /**
         * @optional
         * Called before processing crash report
         *
         * @return whether App Center should process pending crash reports or not.
         */
        [DefaultValue(true)]
        [Export("crashes:shouldProcessErrorReport:")]
        bool CrashesShouldProcessErrorReport(MSCrashes crashes, MSErrorReport msReport);

        /**
         * @optional
         * @param crashes an instance of crashes
         */
        // -(void)crashes:(MSCrashes *)crashes willSendErrorReport:(MSErrorReport*)errorReport;
        [NoDefaultValue]
        [Export ("crashes:willSendErrorReport:")]
        void CrashesWillSendErrorReport (MSCrashes crashes, MSErrorReport msReport);
    }

    // @inteface MSCrashHandlerSetupDelegate
    [BaseType(typeof(NSObject), BackwardsCompatibleCodeGeneration=false)]
    [Model]
    [Protocol]
    interface MSCrashHandlerSetupDelegate
    {
        /*
         * @optional
         * Called before MSC_CrashReporter initializes crash reporter and its signal handler
         */
        [NoDefaultValue]
        [Export("willSetUpCrashHandlers")]
        void WillSetUpCrashHandlers();

        /*
         * @optional
         * Called after MSC_CrashReporter initializes crash reporter and its signal handler
         */
        [NoDefaultValue]
        [Export("didSetUpCrashHandlers")]
        void DidSetUpCrashHandlers();

        /*
         * @optional
         * Set whether MSCrashes should enable uncaught exception handler or not. By default, the handler will be enabled.
         *
         * @return A BOOL indicating whether SDK should enable its uncaught exception handler.
         */
        [DefaultValue(true)]
        [Export("shouldEnableUncaughtExceptionHandler")]
        bool ShouldEnableUncaughtExceptionHandler();
    }
}
