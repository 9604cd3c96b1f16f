namespace ValdeTra.Mpp
{

    using System;

    /// <summary>
    /// This class represents the File Creation Record (Record #999) of the MPX file.  It
    /// holds information about the program where the file got created, 
    /// file creation date, and the file format (MPX version).
    /// 
    /// This class is an EXTENSION to the standard Mpx definition and is only compatible with
    /// MPX programs that handle the extra information
    /// </summary>
    internal class FileCreationRecord : MPXRecord
    {

        /// <summary>
        /// This field holds the field delimiter for the file. (example: ',')
        /// 
        /// Retrieved from the start of file creation record
        /// </summary>
        private char m_delimiter;
        /// <summary>
        /// This field holds the name of the program that created this file. (example: 
        /// "Microsoft Project for Windows")
        /// 
        /// Retrieved from the file creation record
        /// </summary>
        private string m_programName;
        /// <summary>
        /// This field holds the file version / type of this MPX file. (example: "MPX,4.0")
        /// 
        /// Retrieved from the file creation record
        /// </summary>
        private string m_fileVersion;
        /// <summary>
        /// This field holds the code page of this MPX file. (example: "ANSI")
        /// 
        /// Retrieved from the file creation record
        /// </summary>
        private string m_codePage;

        /// <summary>
        /// This field defines the record number for the FileCreation record.
        /// </summary>
        internal const int RECORD_NUMBER = 999;

        /// <summary>
        /// This method sets the fields of this object using a record read from the MPX file.
        /// 
        /// <param name="record">Record read from the MPX file</param>
        /// <exception cref="MPXException">If invalid data was read from the MPX File</exception>
        /// </summary>
        internal virtual Record Values
        {
            // Reads fields 0 to 2 as program name, file version and code page. The delimiter is
            // not taken from the record.
            set
            {
                m_programName = value.getString(0);
                m_fileVersion = value.getString(1);
                m_codePage = value.getString(2);
            }
        }



        /// <summary>
        /// This method gets the field delimiter of the file.
        /// 
        /// <returns>Delimiter character</returns>
        /// </summary>
        internal virtual char Delimiter
        {
            get
            {
                return m_delimiter;
            }
            set
            {
                m_delimiter = value;
                // The parent file keeps its own copy of the delimiter, which ToString uses.
                // Setting it here keeps the file and this record in step.
                ParentFile.Delimiter = m_delimiter;
            }
        }


        /// <summary>
        /// This method gets the program name of this file.
        /// 
        /// <returns>Program Name</returns>
        /// </summary>
        internal virtual string ProgramName
        {
            get
            {
                return m_programName;
            }
            set
            {
                m_programName = value;
            }
        }


        /// <summary>
        /// This method gets the file version of this MPX file.
        /// 
        /// <returns>File Version</returns>
        /// </summary>
        internal virtual string FileVersion
        {
            get
            {
                return m_fileVersion;
            }
            set
            {
                m_fileVersion = value;
            }
        }



        /// <summary>
        /// This method gets the code page of this MPX file.
        /// 
        /// <returns>Code Page</returns>
        /// </summary>
        internal virtual string CodePage
        {
            get
            {
                return m_codePage;
            }
            set
            {
                m_codePage = value;
            }
        }


        /// <summary>
        /// This method constructs the FileCreation record object.  When called, it updates
        /// the ParentFile's fields with the extracted information
        /// </summary>
        internal FileCreationRecord(MPPFile file)
            : base(file, 0)
        {

            // These defaults go through the setters, so setting Delimiter here also sets the
            // parent file's delimiter to a comma.
            Delimiter = ',';
            ProgramName = "Microsoft Project for Windows";
            FileVersion = "4.0";
            CodePage = "ANSI";
        }


        /// <summary>
        /// This method converts this object into an MPX formatted string.
        /// 
        /// <returns>MPX Formatted string</returns>
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder myval = new System.Text.StringBuilder();
            // The output uses the file's delimiter, not m_delimiter, so changing
            // ParentFile.Delimiter directly changes the output too. For example, with ',' and the
            // defaults the output is "MPX,Microsoft Project for Windows,4.0,ANSI" followed by
            // CRLF.
            char delim = ParentFile.Delimiter;

            // The line starts with the literal MPX, and the stored file version follows after the
            // delimiter.
            myval.Append("MPX");
            myval.Append(delim);
            myval.Append(m_programName);
            myval.Append(delim);
            myval.Append(m_fileVersion);
            myval.Append(delim);
            myval.Append(m_codePage);
            // The record ends with CRLF whatever platform it runs on.
            myval.Append("\r\n");


            return myval.ToString();
        }
    }

}
