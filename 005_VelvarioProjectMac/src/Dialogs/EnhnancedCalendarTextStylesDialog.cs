/*
 * Edits a list of calendar task text styles in a modal window, picking one at a time from a combo
 * box. The first style is listed as "All", and each later one under a spaced form of its Type. An
 * embedded FontAndColorPickerController edits the current TextStyle through callbacks, and a
 * fields combo edits which task columns that style covers. Switching styles first copies the
 * picker and fields back into the style being left. OK saves the fields, registers a style undo
 * action, copies the styles back into the caller's list and raises OkButtonWasPressed before
 * closing.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using static ValdeTra.Mpp.UndoRedo;
using FieldListType = System.Collections.Generic.Dictionary<string, bool>;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.EnhancedCalendar.SharedModels.Enums;
using SolroTro.Funks;
using System.Linq;
using System.Drawing;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
    [Register("EnhnancedCalendarTextStylesDialog")]
	public partial class EnhnancedCalendarTextStylesDialog : NSWindowController
	{
        MyDocument document;
        string sAll = "All";
        FontAndColorPickerController controller;
        ViewData m_View;
        List<EnhancedCalendarTaskTextStyle> m_styles;
        Dictionary<string, EnhancedCalendarTaskTextStyle> m_TextStyles;
        List<string> textStylesList;
        EnhancedCalendarTaskTextStyle _textStyle;
        /// <summary>
        /// Stays -1 until the first selection, which lets ComboBoxSelectedChanged skip saving back
        /// when no style has been shown yet.
        /// </summary>
        int _selectedIndex = -1;
        public Action OkButtonWasPressed;

        /// <summary>
        /// Setting it also pushes the converted style into the picker once the picker exists;
        /// before AwakeFromNib the setter only stores the value.
        /// </summary>
        public EnhancedCalendarTaskTextStyle TextStyle
        {
            get => _textStyle;
            set
            {
                _textStyle = value;
                controller?.View.SetDialogTextStyle(ConvertToTextStyle(_textStyle));
            }
        }
         
        #region Constructors

        public EnhnancedCalendarTextStylesDialog (NativeHandle handle) : base (handle)
        {
		}
		
		// Called when created from XIB
		[Export("initWithCoder:")]
		public EnhnancedCalendarTextStylesDialog (NSCoder coder) : base (coder)
        {
            
        }

		// Called when created directly from C#
		public EnhnancedCalendarTextStylesDialog() : base ("EnhnancedCalendarTextStylesDialog")
        {
			Initialize();
		}

        public EnhnancedCalendarTextStylesDialog(ViewData viewData, MyDocument document, List<EnhancedCalendarTaskTextStyle> styles) : base("EnhnancedCalendarTextStylesDialog")
		{
            m_View = viewData;
            m_styles = styles;
            this.document = document;

            Initialize();
        }
		void Initialize ()
        {
        }


        public List<EnhancedCalendarTaskTextStyle> TextStyles => m_styles;


        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            controller = new FontAndColorPickerController();
            controller.View.Frame = new CoreGraphics.CGRect(0, 0, fontAndColorView.Frame.Width, fontAndColorView.Frame.Height);
            fontAndColorView.AddSubview(controller.View);

            cancelButton.Activated += (sender, e) => Close();
            SetLanguage();
            if (TextStyle != null)
            {
                controller.View.SetDialogTextStyle(ConvertToTextStyle(TextStyle));
            }
            // m_styles must hold at least one style; its first entry becomes both the current
            // style and the "All" entry.
            _textStyle = m_styles[0];

            // Styles after the first are named after their Type, the one the calendar applies them by.
            m_TextStyles = new Dictionary<string, EnhancedCalendarTaskTextStyle>();
            textStylesList = new List<string>() { sAll };
            m_TextStyles.Add(sAll, m_styles[0]);
            // Two styles with the same Type produce the same name, and Add would then throw.
            foreach (var style in m_styles.Skip(1))
            {
                var name = EnumName(style.Type.ToString());
                m_TextStyles.Add(name, style);
                textStylesList.Add(name);
            }
            // The field names offered are the text of every task column title in the document's
            // file.
            fields = new List<string>();
            foreach (var column in document.mppFile.ColumnsTaskTitle)
            {
                fields.Add(column.ToString());
            }

            InitFields();
            helpBtn.Activated += (sender, e) => MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(102));
            comboBoxStyles.items = textStylesList;
            comboBoxStyles.Activated += ComboBoxSelectedChanged;
            comboBoxStyles.SelectionChanged += ComboBoxSelectedChanged;

            // Font size is written to every style, not only the selected one, and any exception
            // raised while doing so is ignored.
            controller.View.SizeWasChanged = (sizeString) => 
            {
                try
                {
                    foreach (var item in m_TextStyles.Values)
                    {
                        item.FontSize = sizeString;
                    }
                }
                catch { }
            };

            controller.View.FontNameWasChanged = (fontName) =>
            {
                TextStyle.FontName = fontName;
            };

            controller.View.FontStyleWasChanged = (fontStyle) =>
            {
                // Bold and italic are read from the style name, so a name such as "Bold Italic"
                // sets both.
                TextStyle.Bold = fontStyle.StartsWith("Bold");
                TextStyle.Italic = fontStyle.Contains("Italic");
            };

            controller.View.TextColorWasChanged = (color) =>
            {
                TextStyle.HtmlTextColor = GetHtmlColor(color);
            };

            controller.View.BackgroundColorWasChanged = (color) =>
            {
                TextStyle.HtmlBackgroundColor = GetHtmlColor(color);
            };

            controller.View.UnderlineChanged = (underline) =>
            {
                TextStyle.Underline = underline;
            };

            controller.View.StrikethroughChanged = (strikethrough) =>
            {
                TextStyle.Strike = strikethrough;
            };

            comboBoxStyles.SelectItem(0);

            okButton.Activated += (sender, e) => {
                UpdateFields();
                SaveStyles();
                OkButtonWasPressed?.Invoke();
                Close();
            };
        }

        /// <summary>
        /// Before switching, the picker state and the fields text are written into the style being
        /// left, and then the style at the new position becomes current. The position indexes the
        /// dictionary values in the order they were added, which is the same order the combo list
        /// was built in.
        /// </summary>
        private void ComboBoxSelectedChanged(object sender, EventArgs e)
        {
            if (_selectedIndex != -1)
            {
                controller.View.GetTextStyleFromDialog();
                UpdateFields();
            }
            _selectedIndex = (int)comboBoxStyles.SelectedIndex;

            TextStyle = m_TextStyles.Values.ToList()[(int)comboBoxStyles.SelectedIndex];
            InitFields();
        }

        
        /// <summary>
        /// The undo action is registered before the list is changed. Each dictionary value goes
        /// back to the index it came from, because the dictionary was filled from m_styles in
        /// order; the list keeps its length.
        /// </summary>
        void SaveStyles()
        {
            m_View.mFile.undoManager.RegisterAction(ActionType.Style, null);
            var index = 0;
            foreach (var style in m_TextStyles)
            {
                m_styles[index++] = style.Value;
            }
        }

        /// <summary>
        /// The comma-separated combo text is matched to columns by Name, and text that matches no
        /// column is dropped. Empty text therefore leaves the style with no fields.
        /// </summary>
        private void UpdateFields()
        {
            var titles = document.mppFile.ColumnsTaskTitle;
            TextStyle.FieldsList = new List<int>();
            var fieldsString = comboBoxFields.StringValue.Split(',');
            for (int i = 0; i < fieldsString.Length; i++)
            {
                var item = fieldsString[i];
                var index = titles.FirstOrDefault(c => c.Name == item);
                if (index != null)
                    TextStyle.FieldsList.Add(index.ID);
            }
        }


        /// <summary>
        /// Every column starts unchecked in the sorted map. Each column ID in the style's list is
        /// then marked checked, and its name is added to the combo text.
        /// </summary>
        private void InitFields()
        {
            var titles = document.mppFile.ColumnsTaskTitle;
            sortedStringItems = new SortedList<string, bool>(fields.ToDictionary(item => item, _ => false));
            List<string> fieldsStringList = new List<string>();
            foreach (int field in TextStyle.FieldsList)
            {
                var index = Array.FindIndex(titles, (col => col.ID == field));
                var name = titles[index].ToString();
                fieldsStringList.Add(name);
                if (sortedStringItems.ContainsKey(name))
                {
                    sortedStringItems[name] = true;
                }
            }
            comboBoxFields.items = sortedStringItems;
            // With no fields the combo text is cleared.
            comboBoxFields.StringValue = string.Join(",", fieldsStringList);
        }

        private List<string> fields;
        SortedList<string, bool> sortedStringItems;

        /// <summary>
        /// Puts a space before every capital letter after the first, so "CriticalTask" becomes
        /// "Critical Task". The extra i++ steps past the shifted capital so it is not matched
        /// again.
        /// </summary>
        string EnumName(string mEnum)
        {
            string text = mEnum;
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]))
                {
                    text = text.Insert(i, " ");
                    i++;
                }
            }
            return text;
        }

        void SetLanguage()
        {
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

            itemsChangeLabel.StringValue = MyDocument.GetRibbonText("kTextStyles_Items");
            fieldsLabel.StringValue = MyDocument.GetRibbonText("Designer_FieldsPanel_Title");
            Window.Title = MyDocument.GetRibbonText("kTextStyles");
        }


        /// <summary>
        /// Also closes the shared colour panel, which the picker may have opened.
        /// </summary>
        public override void Close()
        {
            NSColorPanel.SharedColorPanel?.Close();
            base.Close();
        }

        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }
        /// <summary>
        /// Ends the modal run started by showDialog, however the window is closed.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSColorPanel.SharedColorPanel.Close();
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Colour strings are parsed after "#FF" is put in front of them. FontSize must be an
        /// integer string, or int.Parse throws.
        /// </summary>
        private ValdeTra.Mpp.TextStyle ConvertToTextStyle(EnhancedCalendarTaskTextStyle style)
        {
            return new ValdeTra.Mpp.TextStyle()
            {
                FontName = style.FontName,
                Bold = style.Bold,
                Regular = !style.Bold || !style.Italic,
                Italic = style.Italic,
                FontSize = int.Parse(style.FontSize),
                color = MPPColor.FromHtml("#FF" + style.HtmlTextColor).MPPRGB(),
                backColor = MPPColor.FromHtml("#FF" + style.HtmlBackgroundColor).MPPRGB(),
                Underline = style.Underline,
                Strike = style.Strike
            };
        }

        /// <summary>
        /// The picker's integer holds red in the low byte, green in the next and blue in the third,
        /// so 0x0000FF gives pure red. The first two characters of the html text are dropped,
        /// matching the form that ConvertToTextStyle prefixes with "#FF".
        /// </summary>
        private string GetHtmlColor(int c)
        {
            var color = Color.FromArgb(255, c & 0xff, (c & 0xff00) >> 8, (c & 0xff0000) >> 16);
            return MPPColor.ToHtml(MPPColor.FromArgb(color.R, color.G, color.B)).Substring(2);
        }
    }
                                                                                                                                                }
