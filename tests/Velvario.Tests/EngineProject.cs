using System;
using System.IO;
using ValdeTra.Mpp;

namespace Velvario.Tests
{
    /// <summary>
    /// A project built through the engine's own calls, as the application's grid and dialogs make them.
    /// </summary>
    static class EngineProject
    {
        static Lang lang;

        /// <summary>The application's resources folder.</summary>
        static string Resources
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Velvario.sln")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "005_VelvarioProjectMac", "Resources");
            }
        }

        /// <summary>
        /// The application's English language file, loaded once, with the view, table, filter and
        /// group names of the languages, as the application's start loads them.
        /// </summary>
        public static Lang Lang
        {
            get
            {
                // the names are loaded into the engine's shared tables once, before any test reads them
                lock (typeof(EngineProject))
                {
                    if (lang != null) return lang;
                    var l = new Lang();
                    using (var stream = File.OpenRead(Path.Combine(Resources, "Languages", "English.xml")))
                        l.LoadLangFile(stream);
                    Lang.PrefetchDisplayNames(Path.Combine(Resources, "Languages", "{0}.xml"), File.OpenRead);
                    return lang = l;
                }
            }
        }

        /// <summary>The language's start project, InitResources/start&lt;lang&gt;.dat.</summary>
        static Stream StartFile() => File.OpenRead(Path.Combine(Resources, "InitResources", "start" + Lang.ShortLanguage.ToLowerInvariant() + ".dat"));

        /// <summary>
        /// A blank project, its Gantt Chart active: the start project opened with the start project
        /// as its global template, as the application makes a new document.
        /// </summary>
        public static MPPFile Create()
        {
            var global = new MPPFile("Global.xml", 0, Lang, null);
            using (var stream = StartFile())
                global.SetGlobal(stream, Lang, new OptionsViewDate(Lang));
            MPPFile f;
            using (var stream = StartFile())
                f = new MPPFile(stream, "starten.dat", Lang, false, global) { IsNewFile = true };
            f.Import(true);
            f.ActiveViewData = f.Views[Lang.ValueForKey("kView_Gantt_Chart")];
            return f;
        }

        /// <summary>A blank project starting at start, its Gantt Chart active.</summary>
        public static MPPFile Create(DateTime start)
        {
            var f = Create();
            f.SetStartDate(start);
            return f;
        }

        /// <summary>Types name and duration into the first empty row of the active view.</summary>
        public static Task Add(MPPFile f, string name, string duration)
        {
            var view = f.ActiveViewData;
            var t = view.InsertTask(view.GetVisibleTasks().Count, (Guid?)null);
            t.SetField(Column.TASK_NAME, name);
            if (duration != null) t.SetField(Column.TASK_DURATION, duration);
            return t;
        }

        /// <summary>Types name into the first empty row of the resource sheet.</summary>
        public static Resource AddResource(MPPFile f, string name)
        {
            var resource = f.ActiveViewData.InsertResources(f.AllResources.Count, 1)[0];
            resource.SetField(Column.RESOURCE_NAME, name);
            return resource;
        }

        /// <summary>Enters the predecessors cell as text, e.g. "1FS+2d,3SS".</summary>
        public static void Link(Task t, string predecessors) => t.SetField(Column.TASK_PREDECESSORS, predecessors);

        /// <summary>
        /// Task A (3 days, Bob assigned as the Assign Resources dialog does) followed by task B
        /// (2 days, linked finish-to-start), and a base calendar "Night shift" that also works on
        /// Saturdays.
        /// </summary>
        public static MPPFile Build()
        {
            var f = Create(new DateTime(2026, 12, 14));
            var a = Add(f, "A", "3d");
            var b = Add(f, "B", "2d");
            f.ActiveViewData.InsertResources(0, 1)[0].SetField(Column.RESOURCE_NAME, "Bob");
            Link(b, a.VisibleID.ToString());
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            f.AddBaseCalendar("Night shift").SetWorkingDay(7, true, true);
            return f;
        }

        public static Task Task(MPPFile f, string name)
        {
            foreach (Task t in f.AllTasks) if (t.Name == name) return t;
            return null;
        }

        /// <summary>Saves the project as a new .mpp in the temporary folder, its name beginning with name: the file's path.</summary>
        public static string Save(MPPFile f, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".mpp");
            using (var stream = File.Create(path))
                f.Save(stream, "MPP");
            return path;
        }

        /// <summary>Opens saved bytes as the open path does.</summary>
        public static MPPFile Reopen(byte[] bytes, string name) => new MPPFile(new MemoryStream(bytes), name, Lang, false, null);
    }
}
