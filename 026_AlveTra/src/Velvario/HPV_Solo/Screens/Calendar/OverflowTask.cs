using System.Collections.Concurrent;
using AlveTra;
using Velvario.MppCalendar;
using Velvario.MppManager;
using Velvario.ProjectFile;
using Velvario.Scheduling;
using Velvario.MppProcessing;
using Velvario.HPV_Solo.Screens;
using Velvario.HPV_Solo.Screens.Calendar;
using VelvarioTaskData = Velvario.ProjectFile.Task;
using Timer = System.Timers.Timer;
using VelvarioMPP.Screens;
using Collaboration;
using VelvarioMPP.Collaboration.Windows;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Velvario.TeamScheduling;
using Velvario.TeamScheduling.Users;
using CollaborationService.Shared;
using ResourcesView;
using AlveTra.Global;
using AlveTra.Click;
using AlveTra.PseudoDrawing;


namespace Velvario.HPV_Solo.Screens.Calendar
{
    /// <summary>
    /// This holds a task's identifier, name and start and finish dates as text.
    /// </summary>
    public class OverflowTask
    {
        public string ID;
        public string Name;
        public string StartDate;
        public string FinishDate;
    }



}
