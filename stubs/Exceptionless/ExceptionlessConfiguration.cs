// Stands in for Exceptionless.ExceptionlessConfiguration of the Exceptionless client: the settings given are kept and read back.
namespace Exceptionless
{
    public class ExceptionlessConfiguration
    {
        public string ServerUrl { get; set; }
        public string ApiKey { get; set; }
        public bool SessionsEnabled { get; set; }
        public string UserIdentity { get; private set; }
        public string Version { get; private set; }
        public string FolderStoragePath { get; private set; }

        public void SetUserIdentity(string identity)
        {
            UserIdentity = identity;
        }

        public void SetVersion(string version)
        {
            Version = version;
        }

        /// <summary>
        /// Only records the path, whereas Exceptionless stores its queued events in that folder.
        /// </summary>
        public void UseFolderStorage(string folder)
        {
            FolderStoragePath = folder;
        }

        public void UseSessions()
        {
            SessionsEnabled = true;
        }
    }
}
