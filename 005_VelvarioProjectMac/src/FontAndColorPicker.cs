/*
 * Drives a font and colour picker view. Three read-only single-column grids list the font
 * families, four styles and fifteen preset sizes, and each grid is paired with a text field. The
 * view also has two colour wells, underline and strikethrough check boxes, and a sample view. When
 * the user changes a control, GetTextStyleFromDialog rebuilds a TextStyleEx from the controls and
 * redraws the sample, then the matching Action callback fires with the new value.
 * SetDialogTextStyle works the other way: it pushes a given style into the controls while
 * m_HandlersEnabled is false, so the grid selection handlers ignore those programmatic changes.
 * AwakeFromNib must run first, since it fills the grids and wires every handler.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.CommonAppLogic;
using ValdeTra;
using ValdeTra.Mpp;
using static Velvario.CommonAppLogic.GridViewModelPackage;

namespace Velvario.ProjectMac {
	[Register("FontAndColorPicker")]
	public partial class FontAndColorPicker : NSView
        {
            /// <summary>
            /// Callbacks raised after a user change, each with the new value. Style, font name and
            /// size receive the text field's string. The two colours receive the integer from
            /// MacUtils.GetColorAsInt. The check boxes receive the flag from the freshly rebuilt
            /// style. Each is called through ?.Invoke, so an unset callback is skipped.
            /// </summary>
            public Action<string> FontStyleWasChanged;
            public Action<string> FontNameWasChanged;
            public Action<string> SizeWasChanged;
            public Action<int> TextColorWasChanged;
            public Action<int> BackgroundColorWasChanged;
            public Action<bool> UnderlineChanged;
            public Action<bool> StrikethroughChanged;
            
            /// <summary>
            /// Both SetDialogTextStyle overloads clear this while they select rows in code. The
            /// three grid selectionChanged handlers then return early instead of rebuilding the
            /// style and firing callbacks part way through an update. Both return paths of those
            /// methods set it back to true.
            /// </summary>
            bool m_HandlersEnabled = true;
            
            public FontAndColorPicker (NativeHandle handle) : base (handle)
		{
                Initialize ();
		}
        
            [Export ("initWithCoder:")]
            public FontAndColorPicker (NSCoder coder) : base (coder)
            {
                Initialize ();
            }
        
            void Initialize ()
            {
            }

            /// <summary>
            /// Holds the last style built by GetTextStyleFromDialog or loaded by
            /// SetDialogTextStyle. It is null until one of them runs, and also after a null style
            /// is loaded.
            /// </summary>
            TextStyleEx _textStyle;

            public TextStyleEx TextStyle
            {
                // Every assignment, including null, is also handed to sampleView and forces a
                // redraw, so the preview always matches this value.
                private set
                {
                    _textStyle = value;
                    
                    sampleView.TextStyle = _textStyle;
                    sampleView.ForceDraw();
                }
                
                get
                {
                    return _textStyle;
                }
            }

            /// <summary>
            /// The fifteen preset sizes shown in sizeGrid, in this order. IndexOfInGrid matches
            /// against their ToString text, so a style of size 12 selects row 4.
            /// </summary>
            int [] fontSizes = new int[]{8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 28, 36, 48, 72};

            /// <summary>
            /// Disables both colour wells so the user can change neither colour.
            /// </summary>
            public void DisableColorControls()
            {
                backgroundColor.Enabled = false;
                textColor.Enabled = false;
            }

            /// <summary>
            /// Disables only the background well and leaves the text colour well usable.
            /// </summary>
            public void DisableBackgroundColorControl()
            {
                backgroundColor.Enabled = false;
            }
            
            #region Overrides

            /// <summary>
            /// Runs once the nib outlets are connected. It sets the localized titles, then fills
            /// and configures the three grids and attaches their selection handlers. Only after
            /// that does it wire the key-up handlers on the text fields, the colour wells and the
            /// check boxes. The grids must be filled first because the key-up lookups search their
            /// rows.
            /// </summary>
            public override void AwakeFromNib ()
            {
                base.AwakeFromNib ();

                SetLanguage();
                
                SetFontNamesInGrid();
                SetFontStylesInGrid();
                SetFontSizesInGrid();

                // Typing a size: text that exactly matches a preset row selects that row rather
                // than reporting directly. Any other text is reported only if Convert.ToSingle
                // accepts it. For example, "13" fires SizeWasChanged("13") and then rebuilds the
                // style, while "13x" throws, the exception is swallowed and nothing changes.
                sizeTextField.OnKeyUp = delegate(ushort code)
                    {
                        int foundFontSizeIndex = IndexOfInGrid(sizeGrid, sizeTextField.StringValue);
                        
                        if (foundFontSizeIndex == -1)
                        {
                            try
                            {
                                float fontSize = Convert.ToSingle(sizeTextField.StringValue);
                                SizeWasChanged?.Invoke(sizeTextField.StringValue);

                                GetTextStyleFromDialog();
                            }
                            catch
                            {
                                
                            }
                        }
                        
                        else
                        {
                            SelectIndexForGrid(sizeGrid, foundFontSizeIndex);
                        }
                    };
                // Typing a style only acts on an exact, case-sensitive match with a grid row,
                // which it selects. Partial or unmatched text is ignored here and is read only
                // when a later change rebuilds the style.
                styleTextField.OnKeyUp = delegate(ushort code)
                    {
                        int foundIndex = IndexOfInGrid(fontStyleGrid, styleTextField.StringValue);
                        if (foundIndex == -1)
                        {
                            return;
                        }

                        SelectIndexForGrid(fontStyleGrid, foundIndex);
                    };
                // Font names follow the same exact-match rule. A family's full name selects its
                // row, while a different letter case or a prefix selects nothing.
                fontNameTextField.OnKeyUp = delegate(ushort code)
                    {
                        int foundFontSizeIndex = IndexOfInGrid(fontGrid, fontNameTextField.StringValue);
                        if (foundFontSizeIndex == -1)
                        {
                            return;
                        }

                        SelectIndexForGrid(fontGrid, foundFontSizeIndex);
                    };
                // The colour and check box handlers rebuild TextStyle before raising their
                // callback. The check box handlers depend on this order because they read
                // Underline and Strike from the freshly built style, not from the control.
                backgroundColor.Activated += (sender, e) =>
                    {
                        GetTextStyleFromDialog();
                        
                        BackgroundColorWasChanged?.Invoke(MacUtils.GetColorAsInt(backgroundColor.Color));
                    };
                textColor.Activated += (sender, e) =>
                    {
                        GetTextStyleFromDialog();
                        
                        TextColorWasChanged?.Invoke(MacUtils.GetColorAsInt(textColor.Color));
                    };
                underlineCheck.Activated += (sender, e) =>
                    {
                        GetTextStyleFromDialog();

                        UnderlineChanged?.Invoke(TextStyle.Underline);
                    };
                strikethroughCheck.Activated += (sender, e) =>
                    {
                        GetTextStyleFromDialog();
                        
                        StrikethroughChanged?.Invoke(TextStyle.Strike);
                    };
            }

            #endregion

            /// <summary>
            /// Appends one row holding a single non-editable cell with the given text. Callers add
            /// all their rows before calling Populate on the grid.
            /// </summary>
            public void AddRowInGrid(EditableGrid grid, String value)
            {
                List<GridCellViewModelPackage> rowContent = new List<GridCellViewModelPackage>();
                rowContent.Add(new GridCellViewModelPackage() { isEditable = false, text = value });
                grid.gridContent.Add(rowContent);
            }

            /// <summary>
            /// Linear search of the first column for an exact, case-sensitive match. Returns the
            /// first matching row, or -1 when nothing matches, including when the grid is empty.
            /// </summary>
            int IndexOfInGrid(EditableGrid grid, string text)
            {
                for (int i = 0; i < grid.gridContent.Count; i++)
                {
                    if (grid.gridContent[i][0].text == text)
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Moves the selection to a single cell in column 0. It clears any earlier selection,
            /// selects the cell, sets the focus on it and scrolls it into view. Callers pass row
            /// indexes found by IndexOfInGrid.
            /// </summary>
            void SelectIndexForGrid(EditableGrid grid, int row)
            {
                grid.DeselectAll();
                grid.SetSelectedStateForCell(row, 0, true);
                grid.SelectionFocus = new BitMatrix.Coord(row, 0);
                grid.ScrollRowToVisible(row);
            }

            /// <summary>
            /// Turns a grid into a read-only list. Cells cannot be edited, columns cannot be
            /// resized or reordered, only one cell can be selected, and no empty rows follow the
            /// content.
            /// </summary>
            void SetViewOnlyGrid(EditableGrid grid)
            {
                grid.CanEdit = false;
                grid.canReorderRowsByDraggingColumn = -1;
                grid.canResizeColumns = false;
                grid.canReorderColumns = false;
                grid.canSelectCells = true;
                grid.canSelectMultipleCells = false;
                grid.canSelectColumns = false;
                grid.canSelectMultipleCells = false;
                grid.trailingEmptyRowsCount = 0;
            }
            
            /// <summary>
            /// Lists the font family names from the shared NSFontManager in one column. It attaches
            /// the handler that copies the selected family into fontNameTextField.
            /// </summary>
            void SetFontNamesInGrid()
            {
                SetViewOnlyGrid(fontGrid);
                
                // Set headers
                fontGrid.headerContent = new List<GridCellViewModelPackage>();
                GridCellViewModelPackage col = new GridCellViewModelPackage();
                col.isEditable = false;
                col.text = "Name";
                
                // The single column's width comes from the enclosing scroll view's frame width,
                // read once here, less 2.
                col.width = (int)fontGrid.EnclosingScrollView.Frame.Width - 2;
                
                fontGrid.headerContent.Add(col);

                // Set content
                fontGrid.gridContent = new List<List<GridCellViewModelPackage>>();
                foreach (string fontName in NSFontManager.SharedFontManager.AvailableFontFamilies)
                {
                    AddRowInGrid(fontGrid, fontName);
                }

                fontGrid.Populate();

                // set the delegate
                fontGrid.selectionChanged += () =>
                {
                    if (m_HandlersEnabled == false)
                    {
                        return;
                    }
                    
                    // Uses the first selected cell and checks its row against the content count
                    // before indexing, so an empty or out-of-range selection does nothing. The row
                    // text goes into the text field first, because GetTextStyleFromDialog reads
                    // the fields and not the grid. The callback then receives that same text.
                    BitMatrix.Coord selectedCell = fontGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
                    
                    if (selectedCell != null && selectedCell.row < fontGrid.gridContent.Count)
                    {
                        fontNameTextField.StringValue = fontGrid.gridContent[selectedCell.row][selectedCell.col].text;
                        
                        fontNameTextField.DisplayIfNeeded();
                        GetTextStyleFromDialog();
                        FontNameWasChanged?.Invoke(fontNameTextField.StringValue);
                    }
                };
            }
            
            /// <summary>
            /// Fixed list of four styles. GetTextStyleFromDialog later finds bold and italic by
            /// substring, so "Bold Italic" turns on both.
            /// </summary>
            void SetFontStylesInGrid()
            {
                SetViewOnlyGrid(fontStyleGrid);
                
                // Set headers
                fontStyleGrid.headerContent = new List<GridCellViewModelPackage>();
                GridCellViewModelPackage col = new GridCellViewModelPackage();
                col.isEditable = false;
                col.text = "Name";
                
                col.width = (int)fontStyleGrid.EnclosingScrollView.Frame.Width - 2;
                
                fontStyleGrid.headerContent.Add(col);

                // Set content
                fontStyleGrid.gridContent = new List<List<GridCellViewModelPackage>>();
                AddRowInGrid(fontStyleGrid, "Regular");
                AddRowInGrid(fontStyleGrid, "Bold");
                AddRowInGrid(fontStyleGrid, "Italic");
                AddRowInGrid(fontStyleGrid, "Bold Italic");
                fontStyleGrid.Populate();
                // set the delegate
                fontStyleGrid.selectionChanged += () =>
                {
                    if (m_HandlersEnabled == false)
                    {
                        return;
                    }
                    
                    BitMatrix.Coord selectedCell = fontStyleGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
                    
                    if (selectedCell != null && selectedCell.row < fontStyleGrid.gridContent.Count)
                    {
                        styleTextField.StringValue = fontStyleGrid.gridContent[selectedCell.row][selectedCell.col].text;
                        
                        styleTextField.DisplayIfNeeded();
                        GetTextStyleFromDialog();
                        FontStyleWasChanged?.Invoke(styleTextField.StringValue);
                    }
                };
            }

            /// <summary>
            /// Fills sizeGrid with the fontSizes values as strings. Selecting a row writes that
            /// string into sizeTextField, which GetTextStyleFromDialog then parses.
            /// </summary>
            void SetFontSizesInGrid()
            {
                SetViewOnlyGrid(sizeGrid);
                
                // Set headers
                sizeGrid.headerContent = new List<GridCellViewModelPackage>();
                GridCellViewModelPackage col = new GridCellViewModelPackage();
                col.isEditable = false;
                col.text = "Name";
                
                col.width = (int)sizeGrid.EnclosingScrollView.Frame.Width - 2;
                
                sizeGrid.headerContent.Add(col);

                // Set content
                sizeGrid.gridContent = new List<List<GridCellViewModelPackage>>();
                foreach (int fontSize in fontSizes)
                {
                    AddRowInGrid(sizeGrid, fontSize.ToString());
                }

                sizeGrid.Populate();
             
                // set the delegate
                sizeGrid.selectionChanged += () =>
                {
                    if (m_HandlersEnabled == false)
                    {
                        return;
                    }

                    BitMatrix.Coord selectedCell = sizeGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
                    
                    if (selectedCell != null && selectedCell.row < sizeGrid.gridContent.Count)
                    {
                        sizeTextField.StringValue = sizeGrid.gridContent[selectedCell.row][selectedCell.col].text;
                        
                        sizeTextField.DisplayIfNeeded();
                        GetTextStyleFromDialog();
                        SizeWasChanged?.Invoke(sizeTextField.StringValue);
                    }
                };
            }

            /// <summary>
            /// Maps a stored background value to a colour. The value unchecked((int)0xff000000) is
            /// shown as white, and any other value goes through MacUtils.GetColorAsNSColor.
            /// SetColorBk performs the reverse mapping.
            /// </summary>
            NSColor GetColorBk(int c)
            {
                if (c == unchecked((int)0xff000000))
                {
                    return NSColor.White;
                }
                else
                {
                    return MacUtils.GetColorAsNSColor(c);
                }
            }
    
            /// <summary>
            /// Writes the style name into the field and selects its row. Callers pass only the four
            /// names added in SetFontStylesInGrid, so the lookup finds a row.
            /// </summary>
            void SelectRowAndTextFieldForStyles(string text)
            {
                styleTextField.StringValue = text;
                SelectIndexForGrid(fontStyleGrid, IndexOfInGrid(fontStyleGrid, text));
            }

            /// <summary>
            /// Loads a TextStyle into the controls with the grid handlers suppressed. For null, it
            /// clears the three text fields, sets black text on a white background and nulls
            /// TextStyle, leaving the check boxes and grid selections as they were. Otherwise it
            /// scrolls each grid to the top and clears its selection, wraps the style in a new
            /// TextStyleEx and sets each control from it, then redraws the sample.
            /// </summary>
            public void SetDialogTextStyle(TextStyle textStyle)
            {
                m_HandlersEnabled = false;
                if (textStyle == null)
                {
                    TextStyle = null;
                    
                    fontNameTextField.StringValue = "";
                    sizeTextField.StringValue = "";
                    styleTextField.StringValue = "";
                    textColor.Color = NSColor.Black;
                    backgroundColor.Color = NSColor.White;

                    m_HandlersEnabled = true;
                    
                    return;
                }
                
                fontGrid.ScrollRowToVisible(0);
                fontGrid.DeselectAll();
    
                fontStyleGrid.ScrollRowToVisible(0);
                fontStyleGrid.DeselectAll();
    
                sizeGrid.ScrollRowToVisible(0);
                sizeGrid.DeselectAll();
    
                fontNameTextField.StringValue = "";
                TextStyle = new TextStyleEx(textStyle);
    
                int fontIndex = IndexOfInGrid(fontGrid, TextStyle.FontName);
                if (fontIndex != -1)
                {
                    fontNameTextField.StringValue = TextStyle.FontName;
    
                    SelectIndexForGrid(fontGrid, fontIndex);
                }
                else
                {
                    // A font name missing from the family list falls back to showing and selecting
                    // Verdana. An empty name leaves the field blank and no family selected.
                    if (TextStyle.FontName != "") {
                        fontNameTextField.StringValue = "Verdana";
    
                        SelectIndexForGrid(fontGrid, IndexOfInGrid(fontGrid, "Verdana"));
                    }
                }
                // Sizes below 1 are shown as blank. The grid lookup uses the same ToString text,
                // so 12 selects its preset row, while 10.5 appears in the field with no row
                // selected.
                if (TextStyle.FontSize >=1 )
                {
                    sizeTextField.StringValue = TextStyle.FontSize.ToString();
                }
                else
                {
                    sizeTextField.StringValue = "";
                }
    
                // Set size
                int sizeIndex = IndexOfInGrid(sizeGrid, TextStyle.FontSize.ToString());
                if (sizeIndex != -1)
                {
                    SelectIndexForGrid(sizeGrid, sizeIndex);
                }
    
                // Set color
                textColor.Color = MacUtils.GetColorAsNSColor(TextStyle.color);
                
                // Set background color
                backgroundColor.Color = GetColorBk(TextStyle.backColor);
                
                // Unlike the TextStyleEx overload, this check stands apart from the chain below. A
                // bold or italic style, or any style with a font name, still fills the style field
                // again after it is blanked here.
                if (TextStyle.isStyleUnset)
                {
                    styleTextField.StringValue = "";
                }

                // Set font style
                if (TextStyle.Bold && TextStyle.Italic)
                {
                    SelectRowAndTextFieldForStyles("Bold Italic");
                }
                else if (TextStyle.Bold)
                {
                    SelectRowAndTextFieldForStyles("Bold");
                }
                else if (TextStyle.Italic)
                {
                    SelectRowAndTextFieldForStyles("Italic");
                }
                else if (TextStyle.FontName != "") {
                    SelectRowAndTextFieldForStyles("Regular");
                }
                else
                {
                    styleTextField.StringValue = "";
                }
    
                // Set strikethrough check box
                if (TextStyle.Strike)
                {
                    strikethroughCheck.State = NSCellStateValue.On;
                }
                else
                {
                    strikethroughCheck.State = NSCellStateValue.Off;
                }
    
                // Set underline check box
                if (TextStyle.Underline)
                {
                    underlineCheck.State = NSCellStateValue.On;
                }
                else
                {
                    underlineCheck.State = NSCellStateValue.Off;
                }
                
                // Redraws the sample with the loaded style once every control has been set.
                sampleView.TextStyle = TextStyle;
                sampleView.ForceDraw();
                
                m_HandlersEnabled = true;
            }
            
            
            /// <summary>
            /// Follows the same sequence as the TextStyle overload, with two differences. The copy
            /// has SetStyle called with the source's isStyleUnset flag. An unset style leaves the
            /// style field blank without selecting any style row.
            /// </summary>
            public void SetDialogTextStyle(TextStyleEx textStyle)
            {
                m_HandlersEnabled = false;
                if (textStyle == null)
                {
                    TextStyle = null;
                    
                    fontNameTextField.StringValue = "";
                    sizeTextField.StringValue = "";
                    styleTextField.StringValue = "";
                    textColor.Color = NSColor.Black;
                    backgroundColor.Color = NSColor.White;

                    m_HandlersEnabled = true;
                    
                    return;
                }
                
                fontGrid.ScrollRowToVisible(0);
                fontGrid.DeselectAll();
    
                fontStyleGrid.ScrollRowToVisible(0);
                fontStyleGrid.DeselectAll();
    
                sizeGrid.ScrollRowToVisible(0);
                sizeGrid.DeselectAll();
    
                fontNameTextField.StringValue = "";
                TextStyle = new TextStyleEx(textStyle);
                TextStyle.SetStyle(textStyle.isStyleUnset);
    
                int fontIndex = IndexOfInGrid(fontGrid, TextStyle.FontName);
                if (fontIndex != -1)
                {
                    fontNameTextField.StringValue = TextStyle.FontName;
    
                    SelectIndexForGrid(fontGrid, fontIndex);
                }
                else
                {
                    if (TextStyle.FontName != "") {
                        fontNameTextField.StringValue = "Verdana";
    
                        SelectIndexForGrid(fontGrid, IndexOfInGrid(fontGrid, "Verdana"));
                    }
                }
                if (TextStyle.FontSize >=1 )
                {
                    sizeTextField.StringValue = TextStyle.FontSize.ToString();
                }
                else
                {
                    sizeTextField.StringValue = "";
                }
    
                // Set size
                int sizeIndex = IndexOfInGrid(sizeGrid, TextStyle.FontSize.ToString());
                if (sizeIndex != -1)
                {
                    SelectIndexForGrid(sizeGrid, sizeIndex);
                }
    
                // Set color
                textColor.Color = MacUtils.GetColorAsNSColor(TextStyle.color);
                
                // Set background color
                backgroundColor.Color = GetColorBk(TextStyle.backColor);
                
                if (TextStyle.isStyleUnset)
                {
                    styleTextField.StringValue = "";
                }
                else if (TextStyle.Bold && TextStyle.Italic) { // Set font style
                    SelectRowAndTextFieldForStyles("Bold Italic");
                }
                else if (TextStyle.Bold)
                {
                    SelectRowAndTextFieldForStyles("Bold");
                }
                else if (TextStyle.Italic)
                {
                    SelectRowAndTextFieldForStyles("Italic");
                }
                else if (TextStyle.FontName != "") {
                    SelectRowAndTextFieldForStyles("Regular");
                }
                else
                {
                    styleTextField.StringValue = "";
                }
    
                // Set strikethrough check box
                if (TextStyle.Strike)
                {
                    strikethroughCheck.State = NSCellStateValue.On;
                }
                else
                {
                    strikethroughCheck.State = NSCellStateValue.Off;
                }
    
                // Set underline check box
                if (TextStyle.Underline)
                {
                    underlineCheck.State = NSCellStateValue.On;
                }
                else
                {
                    underlineCheck.State = NSCellStateValue.Off;
                }
                
                sampleView.TextStyle = TextStyle;
                sampleView.ForceDraw();
                
                m_HandlersEnabled = true;
            }

            /// <summary>
            /// Rebuilds TextStyle from the current controls and returns it; every change handler
            /// calls it. TextStyle is first set to null, which hands null to the sample, and then
            /// set to the new style, which redraws the sample.
            /// </summary>
            public TextStyleEx GetTextStyleFromDialog()
            {
                TextStyle = null;

                string fontName = fontNameTextField.StringValue;

                float fontSize;
                try
                {
                    // Size text that cannot be parsed, including an empty field, falls back to 8,
                    // the smallest preset.
                    fontSize = Convert.ToSingle(sizeTextField.StringValue);
                }
                catch
                {
                    fontSize = 8;
                }
                
                int textColor2 = MacUtils.GetColorAsInt(textColor.Color);
                // White is stored as unchecked((int)0xff000000) through SetColorBk, so GetColorBk
                // shows it as white again when the style is loaded back.
                int background = SetColorBk(backgroundColor.Color);

                // The style flags come from substrings of the field text. Typed text such as
                // "Bolder" also counts as bold, and an empty field sets neither flag. SetStyle
                // below is told whether that field is empty.
                bool bold = styleTextField.StringValue.Contains("Bold");
                bool italic = styleTextField.StringValue.Contains("Italic");
                bool underline = underlineCheck.State == NSCellStateValue.On;
                bool strikethrough = strikethroughCheck.State == NSCellStateValue.On;

                TextStyle = new TextStyleEx(fontName, fontSize, textColor2, background, 1, bold, italic, underline, strikethrough, true);
                TextStyle.SetStyle(string.IsNullOrEmpty(styleTextField.StringValue));

                return TextStyle;
            }

            /// <summary>
            /// Reverse of GetColorBk. A colour that compares unequal to NSColor.White is converted
            /// with MacUtils.GetColorAsInt. Otherwise the method returns
            /// unchecked((int)0xff000000).
            /// </summary>
            int SetColorBk(NSColor c)
            {
                if (c != NSColor.White)
                {
                    return MacUtils.GetColorAsInt(c);
                }
                else
                {
                    return unchecked((int)0xff000000);
                }
            }

            /// <summary>
            /// Returns the stored style without reading the controls. Call GetTextStyleFromDialog
            /// to get a style that reflects the current edits.
            /// </summary>
            public TextStyleEx GetDialogTextStyle()
            {
                return TextStyle;
            }

        /// <summary>
        /// Sets control titles and labels from localized strings looked up by key through
        /// MyDocument.GetRibbonText. The size, font, text and background labels get a trailing
        /// colon.
        /// </summary>
        void SetLanguage()
        {
            strikethroughCheck.Title = MyDocument.GetRibbonText("kTextStyles_Strike");
            underlineCheck.Title = MyDocument.GetRibbonText("kTextStyles_Underline");
            sizeLabel.StringValue = MyDocument.GetRibbonText("kTextStyles_Size") + ":";
            fontLabel.StringValue = MyDocument.GetRibbonText("kFont") + ":";
            fontStyleLabel.StringValue = MyDocument.GetRibbonText("kTextStyles_FontStyle");
            textLabel.StringValue = MyDocument.GetRibbonText("kCustomFieldText") + ":";
            backgroundLabel.StringValue = MyDocument.GetRibbonText("kTextStyles_Background") + ":";
            colorBoxView.Title = MyDocument.GetRibbonText("kBars_Color");
            sampleBoxView.Title = MyDocument.GetRibbonText("kTextStyles_Sample");
        }
       
        /// <summary>
        /// Builds a plain TextStyle from the controls without touching the stored TextStyle or the
        /// sample. It differs from GetTextStyleFromDialog in two ways. Its size fallback is 12,
        /// through float.TryParse, rather than 8. It converts the background well directly, so
        /// white is not mapped to unchecked((int)0xff000000).
        /// </summary>
        public TextStyle GetCurrentTextStyle() {
            bool bold = styleTextField.StringValue.Contains("Bold");
            bool italic = styleTextField.StringValue.Contains("Italic");
            bool underline = underlineCheck.State == NSCellStateValue.On;
            bool strikethrough = strikethroughCheck.State == NSCellStateValue.On;
            int color = MacUtils.GetColorAsInt(textColor.Color);
            int background = MacUtils.GetColorAsInt(backgroundColor.Color);
            string fontName = fontNameTextField.StringValue;
            float fontSize = 12;
            float f;
            if (float.TryParse(sizeTextField.StringValue, out f))
                fontSize = f;

            TextStyle result = new TextStyle() { Bold = bold, Italic = italic, Underline = underline, Strike = strikethrough, color = color, backColor = background, FontName = fontName, FontSize = fontSize };
            return result;
        }
    }
}
