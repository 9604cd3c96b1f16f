/*
 * Runs a modal dialog that either creates a new view in an MPPFile or edits an existing ViewData.
 * The constructor collects sorted name lists of non-resource tables, task groups and task filters.
 * AwakeFromNib fills the three combo boxes, preselects localized defaults or the edited view's
 * values, and wires the buttons. OK checks the name and, for a new view, the free custom-view
 * slots, then calls either UpdateView or MPPFile.AddNewView. DialogResult records the outcome for
 * the caller after showDialog returns; showDialog blocks until WindowWillClose stops the modal
 * loop.
 */
using AppKit;
using System;
using System.Linq;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs
{
    [Register("ViewDefinition")]
    public class ViewDefinition : NSWindowController
    {
        public enum DialogResults
        {
            None,
            OK,
            Cancel
        }
        /// <summary>
        /// Stays None when the window is closed by any path other than the OK or Cancel handlers.
        /// Callers should test for OK.
        /// </summary>
        public DialogResults DialogResult = DialogResults.None;
        private readonly MPPFile m_File;
        private readonly string[] m_Tables;
        private readonly string[] m_Groups;
        private readonly string[] m_Filters;
        private readonly ViewData m_View;
        /// <summary>
        /// Set from the name field on every OK click, before validation. It can therefore hold a
        /// rejected name unless DialogResult is OK.
        /// </summary>
        public string NewViewName = String.Empty;
        /// <summary>
        /// A null view means "create a new view"; a non-null view is edited in place and re-keyed
        /// in m_File.Views.
        /// </summary>
        public ViewDefinition(MPPFile file, ViewData view = null)
            : base("ViewDefinition")
        {
            m_File = file;
            // The Tables collection is enumerated as object and cast, so any element that is not a
            // Table throws InvalidCastException. Resource tables are dropped and the names are
            // sorted with the default string comparer. These arrays also serve as the combo box
            // items, so a selected index maps straight back to a name.
            m_Tables =
                (from t in
                    from object t in m_File.Tables select (Table) t
                where !t.ResourceFlag
                select t.Name
                into tn
                orderby tn select tn).ToArray();
            // Only task-type groups are kept, sorted by name; the filter list below follows the
            // same rule.
            m_Groups =
                (from g in
                    from object g in m_File.Groups select (Group) g
                where g.Type == ClassType.Task
                select g.Name into gn
                orderby gn select gn).ToArray();
            m_Filters =
                (from f in
                    from object f in m_File.Filters select (Filter) f
                where f.Type == ClassType.Task
                select f.Name into fn
                orderby fn select fn).ToArray();
            m_View = view;
        }

        public ViewDefinition(NativeHandle handle) : base(handle)
        {
            // The coder and handle paths leave m_File and the lists unset. AwakeFromNib reads
            // them, so only the MPPFile constructor yields a working dialog.
            Initialize();
        }

        [Export("initWithCoder:")]
        public ViewDefinition(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            tablesDropDown.items = m_Tables;
            // Preselects the localized entry table, no-group and all-tasks names; an edited view's
            // own choices override these below.
            tablesDropDown.SelectItem(tablesDropDown.items.IndexOf(m_File.Lang.ValueForKey("kTable_Entry")));
            groupsDropDown.items = m_Groups;
            groupsDropDown.SelectItem(groupsDropDown.items.IndexOf(m_File.Lang.ValueForKey("kGroup_NoTask")));
            filtersDropDown.items = m_Filters;
            filtersDropDown.SelectItem(filtersDropDown.items.IndexOf(m_File.Lang.ValueForKey("kFilter_All_Tasks")));
            // Runs after the combo boxes are filled but before the edited view's name is applied,
            // because SetLanguage writes the placeholder text into nameInput.
            SetLanguage();
            // Defaults for a new view: highlighting off, shown in the menu.
            highlightCheckBox.State = NSCellStateValue.Off;
            showInMenuCheckBox.State = NSCellStateValue.On;
            if (m_View != null)
            {
                nameInput.StringValue = m_View.Name;
                // A stored name missing from the list, such as a resource table, keeps the default
                // selection instead of an invalid index.
                if (tablesDropDown.items.Contains(m_View.TableName))
                    tablesDropDown.SelectItem(tablesDropDown.items.IndexOf(m_View.TableName));
                if (groupsDropDown.items.Contains(m_View.GroupName))
                    groupsDropDown.SelectItem(groupsDropDown.items.IndexOf(m_View.GroupName));
                if (filtersDropDown.items.Contains(m_View.FilterName))
                    filtersDropDown.SelectItem(filtersDropDown.items.IndexOf(m_View.FilterName));
                highlightCheckBox.State = m_View.HighlightFilter ? NSCellStateValue.On : NSCellStateValue.Off;
                showInMenuCheckBox.State = m_View.ShowInMenu ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            helpBtn.Activated += (sender, e) => 
            {
                // Opens the help page that the link builder returns for a fixed id.
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(337));
            };
            okBtn.Activated += (sender, e) =>
            {
                
                var viewName = nameInput.StringValue;
                // Depends on the combo box keeping the order of m_Tables. A SelectedIndex outside
                // the array would throw here.
                var tableName = m_Tables[tablesDropDown.SelectedIndex];
                var groupName = m_Groups[groupsDropDown.SelectedIndex];
                var filterName = m_Filters[filtersDropDown.SelectedIndex];
                NewViewName = viewName;
                // An empty name shows an alert and leaves the dialog open.
                if (viewName.Length == 0)
                {
                    var alert = new NSAlert {MessageText = m_File.Lang.ValueForKey("kFRMTable_Msg2")};
                    alert.RunModal();
                    return;
                }
                // Names longer than 51 UTF-16 code units are rejected. For example, 52 characters
                // show the too-long alert, while exactly 51 pass.
                if (viewName.Length > 51)
                {
                    var alert = new NSAlert {MessageText = m_File.Lang.ValueForKey("kFRM_ViewDefinition_ViewNameTooLong")};
                    alert.RunModal();
                    return;
                }
                if (m_View != null)
                {
                    // Excludes the edited view itself, so saving it under its current name passes.
                    // The comparison is case-sensitive, so "Plan" and "plan" do not collide here.
                    if (m_File.Views.Values.Any(v => v.Name == viewName && v != m_View))
                    {
                        var alert = new NSAlert
                        {
                            MessageText =
                            m_File.Lang.ValueForKey("kFRMTable_Msg1").Replace("\"name\"", "\"" + viewName + "\"")
                        };
                        alert.RunModal();
                        return;
                    }
                    UpdateView();
                }
                else
                {
                    if (m_File.Views.Values.Any(v => v.Name == viewName))
                    {
                        var alert = new NSAlert
                        {
                            MessageText =
                            m_File.Lang.ValueForKey("kFRMTable_Msg1").Replace("\"name\"", "\"" + viewName + "\"")
                        };
                        alert.RunModal();
                        return;
                    }
                    // New views are capped by the number of custom Gantt placeholders. For
                    // example, with 10 placeholders and 10 already used, the limit alert appears
                    // and nothing is added.
                    if (m_File.UsedCustomGanttPlaceholders.Count >= m_File.customGanttPlaceholders.Count)
                    {
                        var alert = new NSAlert
                        {
                            MessageText = m_File.Lang.ValueForKey("kFRM_ViewDefinition_CustomViewsLimitReached")
                        };
                        alert.RunModal();
                        return;
                    }
                    m_File.AddNewView(viewName, tableName, groupName, filterName,
                        showInMenuCheckBox.State == NSCellStateValue.On, highlightCheckBox.State == NSCellStateValue.On);
                }
                // Set only after every check has passed. Closing then ends the modal loop through
                // WindowWillClose.
                DialogResult = DialogResults.OK;
                this.Window.Close();
            };
            cancelBtn.Activated += (sender, e) =>
            {
                DialogResult = DialogResults.Cancel;
                this.Window.Close();
            };
        }

        /// <summary>
        /// Re-reads the controls, so it must be called while they still hold the values validated
        /// in the OK handler.
        /// </summary>
        private void UpdateView()
        {
            var viewName = nameInput.StringValue;
            var tableName = m_Tables[tablesDropDown.SelectedIndex];
            var groupName = m_Groups[groupsDropDown.SelectedIndex];
            var filterName = m_Filters[filtersDropDown.SelectedIndex];
            // Views is keyed by name, so the entry is removed under the old name before the rename
            // and re-added under the new one. Without this, the key and the view's Name would
            // disagree.
            m_File.Views.Remove(m_View.Name);
            m_View.Name = viewName;
            m_File.Views.Add(m_View.Name, m_View);
            // The object references are nulled and the names replaced before SetRel(m_File) is
            // called, so the names alone carry the new selection.
            m_View.Table = null;
            m_View.TableName = tableName;
            m_View.Group = null;
            m_View.GroupName = groupName;
            m_View.Filter = null;
            m_View.FilterName = filterName;
            m_View.HighlightFilter = highlightCheckBox.State == NSCellStateValue.On;
            m_View.ShowInMenu = showInMenuCheckBox.State == NSCellStateValue.On;
            m_View.SetRel(m_File);
        }

        private void SetLanguage()
        {
            Window.Title = m_File.Lang.ValueForKey("kFRM_ViewDefinition_Title");
            labelName.StringValue = m_File.Lang.ValueForKey("kFRMTable_Name");
            labelScreen.StringValue = m_File.Lang.ValueForKey("kFRM_ViewDefinition_Screen");
            labelTable.StringValue = m_File.Lang.ValueForKey("kTable");
            labelGroup.StringValue = m_File.Lang.ValueForKey("kFRM_ViewDefinition_Group");
            labelFilter.StringValue = m_File.Lang.ValueForKey("kFRM_ViewDefinition_Filter");
            // Fixed English placeholders. Only the Gantt chart screen is offered, and its field is
            // disabled.
            nameInput.StringValue = "View name";
            screenName.StringValue = "Gantt Chart";
            screenName.Enabled = false;
            highlightCheckBox.Title = m_File.Lang.ValueForKey("kFRM_ViewDefinition_HighlightFilter");
            showInMenuCheckBox.Title = m_File.Lang.ValueForKey("kFRMTable_ShowInMenu");
            // The localized OK and Cancel strings pass through RemoveAmp before use as button
            // titles.
            okBtn.Title = MPPUtility.RemoveAmp( m_File.Lang.ValueForKey("kOK"));
            cancelBtn.Title = MPPUtility.RemoveAmp(m_File.Lang.ValueForKey("kCancel"));
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }

        public void showDialog()
        {
            Window.Center();
            // Blocks until WindowWillClose calls StopModal; the window is then hidden explicitly.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Exported under the windowWillClose: selector so AppKit can deliver the close callback
        /// here. It ends the modal session started in showDialog, whichever way the window closes.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private NSButton cancelBtn { get; set; }

        [Outlet]
        private StrictComboBox filtersDropDown { get; set; }

        [Outlet]
        private StrictComboBox groupsDropDown { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton highlightCheckBox { get; set; }

        [Outlet]
        private NSTextField labelFilter { get; set; }

        [Outlet]
        private NSTextField labelGroup { get; set; }

        [Outlet]
        private NSTextField labelName { get; set; }

        [Outlet]
        private NSTextField labelScreen { get; set; }

        [Outlet]
        private NSTextField labelTable { get; set; }

        [Outlet]
        private NSTextField nameInput { get; set; }

        [Outlet]
        private NSButton okBtn { get; set; }

        [Outlet]
        private NSTextField screenName { get; set; }

        [Outlet]
        private NSButton showInMenuCheckBox { get; set; }

        [Outlet]
        private StrictComboBox tablesDropDown { get; set; }

        /// <summary>
        /// Disposes the managed wrapper of each connected outlet and nulls the property. The null
        /// checks make a repeated call a no-op.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (cancelBtn != null)
            {
                cancelBtn.Dispose();
                cancelBtn = null;
            }
            if (filtersDropDown != null)
            {
                filtersDropDown.Dispose();
                filtersDropDown = null;
            }
            if (groupsDropDown != null)
            {
                groupsDropDown.Dispose();
                groupsDropDown = null;
            }
            if (highlightCheckBox != null)
            {
                highlightCheckBox.Dispose();
                highlightCheckBox = null;
            }
            if (labelFilter != null)
            {
                labelFilter.Dispose();
                labelFilter = null;
            }
            if (labelGroup != null)
            {
                labelGroup.Dispose();
                labelGroup = null;
            }
            if (labelName != null)
            {
                labelName.Dispose();
                labelName = null;
            }
            if (labelScreen != null)
            {
                labelScreen.Dispose();
                labelScreen = null;
            }
            if (labelTable != null)
            {
                labelTable.Dispose();
                labelTable = null;
            }
            if (nameInput != null)
            {
                nameInput.Dispose();
                nameInput = null;
            }
            if (okBtn != null)
            {
                okBtn.Dispose();
                okBtn = null;
            }
            if (screenName != null)
            {
                screenName.Dispose();
                screenName = null;
            }
            if (showInMenuCheckBox != null)
            {
                showInMenuCheckBox.Dispose();
                showInMenuCheckBox = null;
            }
            if (tablesDropDown != null)
            {
                tablesDropDown.Dispose();
                tablesDropDown = null;
            }
            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
