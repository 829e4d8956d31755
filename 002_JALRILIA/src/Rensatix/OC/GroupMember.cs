/*
 * A plain data holder for one group member, filled by Group.GetGroupMembers with the names, owning
 * group, weight and sequence read from the org chart.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlTypes;

namespace Rensatix.OC
{
	/// <summary>
	/// The member of the group.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None),Guid("8D6EDCF9-9008-4a50-9BDA-3D4730F72B16")]
	public class GroupMember : MarshalByRefObject,IGroupMember
	{
		private	string	m_strMemberName ;
		private	string	m_strGroupName ;
		private string	m_strFullName ;
		/// <summary>
		/// Weight and sequence hold the Int32 values read from the member record, unchanged.
		/// </summary>
		private	int		m_nWeight ;
		private int		m_nSequence ;

		public string strMemberName
		{
			get
			{
				return m_strMemberName ; 
			}
			set
			{
				m_strMemberName = value ; 
			}
		}

		public string strGroupName
		{
			get
			{
				return m_strGroupName ;
			}
			set
			{
				m_strGroupName = value ;
			}
		}

		public string strFullName
		{
			get
			{
				return m_strFullName ;
			}
			set
			{
				m_strFullName = value ;
			}
		}


		public int nWeight
		{
			get
			{
				return m_nWeight ; 
			}
			set
			{
				m_nWeight = value ; 
			}
		}

		public int nSequence
		{
			get
			{
				return m_nSequence ; 
			}
			set
			{
				m_nSequence = value ; 
			}
		}

		/// <summary>
		/// Leaves every field at its default until the loader or a caller assigns it.
		/// </summary>
		public GroupMember() 
		{

		}
	}
}
