/*
 * Serves the report page's files to WebKit for a custom URL scheme, reading them from resources
 * embedded in the assembly that holds AiStatusReportViewController. Each request path is mapped to
 * a manifest resource name, and the resource is read into NSData. The task then gets a response
 * whose MIME type comes from the file extension, followed by the data and completion. Stopping a
 * task does nothing, because every task is answered fully within the start call.
 */
using System.IO;
using System.Reflection;
using Foundation;
using WebKit;
using Velvario.Views.AiStatusReport;
using System.Collections.Generic;

namespace Velvario.ProjectMac.PVScreens.AiStatusReport
{
    public sealed class AiStatusReportResourceHandler : NSObject, IWKUrlSchemeHandler
    {
        private const string ResourceNamespace = "Velvario.Views.AiStatusReport.Web";
        private static readonly Assembly Assembly = typeof(AiStatusReportViewController).Assembly;

        static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            ["html"] = "text/html",
            ["css"] = "text/css",
            ["js"] = "application/javascript",
            ["png"] = "image/png",
            ["svg"] = "image/svg+xml",
            ["ico"] = "image/x-icon",
            ["json"] = "application/json",
            ["woff"] = "font/woff",
            ["woff2"] = "font/woff2"
        };

        public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask task)
        {
            // Path segments become dots to match manifest resource naming: "/css/app.css" turns
            // into "css.app.css", and then into "Velvario.Views.AiStatusReport.Web.css.app.css".
            // The root path "/" trims to empty.
            var resourceName = task.Request.Url.RelativePath.Trim('/').Replace('/', '.');
            if (string.IsNullOrEmpty(resourceName))
            {
                resourceName = "index.html";
            }

            var assemblyResource = $"{ResourceNamespace}.{resourceName}";
            using (var stream = Assembly.GetManifestResourceStream(assemblyResource))
            {
                if (stream == null)
                {
                    // A missing resource fails the task with a file-not-found error.
                    task.DidFailWithError(new NSError(NSError.NSUrlErrorDomain, (nint)(long)NSUrlError.FileDoesNotExist));
                    return;
                }

                using (var data = NSData.FromStream(stream))
                {
                    var extension = Path.GetExtension(resourceName).TrimStart('.');
                    // The lookup is case-sensitive, so "PNG" falls back to text/plain, as does a
                    // name with no extension.
                    var mimeType = MimeTypes.GetValueOrDefault(extension, "text/plain");
                    var response = new NSUrlResponse(task.Request.Url, mimeType, (nint)data.Length, null);

                    // WebKit expects this order on a scheme task: response first, then data, then
                    // finish.
                    task.DidReceiveResponse(response);
                    task.DidReceiveData(data);
                    task.DidFinish();
                }
            }
        }

        public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask task) { }
    }
}
