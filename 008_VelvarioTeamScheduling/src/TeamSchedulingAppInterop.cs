/*
 * Holds static hooks through which the host application supplies the project file, team member
 * emails, service credentials, and floating-panel state and actions. Each starts with an inert
 * default (null, false, empty, zero or a no-op) until the host assigns a real delegate.
 */
namespace Velvario.TeamScheduling
{
    using System;
    using ValdeTra.Mpp;

    public static class TeamSchedulingAppInterop
    {
        public delegate string GetDrive365FileIdDelegate();

        public delegate MPPFile GetProjectFileDelegate();

        public delegate string[] GetTeamMembersEmailDelegate();

        public delegate string GetUpsEmailDelegate();

        public delegate string GetUpsTokenDelegate();

        public delegate bool GetUseBetaServicesDegelate();

        public delegate void HideWorkScheduleFloatingPanelDelegate();

        public delegate void RefreshScreenDelegate();

        public static GetUseBetaServicesDegelate GetUseBetaServices = () => false;

        public static GetUpsEmailDelegate GetUpsEmail = () => null;

        public static GetUpsTokenDelegate GetUpsToken = () => null;

        public static GetTeamMembersEmailDelegate GetTeamMembersEmail = () => new string[] { };

        public static GetDrive365FileIdDelegate GetDrive365FileId = () => null;

        /// <summary>
        /// With this default, GetResourceCalendar finds no calendar, so GetDayStatus skips its
        /// working-calendar checks.
        /// </summary>
        public static GetProjectFileDelegate GetProjectFile = () => null;

        public static RefreshScreenDelegate RefreshScreen = () => { };

        public static HideWorkScheduleFloatingPanelDelegate HideWorkScheduleFloatingPanel = () => { };

        public static Func<float> GetWorkScheduleFloatingPanelWidth = () => 0;

        public static Func<float> GetWorkScheduleFloatingPanelHeight = () => 0;

        public static Func<bool> GetWorkScheduleFloatingPanelIsMouseOver = () => false;

        public static Func<bool> GetWorkScheduleFloatingPanelIsVisible = () => false;
    }
}
