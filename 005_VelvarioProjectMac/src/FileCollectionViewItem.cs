/*
 * Shows one cloud file or folder as a button tile in a file picker's collection view. Setting the
 * represented object gives the tile its icon and a name wrapped onto up to three lines, and wires
 * a click handler. When the picker allows deletion it also adds a red delete button that calls
 * back into the owning FilePicker. Clicking a file highlights its tile, clears the tile
 * highlighted before it, enables the picker's open button and stores the item in static fields
 * shared by all tiles. Clicking either a file or a folder also selects that item's row in the
 * picker's list view.
 */
using System;
using System.Runtime.InteropServices;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Support;
using Exceptionless;
using System.Security.Cryptography;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using PrinoZa;
using ValdeTra.Mpp;
using GarnoRen;

namespace Velvario.ProjectMac
{
    [Register("FileCollectionViewItem")]
    public class FileCollectionViewItem : NSCollectionViewItem
    {
        private string id;
        /// <summary>
        /// Shared by every tile, so only one file tile is highlighted at a time; the next file
        /// click resets this one to white.
        /// </summary>
        private static NSButton selectedButton;
        public static CloudItem selectedItem;

        public FileCollectionViewItem()
        {
        }

        public FileCollectionViewItem(NativeHandle handle) : base(handle)
        {

        }
    
        /// <summary>
        /// Kept in this class's own field; the base property is not used.
        /// </summary>
        public override string Identifier
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                // A null assignment is ignored and leaves the previous object and the tile as they
                // were.
                if (value == null)
                {
                    return;
                }
                base.RepresentedObject = value;

                if (FilePicker.CanDeleteFiles)
                {
                    // Placed 20 points in from the tile's right edge and 3 points from its origin
                    // edge, 17 by 17 points.
                    NSButton deleteButton = new NSButton(new CGRect(View.Frame.Width - (NFloat)20, 3f, 17f, 17f));
                    deleteButton.BezelStyle = NSBezelStyle.SmallSquare;
                    deleteButton.Bordered = false;
                    deleteButton.Cell.BackgroundColor = NSColor.White;
                    deleteButton.AttributedTitle = new NSAttributedString("X", deleteButton.Font, NSColor.Red, null, null, null, null, NSUnderlineStyle.None, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center });

                    deleteButton.Activated += delegate
                    {
                        ((FilePicker)CollectionView.Window.WindowController).DeleteFile(((NSCloudItem)value).cloudItem);
                    };

                    View.AddSubview(deleteButton);
                }

                ((NSButton)View).Image = MacUtils.loadImageFromBundle(((NSCloudItem)value).cloudItem.isFolder ? "Images/FilePicker/folderIcon_big.png" : "Images/FilePicker/mppIcon_big.png");

                string text = ((NSCloudItem)value).cloudItem.Name;

                NSAttributedString z = new NSAttributedString(text);
                // Wrapping uses the name's average character width. For a 30-character name 300
                // points wide, charWidth is 10; a 120-point button gives maxChars 12 - 2 = 10.
                // Breaks go in when i reaches 10 and 20, each insert shifting later characters by
                // one. None goes in at 30, since breaks stop below 3 * maxChars, so the name has
                // at most three lines.
                int charWidth = (int)(z.Size.Width / z.Length); //Calculating width of a single char
                int maxChars = (int)(((NSButton)View).Bounds.Width / charWidth) - 2; //calculating maximum char we can put into one line and making the wrinkle 
                for (int i = 1; i <= text.Length; i++)
                {
                    if (i % maxChars == 0 && i < maxChars * 3)
                    {
                        text = text.Insert(i - 1, "\n");
                    }
                }
                ((NSButton)View).Title = text;
                ((NSButton)View).LineBreakMode = NSLineBreakMode.TruncatingMiddle;

                ((NSButton)View).Activated += delegate {
                    // A reused tile keeps the handlers attached for its earlier objects, so this
                    // check lets only the handler for the current object act.
                    if (!ReferenceEquals(value, base.RepresentedObject))
                    {
                        return;
                    }
                    CloudItem cloudItem = ((NSCloudItem)value).cloudItem;
                    // Folders change neither the highlight nor the open button, but their list row
                    // is still selected below.
                    if (!cloudItem.isFolder)
                    {
                        ((FilePicker)CollectionView.Window.WindowController).openBtn.Enabled = true;
                        if (selectedButton != null)
                        {
                            selectedButton.Cell.BackgroundColor = NSColor.White;
                        }
                        ((NSButton)View).Cell.BackgroundColor = NSColor.SelectedControl;
                        selectedButton = (NSButton)View;
                        selectedItem = cloudItem;
                    }
                    ((FilePicker)CollectionView.Window.WindowController).ListView.SelectRow(((FilePicker.FileDataSource)((FilePicker)CollectionView.Window.WindowController).ListView.DataSource).files.IndexOf(cloudItem), false);
                };
            }
        }
    }
} 
