/*
 * Manages a task outline-code field that holds risk levels, along with a table, a group and a view
 * built around that field. Init must run first: it stores the parent MPPFile, finds an existing
 * risk field by its GUID, and builds the table, group and view that Enable and SetRiskField later
 * point at the chosen field. Enable, Disable, SetRiskField and UpdateRiskLevels change the field's
 * lookup table, its custom-field title and every task's value. Lookup tables are keyed by
 * OutlineCodeFieldType combined with the low 16 bits of RiskFieldId. The static FeatureAvailable
 * switch turns all of these into no-ops when it is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using static ValdeTra.Mpp.OutlineCode;
using ValdeTra.Support.Collections;
using static ValdeTra.Mpp.Group;

using Task = ValdeTra.Mpp.Task;
using CustomField = ValdeTra.Mpp.CustomField;
using Math = System.Math;
namespace ValdeTra.src.support.RiskManagement
{
    public class RiskManagementSystem
    {
        /// <summary>
        /// In expressions such as OutlineCodeFieldType | RiskFieldId &amp; 0x0000FFFF, C# evaluates
        /// &amp; before |. With RiskFieldId 5 the key is OutlineCodeFieldType | 5.
        /// </summary>
        private const int OutlineCodeFieldType = 188743680;

        /// <summary>
        /// True only while a risk field is set up: when found by Init, or after Enable. Disable
        /// resets it.
        /// </summary>
        public bool Enabled = false;

        /// <summary>
        /// Holds -1 when no field is chosen. Otherwise it is the low 16 bits of the field ID that
        /// indexes Task_Custom_Fields and is passed to SetField.
        /// </summary>
        public int RiskFieldId = -1;

        /// <summary>
        /// Static, so one setting covers every instance. Init, Enable, Disable, SetRiskField and
        /// UpdateRiskLevels return at once while it is false.
        /// </summary>
        public static bool FeatureAvailable = false;

        /// <summary>
        /// Init treats the lookup table and task field props that carry this GUID as the risk field
        /// of a loaded file.
        /// </summary>
        static public readonly Guid RiskFieldGuid = new Guid( "99b390ec-6594-45ad-8d3a-7bcc45e549da" );

        /// <summary>
        /// Remains null when AddRiskGroup returns early. Enable and SetRiskField test for that
        /// before retargeting its row.
        /// </summary>
        private Group m_RiskGroup = null;

        private Mpp.Table m_RiskTable = null;
        private MPPFile m_ParentFile;

        //-----------------------------------------------------------------------------
        public string[] GetDefaultRiskLevels()
        {
            // Gives the labels in low, medium, high order, and Enable adds them to the lookup
            // table in that order. This overload needs Init to have set m_ParentFile; the next one
            // takes the Lang directly.
            return new string[] { m_ParentFile.Lang.ValueForKey( "kRiskMngLevelLow" ), m_ParentFile.Lang.ValueForKey( "kRiskMngLevelMedium" ), m_ParentFile.Lang.ValueForKey( "kRiskMngLevelHigh" ) };
        }

        public string[] GetDefaultRiskLevels( Lang lang )
        {
            return new string[] { lang.ValueForKey( "kRiskMngLevelLow" ), lang.ValueForKey( "kRiskMngLevelMedium" ), lang.ValueForKey( "kRiskMngLevelHigh" ) };
        }

        /// <summary>
        /// m_ParentFile is stored before the FeatureAvailable check. If the feature is off, nothing
        /// else is built, and m_RiskTable stays null.
        /// </summary>
        public void Init( MPPFile parentFile )
        {
            m_ParentFile = parentFile;

            if ( !FeatureAvailable )
                return;

            bool found = false;

            // Checking the GUID-keyed tables first avoids scanning tasksProps in files that have
            // no risk field.
            if ( m_ParentFile.Outline_Code.LookupTablesByGuid.ContainsKey( RiskFieldGuid ) )
            {
                RiskFieldId = -1;

                foreach ( FieldProps fieldProps in m_ParentFile.Outline_Code.tasksProps )
                {
                    if ( fieldProps.fieldGuid == RiskFieldGuid )
                    {
                        // Only the low 16 bits are kept, so RiskFieldId is the plain field ID
                        // without the outline-code type bits.
                        RiskFieldId = fieldProps.fieldId & 0x0000FFFF;
                        found = true;
                        break;
                    }
                }
                found = RiskFieldId > -1;
                if ( found )
                {
                    UpdateRiskFieldTitle();
                }

            }

            // The table, group and view are built even when no field was found; they then point at
            // -1 until Enable sets a field. The group must exist before AddRiskView, which reads
            // m_RiskGroup.
            Enabled = found;

            CreateRiskTable();
            AddRiskGroup();
            AddRiskView();
        }

        /// <summary>
        /// Gives the risk field the localized "Risk" title and blanks the title of oldFieldId when
        /// one is given. Init passes no refresh, while Enable and SetRiskField ask SetColumnsTitle
        /// to redraw the titles.
        /// </summary>
        private void UpdateRiskFieldTitle( int oldFieldId = -1, bool refreshTitles = false )
        {
            ( m_ParentFile.Task_Custom_Fields[RiskFieldId] as CustomField ).Name = m_ParentFile.Lang.ValueForKey( "kRiskMngRisk" );

            if ( oldFieldId > -1 )
            {
                ( m_ParentFile.Task_Custom_Fields[oldFieldId] as CustomField ).Name = "";
            }

            if ( refreshTitles )
            {
                m_ParentFile.SetColumnsTitle();
            }
        }

        /// <summary>
        /// The table is built with RiskFieldId as it stands at that moment. Enable and SetRiskField
        /// later retarget the same column at index 3.
        /// </summary>
        private void CreateRiskTable()
        {
            m_RiskTable = new Mpp.Table( "Risk Table", false, m_ParentFile.Lang );
            m_RiskTable.EnglishName = "Risk Table";
            m_RiskTable.Name = "Risk Table";
            m_RiskTable.DateFormat = 255;
            m_RiskTable.AutoAdjust = true;
            m_RiskTable.ShowInMenu = false;

            ( m_RiskTable.Columns[3] as Column ).FieldType = RiskFieldId;
        }

        /// <summary>
        /// Returns without change when the feature is off or a field is already enabled; use
        /// SetRiskField to move an enabled field. It creates the lookup table, fills it with the
        /// three default levels, renames the field and points the table column and group row at it.
        /// </summary>
        public void Enable( int field )
        {

            if ( !FeatureAvailable )
                return;

            if ( Enabled )
                return;

            RiskFieldId = field;
            int id = OutlineCodeFieldType | RiskFieldId & 0x0000FFFF;

            FieldProps p = m_ParentFile.Outline_Code.AddNewLookupTable( id, true );
            string[] defaultRiskLevels = GetDefaultRiskLevels();

            foreach ( string level in defaultRiskLevels )
            {
                m_ParentFile.Outline_Code.AddLookupValue( id, level );
            }

            Enabled = true;

            // Enabled is set before this call, and passing true refreshes column titles so the new
            // "Risk" name shows.
            UpdateRiskFieldTitle(-1,true);
       
            ( m_RiskTable.Columns[3] as Column ).FieldType = RiskFieldId;
            if ( m_RiskGroup != null )
                ( m_RiskGroup.Rows[0] as GroupBy ).FieldName = RiskFieldId;
        }

        public void Disable()
        {

            if ( !FeatureAvailable )
                return;

            if ( !Enabled )
                return;

            foreach ( Task task in m_ParentFile.AllTasks )
            {
                // Undo is paused around each task's reset, so clearing the risk values is not
                // recorded in the undo history.
                m_ParentFile.undoManager.Pause();
                task.SetField( RiskFieldId, "" );
                m_ParentFile.undoManager.Resume();
            }

            m_ParentFile.Outline_Code.RemoveLookupTable( RiskFieldId );
            ( m_ParentFile.Task_Custom_Fields[RiskFieldId] as CustomField ).Name = "";
            m_ParentFile.SetColumnsTitle();

            Enabled = false;
            RiskFieldId = -1;
        }

        /// <summary>
        /// Moves the risk data from the current field to field. The title, the lookup-table entry,
        /// the matching tasksProps entry and each task's value are moved, and then the table column
        /// and group row are retargeted. Passing the current field does nothing.
        /// </summary>
        public void SetRiskField( int field )
        {

            if ( !FeatureAvailable )
                return;

            int oldFieldId = RiskFieldId;
            int newFieldId = field;

            if ( oldFieldId == newFieldId )
                return;

            RiskFieldId = newFieldId;

            UpdateRiskFieldTitle( oldFieldId, true );

            // A table already held under the new field's key is dropped before the old table's
            // levels are moved under that key.
            if ( m_ParentFile.Outline_Code.LookupTables.ContainsKey( OutlineCodeFieldType | RiskFieldId & 0x0000FFFF ) )
            {
                m_ParentFile.Outline_Code.RemoveLookupTable( RiskFieldId );
               
            }

            // The old field's levels are read before their key is removed and are then re-added
            // under the new key. The same list object moves over, so its OutlineDefinition entries
            // are kept as they are.
            List<OutlineCode.OutlineDefinition> Fields = m_ParentFile.Outline_Code.LookupTables[OutlineCodeFieldType | (oldFieldId & 0x0000FFFF)];

            m_ParentFile.Outline_Code.LookupTables.Remove( OutlineCodeFieldType | oldFieldId & 0x0000FFFF );
            m_ParentFile.Outline_Code.LookupTables.Add( OutlineCodeFieldType | RiskFieldId & 0x0000FFFF, Fields );

            // Only the first props entry whose low 16 bits match the old field is rewritten to the
            // new key.
            foreach ( Mpp.OutlineCode.FieldProps props in m_ParentFile.Outline_Code.tasksProps )
            {
                if ( ( props.fieldId & 0x0000FFFF ) == oldFieldId )
                {
                    props.fieldId = OutlineCodeFieldType | RiskFieldId & 0x0000FFFF;
                    break;
                }
            }

            foreach ( Task task in m_ParentFile.AllTasks )
            {
                m_ParentFile.undoManager.Pause();
                // The old text must be read before the old field is cleared, or the value copied
                // to the new field would be lost.
                string value = task.GetTaskFieldText( oldFieldId, 0, m_ParentFile.Lang );
                task.SetField( oldFieldId, "" );
                task.SetField( newFieldId, value );
                m_ParentFile.undoManager.Resume();
            }

            ( m_RiskTable.Columns[3] as Column ).FieldType = RiskFieldId;
            if ( m_RiskGroup != null )
                ( m_RiskGroup.Rows[0] as GroupBy ).FieldName = RiskFieldId;
        }

        /// <summary>
        /// Skipped when no global groups exist. The new group gets an ID one above the highest
        /// existing one, with a floor of 1; for example, groups with IDs 1, 4 and 7 give the new
        /// group ID 8.
        /// </summary>
        private void AddRiskGroup()
        {
            if (m_ParentFile == null || m_ParentFile.Global == null || m_ParentFile.Global.Groups.Count == 0 )
                return;

            int newID = 1;
            foreach ( Group g in m_ParentFile.Groups )
            {
                newID = Math.Max( newID, g.ID );
            }

            // The style of the first row of global group 10 is reused for the risk row.
            ArrayList rows = ( m_ParentFile.Global.Groups[10] as Group ).Rows;
            ArrayList ag = new ArrayList();
            // A single grouping row buckets tasks by each distinct value of the risk field.
            ag.Add( new GroupBy()
            {
                Interval = new GroupInterval() { GroupOn = GroupOn.GroupOnEachValue, Interval = 0, StartAt = 0 },
                FieldName = RiskFieldId,
                FieldType = 0,
                CellBackground = 0xC1F6FF,
                ColorRGB = true,
                Order = false,
                Pattern = 1,
                Style = ( rows[0] as GroupBy ).Style
            } );

            m_RiskGroup = new Group()
            {
                FullName = m_ParentFile.Lang.ValueForKey( "kRiskMngRiskGroup" ),
                Name = m_ParentFile.Lang.ValueForKey( "kRiskMngRiskGroup" ),
                GroupAssignments = false,
                ID = newID + 1,
                Rows = ag,
                EnglishName = "Group by Risk",
                ShowInMenu = true,
                ShowSummaryTasks = true,
                Type = ClassType.TASK,
                IsRisk = true
            };

            m_ParentFile.addGroup( m_RiskGroup );
        }

        private void AddRiskView()
        {
            if ( m_ParentFile == null || m_ParentFile.Global == null || m_ParentFile.Filters == null || m_ParentFile.Filters.Count == 0 )
                return;

            // First throws if no filter has the English name "All Tasks"; filters read are given
            // theirs only after the views are set up, so their names are looked up too.
            Filter filter = m_ParentFile.Filters.Cast<Filter>().First( f => f.EnglishName == "All Tasks" || Lang.GetFilterEnglishName( f.Name ) == "All Tasks" );

            // On a dictionary, FirstOrDefault yields a default KeyValuePair when no view matches,
            // so Value is null and the else branch is skipped.
            ViewData viewToClone = m_ParentFile.Global.Views.FirstOrDefault( v => v.Value.EnglishName == "Gantt Chart" ).Value;

            ViewData VD = null;

            if ( viewToClone == null )
            {
                VD = new ViewData
                {
                    ScreenType = ScreenTypes.GANTT_CHART,
                    Layout = ViewData.LayoutType.SingleView
                };
            }
            else
            {
                // The bar, box and text style collections are cloned as well, so the new view gets
                // its own list and array objects.
                VD = viewToClone.Clone() as ViewData;
                if ( viewToClone.BarStyles != null )
                {
                    VD.BarStyles = viewToClone.BarStyles.Clone() as ArrayList;
                }

                if ( viewToClone.BoxStyles != null )
                {
                    VD.BoxStyles = viewToClone.BoxStyles.Clone() as ArrayList;
                }

                VD.TextStyles = viewToClone.TextStyles.Clone() as TextStyle[];
            }

            // Views must not be empty here, since Max throws on an empty sequence. The new ID is
            // one above the highest existing view ID.
            VD.ID = m_ParentFile.Views.Max( v => v.Value.ID ) + 1;
            VD.EnglishName = "Risk View";
            VD.Name = m_ParentFile.Lang.ValueForKey( "kRiskMngRiskView" );
            // m_RiskGroup may be null if AddRiskGroup returned early. The view then has no group
            // and GroupName is null.
            VD.Group = m_RiskGroup;
            VD.GroupName = m_RiskGroup?.Name;
            VD.ShowInMenu = true;
            VD.Filter = filter;
            VD.FilterName = filter.Name;
            VD.Split = 0x2fe;
            VD.Table = m_RiskTable;
            VD.TableName = m_RiskTable.Name;

            m_ParentFile.addView( VD );
        }

        private void RemoveLevels( OutlineDefinition[] defs )
        {
            foreach ( OutlineDefinition d in defs )
            {
                m_ParentFile.Outline_Code.RemoveLookupValue( RiskFieldId, d );
            }
        }

        /// <summary>
        /// Each tuple pairs the wanted text (Item1) with the existing definition it replaces
        /// (Item2), or with null for a new level. With initialization set, every level is dropped
        /// and re-added from Item1, and task values are left unchanged.
        /// </summary>
        public void UpdateRiskLevels( Tuple<string, OutlineDefinition>[] levels, bool initialization = false )
        {

            if ( !FeatureAvailable )
                return;

            List<OutlineDefinition> originalLevels = m_ParentFile.Outline_Code.LookupTables[OutlineCodeFieldType | RiskFieldId & 0x0000FFFF];

            if ( initialization )
            {
                RemoveLevels( originalLevels.ToArray() );

                foreach ( Tuple<string, OutlineDefinition> tuple in levels )
                {
                    m_ParentFile.Outline_Code.AddLookupValue( OutlineCodeFieldType | RiskFieldId & 0x0000FFFF, tuple.Item1 );
                }
            }
            else
            {
                // A definition is deleted when no tuple refers to it. Tuples are compared to
                // definitions with ==.
                OutlineDefinition[] deleted = originalLevels.Where( def => !levels.Any( t => t.Item2 == def ) ).ToArray();

                RemoveLevels( deleted );

                // A tuple is added when it has no definition or its definition is not in the
                // current table.
                Tuple<string, OutlineDefinition>[] added = levels.Where( t => t.Item2 == null || !originalLevels.Contains( t.Item2 ) ).ToArray();

                foreach ( Tuple<string, OutlineDefinition> tuple in added )
                {
                    m_ParentFile.Outline_Code.AddLookupValue( OutlineCodeFieldType | RiskFieldId & 0x0000FFFF, tuple.Item1 );
                }

                // Example: levels Low, Medium and High with tuples ("Minor", Low), ("High", High)
                // and ("Severe", null). This makes Medium deleted, Severe added and Low modified
                // to "Minor".
                Tuple<string, OutlineDefinition>[] modified = levels.Where( t => t.Item2 != null && t.Item1 != t.Item2.Value ).ToArray();
                Dictionary<string, string> modifiedValues = new Dictionary<string, string>();

                foreach ( Tuple<string, OutlineDefinition> t in modified )
                {
                    // The map key is read before the rename on the next line, so it keeps the old
                    // text that tasks still hold.
                    modifiedValues[t.Item2.Value] = t.Item1;
                    t.Item2.Value = t.Item1;
                    t.Item2.ValueItem = t.Item1;
                }

                // Tasks are rewritten only when a level was renamed or removed. In the example
                // above, a task set to Medium is cleared and one set to Low becomes Minor.
                if ( ( modified.Length > 0 || deleted.Length > 0 ) )
                {
                    foreach ( Task task in m_ParentFile.AllTasks )
                    {
                        string value = task.GetTaskFieldText( RiskFieldId, 0, m_ParentFile.Lang );

                        if ( string.IsNullOrEmpty( value ) )
                            continue;

                        // Deleted definitions are not renamed, so their Value still matches the
                        // text a task holds even though RemoveLevels has already run.
                        if ( deleted.Any( def => def.Value == value ) )
                        {
                            task.SetField( RiskFieldId, "" );
                            continue;
                        }

                        if ( modifiedValues.ContainsKey( value ) )
                            task.SetField( RiskFieldId, modifiedValues[value] );
                    }
                }
            }
        }

        /// <summary>
        /// Copies the risk field's props and level texts into subproject so it carries the same
        /// risk field. It does nothing when risk is disabled or when subproject is this file, and
        /// any exception is swallowed so the caller goes on.
        /// </summary>
        public void SetFromMaster( MPPFile subproject )
        {
            try
            {
                if (!Enabled)
                    return;

                if ( m_ParentFile == subproject )
                    return;

                // The props are appended to the subproject's list; entries it already has are not
                // removed.
                subproject.Outline_Code.tasksProps.AddRange( m_ParentFile.Outline_Code.tasksProps );

                int Id = OutlineCodeFieldType | RiskFieldId & 0x0000FFFF;

                List<OutlineDefinition> levelDefinitions = m_ParentFile.Outline_Code.LookupTables[OutlineCodeFieldType | RiskFieldId & 0x0000FFFF];

                foreach ( OutlineDefinition levelDefinition in levelDefinitions )
                {
                    subproject.Outline_Code.AddLookupValue( Id, levelDefinition.Value );
                }
            }
            catch
            {
            }
        }
    }
}
