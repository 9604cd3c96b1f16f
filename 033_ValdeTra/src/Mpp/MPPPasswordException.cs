using System;
namespace ValdeTra.Mpp
{
	
	/// <summary> A very simple <code>Exception</code> class introduced for the sole 
	/// purpose of conveying the name of the file which threw a password 
	/// exception
	/// </summary>
	
	public class MPPPasswordException:System.Exception
	{
		/// <summary> Returns the name of the file which generated the password exception
		/// 
		/// </summary>
		public System.String File
		{
			get
			{
				return m_file;
			}
			
		}
		
		/// <summary> (Error message) This exception is thrown when MPXFile 
		/// reads a password-protected MPP file.</summary>
		/// <seealso cref="MPPPasswordException">
		/// </seealso>
		public const System.String INVALID_PASSWORD_PROTECTED = "kPassException_InvalidPassProtected";
		
		/// <summary> (Error message) This exception is thrown when MPXFile is 
		/// given an incorrect or unknown password for a protected MPP file.
		/// 
		/// </summary>
		/// <seealso cref="MPPPasswordException">
		/// </seealso>
		public const System.String INCORRECT_PASSWORD = "kException_IncorectPass";
		
		/// <summary>
		/// Set only by the two-argument constructor, otherwise null. INCORRECT_PASSWORD shares its
		/// key with MPXException, while INVALID_PASSWORD_PROTECTED uses a key of its own.
		/// </summary>
		private System.String m_file;
		
		public MPPPasswordException(System.String message):base(message)
		{
		}
		
		public MPPPasswordException(System.String message, System.String file):base(message)
		{
			m_file = file;
		}
	}
}
