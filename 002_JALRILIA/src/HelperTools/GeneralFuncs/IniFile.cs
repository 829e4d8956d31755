using System;
using System.Collections;
using System.IO;
using GeneralFuncs.Exceptions;
using System.Resources;

namespace GeneralFuncs 
{
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class IniReader
	{
		/// <summary>
		/// Hashtable of Keys, where the Keys are the key names
		/// and the values are Hashtables which contain the key's
		/// key/value pairs
		/// </summary>
		private Hashtable Keys = null;

		private Hashtable Values = null;

		public int NumberofKeys;

		/// <summary>
		/// blank constructor
		/// </summary>
		public IniReader( )
		{
			Keys = new Hashtable( );
			Values = new Hashtable( );
		}

		/// <summary>
		/// constructor that loads the stream reader for the ini file
		/// </summary>
		/// <param name="tr">reader for the ini file</param>
		public IniReader( TextReader tr) 
		{
			Keys = new Hashtable( );
			Values = new Hashtable( );
			Parse(tr);
			NumberofKeys = Keys.Count;
		}

		/// <summary>
		/// gets the value associated with the keyname, valuename
		/// </summary>
		/// <param name="Key">section name</param>
		/// <param name="ValueName">value name</param>
		/// <returns>the value</returns>
		public string GetValue(string Key, string ValueName) 
		{
			Hashtable temp;
			temp = (Hashtable)Keys[Key];

			if (temp!=null)	
			{
				if (temp.ContainsKey(ValueName))
					return (string)temp[ValueName];
				else
					throw new ValueDoesntExistException();
			}
			else
				throw new KeyDoesntExistException();
		}

		/// <summary>
		/// gets the value associated with valuename
		/// </summary>
		/// <param name="ValueName">value name</param>
		/// <returns>the value</returns>
		public string GetValue(string ValueName) 
		{
			if (Values.ContainsKey(ValueName))
				return (string)Values[ValueName];
			else
				throw new ValueDoesntExistException();
			
		}

		/// <summary>
		/// returns true if keyname exists
		/// </summary>
		/// <param name="KeyName">section name</param>
		/// <returns>true if the section exists</returns>
		private bool KeyExists(string KeyName) 
		{
			return Keys.Contains(KeyName);
		}

		/// <summary>
		/// returns true if keyname, valuename exists
		/// </summary>
		/// <param name="KeyName">section name</param>
		/// <param name="ValueName">value name</param>
		/// <returns>true if the value exists in the section</returns>
		private bool ValueExists(string KeyName, string ValueName) 
		{
			Hashtable temp;
			temp = (Hashtable)Keys[KeyName];
			
			if (temp != null) 
				return temp.Contains(ValueName);
			else
				throw new KeyDoesntExistException();
		}

		/// <summary>
		/// returns true if valuename exists
		/// </summary>
		/// <param name="ValueName">value name</param>
		/// <returns>true if the value exists</returns>
		private bool ValueExists(string ValueName) 
		{
			return Values.Contains(ValueName);
		}

		/// <summary>
		/// sets value of valuename to value
		/// </summary>
		/// <param name="ValueName">value name</param>
		/// <param name="Value">value</param>
		public void SetValue(string ValueName, string Value) 
		{
			Values[ValueName]=Value;
		}

		/// <summary>
		/// adds an empty key (section) in Ini file
		/// </summary>
		/// <param name="NewKey">section name</param>
		public void AddKey(string NewKey) 
		{
			Hashtable temp = new Hashtable();

			Keys[NewKey] = temp;
		}

		/// <summary>
		/// the parse function
		/// </summary>
		/// <param name="sr">reader for the ini file</param>
		private void Parse(TextReader sr) 
		{
			Hashtable CurrentSection = null;

			string sLine;

			// loop on lines
			while ((sLine = sr.ReadLine()) != null) 
			{
				string sKey, sValue;
				int parserpos, tmppos;
				// parse line start
				// place parserpos to a start position of an actual string
				for (parserpos = 0; 
					sLine.Length > parserpos &&
					Char.IsWhiteSpace(sLine, parserpos); 
					parserpos++) ;
				// if the line is not empty or comment
				if (sLine.Length > parserpos && sLine[parserpos]!=';') 
				{
					// if it's a section (line starts with [)
					if (sLine[parserpos]=='[') 
					{
						// find the section end
						tmppos = sLine.IndexOf(']', parserpos);
						if (tmppos == -1)
							throw new InvalidInputException();
						// if yes, assign the current section
						string sectionName = 
							sLine.Substring
							(parserpos+1, tmppos-parserpos-1).Trim();
						if (!Keys.ContainsKey(sectionName))
							AddKey(sectionName);
						CurrentSection = (Hashtable)Keys[sectionName];
						// find next valid character, starting from ']'
						do
						{
							tmppos++;
						} 
						while (sLine.Length > tmppos && 
							Char.IsWhiteSpace(sLine, tmppos));
						// anything after the section other than a comment is invalid
						if (sLine.Length > tmppos && 
							sLine[tmppos]!=';') 
							throw new InvalidInputException();
					} 
					else // if it's a value
					{
						// tmppos=-1 (no '=' found) -> invalid input format
						tmppos = sLine.IndexOf('=', parserpos);
						if (tmppos == -1)
							throw new InvalidInputException();
						// separate the key
						sKey = sLine.Substring(parserpos, tmppos-parserpos).Trim();
						// if there is a comment in a line, grab only a value part
						parserpos = sLine.IndexOf(';', tmppos+1);// is there a comment?
						if (parserpos !=-1) 
							sValue = sLine.Substring(tmppos+1, parserpos-(tmppos+1)).Trim();
						else
							sValue = sLine.Substring(tmppos+1).Trim();
						// assign the value to a proper hashtable
						if (CurrentSection != null) 
							CurrentSection[sKey] = sValue;
						else
							Values[sKey] = sValue;
					}
				}
			}
		}
	}
}
