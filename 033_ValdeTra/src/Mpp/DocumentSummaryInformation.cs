using System.IO;
using System.Text;
using NPOI.HPSF;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The "\u0005DocumentSummaryInformation" property set: manager, company, category, and the
    /// hyperlink base and document contents kept among its user-defined properties.
    /// </summary>
    internal sealed class DocumentSummaryInformation
    {
        private const string LINK_BASE = "_PID_LINKBASE";
        private const string DOCUMENT_CONTENTS = "Contents";

        private readonly NPOI.HPSF.DocumentSummaryInformation m_properties;

        internal DocumentSummaryInformation(Stream mInputStream)
        {
            MemoryStream data = new MemoryStream();
            mInputStream.CopyTo(data);
            m_properties = new NPOI.HPSF.DocumentSummaryInformation(new PropertySet(data.ToArray()));
        }

        internal string Manager
        {
            get { return m_properties.Manager; }
        }

        internal string Company
        {
            get { return m_properties.Company; }
        }

        internal string Category
        {
            get { return m_properties.Category; }
        }

        internal string HyperlinkBase
        {
            get { return GetCustomString(LINK_BASE); }
        }

        internal string DocumentContents
        {
            get { return GetCustomString(DOCUMENT_CONTENTS); }
        }

        private string GetCustomString(string name)
        {
            CustomProperties custom = m_properties.CustomProperties;
            // NPOI's ContainsKey fails on a custom section without entries; a missing name reads null.
            object value = custom?[name];
            // The link base is stored as a blob holding a null-terminated UTF-16 string.
            if (value is byte[])
                return Encoding.Unicode.GetString((byte[])value).TrimEnd('\0');
            return value?.ToString();
        }

        /// <summary>
        /// Rewrites the property set held in data with the project's manager, company, category,
        /// hyperlink base and document contents; the other properties are kept.
        /// </summary>
        internal static void SetData(ref byte[] data, ProjectHeader project)
        {
            NPOI.HPSF.DocumentSummaryInformation properties = new NPOI.HPSF.DocumentSummaryInformation(new PropertySet(data));
            properties.Manager = project.Manager ?? string.Empty;
            properties.Company = project.Company ?? string.Empty;
            properties.Category = project.Category ?? string.Empty;

            CustomProperties custom = properties.CustomProperties ?? new CustomProperties();
            custom.Remove(LINK_BASE);
            if (!string.IsNullOrEmpty(project.HyperlinkBase))
                custom.Put(LINK_BASE, project.HyperlinkBase);
            custom.Remove(DOCUMENT_CONTENTS);
            if (!string.IsNullOrEmpty(project.DocumentContents))
                custom.Put(DOCUMENT_CONTENTS, project.DocumentContents);
            properties.CustomProperties = custom;

            using (MemoryStream stream = new MemoryStream())
            {
                properties.Write(stream);
                data = stream.ToArray();
            }
        }
    }
}
