using System;
using MGlobalStructsLib;
using System.Runtime.InteropServices;

namespace Rensatix.WFServer
{
	/// <summary>
	/// Name, value and type of a databound tasklist column.
	/// </summary>
	public interface IDataboundInfo
	{
		string strColumnName { get; }
		object objColumnValue { get; }
		int nType { get; }
	}

	/// <summary>
	/// Name, value and type of a databound tasklist column.
	/// </summary>
	[GuidAttribute("143CA93F-5652-4156-8D52-31C578D013AA")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DataboundInfo : MarshalByRefObject, IDataboundInfo
	{
		private string m_strColumnName;
		private object m_objColumnValue;
		private int m_nType;

		public string strColumnName { get { return m_strColumnName; } }
		public object objColumnValue { get { return m_objColumnValue; } }
		/// <summary>
		/// Convert.ToString returns an empty string for a null object, so this text form is never
		/// null even when the column value is unset.
		/// </summary>
		public string strColumnValue { get { return Convert.ToString(m_objColumnValue); } }
		public int nType { get { return m_nType; } }

        /// <summary>
        /// Bare constructor
        /// </summary>
        public DataboundInfo() 
        {
		}
		/// <summary>
		/// Internal, so only this assembly builds one from the native column. The three values are
		/// copied once here and never change afterwards.
		/// </summary>
		internal DataboundInfo(MUDataboundColClass objDBCol)
		{
			m_strColumnName = objDBCol.tbstrColumnName;
			m_objColumnValue = objDBCol.tvrValue;
			m_nType = objDBCol.tnColType;
		}
	}
}
