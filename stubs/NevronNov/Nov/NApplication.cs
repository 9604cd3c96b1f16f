// Stands in for Nevron.Nov.NApplication: the toolkit's application object, its settings, installed services, theme and desktop.
using System;
using System.Threading;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov
{
    public sealed class NApplication
    {
        NApplication()
        {
        }

        public static readonly NApplication Instance = new NApplication();

        public static readonly NPaintCacheSettings PaintCacheSettings = new NPaintCacheSettings();
        public static bool EnableMultiThreadedPainting = true;
        public static bool EnableSystemFonts = true;
        public static bool GpuRenderingEnabled;
        public static bool SystemFontsEnabled
        {
            get { return EnableSystemFonts; }
            set { EnableSystemFonts = value; }
        }
        public static bool EnablePaintCache
        {
            get { return PaintCacheSettings.Enabled; }
            set { PaintCacheSettings.Enabled = value; }
        }
        public static bool EnableMultithreadedPainting
        {
            get { return EnableMultiThreadedPainting; }
            set { EnableMultiThreadedPainting = value; }
        }

        public static readonly NDesktop Desktop = new NDesktop();
        public static NTheme CurrentTheme { get; private set; }
        public static bool Installed { get; private set; }
        public static ENProductGroup ProductGroup { get; private set; }
        public static YKhb ApplicationKind { get; private set; }
        public static ENIntegrationPlatform IntegrationPlatform { get; private set; }
        public static readonly NList<NModule> Modules = new NList<NModule>();

        internal static Kphb s_Installer;
        internal static NImageService jMhb = new NImageService();
        internal static NPaintSettings Ynhb = new NPaintSettings();
        internal static object xnhb = new object();
        internal static bool lOhb = false;
        internal static bool vMhb
        {
            get { return PaintCacheSettings.Enabled; }
        }

        static SynchronizationContext s_Context;

        public static void ApplyTheme(NTheme theme)
        {
            // ApplyTheme only stores the theme in CurrentTheme and restyles nothing on the desktop
            // or its windows, unlike the toolkit, which applies the theme to its UI.
            CurrentTheme = theme;
        }

        public static T CreateChildWindow<T>() where T : NChildWindow, new()
        {
            T window = new T();
            Desktop.Windows.Add(window);
            return window;
        }

        public static void BeginInvoke(Function function, int delay)
        {
            SynchronizationContext context = s_Context ?? SynchronizationContext.Current;
            // When a synchronization context is found, the function is posted at once and delay is
            // not used; only the timer branch waits delay milliseconds, unlike the toolkit, which
            // waits the delay in both cases.
            if (context == null)
                new Timer(_ => function(), null, delay, Timeout.Infinite);
            else
                context.Post(_ => function(), null);
        }

        public NImageData EncodeRaster(NRaster raster, NImageFormat format, NImageEncoderSettings settings, ENCodecPreference preference)
        {
            return jMhb.EncodeRaster(raster, format, settings, preference);
        }

        public abstract class Kphb
        {
            internal Kphb(YKhb applicationKind)
            {
                m_ApplicationKind = applicationKind;
            }

            internal abstract ENIntegrationPlatform Ch();
            internal abstract MMjd bh();
            internal abstract UAS Ah();
            internal abstract NImageService YG();
            internal abstract IxId xG();
            internal abstract ffCb WG();
            internal abstract NTheme vG();
            internal abstract nfCd UG();
            internal abstract Nevron.Nov.IO.NFileSystemService tG();
            internal abstract NReflectionService SG();
            internal abstract CYbb rG();
            internal abstract NMachineInfoService QG();
            internal abstract OIME pG();
            internal abstract Nevron.Nov.IO.NFolder OG();
            internal abstract Nevron.Nov.IO.NFolder nG();
            internal abstract Nevron.Nov.IO.NFolder MG();
            internal abstract Nevron.Nov.IO.NFolder lG();

            internal virtual NList<Nevron.Nov.TrueType.NOTPhysicalFont> KG()
            {
                return new NList<Nevron.Nov.TrueType.NOTPhysicalFont>();
            }

            internal void Ophb(params NModule[] modules)
            {
                Ophb(ENProductGroup.None, modules);
            }

            internal void Ophb(ENProductGroup product, params NModule[] modules)
            {
                s_Context = SynchronizationContext.Current;
                s_Installer = this;
                ProductGroup = product;
                ApplicationKind = m_ApplicationKind;
                IntegrationPlatform = Ch();
                Services = new NApplicationServices(bh(), Ah(), YG(), xG(), WG(), UG(), tG(), SG(), rG(), QG(), pG());
                jMhb = Services.ImageService ?? jMhb;
                Nevron.Nov.IO.NFileSystem.Current = new Nevron.Nov.IO.NFileSystem(Services.FileSystemService);
                ApplicationFolder = OG();
                DataFolder = nG();
                UserDataFolder = MG();
                ResourcesFolder = lG();
                Fonts = KG();
                ApplyTheme(vG());

                for (int i = 0; i < modules.Length; i++)
                {
                    if (Modules.Contains(modules[i]))
                        continue;
                    modules[i].Install();
                    Modules.Add(modules[i]);
                }

                Installed = true;
            }

            readonly YKhb m_ApplicationKind;
        }

        public static NApplicationServices Services { get; private set; }
        public static Nevron.Nov.IO.NFolder ApplicationFolder { get; private set; }
        public static Nevron.Nov.IO.NFolder DataFolder { get; private set; }
        public static Nevron.Nov.IO.NFolder UserDataFolder { get; private set; }
        public static Nevron.Nov.IO.NFolder ResourcesFolder { get; private set; }
        public static NList<Nevron.Nov.TrueType.NOTPhysicalFont> Fonts { get; private set; }
    }

    public class NPaintCacheSettings
    {
        public bool Enabled { get; set; } = true;
    }

    public sealed class NApplicationServices
    {
        internal NApplicationServices(MMjd windowing, UAS ui, NImageService imageService, IxId clipboard, ffCb cursors, nfCd printing,
            Nevron.Nov.IO.NFileSystemService fileSystemService, NReflectionService reflectionService, CYbb fonts, NMachineInfoService machineInfo, OIME userPreferences)
        {
            Windowing = windowing;
            UI = ui;
            ImageService = imageService;
            Clipboard = clipboard;
            Cursors = cursors;
            Printing = printing;
            FileSystemService = fileSystemService;
            ReflectionService = reflectionService;
            Fonts = fonts;
            MachineInfo = machineInfo;
            UserPreferences = userPreferences;
        }

        internal MMjd Windowing { get; private set; }
        internal UAS UI { get; private set; }
        public NImageService ImageService { get; private set; }
        internal IxId Clipboard { get; private set; }
        internal ffCb Cursors { get; private set; }
        internal nfCd Printing { get; private set; }
        public Nevron.Nov.IO.NFileSystemService FileSystemService { get; private set; }
        public NReflectionService ReflectionService { get; private set; }
        internal CYbb Fonts { get; private set; }
        public NMachineInfoService MachineInfo { get; private set; }
        internal OIME UserPreferences { get; private set; }
    }

    public enum ENProductGroup
    {
        None,
        Diagram,
        Chart,
        Gauge,
        Barcode,
        Text,
        Grid,
        Schedule,
    }

    public enum ENIntegrationPlatform
    {
        None,
        WinForms,
        Wpf,
        Mac,
        Blazor,
        Server,
    }

    public abstract class NModule
    {
        public virtual void Install()
        {
        }
    }
}
