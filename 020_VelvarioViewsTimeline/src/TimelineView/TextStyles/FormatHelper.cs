using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.Views.Timeline.SharedModels.Models;

namespace Velvario.Views.Timeline.TimelineView.TextStyles
{
    public static class FormatHelper
    {
        public enum TypographicalStyleType
        {
            Bold,
            Italic,
            Underline,
            Strikethrough
        }

        public enum FontTextStyle
        {
            Color,
            BackColor,
            Font,
            FontSize,
        }

        public static readonly List<TextStyleTypes> TextStylesOrder = new List<TextStyleTypes>
        {
            TextStyleTypes.All,
            TextStyleTypes.Timescale,
            TextStyleTypes.SummaryLabel,
            TextStyleTypes.SummaryDate,
            TextStyleTypes.TaskLabel,
            TextStyleTypes.TaskDate,
            TextStyleTypes.MilestoneLabel,
            TextStyleTypes.MilestoneDate,
            TextStyleTypes.CalloutLabel,
            TextStyleTypes.CalloutDate,
            TextStyleTypes.TodayLabel
        };

        public static int? UpdateTypographicalStyle(TimelineDefinition definition, int? formatId, TextStyleTypes labelStyleType, TextStyleTypes dateStyleType, FormatItemType itemType, bool value, TypographicalStyleType typographicalStyle)
        {
            try
            {
                var allFormats = definition.Options.Formats;
                var allTextStyles = definition.Options.TextStyles;

                FormatDefinition format = null;
                TextStyleDefinition labelTextStyle = null;
                TextStyleDefinition dateTextStyle = null;

                if (formatId != null)
                {
                    format = allFormats.Find(f => f.Id == formatId);
                    if (format != null)
                    {
                        // A style only counts as found if it matches both the id and the expected
                        // item kind. If the kind differs, a new style is created and the id on the
                        // format is repointed.
                        labelTextStyle = allTextStyles.Find(st => st.Id == format.LabelTextStyleId && st.Type == labelStyleType);
                        dateTextStyle = allTextStyles.Find(st => st.Id == format.DateTextStyleId && st.Type == dateStyleType);
                        // Opening an existing format always resets its light and dark colours and
                        // theme to these fixed values, before any style change is applied.
                        format.LightColor = "FF151515";
                        format.DarkColor = "FF000000";
                        format.Theme = "0000";
                    }
                }

                // If there is no id or the id is stale, a new format is created with the next free
                // id. The caller must store the returned id on the item.
                if (format == null)
                {
                    var formatId2 = GetNextFormatId(allFormats);
                    format = new FormatDefinition
                    {
                        Id = formatId2,
                        Type = (int)itemType,
                        LightColor = "FF151515",
                        DarkColor = "FF000000",
                        Theme = "0000"
                    };
                    allFormats.Add(format);
                }

                // Label and date styles are created independently. If only one is missing, the
                // other is kept and only the missing one is replaced.
                if (labelTextStyle == null)
                {
                    // The id is computed after the previous Add, so the label and date styles
                    // created in one call get different, increasing ids.
                    var nextStyleId = GetNextStyleId(allTextStyles);
                    labelTextStyle = new TextStyleDefinition { Id = nextStyleId, Type = labelStyleType, Theme = "0000" };
                    allTextStyles.Add(labelTextStyle);
                    format.LabelTextStyleId = nextStyleId;
                }

                if (dateTextStyle == null)
                {
                    var nextStyleId = GetNextStyleId(allTextStyles);
                    dateTextStyle = new TextStyleDefinition { Id = nextStyleId, Type = dateStyleType, Theme = "0000" };
                    allTextStyles.Add(dateTextStyle);
                    format.DateTextStyleId = nextStyleId;
                }

                UpdateBooleanTextStyleForLabelAndDateText(labelTextStyle, dateTextStyle, value, typographicalStyle);
                // Returns null only when an exception was tracked. Callers then keep the item's
                // old FormatId.
                return format.Id;
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns one more than the highest id, with a floor of 1. So an empty or null list gives
        /// 1, and the first id ever handed out from a list is at least 2. Duplicates in the list
        /// don't matter.
        /// </summary>
        public static int GetNextFormatId(List<FormatDefinition> formats)
        {
            if (formats == null)
                return 1;

            var maxFormatId = 1;
            foreach (var format in formats)
            {
                if (format.Id > maxFormatId)
                    maxFormatId = format.Id;
            }

            return maxFormatId + 1;
        }

        /// <summary>
        /// Same rule as GetNextFormatId: max(1, highest id) + 1. For ids {3, 7} the result is 8.
        /// </summary>
        public static int GetNextStyleId(List<TextStyleDefinition> textStyles)
        {
            if (textStyles == null)
                return 1;

            var maxSyyleId = 1;
            foreach (var format in textStyles)
            {
                if (format.Id > maxSyyleId)
                    maxSyyleId = format.Id;
            }

            return maxSyyleId + 1;
        }

        /// <summary>
        /// Updates the boolean text style for label and date text.
        /// </summary>
        /// <param name="labelTextStyle">The label style to update.</param>
        /// <param name="dateTextStyle">The date style to update.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="typographicalStyle">The typographical style.</param>
        public static void UpdateBooleanTextStyleForLabelAndDateText(TextStyleDefinition labelTextStyle, TextStyleDefinition dateTextStyle, bool value, TypographicalStyleType typographicalStyle)
        {
            // Bold, italic, underline and strikethrough are always set to the same value on the
            // label and the date.
            switch (typographicalStyle)
            {
                case TypographicalStyleType.Bold:
                    labelTextStyle.Bold = dateTextStyle.Bold = value;
                    break;
                case TypographicalStyleType.Italic:
                    labelTextStyle.Italic = dateTextStyle.Italic = value;
                    break;
                case TypographicalStyleType.Underline:
                    labelTextStyle.Underline = dateTextStyle.Underline = value;
                    break;
                case TypographicalStyleType.Strikethrough:
                    labelTextStyle.Strikethrough = dateTextStyle.Strikethrough = value;
                    break;
            }
        }

        /// <summary>
        /// Called when a typographical style is clicked.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        /// <param name="itemTaskUid">The task uid to create the format or update the existing one.</param>
        /// <param name="TypographicalStyleType">Type of the typographical style.</param>
        public static void OnTypographicalStyleActivated(TimelineViewController controller, bool bold,
            int itemTaskUid, TypographicalStyleType TypographicalStyleType)
        {
            try
            {
                var timelineDefinition = controller.ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                    throw new NullReferenceException("timelineDefinition");

                // Items are searched as tasks first, then milestones, then callouts, and only
                // items shown on the timeline count. The first match wins, and if there is no
                // match nothing changes and there is no refresh.
                var task = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (task != null)
                {
                    var formatId = UpdateTypographicalStyle(timelineDefinition, task.FormatId, TextStyleTypes.TaskLabel,
                        TextStyleTypes.TaskDate,
                        FormatItemType.TaskBar, bold, TypographicalStyleType);
                    // A failed update keeps the existing FormatId and still refreshes the view.
                    if (formatId.HasValue)
                        task.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }

                var mile = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (mile != null)
                {
                    var formatId = UpdateTypographicalStyle(timelineDefinition, mile.FormatId, TextStyleTypes.MilestoneLabel,
                        TextStyleTypes.MilestoneDate,
                        FormatItemType.Milestone, bold, TypographicalStyleType);
                    if (formatId.HasValue)
                        mile.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }

                var callout = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (callout != null)
                {
                    var formatId = UpdateTypographicalStyle(timelineDefinition, callout.FormatId, TextStyleTypes.CalloutLabel,
                        TextStyleTypes.CalloutDate,
                        FormatItemType.Callout, bold, TypographicalStyleType);
                    if (formatId.HasValue)
                        callout.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        public static void OnFontTextStyleActivated(TimelineViewController controller, string value,
            int itemTaskUid, FontTextStyle fontTextStyle)
        {
            try
            {
                var timelineDefinition = controller.ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                    throw new NullReferenceException("timelineDefinition");

                // Same task, milestone, callout search order as OnTypographicalStyleActivated.
                var task = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (task != null)
                {
                    var formatId = UpdateFontTextStyles(timelineDefinition, task.FormatId, TextStyleTypes.TaskLabel,
                        TextStyleTypes.TaskDate,
                        FormatItemType.TaskBar, value, fontTextStyle);
                    if (formatId.HasValue)
                        task.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }

                var mile = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (mile != null)
                {
                    var formatId = UpdateFontTextStyles(timelineDefinition, mile.FormatId, TextStyleTypes.MilestoneLabel,
                        TextStyleTypes.MilestoneDate,
                        FormatItemType.Milestone, value, fontTextStyle);
                    if (formatId.HasValue)
                        mile.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }

                var callout = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (callout != null)
                {
                    var formatId = UpdateFontTextStyles(timelineDefinition, callout.FormatId, TextStyleTypes.CalloutLabel,
                        TextStyleTypes.CalloutDate,
                        FormatItemType.Callout, value, fontTextStyle);
                    if (formatId.HasValue)
                        callout.FormatId = formatId;
                    controller.Refresh(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Updates the font text styles (text color, text back color, text size, font, etc.).
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="formatId">The format id.</param>
        /// <param name="labelStyleType">Type of the label style.</param>
        /// <param name="dateStyleType">Type of the date style.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="value">The value to update.</param>
        /// <param name="fontTextStyle">The font text style.</param>
        /// <returns></returns>
        public static int? UpdateFontTextStyles(TimelineDefinition definition, int? formatId, TextStyleTypes labelStyleType, TextStyleTypes dateStyleType, FormatItemType itemType, string value, FontTextStyle fontTextStyle)
        {
            try
            {
                var allFormats = definition.Options.Formats;
                var allTextStyles = definition.Options.TextStyles;

                FormatDefinition format = null;
                TextStyleDefinition labelTextStyle = null;
                TextStyleDefinition dateTextStyle = null;

                if (formatId != null)
                {
                    format = allFormats.Find(f => f.Id == formatId);
                    if (format != null)
                    {
                        labelTextStyle = allTextStyles.Find(st => st.Id == format.LabelTextStyleId && st.Type == labelStyleType);
                        dateTextStyle = allTextStyles.Find(st => st.Id == format.DateTextStyleId && st.Type == dateStyleType);
                        format.LightColor = "FF151515";
                        format.DarkColor = "FF000000";
                        format.Theme = "0000";
                    }
                }

                if (format == null)
                {
                    format = new FormatDefinition
                    {
                        Id = GetNextFormatId(allFormats),
                        Type = (int)itemType,
                        LightColor = "FF151515",
                        DarkColor = "FF000000",
                        Theme = "0000"
                    };
                    allFormats.Add(format);
                }

                // A back colour is kept on the format itself, not on the text styles. So this
                // returns before any label or date style is created.
                if (fontTextStyle == FontTextStyle.BackColor)
                {
                    format.Color = value;
                    if (!string.IsNullOrEmpty(value) && value.Contains("#"))
                    {
                        // Each "#" is replaced by the "FF" alpha prefix, so "#RRGGBB" is stored as
                        // "FFRRGGBB". Any other text is stored unchanged.
                        format.Color = value.Replace("#", "FF");
                    }
                    return format.Id;
                }

                if (labelTextStyle == null)
                {
                    var nextStyleId = GetNextStyleId(allTextStyles);
                    labelTextStyle = new TextStyleDefinition { Id = nextStyleId, Type = labelStyleType, Theme = "0000" };
                    allTextStyles.Add(labelTextStyle);
                    format.LabelTextStyleId = nextStyleId;
                }

                if (dateTextStyle == null)
                {
                    var nextStyleId = GetNextStyleId(allTextStyles);
                    dateTextStyle = new TextStyleDefinition { Id = nextStyleId, Type = dateStyleType, Theme = "0000" };
                    allTextStyles.Add(dateTextStyle);
                    format.DateTextStyleId = nextStyleId;
                }

                UpdateFontTextStyleForLabelAndDateText(labelTextStyle, dateTextStyle, value, fontTextStyle);
                return format.Id;
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
            return null;
        }

        public static void UpdateFontTextStyleForLabelAndDateText(TextStyleDefinition labelTextStyle, TextStyleDefinition dateTextStyle, string value, FontTextStyle fontTextStyle)
        {
            // BackColor has no case here because UpdateFontTextStyles handles it before calling
            // this method.
            switch (fontTextStyle)
            {
                case FontTextStyle.Color:

                    var color = value;
                    if (!string.IsNullOrEmpty(value) && value.Contains("#"))
                    {
                        // Same "#" to "FF" conversion as the format back colour, so text colours
                        // are also stored as "FFRRGGBB".
                        color = value.Replace("#", "FF");
                    }

                    labelTextStyle.Color = color;
                    dateTextStyle.Color = color;
                    break;
                case FontTextStyle.FontSize:
                    float val;
                    // A size that does not parse is ignored, and both styles keep their previous
                    // size.
                    if (float.TryParse(value, out val))
                        labelTextStyle.FontSize = dateTextStyle.FontSize = val;
                    break;
                case FontTextStyle.Font:
                    labelTextStyle.Font = dateTextStyle.Font = value;
                    break;
            }
        }

        /// <summary>
        /// Prefers the date style and falls back to the label style. Each must match both the
        /// format's id and the item kind of the selected item.
        /// </summary>
        public static TextStyleDefinition GetTextStyleForCurrentSelectedItem(TimelineViewController controller, FormatDefinition format)
        {
            var timelineDefinition = controller.ApplicationDriver.GetTimelineDefinition();
            if (timelineDefinition == null)
                return null;

            var allTextStyles = timelineDefinition.Options.TextStyles;
            if (allTextStyles == null)
                return null;

            var formatItem = GetItemFormatId(controller.GetLastSelectedTaskUID(), timelineDefinition);
            if (formatItem == null)
                return null;

            // format is dereferenced inside the predicate, so callers must pass a non-null format.
            var labelTextStyle = allTextStyles.Find(st => st.Id == format.LabelTextStyleId && st.Type == formatItem.LabelTextStyleType);
            var dateTextStyle = allTextStyles.Find(st => st.Id == format.DateTextStyleId && st.Type == formatItem.DateTextStyleType);

            if (labelTextStyle == null && dateTextStyle == null)
                return null;

            if (dateTextStyle == null)
                return labelTextStyle;

            return dateTextStyle;
        }

        public static FormatDefinition GetFormatForCurrentSelectedItem(TimelineViewController controller)
        {
            var timelineDefinition = controller.ApplicationDriver.GetTimelineDefinition();
            if (timelineDefinition == null)
                return null;

            var allFormats = timelineDefinition.Options.Formats;
            if (allFormats == null)
                return null;

            var tastItemId = controller.GetLastSelectedTaskUID();
            // A negative uid means nothing is selected.
            if (tastItemId < 0)
                return null;

            var allTextStyles = timelineDefinition.Options.TextStyles;
            if (allTextStyles == null)
                return null;

            var formatItem = GetItemFormatId(tastItemId, timelineDefinition);
            if (formatItem == null || formatItem.FormatId == null)
                return null;

            var format = allFormats.Find(f => f.Id == formatItem.FormatId);
            if (format == null)
                return null;
            return format;
        }

        /// <summary>
        /// Each property is copied only when it is set, so unset values keep the model's own
        /// defaults. The back colour comes from the format, and the rest comes from its text style.
        /// </summary>
        public static FontControllerModel GetFontControllerModel(TimelineViewController controller)
        {
            FontControllerModel model = new FontControllerModel();

            var format = GetFormatForCurrentSelectedItem(controller);
            if (format == null)
                return model;
            if (format.Color != null)
            {
                model.BackGroundColor = format.Color;
            }

            var textStyle = GetTextStyleForCurrentSelectedItem(controller, format);
            if (textStyle == null)
                return model;

            if (textStyle.Color != null)
            {
                model.Color = textStyle.Color;
            }

            if (textStyle.Font != null)
            {
                model.Font = textStyle.Font;
            }

            if (textStyle.FontSize != null)
            {
                // The fractional part of the font size is dropped, so 10.5 shows as 10.
                model.FontSize = (int)textStyle.FontSize.Value;
            }

            if (textStyle.Bold != null)
            {
                model.Bold = textStyle.Bold.Value;
            }

            if (textStyle.Italic != null)
            {
                model.Italic = textStyle.Italic.Value;
            }

            if (textStyle.Underline != null)
            {
                model.Underline = textStyle.Underline.Value;
            }

            if (textStyle.Strikethrough != null)
            {
                model.Strikethrough = textStyle.Strikethrough.Value;
            }

            return model;
        }

        /// <summary>
        /// Function that return TextStylesType to update in the definition file.
        /// </summary>
        /// <param name="taskGuid"> Task guid of the selected item.</param>
        /// <param name="timelineDefinition"> Timeline definition to search the selected item in.</param>
        /// <returns>
        /// FormatLabelsModel containing the style types to update based on which task is found .
        /// </returns>
        public static FormatLabelsModel GetItemFormatId(int taskGuid, TimelineDefinition timelineDefinition)
        {
            try
            {
                var task = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == taskGuid && t.OnTimeline);
                if (task != null)
                {
                    var model = new FormatLabelsModel()
                    {
                        LabelTextStyleType = TextStyleTypes.TaskLabel,
                        DateTextStyleType = TextStyleTypes.TaskDate
                    };
                    if (task.FormatId != null)
                    {
                        model.FormatId = task.FormatId;
                    }
                    return model;
                }

                var mile = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == taskGuid && t.OnTimeline);
                if (mile != null)
                {
                    var model = new FormatLabelsModel()
                    {
                        LabelTextStyleType = TextStyleTypes.MilestoneLabel,
                        DateTextStyleType = TextStyleTypes.MilestoneDate
                    };
                    if (mile.FormatId != null)
                    {
                        model.FormatId = mile.FormatId;
                    }
                    return model;
                }

                var callout = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == taskGuid && t.OnTimeline);
                if (callout != null)
                {
                    var model = new FormatLabelsModel()
                    {
                        LabelTextStyleType = TextStyleTypes.CalloutLabel,
                        DateTextStyleType = TextStyleTypes.CalloutDate
                    };
                    if (callout.FormatId != null)
                    {
                        model.FormatId = callout.FormatId;
                    }
                    return model;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Determines whether the specified color is white.
        /// </summary>
        /// <param name="color">Specified color in a valid format.</param>
        /// <returns>
        /// <c>true</c> if the specified color is white; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If hex color is not formatted correctly (e.g.,"#00" is not a valid 3-digit or 6-digit format).</exception>
        /// <exception cref="System.FormatException">If color is in rgb() form but not formatted correctly (e.g., "rgb(255,255)" is not a valid format).</exception>
        public static bool IsWhiteColor(string color)
        {
            // Throws on null, as the exceptions listed above describe. Names other than "white"
            // are not recognised.
            if (color.Equals("white", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (IsHexColor(color))
            {
                return IsWhiteHexColor(color);
            }
            else if (IsRgbColor(color))
            {
                return IsWhiteRgbColor(color);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified hex string is white.
        /// </summary>
        /// <param name="color">Hex string to verify.</param>
        /// <returns>
        /// <c>true</c> if the specified hex string is white; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If hex color is not formatted correctly (e.g.,"#00" is not a valid 3-digit or 6-digit format).</exception>
        public static bool IsWhiteHexColor(string color)
        {
            // A 3-digit form is expanded by doubling each digit. For example "#FFF" becomes
            // "#FFFFFF". Any other length is sliced as 6 digits.
            if (color.Length == 4)
                color = "#" + color[1] + color[1] + color[2] + color[2] + color[3] + color[3];

            int r = Convert.ToInt32(color.Substring(1, 2), 16);
            int g = Convert.ToInt32(color.Substring(3, 2), 16);
            int b = Convert.ToInt32(color.Substring(5, 2), 16);
            return r == 255 && g == 255 && b == 255;
        }

        /// <summary>
        /// Determines whether the specified string is white.
        /// </summary>
        /// <param name="color">The string to verify (format rgb(r,g,b)). </param>
        /// <returns>
        /// <c>true</c> if the specified string is white; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If color is not formatted correctly (e.g., "rgb(255,255)" is not a valid format).</exception>
        /// <exception cref="System.OverflowException">If value of rgb code is out of range or for example is "1000".</exception>
        public static bool IsWhiteRgbColor(string color)
        {
            // Only lowercase "rgb(" with no spaces before the first number matches. Components
            // above 255 are compared as they are and simply don't count as white.
            Regex regex = new Regex(@"^rgb\((\d+),\s*(\d+),\s*(\d+)\)$");

            Match match = regex.Match(color);

            if (match.Success)
            {
                int red = int.Parse(match.Groups[1].Value);
                int green = int.Parse(match.Groups[2].Value);
                int blue = int.Parse(match.Groups[3].Value);
                return red == 255 && green == 255 && blue == 255;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified color is black.
        /// </summary>
        /// <param name="color">Specified color in a valid format.</param>
        /// Valid forms: #000, #000000, black, rgb(10,10,10). 
        /// <returns>
        /// <c>true</c> if the specified color is black; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If color has wrong format(e.g., #00000).</exception>
        /// <exception cref="System.FormatException">If color is in rgb() form but not formatted correctly (e.g., "rgb(255,255)" is not a valid format).</exception>
        public static bool IsBlackColor(string color)
        {
            if (color.Equals("black", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (IsHexColor(color))
            {
                return IsBlackHexColor(color);
            }
            else if (IsRgbColor(color))
            {
                return IsBlackRgbColor(color);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified hex string is black.
        /// </summary>
        /// <param name="color">Hex string to verify.</param>
        /// <returns>
        /// <c>true</c> if the specified hex string is black; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If color has wrong format(e.g., #00000).</exception>
        public static bool IsBlackHexColor(string color)
        {
            // Same 3-to-6 digit expansion as IsWhiteHexColor. For example "#000" becomes
            // "#000000".
            if (color.Length == 4)
                color = "#" + color[1] + color[1] + color[2] + color[2] + color[3] + color[3];

            int r = Convert.ToInt32(color.Substring(1, 2), 16);
            int g = Convert.ToInt32(color.Substring(3, 2), 16);
            int b = Convert.ToInt32(color.Substring(5, 2), 16);
            return r == 0 && g == 0 && b == 0;
        }

        /// <summary>
        /// Determines whether the specified string is black.
        /// </summary>
        /// <param name="color">The string to verify (format rgb(r,g,b)).</param>
        /// <returns>
        /// <c>true</c> if the specified string is black; otherwise, <c>false</c>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If color is null.</exception>
        /// <exception cref="System.FormatException">If color is not formatted correctly (e.g., "rgb(255,255)" is not a valid format).</exception>
        /// <exception cref="System.OverflowException">If value of rgb code is out of range or for example is "1000".</exception>
        public static bool IsBlackRgbColor(string color)
        {
            Regex regex = new Regex(@"^rgb\((\d+),\s*(\d+),\s*(\d+)\)$");

            Match match = regex.Match(color);

            if (match.Success)
            {
                int red = int.Parse(match.Groups[1].Value);
                int green = int.Parse(match.Groups[2].Value);
                int blue = int.Parse(match.Groups[3].Value);
                return red == 0 && green == 0 && blue == 0;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified color is hex.
        /// </summary>
        /// <param name="color">The color to verify.</param>
        /// <returns></returns>
        public static bool IsHexColor(string color)
        {
            // Matches exactly 3 or 6 hex digits after "#". The "FFRRGGBB" stored form has no "#",
            // so it never matches.
            Regex regex = new Regex(@"^#(?:[0-9a-fA-F]{3}){1,2}$");
            return regex.IsMatch(color);
        }

        /// <summary>
        /// Determines whether the specified color is in form rgb(r,g,b).
        /// </summary>
        /// <param name="color">The color to verify.</param>
        /// <returns></returns>
        public static bool IsRgbColor(string color)
        {
            Regex regex = new Regex(@"^rgb\((\d+),\s*(\d+),\s*(\d+)\)$");
            return regex.IsMatch(color);
        }

        public static void ClearFormatting(TimelineViewController controller, int itemTaskUid)
        {
            try
            {
                var timelineDefinition = controller.ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                    throw new NullReferenceException("timelineDefinition");

                var task = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                // Items with no format are skipped, so the search goes on to the next kind. A task
                // without a format but sharing the uid lets a milestone or callout match.
                if (task != null && task.FormatId != null)
                {
                    DeleteFormatAndStyles(timelineDefinition, task.FormatId, TextStyleTypes.TaskLabel, TextStyleTypes.TaskDate, FormatItemType.TaskBar);
                    task.FormatId = null;
                    controller.Refresh(false);
                    return;
                }

                var mile = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (mile != null && mile.FormatId != null)
                {
                    DeleteFormatAndStyles(timelineDefinition, mile.FormatId, TextStyleTypes.MilestoneLabel, TextStyleTypes.MilestoneDate, FormatItemType.Milestone);
                    mile.FormatId = null;
                    controller.Refresh(false);
                    return;
                }

                var callout = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == itemTaskUid && t.OnTimeline);
                if (callout != null && callout.FormatId != null)
                {
                    DeleteFormatAndStyles(timelineDefinition, callout.FormatId, TextStyleTypes.CalloutLabel, TextStyleTypes.CalloutDate, FormatItemType.Callout);
                    callout.FormatId = null;
                    controller.Refresh(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Removes the two styles and then the format. Styles are only removed when they match both
        /// the id and the expected kind, so a style of another kind that shares the id stays.
        /// itemType is not used.
        /// </summary>
        public static void DeleteFormatAndStyles(TimelineDefinition timelineDefinition, int? formatId, TextStyleTypes labelStyleType, TextStyleTypes dateStyleType, FormatItemType itemType)
        {
            try
            {
                var allFormats = timelineDefinition.Options.Formats;
                var allTextStyles = timelineDefinition.Options.TextStyles;

                FormatDefinition format = null;
                TextStyleDefinition labelTextStyle = null;
                TextStyleDefinition dateTextStyle = null;

                if (formatId != null)
                {
                    format = allFormats.Find(f => f.Id == formatId);
                    if (format != null)
                    {
                        labelTextStyle = allTextStyles.Find(st => st.Id == format.LabelTextStyleId && st.Type == labelStyleType);
                        dateTextStyle = allTextStyles.Find(st => st.Id == format.DateTextStyleId && st.Type == dateStyleType);
                    }
                }

                if (labelTextStyle != null)
                    allTextStyles.Remove(labelTextStyle);

                if (dateTextStyle != null)
                    allTextStyles.Remove(dateTextStyle);

                if (format != null)
                    allFormats.Remove(format);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Converts a color from Int format to its corresponding string representation.
        /// </summary>
        /// <param name="intColor">The color in Int format (INT - RGB format with 24 bits(8R,8G,8B) in little-endian.
        /// Where R is the least significant byte, and B is the most significant byte).</param>
        /// <returns>
        /// rgb(210, 125, 20)
        /// </returns>
        public static string IntToCssRgb(int intColor)
        {
            try
            {
                // Extract the RGB values from the 24 bits of the color
                int r = intColor & 255;
                int g = (intColor >> 8) & 255;
                int b = (intColor >> 16) & 255;

                return $"rgb({r}, {g}, {b})"; // Default format
            }
            catch (Exception)
            {
            }

            return $"rgb({0}, {0}, {0})";
        }

        /// <summary>
        /// Converts a color from various string formats to its corresponding Int representation.
        /// Supported formats:
        /// 1. Int format, e.g., "255".
        /// 2. Hex format, e.g., "#FF0012".
        /// 3. RGB format, e.g., "rgb(255, 0, 18)".
        /// </summary>
        /// <param name="colorString">The color in one of the supported string formats.</param>
        /// <returns>
        /// The color in Int format (RGB with 24 bits(8R,8G,8B) in little-endian.
        /// Where R is the least significant byte, and B is the most significant byte).
        /// </returns>
        public static int ConvertToColorInt(string colorString)
        {
            try
            {
                if (string.IsNullOrEmpty(colorString))
                {
                    return 0;
                }

                colorString = colorString.Trim();

                // An 8-character value starting with "FF" is read as the stored "FFRRGGBB"
                // notation. This test comes before the "#" test, because stored format and style
                // colours are written in this form.
                if (colorString.Length == 8 && colorString.StartsWith("FF"))
                {
                    return HexStringToInt(colorString);
                }

                // Only the 6-digit "#RRGGBB" form gets here. A 3-digit "#RGB" falls through and
                // returns 0.
                if (colorString.StartsWith("#") && colorString.Length == 7)
                {
                    return HexToInt(colorString);
                }

                if (colorString.StartsWith("rgb(") && colorString.EndsWith(")"))
                {
                    return RgbToInt(colorString);
                }
            }
            catch (Exception)
            {
            }

            // Empty, null, unrecognised and failing input all give 0. That value is the same as
            // black, so a caller cannot tell a failure apart from black.
            return 0;
        }

        /// <summary>
        /// Convert a HEX string to its corresponding Windows Media color based on format "FFRRGGBB".
        /// Alpha is by default 255 in MSGanttView Definition.
        /// </summary>
        /// <param name="hexString">Colors value in string format (e.g., "FFRRGGBB" ).</param>
        /// <returns>
        /// The color in Int format (INT - RGB format with 24 bits(8R,8G,8B) in little-endian.
        /// Where R is the least significant byte, and B is the most significant byte).
        /// </returns>
        public static int HexStringToInt(string hexString)
        {
            try
            {
                if (hexString.StartsWith("FF"))
                {
                    hexString = hexString.Substring(2);
                }

                // Drops the "FF" alpha prefix and swaps the byte pairs, so "FFRRGGBB" becomes
                // "BBGGRR" and parses with R in the low byte. For example "FF102030" becomes
                // "302010", which is 0x302010, and red 0x10 lands in the lowest byte.
                hexString = hexString.Substring(4, 2) +
                hexString.Substring(2, 2) +
                hexString.Substring(0, 2);

                return Convert.ToInt32(hexString, 16);
            }
            catch (Exception)
            {
            }

            // Input too short to slice after the prefix is stripped returns this value instead of
            // 0.
            return 0xFF0000;
        }

        /// <summary>
        /// Converts a color from Hex string to Int.
        /// </summary>
        /// <param name="hexColor">The color in Hex format (e.g., "#FF0012").</param>
        /// <returns>
        /// The color in Int format (INT - RGB format with 24 bits(8R,8G,8B) in little-endian.
        /// Where R is the least significant byte, and B is the most significant byte).
        /// </returns>
        private static int HexToInt(string hexColor)
        {
            try
            {
                hexColor = hexColor.TrimStart('#');

                // Swaps the byte pairs of "#RRGGBB", so red ends up in the low byte. For example
                // "#FF0012" gives 0x1200FF. That is the same byte order as HexStringToInt and
                // RgbToInt.
                hexColor = hexColor.Substring(4, 2) + hexColor.Substring(2, 2) + hexColor.Substring(0, 2);
                return int.Parse(hexColor, System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Converts a color from RGB string to Int.
        /// </summary>
        /// <param name="rgbColor">The color in RGB format (e.g., "rgb(255, 0, 18)").</param>
        /// <returns>
        /// The color in Int format (INT - RGB format with 24 bits(8R,8G,8B) in little-endian.
        /// Where R is the least significant byte, and B is the most significant byte).
        /// </returns>
        private static int RgbToInt(string rgbColor)
        {
            try
            {
                // Strips "rgb(" and the closing ")" and splits on commas. int.TryParse allows the
                // spaces around each number.
                string[] components = rgbColor.Substring(4, rgbColor.Length - 5).Split(',');

                int r, g, b;
                if (components.Length == 3 &&
                    int.TryParse(components[0], out r) &&
                    int.TryParse(components[1], out g) &&
                    int.TryParse(components[2], out b) &&
                        (b >= 0 && b <= 255 && g >= 0 && g <= 255 && r >= 0 && r <= 255))
                {
                    // Red goes in the low byte and blue in the high byte. For example rgb(255, 0,
                    // 18) gives 0x1200FF.
                    return (b << 16) | (g << 8) | r;
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        #region Section that cointains funtions to create a text style dictionary (only aplicable on Vchart).

        /// <summary>
        /// Gets the text style item from definition, order and map to TextStyleTypes Key.
        /// </summary>
        /// <param name="enumName">Enum name to convert to int.</param>
        /// <param name="lang">Language instance for translations.</param>
        /// <returns>
        /// TextStyleTypes instance from definition of text styles
        /// </returns>
        public static TextStyleTypes GetItemToChange(string enumName, Lang lang)
        {
            // Compares against the translated display names, so the same Lang must be used as in
            // GetEnumName. Text that matches nothing maps to All.
            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_TaskName")))
                return TextStyleTypes.TaskLabel;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_TaskDate")))
                return TextStyleTypes.TaskDate;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_CalloutLabel")))
                return TextStyleTypes.CalloutLabel;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_CalloutDate")))
                return TextStyleTypes.CalloutDate;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_MilestoneName")))
                return TextStyleTypes.MilestoneLabel;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_MilestoneDate")))
                return TextStyleTypes.MilestoneDate;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_SummaryLabel")))
                return TextStyleTypes.SummaryLabel;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_SummaryDate")))
                return TextStyleTypes.SummaryDate;


            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_Timescale")))
                return TextStyleTypes.Timescale;

            if (enumName.Equals(lang.ValueForKey("kTimeline_StylesItemType_TodayLabel")))
                return TextStyleTypes.TodayLabel;

            return TextStyleTypes.All;
        }

        /// <summary>
        /// Gets the text style item from definition, order and map to TextStyleTypes Key. Works with string id because of combobox binding.
        /// </summary>
        /// <param name="id">Id of the TextStyle element, meaning it's position in the TimelineDefinition.</param>
        /// <returns>
        /// TextStyleTypes instance from definition of text styles
        /// </returns>
        public static TextStyleTypes GetItemToChange(string id)
        {
            try
            {
                int parsedId;
                if (int.TryParse(id, out parsedId))
                {
                    // Indexes into TextStylesOrder by position. An out-of-range or negative index
                    // is caught and gives All, the same as text that is not a number.
                    return TextStylesOrder[parsedId];
                }
            }
            catch (Exception)
            {
            }
            return TextStyleTypes.All;
        }

        /// <summary>
        /// Return the string translation based on the textstyle item enum.
        /// </summary>
        /// <param name="enumValue">The itemType.</param>
        /// <param name="lang">Language instance for translations.</param>
        /// <returns>
        /// String for the textstyleitem type translation based on language.
        /// </returns>
        public static string GetEnumName(TextStyleTypes enumValue, Lang lang)
        {
            switch (enumValue)
            {
                case TextStyleTypes.TaskLabel:
                    return lang.ValueForKey("kTimeline_StylesItemType_TaskName");
                case TextStyleTypes.TaskDate:
                    return lang.ValueForKey("kTimeline_StylesItemType_TaskDate");
                case TextStyleTypes.CalloutLabel:
                    return lang.ValueForKey("kTimeline_StylesItemType_CalloutLabel");
                case TextStyleTypes.CalloutDate:
                    return lang.ValueForKey("kTimeline_StylesItemType_CalloutDate");
                case TextStyleTypes.MilestoneLabel:
                    return lang.ValueForKey("kTimeline_StylesItemType_MilestoneName");
                case TextStyleTypes.MilestoneDate:
                    return lang.ValueForKey("kTimeline_StylesItemType_MilestoneDate");
                case TextStyleTypes.SummaryLabel:
                    return lang.ValueForKey("kTimeline_StylesItemType_SummaryLabel");
                case TextStyleTypes.SummaryDate:
                    return lang.ValueForKey("kTimeline_StylesItemType_SummaryDate");
                case TextStyleTypes.Timescale:
                    return lang.ValueForKey("kTimeline_StylesItemType_Timescale");
                case TextStyleTypes.TodayLabel:
                    return lang.ValueForKey("kTimeline_StylesItemType_TodayLabel");
                default:
                    return lang.ValueForKey("kTimeline_StylesItemType_All");
            }
        }

        /// <summary>
        /// Creates a dictionary with string key based on definition text styles.
        /// </summary>
        /// <param name="definition">TimelineDefinition styles to be added to dictionary.</param>
        /// <param name="lang">Language instance for translations to convert enums to strings.</param>
        /// <returns>
        /// Dictionary of type string, TextStyle mapped based on definition myltiformatted text styles.
        /// </returns>
        public static Dictionary<string, TextStyle> CreateTextStyleDictionaryBasedOnDefinitionStyles(TimelineDefinition definition, Lang lang)
        {
            var dictionary = new Dictionary<string, TextStyle>();

            foreach (var item in TextStylesOrder)
            {
                // TextStylesOrder never contains BarLabel or PanZoom, so this check never skips
                // anything as the list stands. It would only take effect if those kinds were added
                // to the order.
                if (item == TextStyleTypes.BarLabel || item == TextStyleTypes.PanZoom)
                    continue;

                try
                {
                    string enumName = GetEnumName(item, lang);
                    var textStyle = CreateTextStyleBasedOnDefinitionStyles(item, definition);
                    if (textStyle != null)
                    {
                        // Add throws if two kinds translate to the same text. The catch tracks the
                        // error and drops that entry only.
                        dictionary.Add(enumName, textStyle);
                    }
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Creates a dictionary based on MSP definition text styles.
        /// </summary>
        /// <param name="definition">TimelineDefinition styles to be added to dictionary.</param>
        /// <returns>
        /// Dictionary of type TextStyleTypes, TextStyle mapped based on definition myltiformatted text styles.
        /// </returns>
        public static Dictionary<TextStyleTypes, TextStyle> CreateTextStyleDictionaryBasedOnDefinitionStyles(TimelineDefinition definition)
        {
            var dictionary = new Dictionary<TextStyleTypes, TextStyle>();

            foreach (var item in TextStylesOrder)
            {
                if (item == TextStyleTypes.BarLabel || item == TextStyleTypes.PanZoom)
                    continue;

                try
                {
                    var textStyle = CreateTextStyleBasedOnDefinitionStyles(item, definition);
                    if (textStyle != null)
                    {
                        dictionary.Add(item, textStyle);
                    }
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Creates the text style based on definition styles.
        /// </summary>
        /// <param name="type">The type of item.</param>
        /// <param name="definition">Timeline definition styles to retrieve the textstyle from.</param>
        /// <returns>
        /// TextStyle based on definition styles.
        /// </returns>
        public static TextStyle CreateTextStyleBasedOnDefinitionStyles(TextStyleTypes type, TimelineDefinition definition)
        {
            try
            {
                var textStyles = definition.Options.TextStyles;

                TextStyleDefinition textStyleDefinition = null;

                switch (type)
                {
                    case TextStyleTypes.TodayLabel:
                        // The style id stored in the options comes first. If it is missing, the
                        // last style of this kind is used.
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == definition.Options.TodayMarkerTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.Timescale:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == definition.Options.TimescaleTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.PanZoom:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == definition.Options.PanZoomTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.BarLabel:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == definition.Options.LabelTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.All:
                        // All has no fallback by kind. It only uses the PanZoomTextStyle id.
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == definition.Options.PanZoomTextStyle);
                        break;
                    default:
                        // Kinds with a style per item take the first style of the kind with an id
                        // below 12. That keeps the default style and not the per-item styles
                        // created later with higher ids.
                        textStyleDefinition = textStyles.FirstOrDefault(s => s.Type == type && s.Id < 12);
                        break;
                }

                // The white from this conversion is 0xFFFFFF, since all three bytes are 255.
                int white = ConvertToColorInt("rgb(255, 255, 255)");

                if (textStyleDefinition != null)
                {
                    // A missing bold value means bold, while italic, underline and strikethrough
                    // default to off.
                    var bold = (textStyleDefinition.Bold != null ? textStyleDefinition.Bold : true).Value;
                    var italic = (textStyleDefinition.Italic != null ? textStyleDefinition.Italic : false).Value;
                    var underline = (textStyleDefinition.Underline != null ? textStyleDefinition.Underline : false).Value;
                    var strikethrough = (textStyleDefinition.Strikethrough != null ? textStyleDefinition.Strikethrough : false).Value;
                    // A missing colour becomes black. The stored "FFRRGGBB" form is read through
                    // ConvertToColorInt.
                    int color = ConvertToColorInt(string.IsNullOrEmpty(textStyleDefinition.Color) ? "rgb(0, 0, 0)" : textStyleDefinition.Color);
                    string fontFamily = string.IsNullOrEmpty(textStyleDefinition.Font) ? "Segoe UI" : textStyleDefinition.Font;
                    // A missing size becomes 8.
                    var fontSize = textStyleDefinition.FontSize != null ? textStyleDefinition.FontSize : 8;

                    return new TextStyle(fontFamily, fontSize.Value, color, white, 1, bold, italic, underline, strikethrough, true);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return null;
        }

        #endregion Section that cointains funtions to create a text style dictionary (only aplicable on Vchart).

        #region Text Style Dictionary and List Methods

        public static List<string> CreateTextStyleTypesList(Lang lang)
        {
            var types =
                TextStylesOrder.ToArray()
                    .Cast<TextStyleTypes>()
                    .Where(type => type != TextStyleTypes.BarLabel && type != TextStyleTypes.PanZoom)
                    .Select(type => GetEnumName(type, lang))
                    .ToList();

            return types;
        }

        public static void UpdateDefinitionDefaultStyle(TimelineViewController timelineViewController, TextStyleTypes type, TextStyle textStyleModel, TimelineDefinition timelineDefinition = null)
        {
            // When the caller passes a definition, the view is not refreshed here. The caller is
            // responsible for that.
            var hpwCall = timelineDefinition != null;

            if (timelineDefinition == null)
            {
                timelineDefinition = timelineViewController.ApplicationDriver.GetTimelineDefinition();
            }

            if (timelineDefinition == null)
            {
                throw new NullReferenceException("timelineDefinition");
            }

            try
            {
                if (type == TextStyleTypes.All)
                {
                    OnAllTextStyleSelected(timelineViewController, timelineDefinition, textStyleModel, hpwCall);
                    return;
                }

                var textStyles = timelineDefinition.Options.TextStyles;
                TextStyleDefinition textStyleDefinition = null;

                switch (type)
                {
                    case TextStyleTypes.TodayLabel:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == timelineDefinition.Options.TodayMarkerTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.Timescale:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == timelineDefinition.Options.TimescaleTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.PanZoom:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == timelineDefinition.Options.PanZoomTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    case TextStyleTypes.BarLabel:
                        textStyleDefinition = textStyles.LastOrDefault(s => s.Id == timelineDefinition.Options.LabelTextStyle);
                        if (textStyleDefinition == null)
                        {
                            textStyleDefinition = textStyles.LastOrDefault(s => s.Type == type);
                        }
                        break;
                    default:
                        // Unlike the read path, this takes the first style of the kind with no id
                        // limit.
                        textStyleDefinition = textStyles.FirstOrDefault(s => s.Type == type);
                        break;
                }

                if (textStyleDefinition != null)
                {
                    SetStylesForTextStyleDefinition(textStyleDefinition, textStyleModel);
                    if (!hpwCall)
                    {
                        timelineViewController.Refresh(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Everything happens on this method form a change on ALL only happens here.
        /// </summary>
        /// <param name="textStyleModel">Text style model.</param>
        /// <param name="timelineDefinition">Timeline definition to update styles on.</param>
        public static void OnAllTextStyleSelected(TimelineViewController timelineViewController, TimelineDefinition timelineDefinition, TextStyle textStyleModel, bool hpwCall = false)
        {
            try
            {
                var textStyles = timelineDefinition.Options.TextStyles;

                foreach (TextStyleTypes type in TextStylesOrder)
                {
                    // The kinds with one style per item are updated through their first style
                    // here. The kinds with their own ids are handled in the loop below.
                    if (type == TextStyleTypes.All || type == TextStyleTypes.TodayLabel ||
                        type == TextStyleTypes.Timescale || type == TextStyleTypes.PanZoom
                        || type == TextStyleTypes.BarLabel)
                        continue;

                    var textStyleDefinition = textStyles.FirstOrDefault(s => s.Type == type);
                    if (textStyleDefinition != null)
                    {
                        SetStylesForTextStyleDefinition(textStyleDefinition, textStyleModel);
                    }
                }

                // Loops over every enum value, not TextStylesOrder. That is how PanZoom and BarLabel
                // get updated, even though they are not in the order list.
                foreach (TextStyleTypes type in Enum.GetValues(typeof(TextStyleTypes)))
                {
                    if (type == TextStyleTypes.TodayLabel || type == TextStyleTypes.Timescale
                        || type == TextStyleTypes.PanZoom || type == TextStyleTypes.BarLabel)
                    {
                        UpdateStylesAndDefinitionStylesId(timelineDefinition, textStyleModel, type);
                    }
                }

                if (!hpwCall)
                {
                    timelineViewController.Refresh(false);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        public static void UpdateStylesAndDefinitionStylesId(TimelineDefinition timelineDefinition, TextStyle textStyleModel, TextStyleTypes type)
        {
            try
            {
                var textStyles = timelineDefinition.Options.TextStyles;

                switch (type)
                {
                    case TextStyleTypes.TodayLabel:
                        // If no style matches both the kind and the stored id, the lookup returns
                        // null. Setting Type on it then throws, and the catch tracks the error.
                        var todayTextStyle = textStyles.FirstOrDefault(s => s.Type == TextStyleTypes.TodayLabel && s.Id == timelineDefinition.Options.TodayMarkerTextStyle);
                        SetStylesForTextStyleDefinition(todayTextStyle, textStyleModel);
                        todayTextStyle.Type = TextStyleTypes.TodayLabel;
                        break;
                    case TextStyleTypes.Timescale:
                        var timeScaleLabel = textStyles.Count(s => s.Type == TextStyleTypes.Timescale);
                        // With one or no existing style of this kind, a new style is added and the
                        // options id is pointed at it. The existing single style is left
                        // unchanged.
                        if (timeScaleLabel <= 1)
                        {
                            var nextId = GetNextStyleId(textStyles);
                            var timescale = CreateNewStyleForType(TextStyleTypes.Timescale, textStyleModel);
                            timescale.Id = nextId;
                            textStyles.Add(timescale);
                            timelineDefinition.Options.TimescaleTextStyle = nextId;
                        }
                        else
                        {
                            // With two or more styles of this kind, only the one the options id
                            // points to is updated. If none matches, the update does nothing.
                            var timeScaleTextStyle = textStyles.LastOrDefault(s => s.Type == TextStyleTypes.Timescale && s.Id == timelineDefinition.Options.TimescaleTextStyle);
                            SetStylesForTextStyleDefinition(timeScaleTextStyle, textStyleModel);
                        }
                        break;
                    case TextStyleTypes.PanZoom:
                        var pageNumbering = textStyles.Count(s => s.Type == TextStyleTypes.PanZoom);
                        if (pageNumbering <= 1)
                        {
                            var nextId = GetNextStyleId(textStyles);
                            var pageStyle = CreateNewStyleForType(TextStyleTypes.PanZoom, textStyleModel);
                            pageStyle.Id = nextId;
                            textStyles.Add(pageStyle);
                            timelineDefinition.Options.PanZoomTextStyle = nextId;
                        }
                        else
                        {
                            var pageTextStyle = textStyles.LastOrDefault(s => s.Type == TextStyleTypes.PanZoom && s.Id == timelineDefinition.Options.PanZoomTextStyle);
                            SetStylesForTextStyleDefinition(pageTextStyle, textStyleModel);
                        }
                        break;
                    case TextStyleTypes.BarLabel:
                        var calloutLabel = textStyles.Count(s => s.Type == TextStyleTypes.BarLabel);
                        // The same rule as for Timescale, applied to BarLabel and the
                        // LabelTextStyle id.
                        if (calloutLabel <= 1)
                        {
                            var nextId = GetNextStyleId(textStyles);
                            var labelStyle = CreateNewStyleForType(TextStyleTypes.BarLabel, textStyleModel);
                            labelStyle.Id = nextId;
                            textStyles.Add(labelStyle);
                            timelineDefinition.Options.LabelTextStyle = nextId;
                        }
                        else
                        {
                            var labelTextStyle = textStyles.LastOrDefault(s => s.Type == TextStyleTypes.BarLabel && s.Id == timelineDefinition.Options.LabelTextStyle);
                            SetStylesForTextStyleDefinition(labelTextStyle, textStyleModel);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        public static TextStyleDefinition CreateNewStyleForType(TextStyleTypes type, TextStyle textStyleModel)
        {
            var style = new TextStyleDefinition();
            // The Type is set after the styles are copied, and Id stays unset. The caller must
            // assign an id.
            SetStylesForTextStyleDefinition(style, textStyleModel);
            style.Type = type;
            return style;
        }

        private static string IntAlphaToHexString(int rgb, byte alpha = 255)
        {
            try
            {
                // Here red is taken from bits 16–23 and blue from the low byte. That is the
                // reverse of IntToCssRgb and ConvertToColorInt, which keep red in the low byte.
                var red = (byte)((rgb >> 16) & 255);
                var green = (byte)((rgb >> 8) & 255);
                var blue = (byte)(rgb & 255);
                // The alpha byte is written first, then blue, green and red. So HexStringToInt on
                // the result gives back rgb with its outer bytes swapped. For example rgb 0x0000FF
                // becomes "FFFF0000".
                var color = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", alpha, blue, green, red);
                return color;
            }
            catch (Exception)
            {
            }
            return "FF000000";
        }

        public static void SetStylesForTextStyleDefinition(TextStyleDefinition style, TextStyle textStyleModel)
        {
            // A null model leaves the style untouched, while a null style throws.
            if (textStyleModel != null)
            {
                style.Bold = textStyleModel.Bold;
                style.Italic = textStyleModel.Italic;
                style.Underline = textStyleModel.Underline;
                style.Strikethrough = textStyleModel.Strike;
                // The colour is stored as "AABBGGRR" from the layout of this helper. It is not
                // converted back through HexStringToInt.
                style.Color = IntAlphaToHexString(textStyleModel.color);
                style.Font = string.IsNullOrEmpty(textStyleModel.FontName) ? "Segoe UI" : textStyleModel.FontName;
                // Sizes below 8 are raised to 8. For example 6 is stored as 8.
                style.FontSize = textStyleModel.FontSize < 8 ? 8 : textStyleModel.FontSize;
                style.Theme = "0000";
            }
        }

        #endregion Text Style Dictionary and List Methods
    }
}
