using System;
namespace ValdeTra.Mpp
{
	
	/// <summary> A very simple <code>Exception</code> class introduced for the sole 
	/// purpose of assimilating the various exceptions thrown during MPX 
	/// processing  under a single umbrella parent 
	/// </summary> 
	
	public class MPXException:System.Exception
	{
		/// <summary>
		/// The string constants in this class are resource keys, not message text. The duration
		/// parser hands the same key as INVALID_DURATION to Lang to get the text.
		/// </summary>
		public virtual System.Exception Exception
		{
			get
			{
				return m_exception;
			}
			
		}
		/// <summary> (Error message)  This exception is thrown when there are too many
		/// tasks, resources, or assignments  to add.
		/// 
		/// </summary>
		public const System.String MAXIMUM_RECORDS = "kException_Maximum";
		
		/// <summary> (Error message)  This exception is thrown when a time unit specified
		/// in the MPX file is invalid.
		/// 
		/// </summary>
		public const System.String INVALID_TIME_UNIT = "kException_InvalidTimeUnit";
		
		/// <summary> (Error message)  This exception is thrown when a time is in an invalid
		/// format.
		/// 
		/// </summary>
		public const System.String INVALID_TIME = "kException_InvalidTime";
		
		/// <summary> (Error message)  This exception is thrown when a date is in an invalid
		/// format.
		/// 
		/// </summary>
		public const System.String INVALID_DATE = "kException_InvalidDate";
		
		/// <summary> (Error message)  This exception is thrown when a number is in an invalid
		/// format.
		/// 
		/// </summary>
		public const System.String INVALID_NUMBER = "kException_InvalidNumber";
		
		/// <summary> (Error message) This exception is thrown when a duration is in an 
		/// invalid format.
		/// 
		/// </summary>
		public const System.String INVALID_DURATION = "kException_InvalidDuration";
		
		/// <summary> (Error message) This exception is thrown when a record ID 
		/// is invalid.
		/// 
		/// </summary>
		public const System.String INVALID_RECORD = "kException_InvalidRecord";
		
		/// <summary> (Error message)  This exception is thrown when an exception is 
		/// generated while MPXFile tries to read  a parameter.
		/// 
		/// </summary>
		public const System.String READ_ERROR = "kException_ErrReading";
		
		/// <summary> (Error message) This exception is thrown when a task references a 
		/// calendar which does not exist in the 
		/// MPX file.
		/// 
		/// </summary>
		public const System.String CALENDAR_ERROR = "kException_InvalidCalendar";
		
		/// <summary> (Error message) This exception is thrown when task's outline level is
		/// invalid.</summary>
		/// <seealso cref="MPPFile">
		/// </seealso>
		public const System.String INVALID_OUTLINE = "kException_InvalidOutline";
		
		/// <summary> (Error message) This exception is thrown when the 
		/// MPX file's internal format is incorrect.
		/// 
		/// </summary>
		public const System.String INVALID_FORMAT = "kException_InvalidFormat";
		
		/// <summary> (Error message) This exception is thrown when MPXFile 
		/// reads a password-protected MPP file.</summary>
		/// <seealso cref="MPPPasswordException">
		/// </seealso>
		public const System.String INVALID_PASSWORD_PROTECTED = "kException_InvalidPass";
		
		/// <summary> (Error message) This exception is thrown when MPXFile is 
		/// given an incorrect or unknown password for a protected MPP file.
		/// 
		/// </summary>
		/// <seealso cref="MPPPasswordException">
		/// </seealso>
		public const System.String INCORRECT_PASSWORD = "kException_IncorectPass";
		
		/// <summary> (Error message) This exception is thrown by MPXFile's updateFile
		/// method when the target file to be updated is not an 
		/// MPX file.
		/// 
		/// </summary>
		public const System.String INVALID_FILE = "kException_InvalidFile";
		
		/// <summary> (Error message) This exception is thrown when the user adds a task 
		/// field by name (using its MPP type code) instead of 
		/// by type.
		/// 
		/// </summary>
		public const System.String INVALID_TASK_FIELD_NAME = "kException_TaskFieldName";
		
		/// <summary> (Error message) This exception is thrown when the user adds a resource 
		/// field by name (using its MPP type code) instead of 
		/// by type.
		/// 
		/// </summary>
		public const System.String INVALID_RESOURCE_FIELD_NAME = "kException_ResourceFieldName";
		
		/// <summary>
		/// Set only by the two-argument constructor, where it holds the same object as
		/// InnerException. Otherwise it stays null.
		/// </summary>
		private System.Exception m_exception;

		/// <summary> (Error message)  Thrown when the <code>MPXFile</code>  object was
		/// unable to perform processing while performing or preparing to 
		/// perform a save operation.
		/// 
		/// </summary>
		public const System.String SAVE_PROCESS = "kException_SAVE_PROCESS";
		
		/// <summary> (Error message)  Thrown when a problem exists in the general MPP 
		/// directory structure that prevents save processing from continuing.
		/// 
		/// </summary>
		public const System.String SAVE_POIFS = "kException_SAVE_POIFS";
		
		/// <summary> (Error message)  Thrown when a problem exists in the individual section
		/// writers that prevents save processing from continuing.  This 
		/// exception is usually accompanied by subordinate exceptions.
		/// 
		/// </summary>
		public const System.String SAVE_WRITE = "kException_SAVE_WRITE";
		
		/// <summary> (Error message)  Thrown when a problem exists in the individual section
		/// writers that prevents the processing of XML Output.
		/// 
		/// </summary>
		public const System.String SAVE_XML = "kException_SAVE_XML";
		
		/// <summary> (Error message)  Thrown when the <code>MPXFile</code>  object was
		/// unable to find or open the file for write processing.  Possible
		/// cause -- file open by another application.
		/// 
		/// </summary>
		public const System.String SAVE_OPEN = "kException_SAVE_OPEN";
		
		/// <summary> (Error message)  Thrown when the <code>MPXFile</code>  object was
		/// unable to to perform a dependent operation during post-save 
		/// file comparison.
		/// 
		/// </summary>
		public const System.String SAVE_COMPARE = "kException_SAVE_COMPARE";
		
		
		/// <summary>
		/// This form leaves Exception null, so printStackTrace writes only this exception's trace.
		/// </summary>
		public MPXException(System.String message):base(message)
		{
		}
		
		public MPXException(System.String message, System.Exception exception):base(message, exception)
		{
			m_exception = exception;
		}
		
		/// <summary>
		/// Writes this exception's trace first. When an inner exception exists, it follows with a
		/// blank line, "Nested Exception is: " and the inner trace.
		/// </summary>
		public void  printStackTrace(System.IO.StreamWriter s)
		{
			SupportClass.WriteStackTrace(this, s);
			if (m_exception != null)
			{
				s.WriteLine();
				s.Write("Nested Exception is: ");
				SupportClass.WriteStackTrace(m_exception, s);
			}
		}
	}
}
