/*
 * Loads images that are compiled into this assembly as manifest resources and wraps them as
 * StreamImage objects for context menu icons. Menu items build the resource name with
 * GetEmbeddedResourceFullPath and pass it to GetStreamImageFromEmbeddedResource.
 */
using System.IO;
using System.Reflection;
using Velvario.UI.ContextMenu;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.Resources
{
    public static class Helpers
    {
        #region Public Static Methods

        public static Stream GetEmbeddedResourceStream(string resourcePath)
        {
            // Searches the assembly that contains Helpers, whichever assembly calls this method.
            Assembly assembly = Assembly.GetAssembly(typeof(Helpers));

            // GetManifestResourceStream returns null when no resource has exactly this name,
            // including its case. An open stream goes back to the caller.
            Stream stream = assembly.GetManifestResourceStream(resourcePath);

            return stream;
        }

        public static StreamImage GetStreamImageFromEmbeddedResource(string resourcePath)
        {
            Stream stream = GetEmbeddedResourceStream(resourcePath);

            // A missing resource yields null instead of an exception. A mistyped file name
            // therefore just leaves the menu item's Image null.
            if (stream == null)
            {
                return null;
            }

            var image = new StreamImage(stream);

            return image;
        }

        #endregion

        /// <summary>
        /// The prefix must match the assembly's manifest names; for example "task-notes.png"
        /// becomes "Velvario.Views.Timeline.src.TimelineView.ContextMenus.Resources.task-notes.png".
        /// </summary>
        public static string GetEmbeddedResourceFullPath(string fileName)
        {
            return "Velvario.Views.Timeline.src.TimelineView.ContextMenus.Resources." + fileName;
        }
    }
}
