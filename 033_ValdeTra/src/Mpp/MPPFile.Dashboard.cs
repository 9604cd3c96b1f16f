using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// The projects a dashboard gathers, each as "type:" + source kind digit (0 disk, 1 web)
        /// + "path:" + location.
        /// </summary>
        public List<string> DashboardProjects { get; private set; } = new List<string>();

        /// <summary>
        /// The task field ids the dashboard table shows, in order.
        /// </summary>
        public List<int> DashboardColumns { get; private set; } = new List<int>();

        /// <summary>
        /// Reads a dashboard definition: a Dashboard element holding Project elements (the
        /// DashboardProjects entries) and Column elements (field ids). A project given as a bare
        /// path comes from an older dashboard file: it is read as a file on disk and isOldFile is
        /// set. The dashboard's own project is the engine's blank template, with its views, tables
        /// and options and without its tasks. False when the stream is no dashboard.
        /// </summary>
        public bool ImportDashboardFromXML(Stream stream, ref bool isOldFile)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(stream);
            }
            catch (XmlException)
            {
                return false;
            }
            if (document.DocumentElement == null || document.DocumentElement.Name != "Dashboard")
                return false;

            process(new MemoryStream(GetNodeData(getElement(getElement(LoadXmlFromResource("Save.xml").Root, "EN"), "Project"))));
            AllTasks.Clear();
            DashboardProjects.Clear();
            DashboardColumns.Clear();
            foreach (XmlNode node in document.DocumentElement.GetElementsByTagName("Project"))
            {
                string project = node.InnerText.Trim();
                if (project.Length == 0)
                    continue;
                if (project.IndexOf("type:") != 0)
                {
                    project = "type:0path:" + project;
                    isOldFile = true;
                }
                DashboardProjects.Add(project);
            }
            foreach (XmlNode node in document.DocumentElement.GetElementsByTagName("Column"))
            {
                if (int.TryParse(node.InnerText.Trim(), out int fieldId))
                    DashboardColumns.Add(fieldId);
            }
            return true;
        }

        /// <summary>
        /// Writes the dashboard definition ImportDashboardFromXML reads: a Dashboard element with
        /// a Project element for each DashboardProjects entry and a Column element for each field id.
        /// </summary>
        public void ExportDashboardToXML(Stream stream)
        {
            new XDocument(new XElement("Dashboard",
                DashboardProjects.Select(project => new XElement("Project", project)),
                DashboardColumns.Select(fieldId => new XElement("Column", fieldId)))).Save(stream);
        }
    }
}
