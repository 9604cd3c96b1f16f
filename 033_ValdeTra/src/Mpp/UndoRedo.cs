/*
 * Keeps a pair of bounded undo and redo stacks of IUndoEditAction. Actions are registered either
 * as ready objects or by ActionType, which is turned into an object through a type map. A new
 * action whose BulkOperationGuid matches the top action's non-null guid is merged with it into one
 * BulkUndoEditAction. Undo and Redo move actions between the stacks and report each step to
 * mFile.UserActivityHistory. They repeat the step for adjacent task outline-level actions that
 * share a guid. Registering is skipped while paused, or always when the object was built without a
 * file.
 */
using ValdeTra.src.support.UndoSystem.EditActions;
using ValdeTra.src.support.UndoSystem.UndoRedoActions;
using ValdeTra.src.support.Collections;
using System;
using System.Collections.Generic;
using ValdeTra;
using ValdeTra.src.support.UndoSystem.EditActions.Reports;

namespace ValdeTra.Mpp
{
    public class UndoRedo
    {
        public MPPFile mFile { get; private set; } = null;
        /// <summary>
        /// Sets the starting capacity of both stacks. SetStepsCount can change it later.
        /// </summary>
        public const int DEFAULT_UNDO_STEPS_COUNT = 10;

        #region undo

        public enum ActionType
        {
            Cell,
            Row,
            Column,
            Style,
            TaskOutlineLevel,
            BoardStatusChanged,
            SprintChanged,
            TaskSplit,
            MoveProject,
            SwitchTable,
            SwitchFilter,
            SwitchGroup,
            SwitchView,
            SplitWindow,
            ResourceLeveling,
            TeamMembersPlannerDialog,
            Reports_Report_Insert,
            Reports_Report_Delete,
            Reports_Report_Rename,
            Reports_VisualElement_Insert,
            Reports_VisualElement_Delete,
            Reports_VisualElement_UpdateDefinition,
            BaselineSet,
            BaselineClear
        }

        /// <summary>
        /// Maps each ActionType to the class that CreateUndoAction creates by reflection. Each
        /// class needs a public parameterless constructor and must implement IUndoEditAction. Types
        /// missing here, such as Reports_Report_Rename or the Reports_VisualElement ones, make
        /// CreateUndoAction return null, so nothing is pushed for them.
        /// </summary>
        private readonly IReadOnlyDictionary<ActionType, Type> m_UndoEditActionsMapping = new Dictionary<ActionType, Type>()
        {
            { ActionType.Cell, typeof(CellUndoEditAction) },
            { ActionType.Row, typeof(RowUndoRedoAction) },
            { ActionType.Column, typeof(ColumnUndoEditAction) },
            { ActionType.Style, typeof(StyleUndoEditAction) },
            { ActionType.TaskOutlineLevel, typeof(TaskOutlineLevelUndoRedoAction) },
            { ActionType.ResourceLeveling, typeof(LevelUndoRedoAction) },
            { ActionType.BoardStatusChanged, typeof(BoardStatusChangedUndoEditAction) },
            { ActionType.SprintChanged, typeof(SprintChangedUndoEditAction) },
            { ActionType.TaskSplit, typeof(TaskSplitUndoEditAction) },
            { ActionType.MoveProject, typeof(MoveProjectUndoEditAction) },
            { ActionType.SwitchTable, typeof(SwitchTableUndoEditAction) },
            { ActionType.SwitchFilter, typeof(SwitchFilterUndoEditAction) },
            { ActionType.SwitchGroup, typeof(SwitchTableUndoEditAction) },
            { ActionType.SwitchView, typeof(SwitchViewUndoEditAction) },
            { ActionType.SplitWindow, typeof(SplitWindowUndoEditAction) },
            { ActionType.TeamMembersPlannerDialog, typeof(TeamMembersPlannerDialogEditAction) },
            { ActionType.Reports_Report_Insert, typeof(InsertReportUndoEditAction) },
            { ActionType.Reports_Report_Delete, typeof(DeleteReportUndoEditAction) },
            { ActionType.BaselineSet, typeof(ValdeTra.src.support.UndoSystem.UndoRedoActions.SetBaselineUndoRedoAction) },
            { ActionType.BaselineClear, typeof(ValdeTra.src.support.UndoSystem.UndoRedoActions.ClearBaselineUndoRedoAction) }
        };

        private readonly FixedStack<IUndoEditAction> m_UndoStack = new FixedStack<IUndoEditAction>(DEFAULT_UNDO_STEPS_COUNT);
        private readonly FixedStack<IUndoEditAction> m_RedoStack = new FixedStack<IUndoEditAction>(DEFAULT_UNDO_STEPS_COUNT);

        public delegate void NotifyOnRegister(object sender, EventArgs e);
        /// <summary>
        /// Invoked with a null sender and null arguments at the start of each registration that
        /// passes the pause and m_handler checks.
        /// </summary>
        public NotifyOnRegister notifyActionRegistered;
        public Action notifyStateChanged;

        public bool CanUndo => m_UndoStack.Count > 0;
        public bool CanRedo => m_RedoStack.Count > 0;
        /// <summary>
        /// Pause and Resume set this. Only the IUndoEditAction overload of RegisterAction can
        /// bypass it, by passing force.
        /// </summary>
        public bool IsRegisteringPaused = false;

        /// <summary>
        /// Only the parameterless constructor sets this to false. That makes both RegisterAction
        /// overloads return before doing anything, even when forced.
        /// </summary>
        internal bool m_handler = true;
        /// <summary>
        /// mFile stays null here, and Undo and Redo call into mFile.
        /// </summary>
        public UndoRedo()
        {
            m_handler = false;
        }

        public UndoRedo(MPPFile mppfile)
        {
            mFile = mppfile;
        }

        /// <summary>
        /// Empties both stacks and then notifies listeners once.
        /// </summary>
        public void ResetActions()
        {
            m_UndoStack.Clear();
            m_RedoStack.Clear();

            notifyStateChanged?.Invoke();
        }

        /// <summary>
        /// Sets how many of the last actions are kept in the undo and redo stacks.
        /// </summary>
        public void SetStepsCount(int steps)
        {
            m_UndoStack.ResizeKeepTop(steps);
            m_RedoStack.ResizeKeepTop(steps);
        }

        /// <summary>
        /// Register an IUndoEditAction and complete/finalize this action, by adding it to the undo stack. 
        /// In case there is anything in redo stack, it will be cleared.
        /// </summary>
        public void RegisterAction(IUndoEditAction undoEditAction, bool force = false)
        {
            // The null check runs before the pause check, so a null action throws even while
            // registering is paused.
            if (undoEditAction == null)
            {
                throw new ArgumentNullException(nameof(undoEditAction));
            }

            // force bypasses only the pause. The m_handler check still applies.
            if (IsRegisteringPaused && !force)
            {
                return;
            }

            if (!(m_handler))
                return;

            // Listeners run before the stacks change, so CanUndo and CanRedo still show the
            // earlier state here; notifyStateChanged fires again once the action is pushed.
            notifyActionRegistered?.Invoke(null, null);
            notifyStateChanged?.Invoke();

            // A new action makes the stored redo history invalid, so it is dropped.
            if (CanRedo)
            {
                m_RedoStack.Clear();
            }

            if (m_UndoStack.Count > 0)
            {

                IUndoEditAction formerEditAction = m_UndoStack.Peek();
                // Merge example: A with guid g is on top and B with guid g arrives. A new bulk
                // holding A then B replaces A. A later C with guid g is added to that same bulk.
                // An action with a null guid is never merged.
                if (formerEditAction.BulkOperationGuid != null && formerEditAction.BulkOperationGuid == undoEditAction.BulkOperationGuid)
                {
                    BulkUndoEditAction bulkControl;
                    if (formerEditAction is BulkUndoEditAction)
                    {
                        bulkControl = formerEditAction as BulkUndoEditAction;
                    }
                    else
                    {
                        bulkControl = new BulkUndoEditAction();
                        // The bulk takes the incoming action's guid, so later actions with the
                        // same guid keep matching it on the stack.
                        bulkControl.Initialize(this, null, ClassType.NONE, -1, undoEditAction.BulkOperationGuid);
                        bulkControl.RegisterUndoEditAction(formerEditAction);
                    }
                    bulkControl.RegisterUndoEditAction(undoEditAction);
                    undoEditAction = bulkControl;

                    // The old top is removed before the combined action is pushed, so the whole
                    // bulk takes one stack entry.
                    m_UndoStack.Pop();
                }
            }

            m_UndoStack.Push(undoEditAction);
            notifyStateChanged?.Invoke();
        }

        /// <summary>
        /// Register any action and complete/finalize this action, by adding it to the undo stack. 
        /// In case there is anything in redo stack, it will be cleared. 
        /// Use this type of registering only if passsed action type is supported by IUndoEditAction implementations.
        /// </summary>
        public void RegisterAction(ActionType type, object item = null, ClassType classType = ClassType.NONE, int field = 65535, Guid? bulkOperationGuid = null)
        {
            if (IsRegisteringPaused)
            {
                return;
            }

            if (!(m_handler))
                return;

            notifyActionRegistered?.Invoke(null, null);
            notifyStateChanged?.Invoke();

            // Board status and sprint changes are registered only for tasks
            if (type == ActionType.BoardStatusChanged)
            {
                // The listeners have already been notified when this early return happens, but
                // neither stack has changed yet.
                if (classType != ClassType.PROJECT || !(item is Task)) // classType == ClassType.PROJECT for task level
                    return;
            }
            else if (type == ActionType.SprintChanged)
            {
                if (classType != ClassType.PROJECT || !(item is Task)) // classType == ClassType.PROJECT for task level
                    return;
            }

            // The redo stack is cleared before the action is created, so it is emptied even when
            // the type has no mapping and nothing is pushed.
            if (CanRedo)
            {
                m_RedoStack.Clear();
            }

            IUndoEditAction undoEditAction = CreateUndoAction(type, item, classType, field, bulkOperationGuid);
            // A null result, from a type with no mapping, pushes nothing and sends no second state
            // notification.
            if (undoEditAction != null)
            {
                if (m_UndoStack.Count > 0)
                {
                    IUndoEditAction formerEditAction = m_UndoStack.Peek();
                    if (formerEditAction.BulkOperationGuid != null && formerEditAction.BulkOperationGuid == undoEditAction.BulkOperationGuid)
                    {
                        BulkUndoEditAction bulkControl;
                        if (formerEditAction is BulkUndoEditAction)
                        {
                            bulkControl = formerEditAction as BulkUndoEditAction;
                        }
                        else
                        {
                            bulkControl = new BulkUndoEditAction();
                            bulkControl.Initialize(this, null, ClassType.NONE, -1, undoEditAction.BulkOperationGuid);
                            bulkControl.RegisterUndoEditAction(formerEditAction);
                        }
                        bulkControl.RegisterUndoEditAction(undoEditAction);
                        undoEditAction = bulkControl;

                        m_UndoStack.Pop();
                    }
                }

                m_UndoStack.Push(undoEditAction);
                notifyStateChanged?.Invoke();
            }
        }

        public void Undo()
        {
            if (CanUndo)
            {
                // The activity history is told first, while the action is still on the undo stack.
                mFile.UserActivityHistory.Undo();
                IUndoEditAction currentActionToUndo = m_UndoStack.Pop();

                // Listeners run while the action is on neither stack. So CanUndo and CanRedo
                // already show it as removed, before PerformUndo runs.
                notifyStateChanged?.Invoke();
                currentActionToUndo.PerformUndo();

                m_RedoStack.Push(currentActionToUndo);

                try
                {
                    // Undoing an outline-level action also undoes the next one when it is the same
                    // kind and shares the same non-null guid. The recursion continues down the run
                    // of such actions. An exception from this check or from a nested Undo is
                    // caught, and it ends the chain.
                    if (currentActionToUndo is TaskOutlineLevelUndoRedoAction
                        && m_UndoStack.Peek() is TaskOutlineLevelUndoRedoAction
                        && m_UndoStack.Peek() != null
                        && m_UndoStack.Peek().BulkOperationGuid != null
                        && m_UndoStack.Peek().BulkOperationGuid == currentActionToUndo.BulkOperationGuid)
                    {
                        Undo();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void Redo()
        {
            if (CanRedo)
            {
                // Mirrors Undo: the history is told first, and the action then moves from the redo
                // stack back to the undo stack.
                mFile.UserActivityHistory.Redo();
                IUndoEditAction currentActionToRedo = m_RedoStack.Pop();

                notifyStateChanged?.Invoke();
                currentActionToRedo.PerformRedo();

                m_UndoStack.Push(currentActionToRedo);
                try
                {
                    // Repeats redo across a run of outline-level actions that share a non-null
                    // guid, mirroring the chain in Undo.
                    if (currentActionToRedo is TaskOutlineLevelUndoRedoAction
                            && m_RedoStack.Peek() is TaskOutlineLevelUndoRedoAction
                            && m_RedoStack.Peek() != null
                            && m_RedoStack.Peek().BulkOperationGuid != null
                            && m_RedoStack.Peek().BulkOperationGuid == currentActionToRedo.BulkOperationGuid)
                    {
                        Redo();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void Pause()
        {
            IsRegisteringPaused = true;
        }

        public void Resume()
        {
            IsRegisteringPaused = false;
        }

        /// <summary>
        /// Used for RegisterAction only. It returns IUndoAction, based on passed type.
        /// </summary>
        private IUndoEditAction CreateUndoAction(ActionType type, object item, ClassType classType, int field, Guid? bulkOperationGuid = null)
        {
            // TryGetValue leaves undoType null for a type with no mapping, which leads to the null
            // return.
            Type undoType = null;
            m_UndoEditActionsMapping.TryGetValue(type, out undoType);

            if (undoType != null)
            {
                // Creates the action by reflection and then gives it this UndoRedo, the item, the
                // class type, the field and the bulk guid.
                IUndoEditAction undoEditAction = (IUndoEditAction)Activator.CreateInstance(undoType);
                undoEditAction.Initialize(this, item, classType, field, bulkOperationGuid);
                return undoEditAction;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when an undo is available and the next action to undo is a cell edit
        /// or a bulk action.
        /// </summary>
        public bool ShouldRestoreFocusedCell()
        {
            var nextActionToUndo = m_UndoStack?.Peek();
            return CanUndo && (nextActionToUndo is CellUndoEditAction || nextActionToUndo is BulkUndoEditAction);
        }

        /// <summary>
        /// isRedo selects which stack's top is checked for a style action.
        /// </summary>
        public bool IsStyleAction(bool isRedo = false)
        {
            if (isRedo)
                return CanRedo && m_RedoStack?.Peek() is StyleUndoEditAction;
            return CanUndo && m_UndoStack?.Peek() is StyleUndoEditAction;
        }

        #endregion undo
    }
}
