/*
 * Two source identifiers, one for the client UI and one for the host app.
 */
namespace SolroTro.src.Models.Onboarding
{
    public static class ErixOnboardingSources
    {
        public const string Client = "erix-cp-ui";
        public const string HostApp = "erix-host-app";
    }
}
