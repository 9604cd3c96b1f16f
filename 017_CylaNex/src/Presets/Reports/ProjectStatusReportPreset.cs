/*
 * Builds a fixed report layout for a project file: a title banner followed by six labelled
 * sections (goals, cost, dates, duration, work and late tasks), each a text-box heading placed
 * above a data table. GetName supplies the title and the static Guid supplies the identifier.
 * Build stamps both onto a new ReportDefinition and then inserts the elements from top to bottom.
 * Every position, size, color and field list is a literal. The only input that changes the output
 * is the project file, which is read once to pick the localized name of the late-task filter.
 */
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using System;

using MPP = ValdeTra.Mpp;

namespace CylaNex.Presets.Reports
{
    /// <summary>
    /// Holds no mutable state. Its only field is the read-only Guid, and Build allocates a new
    /// ReportDefinition and new arrays on every call, so one built definition can be altered
    /// without affecting another or any later call. No setup or call order is required: GetName and
    /// Build can be called independently, and Build calls GetName itself to fill the title. Because
    /// the class is static it is implicitly sealed and cannot be instantiated, so a different
    /// layout means another preset or changes to Build here.
    /// </summary>
    public static class ProjectStatusReportPreset
    {
        /// <summary>
        /// Inside this class the simple name Guid refers to this field, whose type is also named
        /// Guid, and C# still resolves Guid.Parse to the static method of System.Guid under its
        /// same-name rule. The parse runs once, when the type is first initialized, not on each
        /// Build call. Build copies this value into every definition it creates, so all reports
        /// built from this preset share one identifier. Editing the literal gives reports built
        /// afterwards a different identifier from those built before.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse("3beff0e5-24d4-4a31-b0fb-5f8f7a2b5241");

        /// <summary>
        /// Returns a constant display name that Build assigns to Title, so changing it retitles
        /// every definition built afterwards. It takes no arguments and needs no project file, so
        /// the preset's name can be obtained without building the whole definition, which allocates
        /// thirteen elements along with their field, width and format arrays.
        /// </summary>
        public static string GetName()
        {
            // The name is a fixed English literal and is not looked up through the project file's
            // Lang, unlike the late-task filter name in Build. It therefore stays the same
            // whatever language the file provides.
            return "Project Status";
        }

        /// <summary>
        /// Assembles the report in one pass with no branching. It creates the definition, sets
        /// identity and title, issues thirteen Insert calls (one title banner and six heading/table
        /// pairs), then returns. projectFile is read in one place only, the late tasks filter,
        /// through a null-conditional access, so passing null still builds the full layout.
        /// Elements carry absolute Left, Top, Width and Height values. Each table starts at the
        /// bottom edge of its heading (goals: 75 + 32 = 107), while headings after the goals table
        /// sit 20 to 29 units below the preceding table. Inserting or resizing an element therefore
        /// means shifting the Top of everything below by hand.
        /// </summary>
        public static ReportDefinition Build(MPP.MPPFile projectFile)
        {
            // A fresh instance is created per call and nothing is cached or shared between calls,
            // so the definition a caller receives can be edited or extended without affecting
            // other callers. The later steps only set properties on it and insert into it, so the
            // object is complete only once Build returns.
            var Result = new ReportDefinition();

            // Copied from the static field, so every definition from this preset carries the same
            // Guid regardless of which project file, or null, is passed in. The project file has
            // no influence on identity.
            Result.Guid = Guid;
            // The title is the plain string "Project Status" from GetName. The uppercase banner
            // text inside the first text box is a separate literal and does not follow changes to
            // GetName.
            Result.Title = GetName();

            // title
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><strong class=\" ql-font-verdana\"  style=\" font-size: 28pt; color: rgb(87, 87, 87);\" >PROJECT STATUS REPORT</strong></p>",
                    Left = 21,
                    Top = 0,
                    Width = 773,
                    Height = 75,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3"
                });

            // project goals
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" color: rgb(68, 114, 196); font-size: 10pt;\" >PROJECT GOALS</span></p>",
                    Left = 21,
                    Top = 75,
                    Width = 771,
                    Height = 32,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // project goals table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 21,
                    Top = 107,
                    Width = 1191,
                    Height = 309,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Goal,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.GeneralFieldIDs.Name,
                            (int)SharedModels.Models.ReportDefinition.Fields.GeneralFieldIDs.Notes,
                            (int)SharedModels.Models.ReportDefinition.Fields.GeneralFieldIDs.PercentComplete,
                            (int)SharedModels.Models.ReportDefinition.Fields.GeneralFieldIDs.Cost,
                            (int)SharedModels.Models.ReportDefinition.Fields.GeneralFieldIDs.Duration
                        }
                    },
                    Filter = "",
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = 0,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 387, 366, 162, 185, 78 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // This is the first of five header formats for the goals table.
                            // Columns 0 to 4 line up by position with the table's five field IDs
                            // and five ColumnWidths entries, so adding, removing or reordering a
                            // field means updating all three arrays together. The widths sum to
                            // 387 + 366 + 162 + 185 + 78 = 1178, thirteen less than the table
                            // Width of 1191. This is the only table listing Goal items with
                            // GeneralFieldIDs rather than task fields, the only one whose Filter
                            // is an empty string instead of null, and the tallest at 309.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 4, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // cost
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" font-size: 10pt; color: rgb(68, 114, 196);\" >COST</span></p>",
                    Left = 21,
                    Top = 443,
                    Width = 773,
                    Height = 28,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // cost table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 21,
                    Top = 471,
                    Width = 1191,
                    Height = 56,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Task,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Cost,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ActualCost,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.RemainingCost,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.BaselineCost
                        }
                    },
                    Filter = null,
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = 0,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 191, 191, 191, 191 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // These header formats repeat the goals header style: bold white
                            // Verdana 10pt on rgb(165, 165, 165), the same gray as
                            // HeaderBackgroundColor, so changing the header color means editing
                            // both places. The cost table starts at 471, the bottom of its heading
                            // (443 + 28). It lists four task cost fields in equal 191-wide
                            // columns, 4 × 191 = 764 out of a 1191 Width. Unlike the goals table
                            // it also carries Row 1 formats in centered Verdana 11pt with empty
                            // TextColor and BackgroundColor strings. Its height of 56 is two more
                            // than the other four-column tables.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },

                        // data rows (default since data are FORMAT_MONEY)
                        new TableVisualElementCellFormat()
                        {
                            Column = 0, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 0, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // dates
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" font-size: 10pt; color: rgb(68, 114, 196);\" >DATES</span></p>",
                    Left = 21,
                    Top = 556,
                    Width = 773,
                    Height = 28,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // dates table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 21,
                    Top = 584,
                    Width = 1191,
                    Height = 54,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Task,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Start,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.BaselineStart,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Finish,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.BaselineFinish
                        }
                    },
                    Filter = null,
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = 0,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 191, 191, 191, 191 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // The dates table starts at 584, the bottom of its heading (556 + 28).
                            // It places each scheduled date beside its baseline in the order
                            // Start, BaselineStart, Finish, BaselineFinish, so columns 0 and 1
                            // hold starts and columns 2 and 3 hold finishes. Its Row 1 formats
                            // cover columns 0 to 3 once each, in the same centered 11pt Verdana
                            // with empty color strings as the cost table. Filter is null and
                            // OutlineLevel is 0 with ShowHierarchy false, matching the cost,
                            // duration and work tables.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },

                        // data rows (default since data are FORMAT_DATE)
                        new TableVisualElementCellFormat()
                        {
                            Column = 0, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "11pt",
                            TextColor = "", BackgroundColor = "",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // duration
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" color: rgb(68, 114, 196); font-size: 10pt;\" >DURATION</span></p>",
                    Left = 21,
                    Top = 662,
                    Width = 771,
                    Height = 30,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // duration table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 21,
                    Top = 692,
                    Width = 1191,
                    Height = 54,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Task,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ScheduledDuration,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.CompletedDuration,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.RemainingDuration,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ActualDuration
                        }
                    },
                    Filter = null,
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = 0,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 191, 191, 191, 191 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // The duration table starts at 692, the bottom of its 30-high heading
                            // at 662. It shows ScheduledDuration, CompletedDuration,
                            // RemainingDuration and ActualDuration in four 191-wide columns. Only
                            // header cells get custom formats here; unlike the cost and dates
                            // tables there are no Row 1 entries, so data cells receive no custom
                            // format from this preset. To style data cells like those tables, add
                            // Row 1 entries for columns 0 to 3 after these headers.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // work
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" color: rgb(68, 114, 196); font-size: 10pt;\" >WORK</span></p>",
                    Left = 21,
                    Top = 766,
                    Width = 773,
                    Height = 32,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // work table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 21,
                    Top = 798,
                    Width = 1191,
                    Height = 54,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Task,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Work,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.CompletedWork,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.RemainingWork,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ActualWork
                        }
                    },
                    Filter = null,
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = 0,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 191, 191, 191, 191 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // The work table starts at 798, the bottom of its 32-high heading at
                            // 766. It lists Work, CompletedWork, RemainingWork and ActualWork in
                            // four 191-wide columns totalling 764, and like the duration table it
                            // defines header formats only. Its heading leaves a 20-unit gap below
                            // the duration table (746 to 766), the smallest gap between sections.
                            // Heading widths alternate between 771 and 773 across sections, all
                            // narrower than the 1191-wide tables.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // late tasks
            Result.Insert(
                new TextBoxVisualElement()
                {
                    Content = "<p><span class=\" ql-font-verdana\"  style=\" color: rgb(68, 114, 196); font-size: 10pt;\" >LATE TASKS</span></p>",
                    Left = 21,
                    Top = 879,
                    Width = 773,
                    Height = 32,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "rgb(211,211,211)"
                });

            // late tasks table
            Result.Insert(
                new TableVisualElement()
                {
                    Left = 19,
                    Top = 911,
                    Width = 1193,
                    Height = 54,
                    BorderThickness = 1,
                    BorderStyle = ReportVisualElementBorderTypes.Solid,
                    BorderColor = "#D3D3D3",
                    Fields = new FieldsList()
                    {
                        ItemType = FieldTypes.Task,
                        Category = FieldCategory.Data,
                        Fields = new int[]
                        {
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.OutlineLevel,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ID,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Start,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Finish,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.BaselineFinish,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.ScheduledDuration,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.Work,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.CompletedDuration,
                            (int)SharedModels.Models.ReportDefinition.Fields.TaskFieldIDs.VarianceEAC
                        }
                    },
                    Filter = projectFile?.Lang.ValueForKey("kFilter_Late_Tasks") ?? "Late Tasks",
                    FilterValues = new FilterValue[] { },
                    GroupBy = null,
                    OutlineLevel = -1,
                    ShowHeader = true,
                    HeaderBackgroundColor = "rgb(165, 165, 165)",
                    ShowHierarchy = false,
                    SortBy = new SortCriterion[0],
                    ColumnWidths = new int[] { 37, 223, 164, 159, 165, 74, 76, 94, 180 },
                    CustomCellsFormat = new TableVisualElementCellFormat[]
                    {
                        // header columns
                        new TableVisualElementCellFormat()
                        {
                            // The late tasks table is the widest layout: nine task fields from
                            // OutlineLevel to VarianceEAC, nine ColumnWidths summing to 1172, and
                            // nine header formats for columns 0 to 8. It starts at Left 19 with
                            // Width 1193, so its right edge at 1212 lines up with the other tables
                            // (21 + 1191), and its Top of 911 is 879 + 32. It is the only table
                            // with a non-empty Filter, looked up in the project file's Lang under
                            // kFilter_Late_Tasks, with "Late Tasks" used when projectFile is null
                            // or the lookup returns null. It is also the only table whose
                            // OutlineLevel is -1 rather than 0.
                            Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 4, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 5, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 6, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 7, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        },
                        new TableVisualElementCellFormat()
                        {
                            Column = 8, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false,
                            FontName = "Verdana", FontSize = "10pt",
                            TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)",
                            TextAlignment = Alignment.Center
                        }
                    }
                });

            // Returns the definition after all thirteen Insert calls. Build adds nothing else, so
            // the report's contents are exactly the banner and the six heading/table pairs above,
            // in the order they were inserted: title, goals, cost, dates, duration, work, late
            // tasks. Every value is fixed except the late-task filter name, so two calls whose
            // project files give the same lookup result produce definitions with identical
            // content.
            return Result;
        }
    }
}
