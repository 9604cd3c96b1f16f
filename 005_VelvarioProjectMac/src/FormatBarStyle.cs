/*
 * A bar-style editor view: it keeps start, middle and end shape models plus a text-placement
 * model, and turns control changes into fresh model instances whose property setters redraw a
 * sample bar or update the sample labels and then raise SampleBarWasRefreshed. The constructors
 * only set default models. AwakeFromNib wires the control handlers and localizes the labels.
 * InitializeView must then be called to fill the menus, push the models into the controls and draw
 * the first sample. Text positions are stored as indexes into the task column titles, with
 * ushort.MaxValue meaning no field.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    [Register("FormatBarStyle")]
    public partial class FormatBarStyle : NSView
    {
        /// <summary>
        /// Native-handle constructor; it only seeds the default models, so nothing here touches
        /// outlets.
        /// </summary>
        public FormatBarStyle (NativeHandle handle) : base (handle)
        {
            Initialize();
        }
        #region Constructors

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public FormatBarStyle(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Assigns the backing fields rather than the properties, because the setters refresh the
        /// sample bar and labels through outlets. BarTop and BarBottom keep the int default of 0,
        /// which GetField maps to the first task column, not to "no field".
        /// </summary>
        void Initialize()
        {
            _startShapeModel = new ShapeModel()
            {
                Shape = 1,
                Type = 0,
                Color = NSColor.Green
            };

            _middleShapeModel = new MiddleModel()
            {
                Shape = 1,
                Pattern = 0,
                Color = NSColor.Brown
            };

            _endShapeModel = new ShapeModel()
            {
                Shape = 1,
                Type = 0,
                Color = NSColor.Green
            };

            _barTextModel = new TextModel()
            {
                BarLeft = 0,
                BarRight = 0,
                BarInside = 0
            };
        }
        #endregion
        /// <summary>
        /// Tints the middle shape and pattern menu images, so it must be set before InitializeView
        /// builds the menus to have any effect.
        /// </summary>
        public NSColor DefaultColor { get; set; } = NSColor.Blue;
        #region private
       
        /// <summary>
        /// Adds 25 items tagged 0 to 24, so an item's tag equals its index and SelectItem(Shape)
        /// matches SelectedItem.Tag. Tag 0 stays imageless as a blank choice. The others load the
        /// Type 0 image for that shape, tinted black and shown at 11x11.
        /// </summary>
        private void AddShapesForStartOrFinish(NSPopUpButton popUpButton)
        {
            for (int i = 0; i < 25; i++)
            {
                NSMenuItem menuItem = new NSMenuItem("");
                menuItem.Tag = i;
                if (i != 0)
                {
                    var image = MacUtils.createColoredImage("Images/BarBullets/Shape=" + i.ToString() + "Type=" + (0).ToString() + ".png", NSColor.Black);
                    image.Size = new CGSize(11, 11);
                    image.ResizingMode = NSImageResizingMode.Tile;
                    menuItem.Image = image;
                }
                popUpButton.Menu.AddItem(menuItem);
            }
        }

        #region Properties

        private TextModel _barTextModel;
        /// <summary>
        /// The setter replaces the model and rewrites all five sample labels from their field
        /// indexes, then raises SampleBarWasRefreshed without rebuilding the bar. Only assignment
        /// refreshes, so the combo handlers clone, edit and reassign instead of mutating in place.
        /// </summary>
        public TextModel BarTextModel
        {
            get => _barTextModel;
            set
            {
                _barTextModel = value;
                rightLabelSample.StringValue = GetField(BarTextModel.BarRight);
                leftLabelSample.StringValue = GetField(BarTextModel.BarLeft);
                insideLabelSample.StringValue = GetField(BarTextModel.BarInside);
                topLabelSample.StringValue = GetField(BarTextModel.BarTop);
                bottomLabelSample.StringValue = GetField(BarTextModel.BarBottom);
                SampleBarWasRefreshed?.Invoke();
            }
        }

        private ShapeModel _startShapeModel;
        /// <summary>
        /// Assigning a new model redraws the sample bar; changing a property of the current
        /// instance does not. That is why every handler builds a new ShapeModel.
        /// </summary>
        public ShapeModel StartShapeModel
        {
            get => _startShapeModel;
            set
            {
                _startShapeModel = value;
                RefreshSampleBar();
            }
        }

        private ShapeModel _endShapeModel;
        public ShapeModel EndShapeModel
        {
            get => _endShapeModel;
            set
            {
                _endShapeModel = value;
                RefreshSampleBar();
            }
        }

        private MiddleModel _middleShapeModel;
        public MiddleModel MiddleShapeModel
        {
            get => _middleShapeModel;
            set
            {
                _middleShapeModel = value;
                RefreshSampleBar();
            }
        }
        #endregion
        /// <summary>
        /// Each menu is emptied before filling, so a repeated call does not duplicate items. Middle
        /// shape previews (8, tags 0 to 7) use pattern 1, and pattern previews (12, tags 0 to 11)
        /// use shape 1. Both are drawn 35 points narrower than their popup and 11 high. All five
        /// combo boxes share the TaskFields list.
        /// </summary>
        private void SetupMenus()
        {
            startShape.Menu.RemoveAllItems();
            AddShapesForStartOrFinish(startShape);

            finishShape.Menu.RemoveAllItems();
            AddShapesForStartOrFinish(finishShape);

            middleShape.Menu.RemoveAllItems();
            for (int i = 0; i < 8; i++)
            {
                NSMenuItem menuItem = new NSMenuItem("");
                menuItem.Tag = i;
                menuItem.Image = MiddleBarImageBuilder.Build((int)(middleShape.Frame.Width - 35), 11, i, 1, DefaultColor);
                middleShape.Menu.AddItem(menuItem);
            }

            middlePattern.Menu.RemoveAllItems();
            for (int i = 0; i < 12; i++)
            {
                NSMenuItem menuItem = new NSMenuItem("");
                menuItem.Tag = i;
                menuItem.Image = MiddleBarImageBuilder.Build((int)(middlePattern.Frame.Width - 35), 11, 1, i, DefaultColor);
                middlePattern.Menu.AddItem(menuItem);
            }

            leftComboBox.items = GlobalMac.TaskFields;
            rightComboBox.items = GlobalMac.TaskFields;
            insideComboBox.items = GlobalMac.TaskFields;
            topComboBox.items = GlobalMac.TaskFields;
            bottomComboBox.items = GlobalMac.TaskFields;
        }

        /// <summary>
        /// Pushes the current models into the controls, so the menus must already be filled. The
        /// type popups are selected at index 2 minus Type: Type 0 selects item 2, and Type 2
        /// selects item 0.
        /// </summary>
        public void RefreshBasedOnModel()
        {
            startShape.SelectItem(StartShapeModel.Shape);
            startType.SelectItem(2 - StartShapeModel.Type);
            startColorWell.Color = StartShapeModel.Color;

            middleShape.SelectItem(MiddleShapeModel.Shape);
            middlePattern.SelectItem(MiddleShapeModel.Pattern);
            middleColorWell.Color = MiddleShapeModel.Color;

            finishShape.SelectItem(EndShapeModel.Shape);
            finishType.SelectItem(2 - EndShapeModel.Type);
            finishColorWell.Color = EndShapeModel.Color;

            // Each combo box is cleared first, so a field whose title is not in the list, such as
            // ushort.MaxValue giving "", leaves the box empty instead of showing earlier text.
            leftComboBox.StringValue = "";
            int index = leftComboBox.items.IndexOf(GetField(BarTextModel.BarLeft));
            if (index >= 0) leftComboBox.SelectItem(index);
            rightComboBox.StringValue = "";
            index = rightComboBox.items.IndexOf(GetField(BarTextModel.BarRight));
            if (index >= 0) rightComboBox.SelectItem(index);
            insideComboBox.StringValue = "";
            index = insideComboBox.items.IndexOf(GetField(BarTextModel.BarInside));
            if (index >= 0) insideComboBox.SelectItem(index);
            topComboBox.StringValue = "";
            index = topComboBox.items.IndexOf(GetField(BarTextModel.BarTop));
            if (index >= 0) topComboBox.SelectItem(index);
            bottomComboBox.StringValue = "";
            index = bottomComboBox.items.IndexOf(GetField(BarTextModel.BarBottom));
            if (index >= 0) bottomComboBox.SelectItem(index);
        }

        /// <summary>
        /// The order matters: the menus are built before selection, since SelectItem works on item
        /// indexes, and the sample is drawn last from the finished models.
        /// </summary>
        public void InitializeView()
        {
            SetupMenus();
            RefreshBasedOnModel();
            RefreshSampleBar();
        }
        #endregion


        /// <summary>
        /// Invoked after every sample bar rebuild and every text model assignment, so listeners can
        /// read the updated models.
        /// </summary>
        public Action SampleBarWasRefreshed;
        #region private
        /// <summary>
        /// Each handler copies the unchanged parts of the current model, takes one value from its
        /// control and assigns a new instance through the property, which triggers the matching
        /// refresh.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            middleColorWell.Activated += (sender, e) =>
            {
                MiddleShapeModel = new MiddleModel()
                {
                    Shape = MiddleShapeModel.Shape,
                    Pattern = MiddleShapeModel.Pattern,
                    Color = middleColorWell.Color
                };
            };
            middlePattern.Activated += (sender, e) =>
            {
                MiddleShapeModel = new MiddleModel()
                {
                    Shape = MiddleShapeModel.Shape,
                    Pattern = (int)middlePattern.SelectedItem.Tag,
                    Color = MiddleShapeModel.Color
                };
            };
            middleShape.Activated += (sender, e) =>
            {
                MiddleShapeModel = new MiddleModel()
                {
                    Shape = (int)middleShape.SelectedItem.Tag,
                    Pattern = MiddleShapeModel.Pattern,
                    Color = MiddleShapeModel.Color
                };
            };
            startShape.Activated += (sender, e) =>
            {
                StartShapeModel = new ShapeModel()
                {
                    Shape = (int)startShape.SelectedItem.Tag,
                    Type = StartShapeModel.Type,
                    Color = StartShapeModel.Color
                };
            };
            startType.Activated += (sender, e) =>
            {
                StartShapeModel = new ShapeModel()
                {
                    Shape = StartShapeModel.Shape,
                    Type = (int)startType.SelectedItem.Tag,
                    Color = StartShapeModel.Color
                };
            };
            startColorWell.Activated += (sender, e) =>
            {
                StartShapeModel = new ShapeModel()
                {
                    Shape = StartShapeModel.Shape,
                    Type = StartShapeModel.Type,
                    Color = startColorWell.Color
                };
            };
            finishShape.Activated += (sender, e) =>
            {
                EndShapeModel = new ShapeModel()
                {
                    Shape = (int)finishShape.SelectedItem.Tag,
                    Type = EndShapeModel.Type,
                    Color = EndShapeModel.Color
                };
            };
            finishType.Activated += (sender, e) =>
            {
                EndShapeModel = new ShapeModel()
                {
                    Shape = EndShapeModel.Shape,
                    Type = (int)finishType.SelectedItem.Tag,
                    Color = EndShapeModel.Color
                };
            };
            finishColorWell.Activated += (sender, e) =>
            {
                EndShapeModel = new ShapeModel()
                {
                    Shape = EndShapeModel.Shape,
                    Type = EndShapeModel.Type,
                    Color = finishColorWell.Color
                };
            };

            leftComboBox.Activated += (sender, e) =>
            {
                // Clone copies all five positions, so only the position for this combo box
                // changes.
                TextModel tm = (TextModel)BarTextModel.Clone();
                tm.BarLeft = GetFieldID(leftComboBox.StringValue);
                BarTextModel = tm;
            };

            rightComboBox.Activated += (sender, e) =>
            {
                TextModel tm = (TextModel)BarTextModel.Clone();
                tm.BarRight = GetFieldID(rightComboBox.StringValue);
                BarTextModel = tm;
            };

            insideComboBox.Activated += (sender, e) =>
            {
                TextModel tm = (TextModel)BarTextModel.Clone();
                tm.BarInside = GetFieldID(insideComboBox.StringValue);
                BarTextModel = tm;
            };

            topComboBox.Activated += (sender, e) =>
            {
                TextModel tm = (TextModel)BarTextModel.Clone();
                tm.BarTop = GetFieldID(topComboBox.StringValue);
                BarTextModel = tm;
            };

            bottomComboBox.Activated += (sender, e) =>
            {
                TextModel tm = (TextModel)BarTextModel.Clone();
                tm.BarBottom = GetFieldID(bottomComboBox.StringValue);
                BarTextModel = tm;
            };

            SetLanguage();
        }

        /// <summary>
        /// Chained assignments give several labels one shared localized string, such as the Color
        /// text on all three color labels.
        /// </summary>
        private void SetLanguage()
        {
            startColorLabel.StringValue = middleColorLabel.StringValue = finishColorLabel.StringValue = MyDocument.GetRibbonText("kBars_Color");
            finishLabel.StringValue = MyDocument.GetRibbonText("kBars_End");
            startShapeLabel.StringValue = middleShapeLabel.StringValue = finishShapeLabel.StringValue = MyDocument.GetRibbonText("kBars_Shape");
            startTypeLabel.StringValue = finishTypeLabel.StringValue = MyDocument.GetRibbonText("kBars_Type");
            middlePatternLabel.StringValue = MyDocument.GetRibbonText("kBars_Pattern");
            sampleLabel.StringValue = MyDocument.GetRibbonText("kBars_Sample");
            startLabel.StringValue = MyDocument.GetRibbonText("kBars_Start");
            middleLabel.StringValue = MyDocument.GetRibbonText("kBars_Middle");
            insideLabel.StringValue = MyDocument.GetRibbonText("kBars_Inside");
            leftLabel.StringValue = MyDocument.GetRibbonText("kBars_Left");
            rightLabel.StringValue = MyDocument.GetRibbonText("kBars_Right");
            bottomLabel.StringValue = MyDocument.GetRibbonText("kBars_Bottom");
            topLabel.StringValue = MyDocument.GetRibbonText("kBars_Top");
            shapeTabView.Label = MyDocument.GetRibbonText("kBars_BarShape");
            textTabView.Label = MyDocument.GetRibbonText("kBars_BarText");
        }

        /// <summary>
        /// ushort.MaxValue (65535) is the "no field" marker and yields an empty string. Any other
        /// value indexes TASK_COLUMNS directly.
        /// </summary>
        private string GetField(int field)
        {
            string result = "";
            if (field != ushort.MaxValue)
            {
                result = GlobalMac.Column_Titles.TASK_COLUMNS[field];
            }
            return result;
        }
        /// <summary>
        /// Reverse of GetField: a linear scan returns the first index whose key is non-null and
        /// whose title equals the chosen text. If nothing matches, such as for empty text, it
        /// returns 65535.
        /// </summary>
        private int GetFieldID(object selectedItem)
        {
            int result = ushort.MaxValue;
            String choice = (String)selectedItem;
            for (int index = 0; index < GlobalMac.Column_Titles.TASK_COLUMNS.Count; index++)
            {
                if (ColumnTitles.TASK_COLUMNS_KEYS[index] != null && choice == GlobalMac.Column_Titles.TASK_COLUMNS[index])
                {
                    result = index;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Removes every existing subview before adding one newly built preview sized to the
        /// sampleBar frame, so repeated refreshes replace the drawing instead of stacking it.
        /// </summary>
        public void RefreshSampleBar()
        {
            foreach (var v in sampleBar.Subviews)
            {
                v.RemoveFromSuperview();
            }
            sampleBar.AddSubview(SampleBarBuilder.Create(sampleBar.Frame.Size, MiddleShapeModel, StartShapeModel, EndShapeModel));
            SampleBarWasRefreshed?.Invoke();
        }
        #endregion

        /// <summary>
        /// Shape holds a menu tag from 0 to 24, with 0 the blank item. Type holds the selected type
        /// item's tag.
        /// </summary>
        public class ShapeModel
        {
            public int Shape { get; set; }
            public int Type { get; set; }
            public NSColor Color { get; set; }
        }

        /// <summary>
        /// Shape holds a tag from 0 to 7 and Pattern a tag from 0 to 11, matching the menus built
        /// in SetupMenus.
        /// </summary>
        public class MiddleModel
        {
            public int Shape { get; set; }
            public int Pattern { get; set; }
            public NSColor Color { get; set; }
        }
        /// <summary>
        /// Holds five task column indexes, one per text position, each with 65535 meaning no field.
        /// Clone copies plain ints, so edits to the copy never reach the original.
        /// </summary>
        public class TextModel : ICloneable
        {
            public object Clone()
            {
                return new TextModel
                {
                    BarLeft = this.BarLeft,
                    BarRight = this.BarRight,
                    BarInside = this.BarInside,
                    BarTop = this.BarTop,
                    BarBottom = this.BarBottom
                };
            }
            public int BarLeft { get; set; }
            public int BarRight { get; set; }
            public int BarInside { get; set; }
            public int BarTop { get; set; }
            public int BarBottom { get; set; }
        }
    }
}
