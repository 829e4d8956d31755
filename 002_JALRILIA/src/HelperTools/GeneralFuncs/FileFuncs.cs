using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GeneralFuncs
{
	/// <summary>
	/// strFuncs is used to provide all string functionality within the Feeder Assembly.  It is a
	/// useful collection of string functions that make it easier to log operations to
	/// a data file
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class strFuncs
	{

		/// <summary>
		/// ReadStringLength reads the length of a UTF8 string
		/// </summary>
		/// <param name="bReader">BinaryReader object reference</param>
		/// <param name="bUnicode">Flag returned by method to specify whether or not string is Unicode</param>
		/// <returns>Long representing string length</returns>
		private long ReadStringLength( BinaryReader bReader, out bool bUnicode)
		{
			// A byte below 255 is the length itself. 255 escapes to a UInt16, and UInt16 65535
			// escapes to a UInt32.
			bUnicode = false;
			ulong iSize64;
			uint iSize32;
			byte iSize8 = bReader.ReadByte();

			if( iSize8 < 255)
			{
				return iSize8;
			}

			iSize32 = bReader.ReadUInt16();

			// 65534 marks a Unicode string and restarts the length encoding. For example, bytes FF
			// FE FF 05 give Unicode with length 5.
			if( iSize32 == 65534)
			{
				bUnicode = true;
				iSize8 = bReader.ReadByte();
			
				if( iSize8 < 255)
				{
					return iSize8;
				}

				iSize32 = bReader.ReadUInt16();
			}

			if( iSize32 < 65535)
			{
				return iSize32;
			}

			iSize64 = bReader.ReadUInt32();

			return (long) iSize64;
		}


		/// <summary>
		/// ReadCString method to read prefixed String from data output file
		/// </summary>
		/// <param name="bReader">BinaryReader object</param>
		/// <returns>String</returns>
		internal string ReadCString(  BinaryReader bReader)
		{
			string strRead;
			// Four-byte byte-count prefix, as written by WriteUTF8String. A zero prefix returns
			// null, so an empty string comes back as null.
			long iStrLength = bReader.ReadUInt32();

			if( iStrLength <= 0)
			{
				return null;
			}
			else
			{
				byte [] cByte = bReader.ReadBytes( (int) iStrLength);
				Encoding cEncoding = new System.Text.UTF8Encoding( );
				// UTF-8 decodes to at most one char per byte, so this buffer always fits. Remove
				// trims the unused slots.
				char[] cUTFC = new char [iStrLength + 1];
				int iEncodedLength;

				iEncodedLength = cEncoding.GetChars( cByte, 0, (int) iStrLength, cUTFC, 0);

				string strUTF = new string (cUTFC);

				strRead = strUTF.Remove( iEncodedLength, strUTF.Length - iEncodedLength);
				
				
				return strRead;
			}
		}

		/// <summary>
		/// ReadNonUTF8CString is used to read non UTF-8 strings such as those written by the LiaisonRTE output classes.
		/// </summary>
		/// <param name="bReader">BinaryReader object</param>
		/// <returns>String</returns>
		internal string ReadNonUTF8CString(  BinaryReader bReader)
		{
			bool bUnicode = false;
			string strRead;
			long iStrLength = ReadStringLength( bReader, out bUnicode);

			if( iStrLength <= 0)
			{
				return null;
			}
			else
			{
				if( bUnicode)
				{
					// The length counts characters, and UTF-16 uses two bytes per character.
					byte [] cByte = bReader.ReadBytes( (int) iStrLength * 2);
					Encoding cEncoding = new System.Text.UnicodeEncoding( );
					char[] cUTFC = new char [iStrLength + 1];
					int iEncodedLength;

					iEncodedLength = cEncoding.GetChars( cByte, 0, (int) iStrLength * 2, cUTFC, 0);

					string strUTF = new string (cUTFC);

					strRead = strUTF.Remove( iEncodedLength, strUTF.Length - iEncodedLength);

				}
				else
				{
					// The count is in characters decoded with the reader's own encoding, not in
					// bytes.
					char[] cData = bReader.ReadChars( (int) iStrLength);
					
					strRead = new string (cData);
				}


				return strRead;
			}
		}
		/// <summary>
		/// WriteUTF8String 
		/// </summary>
		/// <param name="strData">Data to write to output file</param>
		/// <param name="bWriter">BinaryWriter object</param>
		internal void WriteUTF8String(  string strData, BinaryWriter bWriter)
		{
			// write the string data, something like:
			// 4 bytes:				ulLength
			//	ulLength bytes:		content


			Encoding Encoding8 = new UTF8Encoding();

			byte [] data = Encoding8.GetBytes( strData);

			// Writes the UTF-8 byte count, not the character count. For example, "é" writes 2.
			bWriter.Write( data.Length);
			bWriter.Write( data);
		}
	}
}
