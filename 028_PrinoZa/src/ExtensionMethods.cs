/*
 * Gives WebRequest blocking versions of its async-only calls. GetResponse and GetRequestStream
 * wait on the task and rethrow its inner exception. GetResponseStream builds on GetResponse to
 * buffer the whole response body in memory. SetHeader writes a header through a matching
 * HttpWebRequest property when one exists, and otherwise through the Headers collection.
 */
using System;
using System.Net;
using System.IO;
using System.Reflection;

namespace PrinoZa
{
    public static class ExtensionMethods
    {
        public static WebResponse GetResponse(this WebRequest request)
        {
            try
            {
                return request.GetResponseAsync().Result;
            }
            catch (AggregateException ex)
            {
                // Unwraps the AggregateException that .Result wraps around a task fault, so
                // callers catch the original exception type.
                throw ex.InnerException;
            }
        }
        
        public static MemoryStream GetResponseStream(this WebRequest request)
        { 
            using (var response = request.GetResponse())
            {
                using (var responseStream = response.GetResponseStream())
                {
                    MemoryStream memoryStream = new MemoryStream();
                    responseStream.CopyTo(memoryStream);
                    // Rewinds so the caller reads from the first byte; the buffered copy stays
                    // readable after the response and its stream are disposed.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    return memoryStream;
                }
            }
        }
        
        public static Stream GetRequestStream(this WebRequest request)
        {
            try
            {
                return request.GetRequestStreamAsync().Result;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        public static void SetHeader(this WebRequest request, string header, string value)
        {
            var info = typeof(HttpWebRequest).GetTypeInfo();
            // Hyphens are dropped before the lookup, so "Content-Type" finds ContentType.
            var prop = info.GetDeclaredProperty(header.Replace("-", string.Empty));
            if (prop == null)
            {
                request.Headers[header] = value;
            }
            else
            {
                prop.SetValue(request, value, null);
            }
        }

    }
}
