/*
 * Wraps a rich text view from the Nevron library in a widget host that can sit in an AppKit view
 * hierarchy. The constructor builds the text view, hides its rulers, turns on wrapping, removes
 * some commands from its commander, and then hosts it. SetRTF swaps in a minimal document for null
 * or empty input, rewrites viewkind4 to viewkind5 and can shrink picture scaling before loading.
 * GetRTF saves the content and rewrites metafile picture tags before returning it. Images and text
 * are inserted at the current selection.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Nevron.Nov;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Mac;
using Nevron.Nov.Text;
using Nevron.Nov.Text.Formats;
using Nevron.Nov.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
 
namespace Velvario.ProjectMac
{
    public class NevronRTFContainer
    {
        /// <summary>
        /// Minimal one-paragraph RTF document that SetRTF loads when it is given null or an empty
        /// string.
        /// </summary>
        private string _rtfForEmptyString = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Segoe UI;}}\n\\viewkind4\\uc1\\pard\\f0\\fs20\\par}";
        private NevronCustomWidget widgetHost;
        private NRichTextView richTextView;


        public NevronCustomWidget WidgetHost { get => widgetHost; set => widgetHost = value; }
        public NRichTextView RichTextView { get => richTextView; set => richTextView = value; }

        public NevronRTFContainer()
        {
            Init();
        }
        

        private void Init()
        {
            InitRichTextView();
            InitWidgetHost();
        }

        private void InitRichTextView()
        {
            RichTextView = new NRichTextView();
            
            RichTextView.VRuler.Visibility = ENVisibility.Hidden;
            RichTextView.HRuler.Visibility = ENVisibility.Hidden;
			
            RichTextView.Content.Layout = ENTextLayout.Wrap;

            // Matching actions are collected first and removed only after the index loop ends,
            // because removing inside the loop would shift the indices still to be read.
            var actions = new List<NCommandAction>();
            for (int i = 0; i < RichTextView.Commander.Count; i++)
            {
                var item = RichTextView.Commander[i];

                var disableableCommands = new List<string>();
                disableableCommands.Add("print");
                disableableCommands.Add("save");
                disableableCommands.Add("find");
                disableableCommands.Add("new");
                disableableCommands.Add("replace");
                disableableCommands.Add("hyperlink");
                disableableCommands.Add("open");
                disableableCommands.Add("goto");

                // An action is matched by a case-insensitive substring test on its ToString text.
                // The break stops one action from being added twice when it matches several words.
                foreach (var command in disableableCommands)
                {
                    if (item.ToString().ToLower().Contains (command))
                    {
                       actions.Add(item);
					   break;
                    }
                }
            }

            foreach (var a in actions)
            {
                RichTextView.Commander.Remove(a);
            }
        }

        private void InitWidgetHost()
        {
            WidgetHost = new NevronCustomWidget(RichTextView);

            
        }

        private string ConvertToNevronRTF(string rtf)
        {
            // this is necessary when loading from HPP. Loading from widget host fails without it.
            return rtf.Replace("\\viewkind4", "\\viewkind5");
        }

        private string ConvertToHPPRTF(string rtf)
        {
            // Both the backslash-terminated and the space-terminated forms are rewritten, since
            // either can follow the control word in RTF.
            return rtf.Replace("\\wmetafile\\", "\\wmetafile8\\").Replace("\\wmetafile ", "\\wmetafile8 ");
        }

        private string ScaleImage(string rtf)
        {
            // A plain substring replace, so picscalex100 becomes picscalex10, which sets a 10
            // percent picture scale.
            return rtf.Replace("picscalex100", "picscalex10").Replace("picscaley100", "picscaley10");
        }

        public void SetRTF(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                rtf = _rtfForEmptyString;
            }

            string convertedRTF = ConvertToNevronRTF(rtf);
            if (AppDelegate.ShouldScaleHeaderFooter)
            {
                convertedRTF = ScaleImage(convertedRTF);
            }
            // The converted text is turned into bytes with Encoding.Default, so the loader sees it
            // in that encoding.
            MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(convertedRTF));
            
            RichTextView.LoadFromStream(stream, NTextFormat.Rtf);
        }

        public string GetRTF()
        {
            MemoryStream stream = new MemoryStream();
            RichTextView.SaveToStream(stream, NTextFormat.Rtf);
            // SaveToStream leaves the position at the end of what it wrote, so the stream is
            // rewound before the reader starts.
            stream.Position = 0;
            var content = new StreamReader(stream).ReadToEnd();
            return ConvertToHPPRTF(content);
        }

        public void AddImage(string path)
        {
            NImageInline inlineImage = new NImageInline();
            inlineImage.Image = NImage.FromBytes(File.ReadAllBytes(path));
            RichTextView.Content.Selection.InsertAtom(new NInlineAtom(inlineImage));
        }

        public void InsertText(string text)
        {
            RichTextView.Content.Selection.InsertText(text);
        }

        public NSize GetContentSize()
        {
            return RichTextView.Content.Size;
        }
    }
}
