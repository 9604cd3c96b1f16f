/*
 * Edits the left, center and right parts of a print header or footer with a single Nevron rich
 * text editor, which is moved into whichever tab is selected. Each part's RTF lives in its own
 * slot of the shared LeftCenterRightContainer. When a tab is about to change, the editor's text is
 * saved into the slot of the tab being left; once the new tab is selected, that tab's slot is
 * loaded. Edits, inserted field tokens and images raise the Left, Center or Right changed action
 * that matches the selected tab. The ViewData constructor must run before AwakeFromNib, because it
 * creates the container, the editor and the print settings that AwakeFromNib reads.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using Nevron.Nov.UI;
using Nevron.Nov.Text;
using AlveTra;
using System;
using ValdeTra;
using System.Collections.Generic;
using Nevron.Nov.Text.Formats;
using System.Linq;

namespace Velvario.ProjectMac
{
    public partial class TextViewsControlForPrintController : NSViewController
    {
        /// <summary>
        /// Holds one RTF string per part. It is the lasting store, since the editor itself only
        /// shows the selected tab's text.
        /// </summary>
        LeftCenterRightContainer _leftCenterRightContainer;
        /// <summary>
        /// A single editor instance shared by all three tabs. Its WidgetHost view is moved between
        /// the tab item views rather than having one editor per tab.
        /// </summary>
        NevronRTFContainer _commonNevronContainer;

        /// <summary>
        /// Callers subscribe to these three actions to learn that the matching part changed. Only
        /// the action for the currently selected tab is raised.
        /// </summary>
        public Action LeftTextViewValueChanged;
        public Action CenterTextViewValueChanged;
        public Action RightTextViewValueChanged;

        AdvancedPrintSettings _advancedPrintSettings;
        ViewData _data;

        /// <summary>
        /// Replacing the container loads the selected tab's slot into the editor right away, then
        /// reattaches the change handler and reapplies that tab's alignment. The setter reads
        /// tabView, so it can only be used once the outlets are loaded.
        /// </summary>
        public LeftCenterRightContainer LeftCenterRightContainer {
            get {
                return _leftCenterRightContainer;
            }
            set {
                _leftCenterRightContainer = value;

                if (tabView.Selected == leftTabItem)
                {
                    _commonNevronContainer.SetRTF(_leftCenterRightContainer.LeftRtf);
                }
                else if (tabView.Selected == centerTabItem)
                {
                    _commonNevronContainer.SetRTF(_leftCenterRightContainer.CenterRtf);
                }
                else
                {
                    _commonNevronContainer.SetRTF(_leftCenterRightContainer.RightRtf);
                }

                AddChangeEvent();
                SetCorrectAlignmentsToTextViews();
            }
        }

        /// <summary>
        /// Display labels for the General combo box. They are index-aligned with _generalKeys, so
        /// both arrays must keep the same 21 entries in the same order. SetLanguage replaces these
        /// labels with localized ones.
        /// </summary>
        public string[] _generalValues = new string[]{"Page Number", "Total Page Count", "Project Title", "Company Name",
                                                      "Manager Name", "Project Start Date", "Project Finish Date", "Project Current Date",
                                                      "Project Status Date", "View Name", "Report Name", "Filter Name", "Group Name",
                                                      "File Name", "File Name and Path", "Last Saved Date", "System Date", "System Time",
                                                      "Subject", "Author", "Keyword"};

        /// <summary>
        /// Tokens inserted into the text, looked up by the General combo's selected index. For
        /// example, index 16 gives "Date", which is inserted as "&amp;[Date] ". These tokens are
        /// not localized.
        /// </summary>
        public string[] _generalKeys = new string[]{"Page", "Pages", "Project Title", "Company", "Manager",
                                                     "Start Date", "Finish Date", "Current Date", "Status Date",
                                                     "View", "Report", "Filter", "Group name",
                                                    "File", "File Name and Path", "Saved Date", "Date", "Time",
                                                     "Subject", "Author", "Keyword" };

        #region Constructors

        // Called when created from unmanaged code
        public TextViewsControlForPrintController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TextViewsControlForPrintController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public TextViewsControlForPrintController() : base("TextViewsControlForPrint", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor sets _advancedPrintSettings, the container and the editor. AwakeFromNib
        /// and every tab handler dereference these three fields.
        /// </summary>
        public TextViewsControlForPrintController(ViewData data) : base("TextViewsControlForPrint", NSBundle.MainBundle)
		{
            _data = data;
			_advancedPrintSettings = (AdvancedPrintSettings)_data.AdvancedPrintSettings;

            _leftCenterRightContainer = new LeftCenterRightContainer();
            _commonNevronContainer = new NevronRTFContainer();

            Initialize();
		}

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        //strongly typed view accessor
        public new TextViewsControlForPrint View {
            get {
                return (TextViewsControlForPrint)base.View;
            }
        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

            // All three tabs reuse the left placeholder view's frame as the editor's frame.
            _commonNevronContainer.WidgetHost.Frame = leftCustomView.Frame;
            // On any edit, the current RTF is copied into the selected tab's slot and that tab's
            // action is raised. This keeps the container up to date without waiting for a tab
            // switch.
            _commonNevronContainer.WidgetHost.WasChanged = () =>
            {
                if (tabView.Selected == leftTabItem)
                {
                    _leftCenterRightContainer.LeftRtf = _commonNevronContainer.GetRTF();
                    LeftTextViewValueChanged?.Invoke();
                }
                else if (tabView.Selected == centerTabItem)
                {
                    _leftCenterRightContainer.CenterRtf = _commonNevronContainer.GetRTF();
                    CenterTextViewValueChanged?.Invoke();
                }
                else
                {
                    _leftCenterRightContainer.RightRtf = _commonNevronContainer.GetRTF();
                    RightTextViewValueChanged?.Invoke();
                }
            };

            SetCommonContainerToCorrectView();
            // SetLanguage runs before generalComboBox is filled a few lines below, so the combo
            // shows the localized labels instead of the English defaults from the field
            // initializer.
            SetLanguage();

            List<string> projectItems = new List<string>();
            // The project field names are copied into a list for the combo box, and the first one
            // is preselected.
            foreach (string item in _advancedPrintSettings.CLFields)
            {
                projectItems.Add(item);
            }

            projectFieldsComboBox.items = projectItems;
            projectFieldsComboBox.SelectItem(0);


            addProjectFieldsButton.Activated += (sender, e) =>
            {
                // The combo's displayed text is inserted as the token itself, so what the user
                // sees is exactly what goes between the brackets.
                InsertInTextView(projectFieldsComboBox.StringValue);
            };

           
            generalComboBox.items = _generalValues;
            generalComboBox.SelectItem(0);

            addGeneralButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[generalComboBox.SelectedIndex]);
            };

            // These shortcut buttons use fixed indexes into _generalKeys: 0 is "Page", 1 is
            // "Pages", 16 is "Date", 17 is "Time" and 13 is "File". Reordering that array changes
            // what these buttons insert.
            pageNumberButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[0]);
            };

            totalPageCountButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[1]);
            };

            currentDateButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[16]);
            };

            currentTimeButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[17]);
            };

            fileNameButton.Activated += (sender, e) =>
            {
                InsertInTextView(_generalKeys[13]);
            };

            addImageButton.Activated += (sender, e) =>
            {
                InsertImageInTextView();
            };

            // During WillSelect, tabView.Selected is still the outgoing tab. The editor's text is
            // therefore saved into the slot of the tab being left, before DidSelect loads the new
            // tab's text into the same editor.
            tabView.WillSelect += (object sender, NSTabViewItemEventArgs e) => 
            {
                if (tabView.Selected == leftTabItem)
                {
                    _leftCenterRightContainer.LeftRtf = _commonNevronContainer.GetRTF();
                }
                else if (tabView.Selected == centerTabItem)
                {
                    _leftCenterRightContainer.CenterRtf = _commonNevronContainer.GetRTF();
                }
                else
                {
                    _leftCenterRightContainer.RightRtf = _commonNevronContainer.GetRTF();
                }
            };

            tabView.DidSelect += (object sender, NSTabViewItemEventArgs e) =>
            {
                SetCommonContainerToCorrectView();
            };
		}

        /// <summary>
        /// Detaches the shared editor view and adds it to the selected tab item's view, then loads
        /// that tab's slot. The change handler and alignment are reapplied because the loaded
        /// content is new.
        /// </summary>
        void SetCommonContainerToCorrectView()
		{
            if (tabView.Selected == leftTabItem)
            {
                _commonNevronContainer.WidgetHost.RemoveFromSuperview();
                leftTabItem.View.AddSubview(_commonNevronContainer.WidgetHost);

                // SetRTF loads the empty text for a null slot, so the previous tab's text does
                // not stay visible here.
                _commonNevronContainer.SetRTF(_leftCenterRightContainer.LeftRtf);
            }
            else if (tabView.Selected == centerTabItem) 
            {
                _commonNevronContainer.WidgetHost.RemoveFromSuperview();
                centerTabItem.View.AddSubview(_commonNevronContainer.WidgetHost);

                _commonNevronContainer.SetRTF(_leftCenterRightContainer.CenterRtf);
            }
			else 
			{
                _commonNevronContainer.WidgetHost.RemoveFromSuperview();
                rightTabItem.View.AddSubview(_commonNevronContainer.WidgetHost);

                _commonNevronContainer.SetRTF(_leftCenterRightContainer.RightRtf);
			}
            AddChangeEvent();
            SetCorrectAlignmentsToTextViews();
        }

        void AddChangeEvent()
		{
            // Hooks the content of the document that is currently loaded, so it has to be called
            // again after each SetRTF. Changes whose event name matches the viewport-origin or
            // mouse-over events are ignored, so scrolling or hovering is not reported as an edit.
            _commonNevronContainer.RichTextView.Document.Content.Changed += (e) =>
            {
                if (!e.Event.Name.Equals("Nevron.Nov.Text.NDocumentBlock.ViewportOriginYValueChanged") &&
                    !e.Event.Name.Equals("Nevron.Nov.Dom.NNode.+Nevron.Nov.UI.NMouse-IsOverValueChanged"))
                {
                    _commonNevronContainer.WidgetHost.DocumentContentWasCalled();
                }
            };
		}

        /// <summary>
        /// Each tab shows its text with its own alignment, set on the first section: left for Left,
        /// centered for Center and right for Right. The preferred width is set as a relative length
        /// equal to the editor view's frame width.
        /// </summary>
        void SetCorrectAlignmentsToTextViews()
        {
            if (tabView.Selected == leftTabItem)
            {
                _commonNevronContainer.RichTextView.Content.Sections[0].HorizontalAlignment = ENAlign.Left;
            }
            else if (tabView.Selected == centerTabItem)
            {
                _commonNevronContainer.RichTextView.Content.Sections[0].HorizontalAlignment = ENAlign.Center;
            }
            else
            {
                _commonNevronContainer.RichTextView.Content.Sections[0].HorizontalAlignment = ENAlign.Right;
            }

            _commonNevronContainer.RichTextView.Document.Content.PreferredWidth = new NMultiLength(ENMultiLengthUnit.Relative, _commonNevronContainer.WidgetHost.Frame.Width);
        }

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			// The editor is reattached and the selected slot reloaded every time the view appears,
			// so it reflects any container that was assigned while the view was hidden.
			SetCommonContainerToCorrectView();
		}

		void InsertImageInTextView()
		{
			NSOpenPanel openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			// Only image files with these extensions can be chosen, and directories cannot.
			openPanel.AllowedFileTypes = new string[] { "jpg", "jpeg", "gif", "bmp", "png" };

			if (openPanel.RunModal() == (int)NSModalResponse.OK)
			{
				// Only the first chosen URL is used. Nothing is inserted if the panel is cancelled
				// or the URL is null.
				NSUrl url = openPanel.Urls[0];
				if (url != null)
				{
					string path = url.Path;
                    _commonNevronContainer.AddImage(path);

                    // Inserting an image goes through the editor directly, so the matching tab's
                    // action is raised here explicitly.
                    InvokeCorrectTextViewChanged();
				}
			}
		}

		void InsertInTextView(string value)
		{
			// Wraps the token as "&[" + value + "] " with a trailing space. For example, "Page"
			// becomes "&[Page] ", so typing can continue after the field.
			string text = "&[" + value + "] ";
            _commonNevronContainer.InsertText(text);

            InvokeCorrectTextViewChanged();
		}

		/// <summary>
		/// Chooses the action from the selected tab. Any tab other than left or center counts as
		/// right.
		/// </summary>
		void InvokeCorrectTextViewChanged()
		{
			if (tabView.Selected == leftTabItem)
			{
				LeftTextViewValueChanged?.Invoke();
			}
			else if (tabView.Selected == centerTabItem)
			{
				CenterTextViewValueChanged?.Invoke();
			}
			else
			{
				RightTextViewValueChanged?.Invoke();
			}
		}

        void SetLanguage()
        {
            // Sets up names on the print settings before the tab labels, button titles and combo
            // labels are read from the language dictionary.
            _advancedPrintSettings.SetName();

            leftTabItem.Label = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Left"].ToString();
            centerTabItem.Label = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Center"].ToString();
            rightTabItem.Label = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Right"].ToString();
            generalLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General"].ToString();
            projectFieldsLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_ProjectFields"].ToString();

            addGeneralButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Add"].ToString();
            addProjectFieldsButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Add"].ToString();

            pageNumberButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_PageNumber"].ToString();
            totalPageCountButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_TotalPageCount"].ToString();
            currentDateButton.Title = AppDelegate.lang.HPVDictionary["kiOS_Date"].ToString();
            currentTimeButton.Title = AppDelegate.lang.HPVDictionary["kiOS_Time"].ToString();
            fileNameButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_FileName"].ToString();
            addImageButton.Title = AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_Picture"].ToString();

            // Rebuilds _generalValues from the dictionary in the same order as _generalKeys, so
            // that an index chosen in the combo still maps to the right token.
            _generalValues = new string[]{
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_PageNumber"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_TotalPageCount"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ProjectTitle"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_CompanyName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ManagerName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ProjectStartDate"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ProjectFinishDate"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ProjectCurrentDate"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ProjectStatusDate"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ViewName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_ReportName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_FilterName"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_GroupName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_FileName"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_FileNameAndPath"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_LastSavedDate"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_SystemDate"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_SystemTime"].ToString(), 
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_Subject"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_Author"].ToString(),
                                        AppDelegate.lang.HPVDictionary["kFRMPageSetup_Header_General_Keyword"].ToString()};
        }
    }
}
