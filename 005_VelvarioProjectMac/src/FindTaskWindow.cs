/*
 * Runs a modal Find/Replace dialog that searches the active view's tasks or resources through the
 * ScreenControl taken from the screen passed in. The constructor starts a search session.
 * AwakeFromNib then records the designed frames, fills the combo boxes from the stored search
 * status and wires the buttons. Each action button first copies the controls into the status
 * through SetFieldsInScreenControl, then calls find-next, replace or replace-all on the
 * ScreenControl and reports the result. ModifyDialog switches between a compact find layout and a
 * taller replace layout, and showDialog blocks in a modal loop until WindowWillClose stops it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using Mpp = ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using AlveTra.Screens;
using ValdeTra;
using SolroTro.Funks;
using System.Linq;
using AppKit;
using Foundation;
using Velvario.GlobalTemplate.Standard;
using ValdeTra.src.support.Tracking;
using ValdeTra;
using AlveTra.Screens;
using SolroTro.Funks;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("FindTaskWindow")]
    public class FindTaskWindow : NSWindowController
    {
        /// <summary>
        /// Maps the text shown in the direction combo box back to a search direction; keys are
        /// localized labels, or the fixed words Down and Up when the short language is "En". Being
        /// static, it is built once, from the language loaded when the class is first used.
        /// SetLanguage lists these keys in enumeration order and then selects by the stored
        /// direction's integer value, so that value is used as a position in this key list.
        /// </summary>
        private static Dictionary<string, ScreenControl.FindTasks_Status.EDirection> edirectionDict = new Dictionary<string, ScreenControl.FindTasks_Status.EDirection>()
        {
            {(AppDelegate.lang.ShortLanguage != "En" ? AppDelegate.lang.HPVDictionary["kFRMFindTask_Search_Down"].ToString() : "Down"),  ScreenControl.FindTasks_Status.EDirection.Down},
            {(AppDelegate.lang.ShortLanguage != "En" ? AppDelegate.lang.HPVDictionary["kFRMFindTask_Search_Up"].ToString() : "Up"), ScreenControl.FindTasks_Status.EDirection.Up},
        };

        /// <summary>
        /// Maps each localized test label to the comparison the search applies. SetLanguage lists
        /// the same four labels in the same order and selects by the enum's integer value, so list
        /// position and enum value are expected to line up. If two labels share the same text, the
        /// collection initializer throws on the duplicate key when the class is first used.
        /// </summary>
        private static Dictionary<string, ScreenControl.FindTasks_Status.ETestToPerform> eTestToPerform = new Dictionary<string, ScreenControl.FindTasks_Status.ETestToPerform>()
            {
                {AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_Equals"].ToString(), ScreenControl.FindTasks_Status.ETestToPerform.Equals},
                {AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_NotEqual"].ToString(), ScreenControl.FindTasks_Status.ETestToPerform.Equals_Not},
                {AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_Contains"].ToString(), ScreenControl.FindTasks_Status.ETestToPerform.Contains},
                {AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_NotContain"].ToString(), ScreenControl.FindTasks_Status.ETestToPerform.Contains_Not},
            };

        /// <summary>
        /// Search engine and status for the view the dialog was opened from; every find and replace
        /// call goes through it.
        /// </summary>
        private ScreenControl screenControl;
        private MyDocument document;
        /// <summary>
        /// Shown when find-next finds nothing; SetLanguage replaces it with the localized text.
        /// </summary>
        private string mMessage = "We couldn't find what you were looking for.";
        /// <summary>
        /// True while the dialog is in find mode; the replace-by handler sets it to false, and
        /// layout, titles, help link and button enabling all read it.
        /// </summary>
        private bool _isFind;
        /// <summary>
        /// Captured from the nib before any layout change; both layouts are computed from these, so
        /// switching modes never accumulates offsets.
        /// </summary>
        private CGRect boxFindFrame;
        private CGRect windowFindFrame;

        public FindTaskWindow(MyDocument document, INewScreen newScreen, bool isFind = true) : base("FindTaskWindow")
        {
            this.document = document;
            this.screenControl = newScreen.GetScreenControl();
            this._isFind = isFind;
            // Runs before the window loads, because AwakeFromNib and SetLanguage read
            // FindTasks_status straight away.
            screenControl.FindTasks_Initiate();
            Initialize();
        }


        // Called when created from unmanaged code
        public FindTaskWindow(NativeHandle handle) : base(handle)
        {
            // On this path document and screenControl are not assigned; only the first constructor
            // supplies them.
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public FindTaskWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        private void Initialize()
        {

        }

        /// <summary>
        /// Switches between the two layouts using the captured frames. Find mode hides the replace
        /// row and button and restores the nib frames; replace mode shows them, moves the box down
        /// 16 points and grows the window by 16. For example, a window 200 high with its box at y
        /// 20 becomes 216 high with the box at y 4. Button enabling is refreshed at the end because
        /// the replace-by rule depends on _isFind.
        /// </summary>
        private void ModifyDialog()
        {
            if (_isFind)
            {
                Window.Title = MyDocument.GetRibbonText("kTask_Find");

                // In find mode this button switches the dialog into replace mode (see its
                // handler), so it is only shown when AppDelegate.HPPMode is set.
                replaceByButton.Title = AppDelegate.lang.HPVDictionary["kReplaceBy"].ToString();
                replaceWithLabel.Hidden = true;
                replaceWithTextField.Hidden = true;
                box.Frame = boxFindFrame;
                Window.SetFrame(windowFindFrame, true);
                replaceButton.Hidden = true;
                if (!AppDelegate.HPPMode)
                {
                    replaceByButton.Hidden = true;
                }
            }
            else
            {
                Window.Title = AppDelegate.lang.HPVDictionary["kReplace"].ToString();
                // In replace mode the same button runs replace-all.
                replaceByButton.Title = AppDelegate.lang.HPVDictionary["kReplaceAll"].ToString();
                replaceWithLabel.Hidden = false;
                replaceWithTextField.Hidden = false;
                replaceButton.Hidden = false;
                replaceByButton.Hidden = false;
                box.Frame = new CGRect(boxFindFrame.X, boxFindFrame.Y - 16, boxFindFrame.Width, boxFindFrame.Height);
                Window.SetFrame(new CGRect(windowFindFrame.X, windowFindFrame.Y, windowFindFrame.Width, windowFindFrame.Height + 16), true);
            }

            ChangeEnableForButtons();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        /// <summary>
        /// Runs once the outlets are connected: records the frames, picks the field list for the
        /// item type, restores the last search settings and attaches every handler.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Must happen before ModifyDialog, since the replace layout is derived from these
            // frames.
            boxFindFrame = box.Frame;
            windowFindFrame = this.Window.Frame;
            ModifyDialog();

            findNextButton.Enabled = false;

            // Task views list task fields; any other item type gets resource fields.
            if (screenControl.View.ItemsType == Mpp.ClassType.Task)
            {
                IList<string> fields = GlobalMac.TaskFields.Cast<string>().ToList();
                // Uses the stored column index to look up the previously searched field's title
                // and select it; if TaskFields lacks that title, IndexOf returns -1 and that value
                // is passed to SelectItem.
                var _columnTitle = GlobalMac.Column_Titles.TASK_COLUMNS[(int)screenControl.FindTasks_status.FieldType];

                lookInFieldComboBox.items = fields;
                var columnSelectedIndex = lookInFieldComboBox.items.IndexOf(_columnTitle);

                this.lookInFieldComboBox.SelectItem(columnSelectedIndex);


            }
            else
            {

                IList<string> fields = GlobalMac.ResourceFields.Cast<string>().ToList(); 
                var _columnTitle = GlobalMac.Column_Titles.RESOURCE_COLUMNS[(int)screenControl.FindTasks_status.FieldType];

                lookInFieldComboBox.items = fields;
                var columnSelectedIndex = lookInFieldComboBox.items.IndexOf(_columnTitle);
                this.lookInFieldComboBox.SelectItem(columnSelectedIndex);
            }

            // FindWhat and ReplaceWith are static, so the text of the last search carries over
            // into a new dialog.
            this.findWhatTextField.StringValue = ScreenControl.FindTasks_Status.FindWhat;
            this.replaceWithTextField.StringValue = ScreenControl.FindTasks_Status.ReplaceWith;

            // Also fills the test and direction combo boxes and selects the stored choices.
            SetLanguage();
            matchCaseCheckBox.State = screenControl.FindTasks_status.MatchCase ? NSCellStateValue.On : NSCellStateValue.Off;

            ChangeEnableForButtons();

            // Typing re-evaluates which buttons are enabled, and Return clicks find-next.
            MyTextFieldDelegate myTextFieldDelegate = new MyTextFieldDelegate();
            findWhatTextField.Delegate = myTextFieldDelegate;

            myTextFieldDelegate.OnTextChanged += () =>
            {
                ChangeEnableForButtons();
            };

            myTextFieldDelegate.OnEnterPressed += () =>
                {
                    findNextButton.PerformClick(this);
                };

            // When nothing is found, shows the message and moves the index to the opposite end: 0
            // when searching down, MaximumIndex when searching up. The next press then starts over
            // from there.
            this.findNextButton.Activated += (sender, e) =>
            {
                SetFieldsInScreenControl();
                if (!screenControl.FindTasks_FindNext())
                {
                    ErrorHandler.ShowMessage(mMessage);

                    //We went to the end of the file
                    if (screenControl.FindTasks_status.Direction == ScreenControl.FindTasks_Status.EDirection.Down)
                    {
                        screenControl.FindTasks_status.Index = 0;
                    }
                    else
                    {
                        screenControl.FindTasks_status.Index = screenControl.FindTasks_status.MaximumIndex;
                    }
                }
            };

            // Result codes as handled here: 0 means no match, -1 and -2 each show their own
            // message, and any other value counts as a replacement and marks the document changed.
            this.replaceButton.Activated += (sender, e) =>
            {
                SetFieldsInScreenControl();


                int replaceResult = screenControl.ReplaceWith();

                if (replaceResult == 0)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kReplaceNoMatch"].ToString());
                }
                else if (replaceResult == -1)
                {

                    ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kReplaceWithWarning"].ToString());
                }
                else if (replaceResult == -2)
                {

                    ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kReplaceFinishedSearching"].ToString());
                }
                else
                {
                    document.ChangesWereMade = true;
                }
            };

            // In find mode this only switches to replace mode, once the subproject and protection
            // checks allow editing; in replace mode it runs replace-all.
            this.replaceByButton.Activated += (sender, e) =>
            {
                SetFieldsInScreenControl();

                if (_isFind)
                {
                    if (document.ShowCannotEditSubprojectTask())
                    {
                        return;
                    }
                    if (document.ShowProjectIsProtectedWarning())
                    {
                        return;
                    }
                    _isFind = false;
                    ModifyDialog();
                    return;
                }

                int numOfReplaces = screenControl.ReplaceAllWith();

                // Any non-negative count, zero included, is reported with the field name and marks
                // the document changed; a negative result shows the replace warning.
                if (numOfReplaces > 0 || numOfReplaces == 0)
                {
                    ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.HPVDictionary["kReplaceAllMessage"].ToString(), lookInFieldComboBox.StringValue, numOfReplaces));
                    document.ChangesWereMade = true;
                }
                else
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.HPVDictionary["kReplaceWithWarning"].ToString());
                }
            };

            this.closeButton.Activated += (sender, e) =>
            {
                this.Close();
            };

            // Find mode and replace mode open different help links.
            this.helpBtn.Activated += (sender, e) =>
            {
                string link;
                if (_isFind)
                {
                    link = ExternalFunkLinkBuilder.GetLink(101);
                }
                else
                {
                    link = ExternalFunkLinkBuilder.GetLink(194);
                }
                MacUtils.OpenUrl(link);
            };

        }

        /// <summary>
        /// Copies every control into the search status. Each action handler calls this first, so a
        /// search uses what is on screen at that moment.
        /// </summary>
        private void SetFieldsInScreenControl()
        {
            screenControl.FindTasks_status.MatchCase = matchCaseCheckBox.State.Equals(NSCellStateValue.On);
            try
            {
                screenControl.FindTasks_status.Direction = edirectionDict[searchComboBox.StringValue];
            }
            catch(Exception e)
            {
                // An unrecognized direction text makes the lookup throw; the first entry, the
                // first key of edirectionDict, is selected and looked up instead.
                searchComboBox.SelectItem(0);
                screenControl.FindTasks_status.Direction = edirectionDict[searchComboBox.StringValue];
            }
            
            try
            {
                screenControl.FindTasks_status.TestToPerform = eTestToPerform[textComboBox.StringValue];
            }
            catch (Exception e)
            {
                // An unrecognized test text falls back to item 2, which is Contains in the list
                // SetLanguage builds.
                textComboBox.SelectItem(2);
                screenControl.FindTasks_status.TestToPerform = eTestToPerform[textComboBox.StringValue];
            }



            ScreenControl.FindTasks_Status.FindWhat = findWhatTextField.StringValue;
            ScreenControl.FindTasks_Status.ReplaceWith = replaceWithTextField.StringValue;


			// Recovers the column index by comparing the chosen title with every column title;
			// null titles are skipped. If nothing matches, FieldType keeps its previous value. If
			// a title repeats, the last match wins because the loop never stops early.
			String fieldType = lookInFieldComboBox.StringValue;

			if (this.screenControl.View.ItemsType == Mpp.ClassType.Task)
			{
				for (int i = 0; i < GlobalMac.Column_Titles.TASK_COLUMNS.Count; i++)
				{
					if (GlobalMac.Column_Titles.TASK_COLUMNS[i] != null
						&& GlobalMac.Column_Titles.TASK_COLUMNS[i] == fieldType)
					{
						this.screenControl.FindTasks_status.FieldType = i;
					}
				}
            }
			else
			{
				for (int i = 0; i < GlobalMac.Column_Titles.RESOURCE_COLUMNS.Count; i++)
				{
					if (GlobalMac.Column_Titles.RESOURCE_COLUMNS[i] != null
						&& GlobalMac.Column_Titles.RESOURCE_COLUMNS[i] == fieldType)
					{
						this.screenControl.FindTasks_status.FieldType = i;
					}
				}
			}
		}

        /// <summary>
        /// Find-next and replace need non-empty find text. Replace-by is also allowed with empty
        /// text in find mode, where it only switches modes. In both modes it also requires the
        /// active view's screen type to be editable.
        /// </summary>
        private void ChangeEnableForButtons()
        {
            findNextButton.Enabled = findWhatTextField.StringValue != "";
            replaceButton.Enabled = findWhatTextField.StringValue != "";
            replaceByButton.Enabled = (findWhatTextField.StringValue != "" || _isFind) && MPPFile.IsScreenEditable(document.mppFile.ActiveViewData.ScreenType);
        }


        /// <summary>
        /// Returns without showing anything if the document denies the find function; otherwise
        /// blocks until StopModal is called, then hides the window.
        /// </summary>
        public void showDialog()
        {
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.find))
            {
                return;
            }
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            this.Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {

            // Ends the modal session that showDialog started, letting RunModalForWindow return.
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Applies localized text and rebuilds the two option lists. The stored test and direction
        /// are selected by their enum values used as list positions; a value of 1 selects the
        /// second entry.
        /// </summary>
        public void SetLanguage()
        {

            if (_isFind)
            {
                Window.Title = MyDocument.GetRibbonText("kTask_Find");
            }
            else
            {

                Window.Title = AppDelegate.lang.HPVDictionary["kReplace"].ToString();
            }



            findWhatLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_FindWhat");
            lookInFieldLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_LookInField");
            textLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_Test");




            List<string> actions = new List<String>(4);
            actions.Add(AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_Equals"].ToString());
            actions.Add(AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_NotEqual"].ToString());
            actions.Add(AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_Contains"].ToString());
            actions.Add(AppDelegate.lang.HPVDictionary["kFRMFindTask_Test_NotContain"].ToString());


            this.textComboBox.items = actions;
            textComboBox.SelectItem((int)screenControl.FindTasks_status.TestToPerform);

            this.searchLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_Search");


            List<string> directions = new List<string>(2);
            foreach (String key in edirectionDict.Keys)
            {
                directions.Add(key);
            }
            this.searchComboBox.items = directions;
            this.searchComboBox.SelectItem((int)screenControl.FindTasks_status.Direction);

            this.matchCaseCheckBox.Title = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_MatchCase");

            // In English the button reads "Find Next" instead of the dictionary text.
            if(AppDelegate.lang.ShortLanguage != "En")
            {
                this.findNextButton.Title = MyDocument.ValueForKeyWithoutAmp("kFRMFindTask_Find");
            }
            else
            {
                this.findNextButton.Title = "Find Next";
            }

            this.closeButton.Title = MyDocument.ValueForKeyWithoutAmp("kCancel");

            this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");

            mMessage = AppDelegate.lang.HPVDictionary["kFRMFindTask_Message2"].ToString();
        }

        [Outlet]
        private NSBox box { get; set; }

        [Outlet]
        private NSButton closeButton { get; set; }

        [Outlet]
        private NSButton findNextButton { get; set; }

        [Outlet]
        private NSTextField findWhatLabel { get; set; }

        [Outlet]
        private NSTextField findWhatTextField { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private StrictComboBox lookInFieldComboBox { get; set; }

        [Outlet]
        private NSTextField lookInFieldLabel { get; set; }

        [Outlet]
        private NSButton matchCaseCheckBox { get; set; }

        [Outlet]
        private NSButton replaceButton { get; set; }

        [Outlet]
        private NSButton replaceByButton { get; set; }

        [Outlet]
        private NSTextField replaceWithLabel { get; set; }

        [Outlet]
        private NSTextField replaceWithTextField { get; set; }

        [Outlet]
        private StrictComboBox searchComboBox { get; set; }

        [Outlet]
        private NSTextField searchLabel { get; set; }

        [Outlet]
        private StrictComboBox textComboBox { get; set; }

        [Outlet]
        private NSTextField textLabel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; outlets that are already null
        /// are skipped.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (box != null)
            {
                box.Dispose();
                box = null;
            }

            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (findNextButton != null)
            {
                findNextButton.Dispose();
                findNextButton = null;
            }

            if (findWhatLabel != null)
            {
                findWhatLabel.Dispose();
                findWhatLabel = null;
            }

            if (findWhatTextField != null)
            {
                findWhatTextField.Dispose();
                findWhatTextField = null;
            }

            if (lookInFieldComboBox != null)
            {
                lookInFieldComboBox.Dispose();
                lookInFieldComboBox = null;
            }

            if (lookInFieldLabel != null)
            {
                lookInFieldLabel.Dispose();
                lookInFieldLabel = null;
            }

            if (matchCaseCheckBox != null)
            {
                matchCaseCheckBox.Dispose();
                matchCaseCheckBox = null;
            }

            if (replaceButton != null)
            {
                replaceButton.Dispose();
                replaceButton = null;
            }

            if (replaceByButton != null)
            {
                replaceByButton.Dispose();
                replaceByButton = null;
            }

            if (replaceWithLabel != null)
            {
                replaceWithLabel.Dispose();
                replaceWithLabel = null;
            }

            if (replaceWithTextField != null)
            {
                replaceWithTextField.Dispose();
                replaceWithTextField = null;
            }

            if (searchComboBox != null)
            {
                searchComboBox.Dispose();
                searchComboBox = null;
            }

            if (searchLabel != null)
            {
                searchLabel.Dispose();
                searchLabel = null;
            }

            if (textComboBox != null)
            {
                textComboBox.Dispose();
                textComboBox = null;
            }

            if (textLabel != null)
            {
                textLabel.Dispose();
                textLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }



    /// <summary>
    /// Turns text field delegate callbacks into two events: OnTextChanged after each edit and
    /// OnEnterPressed when Return is pressed.
    /// </summary>
    public class MyTextFieldDelegate : NSTextFieldDelegate {


        public Action OnEnterPressed;
        public Action OnTextChanged;
        public override void Changed(NSNotification notification)
        {
            OnTextChanged?.Invoke();
        }

        /// <summary>
        /// Only insertNewline: is consumed; returning false leaves every other command to the
        /// field's normal handling.
        /// </summary>
        public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
        {
            // if text field sends "insert new line", then the user pressed return key
            if (commandSelector.Name.Equals("insertNewline:"))
            {
                // do what is needed and return true to bypass default behaviour
                OnEnterPressed?.Invoke();
                return true;
            }
            return false;
        }
    }

}
