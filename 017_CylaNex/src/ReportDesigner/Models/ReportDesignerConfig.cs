/*
 * Holds the formatting and layout settings passed to InitializeReportDesignerCommand, filled
 * either from a loaded project file or from fixed defaults. The project-file constructor copies
 * culture, label spacing, currency settings and localized work and duration unit labels, using
 * GetTimeUnitString to turn a unit choice into a lookup key. The parameterless constructor sets
 * hard-coded values instead. Neither constructor sets IsEditable, PageWidth or PageHeight, so they
 * stay false and 0 until assigned.
 */
namespace CylaNex.ReportDesigner.Models
{
    public sealed class ReportDesignerConfig
    {
        public bool IsEditable { get; set; }

        public string LanguageShortCode { get; set; }
        public bool AddSpaceBeforeLabel { get; set; }

        public string LabelFormatWork { get; set; }
        public string LabelFormatDuration { get; set; }
        public string LabelFormatPercent { get; set; }

        public string CurrencySymbol { get; set; }
        public int CurrencyDecimals { get; set; }
        public int CurrencyPlacement { get; set; }

        public double PageWidth { get; set; }
        public double PageHeight { get; set; }

        /// <summary>
        /// Everything is read from projectFile with no null check, so a null projectFile throws
        /// NullReferenceException on the first line.
        /// </summary>
        public ReportDesignerConfig(ValdeTra.Mpp.MPPFile projectFile)
        {
            LanguageShortCode = projectFile.Lang.FileCulture.Name;
            AddSpaceBeforeLabel = projectFile.Options.Edit.TimeUnits_AddSpaceBeforeLabel;
            LabelFormatWork = GetTimeUnitString(projectFile.Options.Schedule.WorkTypeUnits, projectFile);
            LabelFormatDuration = GetTimeUnitString(projectFile.Options.Schedule.DurationTypeUnits, projectFile);
            // The percent label is the same fixed symbol in both constructors rather than being
            // read from the file.
            LabelFormatPercent = "%";
            CurrencySymbol = projectFile.CurrencySettings.CurrencySymbol;
            CurrencyDecimals = projectFile.CurrencySettings.CurrencyDigits;
            // SymbolPosition is copied as a raw int, with no translation.
            CurrencyPlacement = projectFile.CurrencySettings.SymbolPosition;
        }

        public ReportDesignerConfig()
        {
            LanguageShortCode = "en";
            AddSpaceBeforeLabel = true;
            LabelFormatWork = "w";
            LabelFormatDuration = "";
            LabelFormatPercent = "%";
            CurrencySymbol = "$";
            CurrencyDecimals = 2;
            CurrencyPlacement = 1;
        }

        /// <summary>
        /// Builds a localization key from the unit and the matching edit-option value, then looks
        /// it up with the file's ValueForKey. Elapsed and plain units share a key, so ElapsedHours
        /// and Hours give the same label. For Hours the key is kDate_, then the ToString of
        /// TimeUnits_Hours, then _Hrs. Units outside the six pairs return an empty label.
        /// </summary>
        private string GetTimeUnitString(ValdeTra.Mpp.TimeUnitsEnum timeUnits, ValdeTra.Mpp.MPPFile projectFile)
        {
            var options = projectFile.Options.Edit;
            var lang = projectFile.Lang;

            switch (timeUnits)
            {
                case ValdeTra.Mpp.TimeUnitsEnum.Minutes:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedMinutes:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Minutes.ToString()}_Mins");
                case ValdeTra.Mpp.TimeUnitsEnum.Hours:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedHours:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Hours.ToString()}_Hrs");
                case ValdeTra.Mpp.TimeUnitsEnum.Days:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedDays:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Days.ToString()}_Days");
                case ValdeTra.Mpp.TimeUnitsEnum.Weeks:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedWeeks:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Weeks.ToString()}_Wks");
                case ValdeTra.Mpp.TimeUnitsEnum.Months:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedMonths:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Months.ToString()}_Mons");
                case ValdeTra.Mpp.TimeUnitsEnum.Years:
                case ValdeTra.Mpp.TimeUnitsEnum.ElapsedYears:
                    return lang.ValueForKey($"kDate_{options.TimeUnits_Years.ToString()}_Yrs");
                default:
                    return "";
            }
        }
    }
}
