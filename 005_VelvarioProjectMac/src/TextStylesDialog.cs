/*
 * Runs a modal text-style editor that lets the user pick one named text style, or "All" of them,
 * and edit its font, size, colours, underline and strikethrough in an embedded
 * FontAndColorPickerController view. AwakeFromNib fills m_TextStyles and textStylesList either
 * from the timeline definition or from the view's TextStyles, builds a merged "All" entry, then
 * InitEvents wires the combo box, the picker callbacks and the buttons. Switching the combo copies
 * the picker's values back into the style that was selected; while "All" is selected, each picker
 * callback writes straight into every style. On OK outside the timeline, SaveStyles writes the
 * styles back to the view behind an undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.Views.Timeline.TimelineView.TextStyles;
using ValdeTra.Mpp;
using Velvario.Views.Timeline.TimelineView;
using CoreGraphics;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("TextStylesDialog")]
    public class TextStylesDialog : NSWindowController
    {
        /// <summary>
        /// Used by AwakeFromNib and the timeline helpers; only the (ViewData, MyDocument)
        /// constructor sets it, so the other constructors leave it null and AwakeFromNib would fail
        /// on it.
        /// </summary>
        MyDocument document;
        TextStyle _textStyle;
        FontAndColorPickerController controller;
        /// <summary>
        /// The view whose TextStyles are edited and, on OK, overwritten by SaveStyles; also set
        /// only by the two-argument constructor.
        /// </summary>
        ViewData m_View;
        /// <summary>
        /// Keyed by display name, with "All" inserted first, in the same order as textStylesList,
        /// so a combo position doubles as a position in Values.
        /// </summary>
        Dictionary<string, TextStyle> m_TextStyles;
        List<string> textStylesList;
        /// <summary>
        /// True while combo entry 0 ("All") is selected; the picker callbacks only act when it is
        /// set.
        /// </summary>
        bool isAll;
        /// <summary>
        /// Position of the style shown in the picker; -1 until the combo first changes, which keeps
        /// the first change from writing back into any style.
        /// </summary>
        int _selectedIndex = -1;
        bool _isTimelineScreen;

        public Action OkButtonWasPressed;

        public TextStylesDialog() : base("TextStylesDialog")
        {
            Initialize();
        }

        public TextStylesDialog(ViewData viewData, MyDocument document) : base("TextStylesDialog")
        {
            this.m_View = viewData;
            this.document = document;
            Initialize();
        }

        public TextStylesDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TextStylesDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public TextStyle TextStyle
        {
            get => _textStyle;
            // Before AwakeFromNib the controller is null, so the value is only stored; the
            // non-timeline path of AwakeFromNib applies it later.
            set
            {
                _textStyle = value;
                if(controller != null)
                    controller.View.SetDialogTextStyle(_textStyle);
            }
        }

        /// <summary>
        /// Copies each property of the picker view's TextStyle into the entry at _selectedIndex of
        /// m_TextStyles.Values, so callers must first run GetTextStyleFromDialog and must have a
        /// valid index.
        /// </summary>
        private void SetCurrentStyle()
        {
            m_TextStyles.Values.ToList()[_selectedIndex].FontName = controller.View.TextStyle.FontName;
            m_TextStyles.Values.ToList()[_selectedIndex].Bold = controller.View.TextStyle.Bold;
            m_TextStyles.Values.ToList()[_selectedIndex].Regular = controller.View.TextStyle.Regular;
            m_TextStyles.Values.ToList()[_selectedIndex].Italic = controller.View.TextStyle.Italic;
            m_TextStyles.Values.ToList()[_selectedIndex].FontSize = controller.View.TextStyle.FontSize;
            m_TextStyles.Values.ToList()[_selectedIndex].color = controller.View.TextStyle.color;
            m_TextStyles.Values.ToList()[_selectedIndex].backColor = controller.View.TextStyle.backColor;
            m_TextStyles.Values.ToList()[_selectedIndex].backPattern = controller.View.TextStyle.backPattern;
            m_TextStyles.Values.ToList()[_selectedIndex].Underline = controller.View.TextStyle.Underline;
            m_TextStyles.Values.ToList()[_selectedIndex].Strike = controller.View.TextStyle.Strike;
        }

        /// <summary>
        /// Handles both Activated and SelectionChanged of the combo, so it can run twice for one
        /// pick; the second run writes the just-shown style back onto itself.
        /// </summary>
        private void ComboBoxSelectedChanged(object sender, EventArgs e)
        {
            if (_selectedIndex != -1)
            {
                // Called before SetCurrentStyle reads controller.View.TextStyle, so the copy
                // reflects what the picker shows.
                controller.View.GetTextStyleFromDialog();

                // Edits made while "All" was selected were already pushed to every style by the
                // picker callbacks, so nothing is copied then. Example: moving from index 2 to 0
                // copies the picker into the style at position 2, then shows "All".
                if (!isAll)
                    SetCurrentStyle();
            }

            isAll = comboBoxStyles.SelectedIndex == 0;
            _selectedIndex = (int)comboBoxStyles.SelectedIndex;

            // Goes through the property setter so the picker is refreshed with the newly selected
            // style.
            TextStyle = m_TextStyles.Values.ToList()[(int)comboBoxStyles.SelectedIndex];
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Asked once here; this flag chooses the data source below, the OK behaviour and
            // whether the background-colour control is disabled.
            _isTimelineScreen = this.document.IsCurrentTimelineScreen();
            this.controller = new FontAndColorPickerController();
            // Sizes the picker to fill the fontAndColorView placeholder, placed at its origin.
            this.controller.View.Frame = new CGRect(0, 0, fontAndColorView.Frame.Width, fontAndColorView.Frame.Height);
            this.fontAndColorView.AddSubview(this.controller.View);

            SetLanguage();

            if(_isTimelineScreen)            
                InitTimelineViewTextStylesDialog();
            else
            {
                if (this.TextStyle != null)
                    controller.View.SetDialogTextStyle(this.TextStyle);

                // Counts the view's styles so GetName can turn each position into the matching
                // enum name for the current screen type.
                var styleId = 0;
                m_TextStyles = new Dictionary<string, TextStyle>();
                textStylesList = new List<string>();
                textStylesList.Add("All");
                // Placeholder so "All" takes position 0 in both collections; UpdateAllStyle
                // replaces the null with a merged style.
                m_TextStyles.Add("All", null);

                foreach (var textStyle in m_View.TextStyles)
                {
                    // Example: with ScreenType GanttChart, styleId 0 becomes the first
                    // TextGanttChart name, spaced by EnumName.
                    var name = GetName(styleId++);
                    m_TextStyles.Add(name, new TextStyle(textStyle));
                    textStylesList.Add(name);
                }

                UpdateAllStyle();
            }

            // Runs after both branches because it hands textStylesList to the combo and selects
            // item 0.
            InitEvents();           
        }

        private void InitEvents()
        {
            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                var link = ExternalFunkLinkBuilder.GetLink(102);
                MacUtils.OpenUrl(link);
            };
            
            comboBoxStyles.items = textStylesList;
            comboBoxStyles.Activated += ComboBoxSelectedChanged;
            comboBoxStyles.SelectionChanged += ComboBoxSelectedChanged;

            // A size string that Convert.ToSingle cannot parse throws; the empty catch drops that
            // change, leaving the styles as they were.
            controller.View.SizeWasChanged = (sizeString) =>
            {
                try
                {
                    var size = Convert.ToSingle(sizeString);
                    // Updates every value including the "All" entry itself, so "All" keeps showing
                    // the value just set.
                    if (isAll)
                        foreach (var sts in m_TextStyles.Values)                            
                            sts.FontSize = size;
                }
                catch { }
            };

            controller.View.FontNameWasChanged = (fontName) =>
            {
                if (isAll)
                    foreach (var sts in m_TextStyles.Values)                    
                        sts.FontName = fontName;
            };

            // Example: "Bold Italic" gives Bold and Italic true and Regular false; "Italic" sets
            // only Italic; only the exact string "Regular" sets Regular.
            controller.View.FontStyleWasChanged = (fontStyle) =>
            {
                if (isAll)
                {
                    var bold = fontStyle.StartsWith("Bold");
                    var italic = fontStyle.Contains("Italic");
                    var regular = fontStyle == "Regular";

                    foreach (var sts in m_TextStyles.Values)
                    {                        
                        sts.Bold = bold;
                        sts.Italic = italic;
                        sts.Regular = regular;
                    }
                }
            };

            controller.View.TextColorWasChanged = (color) =>
            {
                if (isAll)                
                    foreach (var sts in m_TextStyles.Values)                    
                        sts.color = color;
            };

            controller.View.BackgroundColorWasChanged = (color) =>
            {
                if (isAll)
                    foreach (var sts in m_TextStyles.Values)                    
                        sts.backColor = color;
            };

            controller.View.UnderlineChanged = (underline) =>
            {
                if (isAll)                
                    foreach (var sts in m_TextStyles.Values)                    
                        sts.Underline = underline;
            };

            controller.View.StrikethroughChanged = (strikethrough) =>
            {
                if (isAll)                
                    foreach (var sts in m_TextStyles.Values)                    
                        sts.Strike = strikethrough;
            };

            comboBoxStyles.SelectItem(0);

            // On the timeline screen, or for a view named with the localized timeline text, OK
            // only raises OkButtonWasPressed and closes; nothing is written to m_View here. The ||
            // keeps m_View.Name from being read on the timeline screen.
            if (_isTimelineScreen || m_View.Name == AppDelegate.lang.HPVDictionary["kView_Timeline"].ToString())
            {                
                okButton.Activated += (sender, e) =>
                {
                    if(OkButtonWasPressed != null)
                        OkButtonWasPressed();                 

                    Close();
                };
            }
            else
            {
                okButton.Activated += (sender, e) =>
                {
                    // Same read-then-copy order as a combo change, so the last edits to the shown
                    // style count before SaveStyles runs.
                    controller.View.GetTextStyleFromDialog();
                    SetCurrentStyle();
                    SaveStyles();

                    if (OkButtonWasPressed != null)
                        OkButtonWasPressed();

                    Close();
                };
            }

            if (_isTimelineScreen)
                controller.View.DisableBackgroundColorControl();
        }    
        
        /// <summary>
        /// Here the styles and their display names come from FormatHelper, using the timeline
        /// definition and the document's language, instead of the view's styles.
        /// </summary>
        private void InitTimelineViewTextStylesDialog()
        {            
            isAll = false;

            var lang = this.document.mppFile.Lang;
            var definition = this.document.TimelineScreen.Controller.ApplicationDriver.GetTimelineDefinition();

            m_TextStyles = FormatHelper.CreateTextStyleDictionaryBasedOnDefinitionStyles(definition, lang);
            textStylesList = FormatHelper.CreateTextStyleTypesList(lang);
        }

        /// <summary>
        /// Returns whatever the picker currently holds, regardless of which combo entry is
        /// selected.
        /// </summary>
        public TextStyle CreateTextStylesModelBasedOnSelections()
        {
            var currentTextStyle = controller.View.GetCurrentTextStyle();

            return currentTextStyle;
        }

        public TextStyleTypes GetItemToChange()
        {            
            // A SelectedIndex below 0 or past the end of items falls back to 0, so with no
            // selection the first entry is used.
            var index = comboBoxStyles.SelectedIndex < 0 || comboBoxStyles.SelectedIndex >= comboBoxStyles.items.Count ? 0 : comboBoxStyles.SelectedIndex;
            var textStyleType = FormatHelper.GetItemToChange(comboBoxStyles.items[(int)index], this.document.mppFile.Lang);

            return textStyleType;
        }       

        void SaveStyles()
        {
            // Registered before any style is overwritten so the whole save can be undone as one
            // Style action.
            m_View.mFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Style, null);

            var styleId = 0;

            // Relies on m_TextStyles keeping the order it was filled in, so the n-th non-"All"
            // entry lands back in slot n of m_View.TextStyles.
            foreach (var textStyle in m_TextStyles)
            {
                if (textStyle.Key == "All")
                {
                    AlveTra.GridControl.TextStyles.AllStyle = textStyle.Value;
                    continue;
                }
                // Example: entries All, A, B give AllStyle = All, TextStyles[0] = A and
                // TextStyles[1] = B.
                m_View.TextStyles[styleId++] = textStyle.Value;
            }            
        }

        /// <summary>
        /// Builds the "All" entry from all other entries so the picker can show what they share
        /// when "All" is selected.
        /// </summary>
        void UpdateAllStyle()
        {
            var all = new TextStyle();

            m_TextStyles["All"] = all;   // переопределяем подставку "All";

            string font = null;
            float fSize = -1;
            int iColor = -1, iBack = -1;
            bool bBold = false, bItalic = false, bUnderline = false, bStrike = false;
            int cnt = 0;
            // For font, size, text colour and background, the first style seeds the value and any
            // later mismatch turns it into a marker: "" for the font, 0.1f for the size and
            // -16777216 for both colours. Example: sizes 10, 10, 12 give 0.1f; fonts Arial, Arial
            // give Arial.
            foreach (var ts in m_TextStyles.Values)
            {
                // Identity check keeps the new "All" object itself out of the merge.
                if (ts == all) continue;                                 // Проходим все стили, кроме "All"
                if (font == null) font = ts.FontName;
                else
                    if (font != ts.FontName) font = "";
                // если шрифты разные, то пустота
                if (fSize == -1) fSize = ts.FontSize;
                else
                    if (fSize != ts.FontSize) fSize = 0.1f;
                // грязная 0.1
                if (iColor == -1) iColor = ts.color;
                else
                    if (iColor != ts.color) iColor = -16777216;
                // Если цыет разный, веро то он нам "неопределен"
                if (iBack == -1) iBack = ts.backColor;
                else
                    if (iBack != ts.backColor) iBack = -16777216;
                // Тоже самое для фона
                if (!bBold) bBold = ts.Bold;
                // объединяем все параметры стиля "логическим" или для Bold,  Italic
                if (!bItalic) bItalic = ts.Italic;

                // Bold, Italic and Underline are ORed, so one underlined style makes "All" show
                // underline.
                if (!bUnderline) bUnderline = ts.Underline;
                // Strike, by contrast, is taken only from the first style visited.
                if (cnt == 0) bStrike = ts.Strike;

                cnt++;
            }

            all.FontName = font;
            all.FontSize = fSize;
            all.Bold = bBold;
            all.Italic = bItalic;
            // Regular is set only when the merged result is neither bold nor italic.
            all.Regular = !bBold && !bItalic;
            all.color = iColor;
            all.backColor = iBack;
            all.colorRGB = true;
            all.Underline = bUnderline;
            all.Strike = bStrike;
        }

        /// <summary>
        /// Any screen type other than the three handled leaves the name empty, and EnumName returns
        /// it unchanged.
        /// </summary>
        string GetName(int index)
        {
            var name = "";

            switch (m_View.ScreenType)
            {
                case ScreenTypes.GanttChart:
                    name = ((ValdeTra.Mpp.TextGanttChart)index).ToString();
                    break;
                case ScreenTypes.TaskSheet:
                    name = ((ValdeTra.Mpp.TextTaskSheet)index).ToString();
                    break;
                case ScreenTypes.ResourceSheet:
                    name = ((ValdeTra.Mpp.TextResourceSheet)index).ToString();
                    break;
            }

            return EnumName(name);
        }

        /// <summary>
        /// Puts a space before every upper-case letter after the first character. Example:
        /// "CriticalTasks" becomes "Critical Tasks"; "ABC" becomes "A B C".
        /// </summary>
        private string EnumName(string mEnum)
        {
            string target = mEnum;

            for (int i = 1; i < target.Length; i++)
            {
                if (char.IsUpper(target[i]))
                {
                    target = target.Insert(i, " ");
                    // Skips past the letter that the insert pushed one place to the right, so the
                    // same letter is not split again.
                    i++;
                }
            }

            return target;
        }

        private void SetLanguage()
        {
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            itemsChangeLabel.StringValue = MyDocument.GetRibbonText("kTextStyles_Items");
            this.Window.Title = MyDocument.GetRibbonText("kTextStyles");
        }

        /// <summary>
        /// Also closes the shared colour panel, which the picker may have opened and which would
        /// otherwise stay on screen.
        /// </summary>
        public override void Close()
        {
            (NSColorPanel.SharedColorPanel as NSWindow)?.Close();

            base.Close();
        }

        /// <summary>
        /// Blocks in a modal loop until StopModal is called from WindowWillClose, then hides the
        /// window.
        /// </summary>
        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            this.Window.OrderOut(this);
        }

        /// <summary>
        /// Ends the modal loop started by showDialog; without StopModal, RunModalForWindow would
        /// not return after the window closes.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            var cp = NSColorPanel.SharedColorPanel as NSWindow;
            cp.Close();
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        ComboBoxWithAutoComplete comboBoxStyles { get; set; }

        [Outlet]
        NSView fontAndColorView { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSTextField itemsChangeLabel { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        /// <summary>
        /// Disposes each outlet and clears its reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (comboBoxStyles != null)
            {
                comboBoxStyles.Dispose();
                comboBoxStyles = null;
            }

            if (fontAndColorView != null)
            {
                fontAndColorView.Dispose();
                fontAndColorView = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (itemsChangeLabel != null)
            {
                itemsChangeLabel.Dispose();
                itemsChangeLabel = null;
            }
        }
    }
}
