/*
 * Answers true only when a file is open and it has at least one task whose UniqueID is not 0. Any
 * exception while reading the tasks counts the project as empty, so the reply is false and not an
 * error.
 */
using System.Linq;
using ValdeTra.Mpp;
using Newtonsoft.Json;

namespace GarnoRen.src.Messages
{
    public class IsProjectOpened : AbstractFlagMessageHandler
    {
        public override string Name => "IsProjectOpened";

        protected override bool GetFlagValue()
        {
            MPPFile mppFile = ErixLocalBridge.LocalApp.CurrentMppFile;
            return mppFile != null && !IsEmptyProject(mppFile);
        }

        private static bool IsEmptyProject(MPPFile mppFile)
        {
            try
            {
                return mppFile == null || mppFile.GetAllTasks().Cast<Task>().Where(task => task.UniqueID != 0).ToArray().Length == 0;
            }
            catch (System.Exception)
            {
                return true;
            }
        }
    }
}
