/*
 * Holds a task's identifier, name, start date and finish date, all kept as strings, as plain
 * public fields with no behaviour.
 */
using System.Collections.Concurrent;
using AlveTra;
using Velvario.HPV_Solo.Screens;
using Velvario.HPV_Solo.Screens.Calendar;
using Timer = System.Timers.Timer;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Velvario.TeamScheduling;
using CollaborationService.Shared;
using AlveTra.PseudoDrawing;


namespace Velvario.HPV_Solo.Screens.Calendar
{
    public class OverflowTask
    {
        public string ID;
        public string Name;
        public string StartDate;
        public string FinishDate;
    }



}
