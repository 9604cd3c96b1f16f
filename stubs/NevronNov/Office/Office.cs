// Stands in for the office application framework of Nevron Open Vision (Nevron.Nov.Office, Nevron.Nov.Presentation.Office): the application, the host an integration derives from, its launch settings and the main window state.
using System;
using System.Collections.Generic;
using System.IO;
using Nevron.Nov.Dom;
using Nevron.Nov.Presentation.Office;
using Nevron.Nov.UI;

namespace Nevron.Nov.Office
{
    public interface INOfficeApplicationHost
    {
        bool IsSandboxed { get; }
        bool IsStoreApp { get; }
    }

    public class NOfficeApplication
    {
        public NOfficeApplication()
        {
            Instance = this;
        }

        public NOfficeApplication(INOfficeApplicationHost host) : this()
        {
            Host = host;
        }

        public static NOfficeApplication Instance { get; private set; }

        public INOfficeApplicationHost Host { get; private set; }
        public object MainWindow { get; set; }

        public virtual bool OnMainWindowClosing()
        {
            return true;
        }
    }

    public abstract class NOfficeApplicationHost<TApplication> : INOfficeApplicationHost where TApplication : NOfficeApplication, new()
    {
        public abstract bool IsSandboxed { get; }
        public abstract bool IsStoreApp { get; }
        public abstract bool IsAnotherInstanceRunning { get; }

        public string ServerUri { get; private set; }
        public bool ResourcesFromServer { get; private set; }
        public bool LicensingFromServer { get; private set; }

        public abstract NPromise<INOfficeMainWindow> GetMainWindowAsync();
        public abstract NPromise<NUndefined> OnAfterInitUIAsync();
        protected abstract void StartMessagePump();
        protected abstract void ExitMessagePump();
        protected abstract NPromise<NUndefined> OnStartedAsync();

        protected virtual NIniMap CreateDefaultLaunchSettings()
        {
            return new NIniMap();
        }

        protected void InitServer(string serverBaseUri, bool useServerResources, bool useServerLicensing)
        {
            ServerUri = serverBaseUri;
            ResourcesFromServer = useServerResources;
            LicensingFromServer = useServerLicensing;
        }

        /// <summary>
        /// This stub only writes the message and exception to the debug output through NTrace, and
        /// a fatal error does not stop anything here, unlike the toolkit's host, which shows an
        /// error dialog.
        /// </summary>
        protected virtual void ShowErrorDialog(Exception exception, bool fatal)
        {
            NTrace.WriteException(fatal ? "Fatal error." : "Error.", exception);
        }
    }

    /// <summary>Keys and values of an INI file, section names dropped.</summary>
    public class NIniMap
    {
        public void LoadIniFromStream(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    int separator = line.IndexOf('=');
                    if (line.Length == 0 || line[0] == ';' || line[0] == '#' || line[0] == '[' || separator <= 0)
                        continue;
                    m_Values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        public bool TryGetString(string key, out string value)
        {
            return m_Values.TryGetValue(key, out value);
        }

        public bool TryGetBoolean(string key, out bool value)
        {
            value = false;
            return m_Values.TryGetValue(key, out string text) && bool.TryParse(text, out value);
        }

        readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public abstract class NOfficeMainWindowStateWorkspaceItem : NElement
    {
        public static readonly NSchema NOfficeMainWindowStateWorkspaceItemSchema = NSchema.Create(typeof(NOfficeMainWindowStateWorkspaceItem), null);

        protected abstract void StoreStateCore();
        protected abstract void RestoreStateCore();
    }
}

namespace Nevron.Nov.Presentation.Office
{
    public interface INOfficeMainWindow
    {
        NOfficeMainWidget MainWidget { get; }
    }

    public class NOfficeMainWidget : NWidget
    {
        public NOfficeDocumentView DocumentView { get; } = new NOfficeDocumentView();
    }

    /// <summary>The document view; the stand-in keeps the path of the file it is asked to load.</summary>
    public class NOfficeDocumentView : NWidget
    {
        public string FilePath { get; private set; }

        public NPromise<NUndefined> LoadFromFileAsync(string filePath)
        {
            return NPromise<NUndefined>.Create(promise =>
            {
                FilePath = filePath;
                promise.Fulfill(NUndefined.Instance, 0);
            });
        }
    }
}
