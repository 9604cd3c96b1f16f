using ValdeTra.Mpp;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ValdeTra.support.Validators
{
    /// <summary>
    /// Checks predecessors typed for a task ("5", "5SS", "5FS+2d", "5FF-1d", "5SF+50%") before
    /// they are linked. Nothing is parsed through MPPRelation, since that inserts a task for an
    /// unknown id.
    /// </summary>
    public class PredecessorsValidator
    {
        public const int ColumnId = 1;
        public const int ColumnName = 2;
        public const int ColumnType = 3;
        public const int ColumnLag = 4;

        private static readonly Regex m_RelationPattern = new Regex(@"^(\d+)(FS|SS|FF|SF)?([+-].+)?$", RegexOptions.IgnoreCase);

        private static readonly string[] m_TypeNames =
        {
            "fs", "ss", "ff", "sf",
            "finish-to-start (fs)", "start-to-start (ss)", "finish-to-finish (ff)", "start-to-finish (sf)",
            "(none)"
        };

        private readonly MPPFile m_File;
        private readonly Task m_Task;
        private LagValidator m_LagValidator;

        public PredecessorsValidator(MPPFile file, Task task)
        {
            m_File = file;
            m_Task = task;
        }

        /// <summary>
        /// The first reason, piece by piece, why the comma separated predecessors cannot be
        /// linked to task; None when all can.
        /// </summary>
        public MPPPredecessorExceptionType GetPredecessorsExceptionsIfExists(Task task, string predecessors)
        {
            if (String.IsNullOrWhiteSpace(predecessors))
            {
                return MPPPredecessorExceptionType.None;
            }
            if (task == null)
            {
                task = m_Task;
            }

            foreach (var piece in predecessors.Split(','))
            {
                if (String.IsNullOrWhiteSpace(piece))
                {
                    continue;
                }
                var match = m_RelationPattern.Match(piece.Replace(" ", String.Empty));
                if (!match.Success || (match.Groups[3].Success && !IsValidLag(match.Groups[3].Value.TrimStart('+'))))
                {
                    return MPPPredecessorExceptionType.InvalidSyntax;
                }

                int id;
                Task predecessor = Int32.TryParse(match.Groups[1].Value, out id) ? m_File.GetTaskById(id) : null;
                if (predecessor == null || predecessor.IsNull)
                {
                    return MPPPredecessorExceptionType.InvalidId;
                }
                if (predecessor == task)
                {
                    return MPPPredecessorExceptionType.SelfReference;
                }
                // A link to or from one of the task's own summaries counts as a cycle as well.
                if (m_File.CheckForCicles(predecessor, task))
                {
                    return MPPPredecessorExceptionType.CIRCULAR_DEPENDENCY;
                }
            }
            return MPPPredecessorExceptionType.None;
        }

        /// <summary>
        /// Checks one cell of a predecessors grid; columns are numbered from 1 (ID, Name, Type,
        /// Lag).
        /// </summary>
        public bool IsCellValid(int column, string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            value = value.Trim();

            switch (column)
            {
                case ColumnId:
                    int id;
                    return Int32.TryParse(value, out id) && m_File.GetTaskById(id) != null;
                case ColumnName:
                    foreach (Task t in m_File.AllTasks)
                    {
                        if (!t.IsNull && String.Equals(t.Name, value, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                    return false;
                case ColumnType:
                    return Array.IndexOf(m_TypeNames, value.ToLowerInvariant()) >= 0;
                case ColumnLag:
                    return IsValidLag(value);
            }
            return false;
        }

        /// <summary>
        /// A lag is a duration, negative allowed ("-2d"), or a share of the predecessor's
        /// duration ("50%").
        /// </summary>
        private bool IsValidLag(string lag)
        {
            decimal percent;
            if (lag.EndsWith("%"))
            {
                return Decimal.TryParse(lag.TrimEnd('%'), NumberStyles.Number, CultureInfo.CurrentCulture, out percent);
            }
            if (m_LagValidator == null)
            {
                m_LagValidator = new LagValidator(m_File);
            }
            try
            {
                m_LagValidator.GetValidatedUserInput(lag);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
