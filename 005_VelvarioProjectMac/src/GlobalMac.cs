/*
 * Holds app-wide state. The task and resource column-title lists are filled by InitFields from a
 * localized ColumnTitles and sorted on their first read. A timer started by SetAutosave saves the
 * current document to Recovery.mpp in the home directory. The static constructor hooks the timer
 * handler once, and SetAutosave sets or stops the interval.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using AppKit;
using System.Security.Cryptography;
using Foundation;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    public static class GlobalMac
    {
        /// <summary>
        /// Calls Foundation's NSHomeDirectory, which returns a native NSString handle.
        /// ContainerDirectory turns that handle into a managed string.
        /// </summary>
        [DllImport("/System/Library/Frameworks/Foundation.framework/Foundation")]
        extern static public nint NSHomeDirectory();

        private static bool TaskSorted = false;
        private static List<string> _taskFields = new List<string>();
        /// <summary>
        /// Sorted once with NamesComparer and then flagged. Entries added after the first read are
        /// not sorted again, so InitFields must run before any read.
        /// </summary>
        public static List<string> TaskFields
        {
            get
            {
                if (!TaskSorted)
                {
                    _taskFields.Sort(new NamesComparer());
                    TaskSorted = true;
                }
                return _taskFields;
            }
        }

        public static ColumnTitles Column_Titles;

        private static bool ResourceSorted = false;
        private static List<string> _resourceFields = new List<string>();

        public static List<string> ResourceFields
        {
            get
            {
                if (!ResourceSorted)
                {
                    _resourceFields.Sort(new NamesComparer());
                    ResourceSorted = true;
                }
                return _resourceFields;
            }
        }

        /// <summary>
        /// Keeps a title only when the static key at the same index is non-null, so the instance
        /// title list and the static key array must line up by index. The lists are not cleared, so
        /// a second call appends duplicates.
        /// </summary>
        public static void InitFields()
        {
            Column_Titles = new ColumnTitles(AppDelegate.lang);

            for (int i=0;i<Column_Titles.TASK_COLUMNS.Count;i++)
            {
                if (ColumnTitles.TASK_COLUMNS_KEYS[i] != null)
                {
                    _taskFields.Add(Column_Titles.TASK_COLUMNS[i]);
                }
            }

            for (int i = 0; i < Column_Titles.RESOURCE_COLUMNS.Count; i++)
            {
                if (ColumnTitles.RESOURCE_COLUMNS_KEYS[i] != null)
                {
                    _resourceFields.Add(Column_Titles.RESOURCE_COLUMNS[i]);
                }
            }
       }

        private static System.Timers.Timer autotimer = new System.Timers.Timer();

        /// <summary>
        /// Stopping first lets a changed setting replace the old interval. A value of zero or less
        /// leaves the timer stopped, and 5 minutes gives 5 * 60 * 1000 = 300000 ms.
        /// </summary>
        public static void SetAutosave()
        {
            autotimer.Stop();

            var autoSave = NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveMinutes");
            if (autoSave > 0)
            {
                autotimer.Interval = (autoSave * 60) * 1000;
                autotimer.Start();
            }
        }

        public static void SetAutosaveAndClose()
        {
            foreach (MyDocument doc in (((MyDocumentController)NSDocumentController.SharedDocumentController).Documents))
            {
                doc.SetAutosaveAndClose();
            }
        }
        /// <summary>
        /// Attaches the elapsed handler once, before any use of the class.
        /// </summary>
        static GlobalMac()
        {
            autotimer.Elapsed += autotimer_Tick;

         }

        private static void autotimer_Tick(object sender, EventArgs e)
        {
            Autosave();
        }

        public static string ContainerDirectory
        {
            get
            {
                return new NSString(ObjCRuntime.Runtime.GetNSObject(NSHomeDirectory()).ToString());
            }

        }
        /// <summary>
        /// Saves only in EDIT license mode. The timer fires off the main thread, so the work is
        /// queued onto the main thread, where the document and alerts are used.
        /// </summary>
        private static void Autosave()
        {
            try
            {
                if (AppDelegate.LicenseMode != LicenseModeEnum.EDIT)
                    return;

                NSApplication.SharedApplication
                 .BeginInvokeOnMainThread(() =>
                 {
                     try
                     {
                         var mpp = MyDocument.CurrentDocument;

                         if (mpp == null) return;
                         // Skips the save while there is no current document or while it is in
                         // task update mode.
                         if (mpp.IsInTaskUpdateMode) return;

                         // The project is serialized to memory first, so a failed save throws
                         // before FileMode.Create truncates the previous recovery file.
                         using (MemoryStream ms = new MemoryStream())
                         {
                             mpp.mppFile.SaveMPP(ms);
                             using (FileStream file = new FileStream(ContainerDirectory + "/Recovery.mpp", FileMode.Create))
                             {
                                 ms.Position = 0;
                                 ms.CopyTo(file);
                                 file.Flush();
                                 file.Close();
                             }

                         }
                     }
                     catch (Exception e)
                     {
                         // The warning can be turned off with its suppression checkbox, which sets
                         // the AppDelegate flag. Errors while showing the alert are ignored, and
                         // the original exception is still written to the console.
                         try
                         {
                             if (!AppDelegate.AutosaveErrorAlertSuppressed)
                             {
                                 var autosaveAlert = new NSAlert()
                                 {
                                     AlertStyle = NSAlertStyle.Warning,
                                     MessageText = AppDelegate.lang.ValueForKey("kAutosave_Failed"),
                                     InformativeText = AppDelegate.lang.ValueForKey("kAutosave_Failed_Message"),
                                     ShowsSuppressionButton = true
                                 };

                                 autosaveAlert.RunModal();

                                 if (autosaveAlert.SuppressionButton.State == NSCellStateValue.On)
                                 {
                                     AppDelegate.AutosaveErrorAlertSuppressed = true;
                                 }
                             }
                         }
                         catch (Exception ex)
                         {

                         }
                         Console.WriteLine(e.Message);
                         Console.WriteLine(e.StackTrace);
                     }
                 });
            }
            catch { }
        }
    }
}
