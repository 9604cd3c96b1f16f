// Stands in for the rich text module of Nevron.Nov.Text (NTextModule, NRichTextView, its document block, selection, sections and inlines): the document is kept as RTF, nothing is laid out or drawn.
using System;
using System.IO;
using System.Text;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Text.Formats;
using Nevron.Nov.UI;

namespace Nevron.Nov.Text
{
    public enum ENTextLayout
    {
        Web,
        Print,
        Wrap,
    }

    public class NTextModule : NModule
    {
        NTextModule()
        {
        }

        public static readonly NTextModule Instance = new NTextModule();
    }

    public struct NRangeI
    {
        public NRangeI(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        public int Begin;
        public int End;
    }

    public class NSection
    {
        public ENAlign HorizontalAlignment { get; set; }
    }

    public abstract class NInline
    {
    }

    public class NImageInline : NInline
    {
        public NImage Image { get; set; }
    }

    public class NInlineAtom
    {
        public NInlineAtom(NInline inline)
        {
            Inline = inline;
        }

        public NInline Inline { get; private set; }
    }

    public class NSelection
    {
        internal NSelection(NDocumentBlock block)
        {
            m_Block = block;
        }

        public void InsertText(string text)
        {
            StringBuilder rtf = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append("\\par ");
                else if (c > 127)
                    rtf.Append("\\u").Append((short)c).Append('?');
                else if (c != '\r')
                    rtf.Append(c);
            }
            m_Block.Insert(rtf.ToString());
        }

        public void InsertAtom(NInlineAtom atom)
        {
            NImageInline image = atom.Inline as NImageInline;
            NEncodedImageSource source = image == null || image.Image == null ? null : image.Image.ImageSource as NEncodedImageSource;
            // An atom that is not an image inline backed by encoded data is dropped without a
            // trace, unlike the toolkit, which inserts the inline itself.
            if (source == null)
                return;
            string blip = NImageFormat.FromData(source.Data) == NImageFormat.Jpeg ? "\\jpegblip" : "\\pngblip";
            m_Block.Insert("{\\pict" + blip + " " + Convert.ToHexString(source.Data) + "}");
        }

        readonly NDocumentBlock m_Block;
    }

    public class NDocumentBlock : NElement
    {
        internal const string EmptyRtf = "{\\rtf1\\ansi\\deff0\\pard\\par}";

        public NDocumentBlock()
        {
            Selection = new NSelection(this);
            Sections.Add(new NSection());
        }

        public ENTextLayout Layout { get; set; }

        public NMultiLength PreferredWidth { get; set; }

        public NSelection Selection { get; private set; }

        public NList<NSection> Sections { get; } = new NList<NSection>();

        public NSize Size { get; internal set; }

        public NRangeI Range
        {
            get { return new NRangeI(0, m_Rtf.Length); }
        }

        internal string Rtf
        {
            get { return m_Rtf; }
            set
            {
                m_Rtf = string.IsNullOrEmpty(value) ? EmptyRtf : value;
                OnChanged(new NEventArgs(new NEvent("Nevron.Nov.Text.NDocumentBlock.ContentChanged"), this));
            }
        }

        internal void Insert(string rtf)
        {
            int end = m_Rtf.LastIndexOf('}');
            Rtf = end < 0 ? m_Rtf + rtf : m_Rtf.Substring(0, end) + rtf + m_Rtf.Substring(end);
        }

        string m_Rtf = EmptyRtf;
    }

    public class NRichTextDocument
    {
        internal NRichTextDocument(NDocumentBlock content)
        {
            Content = content;
        }

        public NDocumentBlock Content { get; private set; }

        public bool Evaluated { get; private set; }

        public void Evaluate()
        {
            Evaluated = true;
        }
    }

    public class NRichTextView : NWidget
    {
        public NRichTextView()
        {
            Document = new NRichTextDocument(Content);
            foreach (string name in new[] { "New", "Open", "Save", "Save As", "Print", "Undo", "Redo", "Cut", "Copy", "Paste", "Select All",
                "Find", "Replace", "Go To", "Bold", "Italic", "Underline", "Insert Hyperlink" })
            {
                Commander.Add(new NCommandAction(new NCommand(name)));
            }
        }

        public NWidget HRuler { get; } = new NWidget();

        public NWidget VRuler { get; } = new NWidget();

        public NDocumentBlock Content { get; } = new NDocumentBlock();

        public NRichTextDocument Document { get; private set; }

        public ENScrollMode HScrollMode { get; set; }

        public ENScrollMode VScrollMode { get; set; }

        public void LoadFromStream(Stream stream, NTextFormat format)
        {
            // The stream's text is stored as read, as UTF-8 unless a byte order mark names another
            // encoding, with no RTF parsing or check, and an empty stream gives EmptyRtf through
            // the setter; the toolkit instead imports the RTF into its document model.
            Content.Rtf = format.Read(stream);
        }

        public void SaveToStream(Stream stream, NTextFormat format)
        {
            format.Write(stream, Content.Rtf);
        }
    }
}

namespace Nevron.Nov.Text.Formats
{
    public class NTextFormat
    {
        NTextFormat(string name)
        {
            Name = name;
        }

        public static readonly NTextFormat Rtf = new NTextFormat("Rtf");

        public string Name { get; private set; }

        internal string Read(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                return reader.ReadToEnd();
        }

        internal void Write(Stream stream, string document)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(document);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
