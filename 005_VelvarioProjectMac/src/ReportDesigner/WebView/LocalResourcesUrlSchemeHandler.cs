/*
 * Serves requests for a custom URL scheme from resources embedded in the assembly that defines
 * ReportDesignerController. StartUrlSchemeTask turns the request path into a manifest resource
 * name and picks a MIME type from the file extension. It then answers the WebKit task with a
 * response, the data and a finish call, in that order; any exception fails the task with a
 * resource-unavailable error instead.
 */
using Foundation;
using CylaNex.Core;
using CylaNex.ReportDesigner;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using WebKit;

namespace Velvario.ProjectMac.ReportDesigner.WebView
{
    public sealed class LocalResourcesUrlSchemeHandler : NSObject, IWKUrlSchemeHandler
    {
        private const string LocalResourcesNamespace = "CylaNex.src.ReportDesigner.Web";
        /// <summary>
        /// Keys are lowercase because lookups lowercase the extension first; unknown extensions
        /// fall back to the default entry, text/plain.
        /// </summary>
        private static readonly IDictionary<string, string> MimeTypeByExtension = new Dictionary<string, string>()
        {
            { "default", "text/plain" },
            { "html", "text/html" },
            { "css", "text/css" },
            { "js", "application/javascript" },
            { "ico", "image/x-icon" },
            { "png", "image/png" }
        };

        private static Assembly _ReportDesignerControllerAssembly;
        /// <summary>
        /// Resolved on first access and cached in the static field for later requests.
        /// </summary>
        private static Assembly ReportDesignerControllerAssembly
        {
            get
            {
                if (_ReportDesignerControllerAssembly == null)
                {
                    _ReportDesignerControllerAssembly = Assembly.GetAssembly(typeof(ReportDesignerController));
                }
                return _ReportDesignerControllerAssembly;
            }
        }

        public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
        {
            try
            {
                var uri = urlSchemeTask.Request.Url;
                var stream = GetLocalResourceStream(GetLocalResourcePath(uri));
                var mimeType = GetMimeTypeByExtension(GetExtensionFromUri(uri.LastPathComponent));
                // A missing resource yields a null stream, which throws here and falls into the
                // catch, so the task fails with an error.
                var data = NSData.FromStream(stream);
                // The content length comes from the loaded data; the null argument leaves the text
                // encoding name unset.
                var response = new NSUrlResponse(uri, mimeType, (nint) data.Length, null);

                urlSchemeTask.DidReceiveResponse(response);
                urlSchemeTask.DidReceiveData(data);
                urlSchemeTask.DidFinish();
            }
            catch (System.Exception)
            {
                urlSchemeTask.DidFailWithError(new NSError(NSError.NSUrlErrorDomain, (nint)(long)NSUrlError.ResourceUnavailable));
            }
        }

        /// <summary>
        /// Empty because StartUrlSchemeTask finishes the task before it returns, so nothing is left
        /// running to stop.
        /// </summary>
        public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
        {
        }

        private static string GetLocalResourcePath(Uri uri)
        {
            // Maps a URL path to a manifest resource name, e.g. "/js/app.js" becomes
            // "CylaNex.src.ReportDesigner.Web.js.app.js".
            var resourcesNamespace = uri.LocalPath.Replace('/', '.');
            // A LocalPath without a leading slash still gets the separating dot, so both forms
            // give the same resource name.
            if (!resourcesNamespace.StartsWith("."))
            {
                resourcesNamespace = "." + resourcesNamespace;
            }

            return LocalResourcesNamespace + resourcesNamespace;
        }

        private static Stream GetLocalResourceStream(string localResourcePath)
        {
            var stream = ReportDesignerControllerAssembly.GetManifestResourceStream(localResourcePath);
            if (stream == null)
            {
                return null;
            }

            return new AutoDisposeOnReadStream(stream);
        }

        private static string GetMimeTypeByExtension(string extension)
        {
            // For example "JS" becomes "js" and maps to application/javascript, while "svg" has no
            // entry and gets text/plain.
            if (MimeTypeByExtension.TryGetValue(extension.ToLower(), out var mimeType))
            {
                return mimeType;
            }

            return MimeTypeByExtension["default"];
        }

        private static string GetExtensionFromUri(string uri)
        {
            try
            {
                // Split always yields at least one element, so a name with no dot, like "readme",
                // returns the whole name. A null name throws, and the catch returns an empty
                // string, which maps to the default type.
                var path = uri.Split('.');
                return path[path.Length - 1];
            }
            catch (System.Exception)
            {
                return "";
            }
        }
    }
}
