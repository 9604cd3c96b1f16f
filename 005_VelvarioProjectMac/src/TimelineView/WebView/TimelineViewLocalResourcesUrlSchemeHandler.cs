/*
 * Serves the timeline web page's files from resources embedded in the assembly that contains
 * TimelineViewController, for the URLs WebKit passes to this scheme handler. Each request's URL
 * path becomes a manifest resource name, and the resource is read whole into NSData. The response,
 * with a MIME type taken from the file extension, is sent and finished inside StartUrlSchemeTask.
 * Any error fails the task with a file-not-found error.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Foundation;
using CylaNex.Core;
using Velvario.Views.Timeline.TimelineView;
using WebKit;

namespace Velvario.ProjectMac.TimelineView.WebView {
    public sealed class TimelineViewLocalResourcesUrlSchemeHandler : NSObject, IWKUrlSchemeHandler {
        private const string LocalResourcesNamespace = "Velvario.Views.Timeline.src.TimelineView.Web";

        private static readonly IDictionary<string, string> MimeTypeByExtension = new Dictionary<string, string> {
            { "default", "text/plain" },
            { "html", "text/html" },
            { "css", "text/css" },
            { "js", "application/javascript" },
            { "ico", "image/x-icon" },
            { "png", "image/png" },
        };

        /// <summary>
        /// Looked up on first use and reused after that.
        /// </summary>
        private static Assembly _TimelineViewControllerAssembly;

        private static Assembly TimelineViewControllerAssembly {
            get {
                if (_TimelineViewControllerAssembly == null) {
                    _TimelineViewControllerAssembly = Assembly.GetAssembly(typeof(TimelineViewController));
                }

                return _TimelineViewControllerAssembly;
            }
        }

        public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask) {
            try {
                var url = urlSchemeTask.Request.Url;
                // If the resource is not found, the stream is null and reading it throws. The
                // catch then fails the task, so the page sees an error for that URL.
                var resourceStream = GetLocalResourceStream(GetLocalResourcePath(url));
                var mimeType = GetMimeTypeByExtension(GetExtensionFromUri(url.LastPathComponent));
                var stream = NSData.FromStream(resourceStream);
                // The content length given to the response is the length of the data just read.
                var urlResponse = new NSUrlResponse(url, mimeType, (nint)stream.Length, null);

                urlSchemeTask.DidReceiveResponse(urlResponse);
                urlSchemeTask.DidReceiveData(stream);
                urlSchemeTask.DidFinish();
            } catch (Exception) {
                urlSchemeTask.DidFailWithError(new NSError(NSError.NSUrlErrorDomain, (nint)(long)NSUrlError.FileDoesNotExist));
            }
        }

        /// <summary>
        /// There is nothing to cancel, because StartUrlSchemeTask finishes or fails each task
        /// before it returns.
        /// </summary>
        public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask) {
        }

        /// <summary>
        /// Example: the path /css/site.css becomes .css.site.css, giving
        /// Velvario.Views.Timeline.src.TimelineView.Web.css.site.css. The leading dot is added only
        /// when the path does not start with a slash.
        /// </summary>
        private static string GetLocalResourcePath(Uri uri) {
            var fileLocalPath = uri.LocalPath.Replace('/', '.');

            if (!fileLocalPath.StartsWith(".")) {
                fileLocalPath = "." + fileLocalPath;
            }

            return $"{LocalResourcesNamespace}{fileLocalPath}";
        }

        private static Stream GetLocalResourceStream(string localResourcePath) {
            var manifestResourceStream = TimelineViewControllerAssembly.GetManifestResourceStream(localResourcePath);

            if (manifestResourceStream == null) {
                return null;
            }

            return new AutoDisposeOnReadStream(manifestResourceStream);
        }

        /// <summary>
        /// The extension is compared in lower case, so PNG matches png. Anything not listed,
        /// including an empty extension, is served as text/plain.
        /// </summary>
        private static string GetMimeTypeByExtension(string extension) {
            if (MimeTypeByExtension.TryGetValue(extension.ToLower(), out var mimeType)) {
                return mimeType;
            }

            return MimeTypeByExtension["default"];
        }

        /// <summary>
        /// Returns the text after the last dot, so index.min.js gives js. A name with no dot comes
        /// back whole and gets the default MIME type unless it equals a key.
        /// </summary>
        private static string GetExtensionFromUri(string uri) {
            try {
                var uriSplitted = uri.Split('.');
                return uriSplitted[uriSplitted.Length - 1];
            } catch (Exception) {
                return "";
            }
        }
    }
}
