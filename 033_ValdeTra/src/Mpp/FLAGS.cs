namespace ValdeTra.Mpp
{

	/// <summary>
	/// Summary description for  ConstantsForFieldParsing.
	/// </summary>
	internal struct FLAGS
	{
		/// <summary>
		/// Bit values for the field flags; NULL and DELETED are separate bits, so test them with a
		/// mask.
		/// </summary>
		internal static int NULL=4;
		internal static int DELETED=2;

	}

}
