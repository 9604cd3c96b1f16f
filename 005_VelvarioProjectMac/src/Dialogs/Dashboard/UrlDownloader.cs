/*
 * Downloads the content at a URL either into a caller's MemoryStream or into a file at a
 * destination path, chosen by the constructor. Download reports its outcome only through the
 * public flags: m_failure on any error, m_SuccesfulDownload after a complete copy.
 */
using System;
using System.IO;
using System.Net;

namespace Velvario.ProjectMac.Dialogs.Dashboard
{
    public class UrlDownloader
    {
        private MemoryStream m_Stream = null;
        private string m_Address = "";
        private HttpWebRequest m_webRequest;
        private string m_destination;
        /// <summary>
        /// Both start false; Download sets at most one of them per call.
        /// </summary>
        public bool m_failure, m_SuccesfulDownload;

        public UrlDownloader(MemoryStream _stream)
        {
            m_Stream = _stream;
            m_Address = "";
        }

        public UrlDownloader(string _destination)
        {
            m_destination = _destination;
            m_Address = "";
            m_Stream = null;
        }

        public void Download(string _address)
        {
            m_Address = _address;

            Uri uri = null;
            try
            {
                // An address that cannot be parsed sets m_failure and returns before any network
                // request.
                uri = new Uri(m_Address);
            }
            catch (Exception ex)
            {
                m_failure = true;
                return;
            }

            long fileSize = 0, totalDownloadedByte = 0;

            try
            {
                // create a HTTPWebrequest to download the file from the specified url and find the size of the file
                m_webRequest = (HttpWebRequest)WebRequest.Create(uri);
                // The response is closed right after reading ContentLength, so WebClient fetches
                // the body again below; ContentLength is -1 when the server sends no length.
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)m_webRequest.GetResponse();
                fileSize = myHttpWebResponse.ContentLength;
                myHttpWebResponse.Close();
            }
            catch (Exception ex)
            {
                m_failure = true;
                return;
            }
            WebClient webClient = null;
            Stream strResponse = null;
            try
            {
                webClient = new WebClient();
                strResponse = webClient.OpenRead(uri);

                // Copies in 2048-byte chunks until Read returns 0 at the end of the stream.
                int bufferSize = 2048;
                int bytesRead = 0;
                byte[] buffer = new byte[bufferSize];

                if (m_Stream != null)
                {
                    // Writes start at the stream's current position.
                    BinaryWriter bw = new BinaryWriter(m_Stream);
                    while ((bytesRead = strResponse.Read(buffer, 0, bufferSize)) > 0)
                    {
                        bw.Write(buffer, 0, bytesRead);
                        totalDownloadedByte += bytesRead;
                        double percentProgress = (double)totalDownloadedByte / (double)fileSize;
                    }
                    // Rewinds so the caller can read the downloaded bytes from the start without
                    // seeking.
                    m_Stream.Seek(0, SeekOrigin.Begin);
                }
                else
                {
                    // FileMode.Create overwrites any existing file, and FileShare.None keeps
                    // others from opening it during the copy.
                    Stream strLocal = new FileStream(m_destination, FileMode.Create, FileAccess.Write, FileShare.None);
                    while ((bytesRead = strResponse.Read(buffer, 0, bufferSize)) > 0)
                    {
                        strLocal.Write(buffer, 0, bytesRead);
                        totalDownloadedByte += bytesRead;
                        double percentProgress = (double)totalDownloadedByte / (double)fileSize;
                    }
                    strLocal.Close();

                }
            }
            catch (Exception ex)
            {
                // The finally block still closes the response and the client after this early
                // return.
                m_failure = true;
                return;
            }
            finally
            {
                if (strResponse != null)
                    strResponse.Close();
                if (webClient != null)
                    webClient.Dispose();
            }
            m_SuccesfulDownload = true;
        }
    }
}
