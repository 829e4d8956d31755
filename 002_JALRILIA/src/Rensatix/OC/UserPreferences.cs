/*
 * A plain data holder for a user's preferences: user name, email, refresh rate, tasks per page and
 * a list of associated users. It has no logic of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlTypes;

namespace Rensatix.OC
{
	/// <summary>
	/// The user preferences.
	/// </summary>
	[Guid("BEE02D9D-9811-430f-BC8C-9D4464F362A3"),ClassInterface(ClassInterfaceType.None)]
	public class UserPreferences : MarshalByRefObject, IUserPreferences
	{
		private string m_strUserName ;
		private string m_strEmail ;
		/// <summary>
		/// The refresh rate is kept as text; no parsing happens here.
		/// </summary>
		private string m_strRefreshRate ;
		private	int	m_nTasksPerPage ;
		private	Rensatix.OC.User[]	m_AssociatesList ;

		public string strUserName
		{
			get
			{
				return m_strUserName ; 
			}
			set
			{
				m_strUserName = value ; 
			}
		}

		public string strEmail
		{
			get
			{
				return m_strEmail ; 
			}
			set
			{
				m_strEmail = value ; 
			}
		}

		public string strRefreshRate
		{
			get
			{
				return m_strRefreshRate ; 
			}
			set
			{
				m_strRefreshRate = value ; 
			}
		}

		public int nTasksPerPage
		{
			get
			{
				return m_nTasksPerPage ; 
			}
			set
			{
				m_nTasksPerPage = value ; 
			}
		}

		/// <summary>
		/// The setter stores the array reference it is given, and the getter returns that same
		/// reference.
		/// </summary>
		public User[] AssociatesList
		{
			get
			{
				return m_AssociatesList ;
			}
			set
			{
				m_AssociatesList = value ;
			}
		}

		public UserPreferences()
		{

		}
	}
}
