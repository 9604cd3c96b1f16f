// Stands in for the commanding of Nevron.Nov.UI (NCommand, NCommandAction, NCommandSource, NCommander, NCommandBuilder): commands are kept by name and run their handlers.
using System.Collections.Generic;
using Nevron.Nov.Dom;

namespace Nevron.Nov.UI
{
    public class NCommand
    {
        public NCommand(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public NShortcut Shortcut { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public static readonly NCommand UndoCommand = new NCommand("Undo") { Shortcut = new NShortcut(ENKeyCode.Z, ENModifierKeys.Cmd) };
        public static readonly NCommand RedoCommand = new NCommand("Redo") { Shortcut = new NShortcut(ENKeyCode.Y, ENModifierKeys.Cmd) };
    }

    public class NCommandAction
    {
        public NCommandAction(NCommand command)
        {
            Command = command;
        }

        public static readonly object EmptyParameter = new object();

        public NCommand Command { get; private set; }

        public bool Enabled { get; set; } = true;

        public event Function<object> Executed;

        public virtual void Execute(NNode target, object parameter)
        {
            Executed?.Invoke(parameter);
        }

        public override string ToString()
        {
            return Command.Name + " Command Action";
        }
    }

    public class NCommander
    {
        public int Count
        {
            get { return m_Actions.Count; }
        }

        public NCommandAction this[int index]
        {
            get { return m_Actions[index]; }
        }

        public void Add(NCommandAction action)
        {
            m_Actions.Add(action);
        }

        public bool Remove(NCommandAction action)
        {
            return m_Actions.Remove(action);
        }

        public NCommandAction GetCommandAction(NCommand command)
        {
            return m_Actions.Find(action => action.Command == command);
        }

        readonly List<NCommandAction> m_Actions = new List<NCommandAction>();
    }

    public class NUpdateCommandSourceEventArgs
    {
        public NUpdateCommandSourceEventArgs(bool updateEnabled, bool enabled)
        {
            UpdateEnabled = updateEnabled;
            Enabled = enabled;
        }

        public bool UpdateEnabled { get; private set; }

        public bool Enabled { get; private set; }
    }

    public class NQueryCommandTargetEventArgs
    {
        public NNode CommandTarget { get; set; }
    }

    public abstract class NCommandSource : NElement
    {
        public static readonly NSchema NCommandSourceSchema = NSchema.Create(typeof(NCommandSource), null);
        public static readonly NProperty UpdateWhenDisplayedProperty = NCommandSourceSchema.AddSlot("UpdateWhenDisplayed", typeof(bool), true);
        public static readonly NProperty CommandSourcePropertyEx = NCommandSourceSchema.AddSlot("CommandSource", typeof(NCommandSource), null);

        protected NCommandSource()
        {
        }

        protected NCommandSource(NCommand command)
        {
            m_Command = command;
        }

        public NElement OwnerElement { get; private set; }

        public NCommand GetCommand()
        {
            return m_Command;
        }

        public static void SetCommandSource(NElement element, NCommandSource source)
        {
            NCommandSource old = (NCommandSource)element.GetValue(CommandSourcePropertyEx);
            if (old != null)
            {
                old.DetachFromSource(element);
                old.OwnerElement = null;
            }
            element.SetValue(CommandSourcePropertyEx, source);
            if (source != null)
            {
                source.OwnerElement = element;
                source.AttachToSource(element);
            }
        }

        public void Update(bool enabled)
        {
            UpdateOwnerElementCore(new NUpdateCommandSourceEventArgs(true, enabled));
        }

        protected virtual void AttachToSource(NElement element)
        {
        }

        protected virtual void DetachFromSource(NElement element)
        {
        }

        protected abstract void UpdateOwnerElementCore(NUpdateCommandSourceEventArgs args);

        protected void ExecuteCommand(object parameter)
        {
            NWidget widget = OwnerElement as NWidget;
            NNode target = widget == null ? OwnerElement : widget.GetCommandTarget();
            for (NNode node = target; node != null; node = node.Parent)
            {
                NWidget commanded = node as NWidget;
                NCommandAction action = commanded == null ? null : commanded.Commander.GetCommandAction(m_Command);
                if (action != null && action.Enabled)
                {
                    action.Execute(target, parameter);
                    return;
                }
            }
        }

        readonly NCommand m_Command;
    }

    public class NMenuItemCommandSource : NCommandSource
    {
        public NMenuItemCommandSource(NCommand command) : base(command)
        {
        }

        protected override void UpdateOwnerElementCore(NUpdateCommandSourceEventArgs args)
        {
            NWidget widget = OwnerElement as NWidget;
            if (widget != null && args.UpdateEnabled)
                widget.Enabled = args.Enabled;
        }
    }

    public abstract class NCommandBuilder
    {
        protected NCommandBuilder(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
