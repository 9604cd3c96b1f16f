using System;
using System.IO;
using ValdeTra.Mpp;

namespace Velvario.Tests.Engine033
{
    /// <summary>
    /// A project built through the engine's own calls, as the Gantt grid and the dialogs make
    /// them: task A (3 days, Bob) followed by task B (2 days, linked finish-to-start), and a base
    /// calendar "Night shift" that also works on Saturdays.
    /// </summary>
    internal static class EngineProject
    {
        private static Lang s_lang;

        public static Lang Lang
        {
            get
            {
                if (s_lang == null)
                {
                    string dir = AppContext.BaseDirectory;
                    while (!File.Exists(Path.Combine(dir, "Velvario.sln"))) dir = Path.GetDirectoryName(dir);
                    var lang = new Lang();
                    using (var stream = File.OpenRead(Path.Combine(dir, "005_VelvarioProjectMac", "Resources", "Languages", "English.xml")))
                        lang.LoadLangFile(stream);
                    s_lang = lang;
                }
                return s_lang;
            }
        }

        public static MPPFile Build()
        {
            var f = new MPPFile(Lang, true, null, false, false);
            var view = f.Views[Lang.ValueForKey("kView_Gantt_Chart")];
            f.ActiveViewData = view;
            int row = f.ProjectHeader.ShowProjectSummaryTask ? 1 : 0;
            var a = view.InsertTask(row, (Guid?)null);
            a.SetField(Column.TASK_NAME, "A");
            a.SetField(Column.TASK_DURATION, "3d");
            var b = view.InsertTask(row + 1, (Guid?)null);
            b.SetField(Column.TASK_NAME, "B");
            b.SetField(Column.TASK_DURATION, "2d");
            view.InsertResources(0, 1)[0].SetField(Column.RESOURCE_NAME, "Bob");
            b.SetField(Column.TASK_PREDECESSORS, a.VisibleID.ToString());
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            f.AddBaseCalendar("Night shift").SetWorkingDay(7, true, true);
            return f;
        }

        public static Task Task(MPPFile f, string name)
        {
            foreach (Task t in f.AllTasks) if (t.Name == name) return t;
            return null;
        }

        public static MPPFile Reopen(byte[] bytes, string name)
        {
            return new MPPFile(new MemoryStream(bytes), name, Lang, false, null);
        }
    }
}
