/*
 * Categories for classifying network failures; Unknown comes first, so it is the zero default.
 */
namespace Velvario.ProjectMac
{
    internal enum NetworkFailureCategory
    {
        Unknown,
        DnsFailure,
        TlsFailure,
        ProxyAuthRequired,
        TcpTimeout,
        ConnectionReset,
        ConnectionLost,
        RouteUnreachable
    }
}
