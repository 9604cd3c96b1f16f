// Stands in for the common file dialogs of Nevron.Nov.UI (NOpenFileDialog, NSaveFileDialog and their results) that an integration shows natively.
using Nevron.Nov.IO;

namespace Nevron.Nov.UI
{
    public enum ENCommonDialogResult
    {
        Cancel,
        OK,
        Error,
    }

    public abstract class NCommonDialogResult
    {
        public ENCommonDialogResult Result => ClM;

        internal ENCommonDialogResult ClM = ENCommonDialogResult.Cancel;
    }

    public class NOpenFileDialog
    {
    }

    public class NOpenFileDialogResult : NCommonDialogResult
    {
        public NOpenFileDialogResult(NOpenFileDialog dialog)
        {
            ElM = dialog;
        }

        /// <summary>
        /// Always empty here; Nevron gives the files the user chose.
        /// </summary>
        public virtual NFile[] Files => new NFile[0];

        internal readonly NOpenFileDialog ElM;
    }

    public class NSaveFileDialog
    {
        public string DefaultExtension { get; set; }
    }

    public class NSaveFileDialogResult : NCommonDialogResult
    {
        public NSaveFileDialogResult(NSaveFileDialog dialog)
        {
            ElM = dialog;
        }

        /// <summary>
        /// Always null here; Nevron gives the file the user chose.
        /// </summary>
        public virtual NFile File => null;

        internal readonly NSaveFileDialog ElM;
    }
}
