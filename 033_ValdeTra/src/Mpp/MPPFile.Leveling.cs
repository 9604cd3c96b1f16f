namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Levels the tasks or resources the options name: the delays found are applied to the
        /// tasks and the project is scheduled again. The result reports each task's change in
        /// delay and the shift of the finish.
        /// </summary>
        public LevelingResult LevelProject(LevelingOptions options)
        {
            undoManager.RegisterAction(UndoRedo.ActionType.ResourceLeveling);
            CalculateProject();
            LevelingData data = new LevelingData(options, AllTasks, ProjectHeader.FinishDate);
            data.Update();
            data.Process();
            data.ApplyLeveling();
            CalculateProject();
            data.SetFinish(ProjectHeader.FinishDate);
            return data.Result;
        }

        /// <summary>
        /// Removes the leveling delay of the tasks the options name and schedules the project again.
        /// </summary>
        public void LevelClear(LevelingOptions options)
        {
            undoManager.RegisterAction(UndoRedo.ActionType.ResourceLeveling);
            new LevelingData(options, AllTasks, ProjectHeader.FinishDate).ClearLeveling();
            CalculateProject();
        }
    }
}
