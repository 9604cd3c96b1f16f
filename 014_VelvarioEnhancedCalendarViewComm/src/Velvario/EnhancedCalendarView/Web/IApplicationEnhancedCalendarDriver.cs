using ValdeTra.Mpp;

namespace Velvario.EnhancedCalendarView.Web
{
    /// <summary>
    /// Interface con el conductor de la aplicación de diagrama
    /// </summary>
    public interface IApplicationEnhancedCalendarDriver
    {
        /// <summary>
        /// Obtener el archivo del proyecto actual
        /// </summary>
        /// <returns>El archivo del proyecto actual</returns>
        MPPFile GetProjectFile();

        /// <summary>
        /// Obtener el código de idioma en formato universal
        /// </summary>
        /// <returns>El código de idioma en formato universal</returns>
        string GetGlobalLanguage();

        /// <summary>
        /// Insertar una tarea
        /// </summary>
        /// <param name="start">Fecha de inicio de la tarea</param>
        void InsertNewTask(System.DateTime start);

        /// <summary>
        /// Mostrar el cuadro de diálogo de Información de la tarea
        /// </summary>
        /// <param name="task">Tarea a editar</param>
        /// <returns>El objeto tarea afectado</returns>
        Task ShowTaskInfoDialog(Task task);

        /// <summary>
        /// Llamar al método de deshacer
        /// </summary>
        void Undo();

        /// <summary>
        /// Llamar al método de rehacer
        /// </summary>
        void Redo();

        /// <summary>
        /// Indica si la vista se puede editar
        /// </summary>
        /// <returns>True si se puede editar</returns>
        bool IsViewEditable();

        /// <summary>
        /// Llamar al método de guardar
        /// </summary>
        void Save();

        /// <summary>
        /// Llamar al método de abrir
        /// </summary>
        void Open();

        /// <summary>
        /// Llamar al método de imprimir
        /// </summary>
        void Print();
    }
}
