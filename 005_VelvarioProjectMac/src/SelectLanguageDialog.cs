/*
 * Runs a modal dialog for choosing the interface language from the XML files in the application's
 * Languages folder. When the nib awakes, the labels are localized and the combo box is filled with
 * each file's LangName, and the entry whose SLangName equals the current short language is
 * preselected. OK scans the folder again and looks for the file whose LangName equals the combo
 * text. If that file's short name differs from the current one, its LangName is stored in user
 * defaults under "language" and the kLanguage_Restart message is shown. Both OK and Cancel close
 * the window, which ends the modal loop that showDialog started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("SelectLanguageDialog")]
    public partial class SelectLanguageDialog : NSWindowController
    {
        #region Constructors
		
		// Called when loading from nib.
        public SelectLanguageDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }
		
		// Called when loaded from xib.
        [Export ("initWithCoder:")]
        public SelectLanguageDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        public SelectLanguageDialog () : base ("SelectLanguageDialog")
        {

        }

        #endregion

        #region Methods

        void Initialize ()
        {
            
        }

        public void showDialog ()
        {
            // RunModalForWindow blocks until WindowWillClose calls StopModal. EndSheet and
            // OrderOut then run and take the window off screen.
            NSApplication.SharedApplication.RunModalForWindow (Window);
            NSApplication.SharedApplication.EndSheet (Window);
            Window.OrderOut (this);
        }

        [Export ("windowWillClose:")]
        public void WindowWillClose (NSNotification notification) {
            // Any Close() call in the button handlers fires this notification, so this is the one
            // place the modal loop from showDialog ends.
            NSApplication.SharedApplication.StopModal ();
        }

        void SetupLanguageComboBox () {
            DirectoryInfo languagesDir = new DirectoryInfo(MPPFile.AppPath + "/Languages");

            FileInfo[] languagesInfo = languagesDir.GetFiles();

            // A single XmlDocument is reused for every file, and each Load replaces the content of
            // the previous one.
            XmlDocument xml = new XmlDocument();
            string currLangName = "";

            string currShortName = AppDelegate.lang.ShortLanguage;
            List<string> items = new List<string>();
            // Holds a display name, not an index. If no file's SLangName matches, it stays "",
            // IndexOf finds no item and SelectItem gets -1.
            string indexOfItem = "";
            for (int i = 0; i < languagesInfo.Length; i++)
            {
                // The extension is lowercased, so ".XML" also counts. Zero-length files are
                // skipped and never reach Load.
                if (languagesInfo[i].Extension.ToLower() == ".xml" && languagesInfo[i].Length > 0)
                {
                    xml.Load(languagesInfo[i].FullName);
                    // Each loaded file needs a Root/Info/LangName node; without one,
                    // SelectSingleNode yields null and reading InnerText throws.
                    currLangName = xml.SelectSingleNode("//Root/Info/LangName").InnerText;
                    items.Add(currLangName);
                    if (xml.SelectSingleNode("//Root/Info/SLangName").InnerText == currShortName)
                    {
                        indexOfItem = currLangName;
                    }
                }
            }

            languageComboBox.items = items;

            // If several files share the current short name, the last one scanned decides the
            // selection, because each match overwrites indexOfItem.
            languageComboBox.SelectItem(items.IndexOf(indexOfItem));

        }

        private string GetText(string key)
        {
            // Localized values go through MPPUtility.RemoveAmp before they are shown.
            return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
        }

        private void SetLanguage()
        {
            // For "En" the titles stay exactly as the nib defines them.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                Window.Title = GetText("kFRMSelectLanguage_Language");
                languageLabel.StringValue = GetText("kFRMSelectLanguage_Language");
                okButton.Title = GetText("kOK");
                cancelButton.Title = GetText("kCancel");
                helpBtn.Title = GetText("kHelp");
            }
        }

        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();

            SetupLanguageComboBox();

            // The same rules as SetupLanguageComboBox apply: only non-empty .xml files are read,
            // and the match is on the displayed LangName.
            okButton.Activated += (sender, e) =>
            {
                DirectoryInfo languagesDir = new DirectoryInfo(MPPFile.AppPath + "/Languages");

                FileInfo[] languagesInfo = languagesDir.GetFiles();

                XmlDocument xml = new XmlDocument();
                string currLangName = "";
                for (int i = 0; i < languagesInfo.Length; i++)
                {
                    if (languagesInfo[i].Extension.ToLower() == ".xml" && languagesInfo[i].Length > 0)
                    {
                        xml.Load(languagesInfo[i].FullName);
                        currLangName = xml.SelectSingleNode("//Root/Info/LangName").InnerText;
                        if (languageComboBox.StringValue == currLangName)
                        {
                            var sname = xml.SelectSingleNode("//Root/Info/SLangName").InnerText;
                            // Choosing the language already in use writes nothing and shows no
                            // message.
                            if (xml.SelectSingleNode("//Root/Info/SLangName").InnerText != AppDelegate.lang.ShortLanguage)
                            {
                                string p = xml.SelectSingleNode("//Root/Info/LangName").InnerText;
                                // The display name is stored, not the short name; for example, the
                                // LangName text goes in, not "En".
                                NSUserDefaults.StandardUserDefaults.SetString(p, "language");
                                // The alert runs as its own modal session, so Close below only
                                // happens after the user dismisses it.
                                InvokeOnMainThread(() =>
                                {
                                    var restartNeeded = new NSAlert { MessageText = AppDelegate.lang.ValueForKey("kLanguage_Restart") };
                                    restartNeeded.RunModal();
                                });
                            }
                        }
                    }
                }
                // Runs whether or not anything changed, so OK always dismisses the dialog.
                Close();
            };

            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(57));
            };
        }
    }
}
