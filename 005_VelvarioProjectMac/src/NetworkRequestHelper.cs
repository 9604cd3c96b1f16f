/*
 * Provides shared HttpClient instances and one send routine that retries certain failures, plus
 * helpers that turn failures into telemetry. Callers pass one of the three static clients and a
 * request factory to SendWithPolicyAsync. It rebuilds the request on each attempt and retries two
 * kinds of failure: timeouts the caller did not cause, and errors that Classify and IsRetryable
 * mark as a connection reset or loss. Classify maps an exception to a NetworkFailureCategory,
 * first by socket error code and then by substrings of the exception text. TrackFailure reuses
 * Classify to tag failure events, and TrackNonSuccessStatus records a response's status code with
 * shared fields.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Shared network policy for macOS HTTP calls.
    /// Use this for outbound requests that can intermittently fail with TCP timeout/reset.
    /// </summary>
    internal static class NetworkRequestHelper
    {
        /// <summary>
        /// Timeouts are in seconds and are applied once per client in CreateClient; retry counts
        /// are extra attempts, so a value of 1 allows up to two sends.
        /// </summary>
        public const int DefaultTimeoutSeconds = 12;
        public const int TrackingTimeoutSeconds = 10;
        public const int VersionFetchTimeoutSeconds = 10;
        public const int DefaultMaxRetryCount = 1;
        public const int TrackingMaxRetryCount = 1;
        public const int RetryDelayMilliseconds = 400;

        /// <summary>
        /// Each client is created once, on first use of the class, and is shared by all callers;
        /// its Timeout covers a whole SendAsync call, and when it expires the call fails with
        /// TaskCanceledException.
        /// </summary>
        public static readonly HttpClient GeneralApiClient = CreateClient(DefaultTimeoutSeconds);
        public static readonly HttpClient TrackingApiClient = CreateClient(TrackingTimeoutSeconds);
        public static readonly HttpClient VersionApiClient = CreateClient(VersionFetchTimeoutSeconds);

        private static HttpClient CreateClient(int timeoutSeconds)
        {
            return new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(timeoutSeconds)
            };
        }

        /// <summary>
        /// Sends an HTTP request with the shared policy:
        /// - deterministic timeout already enforced by HttpClient
        /// - retries, after a short delay, for timeouts and transient connection failures only.
        /// </summary>
        public static async Task<HttpResponseMessage> SendWithPolicyAsync(
            HttpClient client,
            Func<HttpRequestMessage> requestFactory,
            int maxRetryCount,
            CancellationToken cancellationToken = default)
        {
            // Holds the failure to rethrow after the loop. It stays null only if the loop never
            // runs, which happens when maxRetryCount is negative, and then the fallback
            // InvalidOperationException is thrown.
            Exception lastException = null;

            // attempt runs from 0 to maxRetryCount inclusive, so maxRetryCount 1 gives attempts 0
            // and 1.
            for (int attempt = 0; attempt <= maxRetryCount; attempt++)
            {
                try
                {
                    // A new request is built on every attempt because HttpClient will not send the
                    // same HttpRequestMessage twice. The request is disposed once SendAsync
                    // finishes, but the returned response belongs to the caller to dispose, and
                    // error status codes come back as responses rather than exceptions.
                    using (var request = requestFactory())
                    {
                        return await client.SendAsync(request, cancellationToken);
                    }
                }
                catch (TaskCanceledException taskCancelled) when (!cancellationToken.IsCancellationRequested)
                {
                    // HttpClient decorates transport stalls/disconnects as Timeout cancellation.
                    // Treat that as a transient transport issue if the caller did not request cancellation.
                    lastException = taskCancelled;
                    // On the last attempt a timeout is not retried; break leaves it in
                    // lastException for the throw below.
                    if (attempt >= maxRetryCount)
                    {
                        break;
                    }

                    // If the caller cancels during this delay, Task.Delay throws and that
                    // cancellation escapes instead of lastException.
                    await Task.Delay(RetryDelayMilliseconds, cancellationToken);
                    continue;
                }
                catch (Exception ex) when (attempt < maxRetryCount && IsRetryable(Classify(ex)))
                {
                    // Reached only when attempts remain and Classify yields ConnectionReset or
                    // ConnectionLost. A caller-cancelled TaskCanceledException classifies as
                    // TcpTimeout and skips this block, as does an HttpRequestException wrapping a
                    // socket TimedOut.
                    lastException = ex;
                    await Task.Delay(RetryDelayMilliseconds, cancellationToken);
                }
                catch (Exception ex)
                {
                    // Every other failure stops the loop at once, including caller cancellation,
                    // non-retryable categories and a retryable one on the final attempt.
                    lastException = ex;
                    break;
                }
            }

            throw lastException ?? new InvalidOperationException("Unknown HTTP failure.");
        }

        /// <summary>
        /// Classifies common transport failures from .NET/Xamarin into buckets suitable for telemetry.
        /// </summary>
        public static NetworkFailureCategory Classify(Exception ex)
        {
            // A null exception yields Unknown, so TrackFailure can pass a null exception without
            // failing here.
            if (ex == null)
            {
                return NetworkFailureCategory.Unknown;
            }

            // Any TaskCanceledException counts as a timeout here, whether HttpClient's Timeout or
            // the caller's token caused it.
            if (ex is TaskCanceledException)
            {
                return NetworkFailureCategory.TcpTimeout;
            }

            if (ex is HttpRequestException httpRequestException
                && httpRequestException.InnerException is SocketException socketException)
            {
                // Socket error codes not listed here fall through to the text checks below.
                switch (socketException.SocketErrorCode)
                {
                    case SocketError.TimedOut:
                        return NetworkFailureCategory.TcpTimeout;
                    case SocketError.ConnectionReset:
                        return NetworkFailureCategory.ConnectionReset;
                    case SocketError.HostUnreachable:
                    case SocketError.NetworkUnreachable:
                        return NetworkFailureCategory.RouteUnreachable;
                    case SocketError.HostNotFound:
                    case SocketError.TryAgain:
                    case SocketError.NoData:
                        return NetworkFailureCategory.DnsFailure;
                }
            }

            // ex.ToString() includes the type name, message, inner exceptions and stack trace, so
            // a match can come from any of them. The checks run in order and the first hit wins;
            // for example, text containing both "dns" and "timed out" yields DnsFailure.
            var lower = ex.ToString().ToLowerInvariant();
            if (lower.Contains("proxy authentication required") || lower.Contains("407"))
            {
                return NetworkFailureCategory.ProxyAuthRequired;
            }
            if (lower.Contains("cannot find host")
                || lower.Contains("name or service not known")
                || lower.Contains("nodename nor servname provided")
                || lower.Contains("dns"))
            {
                return NetworkFailureCategory.DnsFailure;
            }
            // Text that mentions a connection reset is kept out of TlsFailure even if it also says
            // "ssl", so "ssl connection reset by peer" falls through to the ConnectionReset check.
            if (!lower.Contains("connection reset") && (lower.Contains("ssl")
                || lower.Contains("tls")
                || lower.Contains("certificate")
                || lower.Contains("secure connection")
                || lower.Contains("handshake")))
            {
                return NetworkFailureCategory.TlsFailure;
            }
            if (lower.Contains("operation timed out") || lower.Contains("timed out"))
            {
                return NetworkFailureCategory.TcpTimeout;
            }
            if (lower.Contains("connection reset")
                || lower.Contains("broken pipe")
                || lower.Contains("net_io_eof"))
            {
                return NetworkFailureCategory.ConnectionReset;
            }
            if (lower.Contains("network connection was lost") || lower.Contains("connection lost"))
            {
                return NetworkFailureCategory.ConnectionLost;
            }

            return NetworkFailureCategory.Unknown;
        }

        /// <summary>
        /// Timeout, DNS, TLS, proxy, route and Unknown categories are not retryable;
        /// SendWithPolicyAsync retries timeouts only through its separate TaskCanceledException
        /// path.
        /// </summary>
        public static bool IsRetryable(NetworkFailureCategory category)
        {
            return category == NetworkFailureCategory.ConnectionReset
                || category == NetworkFailureCategory.ConnectionLost;
        }

        /// <summary>
        /// Records one network failure and a telemetry exception with shared metadata.
        /// </summary>
        public static void TrackFailure(
            string eventName,
            string url,
            Exception ex,
            int attempt,
            IDictionary<string, string> extraProperties = null)
        {
            try
            {
                var category = Classify(ex);
                // The "o" format gives a round-trip ISO 8601 UTC timestamp; a null url or
                // exception becomes an empty string rather than a missing key.
                var properties = new Dictionary<string, string>
                {
                    ["Category"] = category.ToString(),
                    ["Url"] = url ?? string.Empty,
                    ["Attempt"] = attempt.ToString(),
                    ["Message"] = ex?.Message ?? string.Empty,
                    ["TimestampUtc"] = DateTime.UtcNow.ToString("o")
                };

                if (extraProperties != null)
                {
                    // Extra entries are written by indexer, so a key such as "Attempt" replaces
                    // the built-in value instead of throwing a duplicate-key error; null values
                    // become empty strings.
                    foreach (var entry in extraProperties)
                    {
                        properties[entry.Key] = entry.Value ?? string.Empty;
                    }
                }

                Tracking.TrackEvent(eventName, properties);
                Tracking.TrackError(ex, null);
            }
            catch
            {
                // Telemetry should never crash network calling code.
                try
                {
                    // If the earlier TrackError call was the one that threw, it is tried once more
                    // here; a second failure is swallowed.
                    Tracking.TrackError(ex, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Records non-success HTTP responses with shared fields for API-level tracking.
        /// </summary>
        public static void TrackNonSuccessStatus(
            string eventName,
            string url,
            HttpResponseMessage response,
            IDictionary<string, string> extraProperties = null)
        {
            try
            {
                // response is not null-checked, so a null response throws inside the try and
                // nothing is recorded. The status is stored as its number, so NotFound becomes
                // "404". This method neither checks that the status is a failure nor disposes the
                // response.
                var properties = new Dictionary<string, string>
                {
                    ["Url"] = url ?? string.Empty,
                    ["StatusCode"] = ((int)response.StatusCode).ToString(),
                    ["TimestampUtc"] = DateTime.UtcNow.ToString("o")
                };

                if (extraProperties != null)
                {
                    foreach (var entry in extraProperties)
                    {
                        properties[entry.Key] = entry.Value ?? string.Empty;
                    }
                }

                Tracking.TrackEvent(eventName, properties);
            }
            catch
            {
            }
        }
    }
}
