/*
 * Declares two empty exception types that separate an invalid custom auto-filter value from an
 * invalid custom auto-filter type.
 */
using System;

namespace ValdeTra.Mpp
{
	public class InvalidCustomAutoFilterValueException : Exception
	{
	}

	public class InvalidCustomAutoFilterTypeException : Exception
	{
	}
}
