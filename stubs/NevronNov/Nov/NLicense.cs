// Stands in for Nevron.Nov.NLicense and Nevron.Nov.NLicenseManager: the licence given is kept as given; nothing is granted beyond it.
namespace Nevron.Nov
{
    public class NLicense
    {
        public NLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }

        public string LicenseKey { get; private set; }
    }

    public class NLicenseManager
    {
        NLicenseManager()
        {
        }

        public static readonly NLicenseManager Instance = new NLicenseManager();

        public NLicense License { get; private set; }

        public void SetLicense(NLicense license)
        {
            License = license;
        }
    }
}
