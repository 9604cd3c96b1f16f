/*
 * Finds or creates an organization's template file in a cloud folder. GetTemplate lists the
 * folder's ".dat" files, takes the one named fileName and attaches GetDocument's result as its
 * stream. CreateTemplate builds an MPP project with Company set to the organization name, saves it
 * and passes it to SaveCreateDocument. Both return null on any exception.
 */
using ValdeTra.Mpp;
using PrinoZa;
using System.IO;
using System.Linq;

namespace Velvario.GlobalTemplate.Standard
{
    public class Template
    {
        /// <summary>
        /// Only files with these extensions are listed, so fileName must end in one of them to be
        /// found.
        /// </summary>
        private static string[] extensions = { ".dat" };
        public static string fileName = "OrganizationTemplate.dat";
        public static string mppName = "OrganizationTemplate.dat.mpp";
        public static string projectName = "OrganizationProject.mpp";


        public static CloudItem GetTemplate(Drive365Consumer drive365, string organizationFolderId)
        {
            CloudItem file = null;

            try
            {
                var files = drive365.ListFilesInFolder(organizationFolderId, extensions);

                // Exact, case-sensitive name match; if several files share the name, the first
                // listed wins.
                file = files.Where(f => f.Name == fileName).FirstOrDefault();

                if (file != null)
                {
                    // The document is fetched only for the matched file.
                    file.stream = drive365.GetDocument(file.Id);
                }

            }
            catch
            {
                file = null;
            }


            return file;
        }

        public static CloudItem CreateTemplate(Drive365Consumer drive365, string organizationFolderId, string organizationName, Lang lang)
        {
            CloudItem ci = null;

            try
            {
                MPPFile mpp = new MPPFile(lang);
                mpp.ProjectHeader.Company = organizationName;

                MemoryStream stream = new MemoryStream();
                // Save fills instance through out, and that value goes to SaveCreateDocument with
                // the stream.
                string instance = "";
                stream = mpp.Save("MPP", out instance);

                // Saved under the same fileName so GetTemplate can later find it.
                ci = drive365.SaveCreateDocument(stream, fileName, instance, organizationFolderId);

            }
            catch
            {
                ci = null;
            }

            return ci;
        }
    }
}
