/*
 * Answers the web page's requests for the custom scheme it is registered under, using manifest
 * resources embedded in the assembly that holds EnhancedCalendarViewController. Each request's
 * path becomes a resource name, and the last dot-separated part of the file name picks the MIME
 * type. The task then gets one response, the full data and a finish call, all before
 * StartUrlSchemeTask returns. Any exception on the way ends the task with a resource-unavailable
 * error instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Foundation;
using Velvario.EnhancedCalendarView.Web;
using ValdeTra.src.support.Tracking;
using CylaNex.Core;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView.WebView
{
    public class EhnancedCalendarLocalResourcesUrlSchemeHandler : NSObject, IWKUrlSchemeHandler
    {
        private const string LocalResourcesNamespace = "Velvario.EnhancedCalendarView.Web";

        /// <summary>
        /// Cached after the first lookup; the static cache is shared by every handler instance.
        /// </summary>
        private static Assembly _EnhancedCalendarControllerAssembly;
        private static Assembly EnhancedCalendarControllerAssembly
        {
            get
            {
                if (_EnhancedCalendarControllerAssembly == null)
                {
                    _EnhancedCalendarControllerAssembly = Assembly.GetAssembly(typeof(EnhancedCalendarViewController));
                }
                return _EnhancedCalendarControllerAssembly;
            }
        }
        
        /// <summary>
        /// Keys are lowercase extensions, and "default" is the fallback for any other extension.
        /// </summary>
        private static readonly IDictionary<string, string> MimeTypeByExtension = new Dictionary<string, string>
        {
            { "default", "text/plain" },
            { "html", "text/html" }, 
            { "css", "text/css" },
            { "js", "application/javascript" },
            { "ico", "image/x-icon" },
            { "png", "image/png" },
        };
        
        /// <summary>
        /// A missing resource makes GetLocalResourceStream return null, so NSData.FromStream fails;
        /// the catch then fails the task with an error.
        /// </summary>
        public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
        {
            try{
                var url = urlSchemeTask.Request.Url;
                var stream = GetLocalResourceStream(GetLocalResourcePath(url));
                var mimeType = GetMimeTypeByExtension(GetExtensionFromUri(url.LastPathComponent));
                var data = NSData.FromStream(stream);
                // The content length is the size of the fully read data, and no text encoding is
                // given.
                var response = new NSUrlResponse(url, mimeType, (nint)data.Length, null);

                urlSchemeTask.DidReceiveResponse(response);
                urlSchemeTask.DidReceiveData(data);
                urlSchemeTask.DidFinish();
            }
            catch (Exception)
            {
                urlSchemeTask.DidFailWithError(new NSError(NSError.NSUrlErrorDomain, (nint)(long)NSUrlError.ResourceUnavailable));
            }
        }

        /// <summary>
        /// There is nothing to cancel, because StartUrlSchemeTask finishes or fails every task
        /// before it returns.
        /// </summary>
        public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
        {
        }
        
        /// <summary>
        /// Maps a URL path to a manifest resource name by replacing slashes with dots. For example,
        /// "/js/app.js" becomes "Velvario.EnhancedCalendarView.Web.js.app.js".
        /// </summary>
        private static string GetLocalResourcePath(Uri uri)
        {
            var innerPath = uri.LocalPath.Replace('/', '.');

            // Handles paths that don't begin with a slash, so the namespace and the path are
            // always joined by a dot.
            if (!innerPath.StartsWith("."))
            {
                innerPath = $".{innerPath}";
            }

            var localResourceName = $"{LocalResourcesNamespace}{innerPath}";

            return localResourceName;
        }
        
        private static Stream GetLocalResourceStream(string localResourcePath)
        {
            var stream = EnhancedCalendarControllerAssembly.GetManifestResourceStream(localResourcePath);

            if (stream == null)
            {
                // Null marks a missing resource; a found resource is wrapped before being
                // returned.
                return null;
            }

            return new AutoDisposeOnReadStream(stream);
        }
        
        private static string GetMimeTypeByExtension(string extension)
        {
            // Lowercasing makes the lookup case-insensitive, so "PNG" maps to image/png. Unknown
            // extensions get text/plain.
            if (MimeTypeByExtension.TryGetValue(extension.ToLower(), out var mimeType))
                return mimeType;
            
            return MimeTypeByExtension["default"];
        }
        
        private static string GetExtensionFromUri(string uri)
        {
            // Returns the text after the last dot, or the whole name when it has no dot, so
            // "index" ends up as text/plain. A null name falls into the catch and gives an empty
            // extension.
            try
            {
                var splitted = uri.Split('.');
                return splitted[splitted.Length - 1];
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
