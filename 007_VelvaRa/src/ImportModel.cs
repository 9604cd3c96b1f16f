/*
 * Bundles import options with a task table and a resource table; by default only tasks are
 * imported, as a new project, with a header row expected and weekends counted as working.
 */
namespace VelvaRa
{
    public class ImportModel
    {
        public bool ImportResources { get; set; } = false;

        /// <summary>
        /// Both tables start empty rather than null, so callers can fill them without creating them
        /// first.
        /// </summary>
        public Table TaskTable { get; set; } = new Table();

        public Table ResourceTable { get; set; } = new Table();

        public bool AsNewProject { get; set; } = true;

        public bool WeekendsAreWorking { get; set; } = true;

        public bool HasHeaderRow { get; set; } = true;

        public bool ImportTasks { get; set; } = true;

        public int IndexOfSheetForTasks { get; set; } = 0;

        public int IndexOfSheetForResources { get; set; } = 1;

    }
}
