using System;
using System.IO;
using ValdeTra.Mpp;

namespace Velvario.Tests
{
    /// <summary>
    /// A project built through the engine's own calls, as the application's grid and dialogs make them.
    /// </summary>
    sealed class EngineProject
    {
        public readonly Lang Lang;
        public readonly MPPFile File;
        public readonly ViewData View;
        int _rows;

        public EngineProject()
        {
            Lang = LoadEnglish();
            File = new MPPFile(Lang, true, null, false, false);
            View = File.Views[Lang.ValueForKey("kView_Gantt_Chart")];
            File.ActiveViewData = View;
            _rows = File.ProjectHeader.ShowProjectSummaryTask ? 1 : 0;
        }

        static Lang LoadEnglish()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(Path.Combine(dir.FullName, "Velvario.sln")))
                dir = dir.Parent;
            var lang = new Lang();
            using (var stream = System.IO.File.OpenRead(Path.Combine(dir.FullName, "005_VelvarioProjectMac", "Resources", "Languages", "English.xml")))
                lang.LoadLangFile(stream);
            return lang;
        }

        public Task AddTask(string name, string duration)
        {
            var task = View.InsertTask(_rows++, (Guid?)null);
            task.SetField(Column.TASK_NAME, name);
            task.SetField(Column.TASK_DURATION, duration);
            return task;
        }

        public Resource AddResource(string name)
        {
            var resource = View.InsertResources(File.AllResources.Count, 1)[0];
            resource.SetField(Column.RESOURCE_NAME, name);
            return resource;
        }
    }
}
