/*
 * Holds a project's task status method setting: the method type, a cost field choice and a status
 * table ID. It reads and writes that setting as JSON. The constructor and SetTaskStatusMethod
 * always build a fresh TaskStatusMethodModel, using fixed defaults where no entry is given, so the
 * wrapper never shares the caller's model. ToMemoryStream serializes the model to UTF-8 JSON, and
 * Build reads it back from a stream into a new instance.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace ValdeTra.src.support.TaskStatusMethod
{
    public class TaskStatusMethod
    {
        private TaskStatusMethodModel _taskStatusMethodModel;
        public bool IsDeadlineAndMaxCostAsTaskMethod => _taskStatusMethodModel.TaskStatusMethodType.Equals( ProjectTaskStatusMethod.DEADLINE_MAX_COST );

        /// <summary>
        /// Maps the stored choice 1 to 10 onto a custom field ID; any other value gives -1. For
        /// example, the default choice 9 maps to 263.
        /// </summary>
        public int MaxCostCustomFieldId
        {
            get
            {
                switch ( _taskStatusMethodModel.MaxCostFieldId )
                {
                    case 1:
                        return 106;
                    case 2:
                        return 107;
                    case 3:
                        return 108;
                    case 4:
                        return 258;
                    case 5:
                        return 259;
                    case 6:
                        return 260;
                    case 7:
                        return 261;
                    case 8:
                        return 262;
                    case 9:
                        return 263;
                    case 10:
                        return 264;
                    default:
                        return -1;
                }
            }
        }

        public int MaxCostFieldId => _taskStatusMethodModel.MaxCostFieldId;

        public int StatusTableId => _taskStatusMethodModel.StatusTableId;

        public ProjectTaskStatusMethod TaskStatusMethodType => _taskStatusMethodModel.TaskStatusMethodType;

        public TaskStatusMethod( TaskStatusMethodModel entry = null )
        {
            SetTaskStatusMethod( entry );
        }

        /// <summary>
        /// A null entry gives the percent-complete-and-status-date method, cost choice 9 and status
        /// table -1. Values from an entry are copied into a new model, so later edits to entry do
        /// not affect this object.
        /// </summary>
        public void SetTaskStatusMethod( TaskStatusMethodModel entry = null )
        {
            _taskStatusMethodModel = new TaskStatusMethodModel
            {
                TaskStatusMethodType = entry == null ? ProjectTaskStatusMethod.PERCENT_COMPLETE_STATUS_DATE : entry.TaskStatusMethodType,
                MaxCostFieldId = entry == null ? 9 : entry.MaxCostFieldId,
                StatusTableId = entry == null ? -1 : entry.StatusTableId,
            };
        }

        /// <summary>
        /// The returned MemoryStream starts at position 0 and holds the whole JSON text.
        /// TypeNameHandling.Auto only writes type names where the declared type differs from the
        /// runtime type.
        /// </summary>
        public MemoryStream ToMemoryStream()
        {
            return new MemoryStream( Encoding.UTF8.GetBytes( JsonConvert.SerializeObject( _taskStatusMethodModel, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto } ) ) );
        }

        /// <summary>
        /// Disposing the StreamReader also closes the stream that was passed in, so callers cannot
        /// reuse it afterwards.
        /// </summary>
        public static TaskStatusMethod Build( Stream stream )
        {
            using ( StreamReader reader = new StreamReader( stream ) )
            using ( JsonTextReader jsonReader = new JsonTextReader( reader ) )
            {
                JsonSerializer serializer = new JsonSerializer();
                // The constructor first sets the default model, and the object initializer then
                // replaces it with the deserialized one.
                return new TaskStatusMethod()
                {
                    _taskStatusMethodModel = serializer.Deserialize<TaskStatusMethodModel>( jsonReader )
                };
            }
        }
    }

    public class TaskStatusMethodModel
    {
        public ProjectTaskStatusMethod TaskStatusMethodType { get; set; }
        public int MaxCostFieldId { get; set; }
        public int StatusTableId { get; set; }
    }
}
