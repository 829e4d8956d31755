using System;

namespace GeneralFuncs.Exceptions
{
	/// <summary>
	/// when the Ini file input is invalid
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class InvalidInputException : Exception
	{
		/// <summary>
		/// Carries no message or inner exception, so callers can tell the cases apart only by
		/// exception type.
		/// </summary>
		public InvalidInputException()
		{

		}
	}
	/// <summary>
	/// when a value doesnt exist in the current section
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class ValueDoesntExistException : Exception
	{
		public ValueDoesntExistException()
		{

		}
	}
	/// <summary>
	/// when a key doesnt exist
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class KeyDoesntExistException : Exception
	{
		public KeyDoesntExistException()
		{

		}
	}
}
