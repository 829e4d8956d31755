using System;

namespace GeneralFuncs
{
	/// <summary>
	/// stringTokenizer members are used, for example, to break up a string of file paths separated by semi colons.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class stringTokenizer
	{
		// Members
		string m_strBase;	// base string to be tokenized
		string m_strDelim;	// delimiter
		int m_iCurrentPos;	// position in base string of last token found

		/// <summary>
		/// Constructor defines base string and delimiter
		/// </summary>
		/// <param name="strBase">Base string to tokenize</param>
		/// <param name="strDelim">Delimiter</param>
		public stringTokenizer( string strBase, string strDelim)
		{
			m_strBase = strBase;
			m_strDelim = strDelim;
			m_iCurrentPos = 0;

		}

		public string NextToken()
		{
			string strToken;
			int iDelimPos = m_strBase.IndexOf( m_strDelim, m_iCurrentPos);

			if( iDelimPos == -1)
			{
				// The position is not advanced here, so later calls return this last token again.
				strToken = m_strBase.Substring( m_iCurrentPos);

				return strToken;
			}
			else
			{
				strToken = m_strBase.Substring( m_iCurrentPos, iDelimPos - m_iCurrentPos);

				// Skips one character only, so a longer delimiter leaves its remaining characters
				// at the start of the next token.
				m_iCurrentPos = iDelimPos + 1;

				return strToken;
			}
		}

		public bool HasMoreToken()
		{
			// Returns false while the final token is still unread.
			int iDelimPos = m_strBase.IndexOf( m_strDelim, m_iCurrentPos);

			if( iDelimPos == -1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public int NumberofToken()
		{
			int iDelimPos = 0;
			int iCurrentPos = 0;

			int iAccume = 0;

			for(;;)
			{
				iDelimPos = m_strBase.IndexOf( m_strDelim, iCurrentPos);

				if( iDelimPos == -1)
				{
					break;
				}

				iAccume++;
				iCurrentPos = iDelimPos + 1;
			}

			
			// Counts from the start regardless of position. "a;b;" gives 3, including the empty
			// last token.
			return iAccume + 1;	// one token more than there are delimiters
		}
	}
}
