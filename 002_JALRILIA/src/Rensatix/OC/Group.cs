/*
 * Represents an org chart group and loads its members on demand. Reading GroupMembers while no
 * array is held queries GetAllGroupPersonsWithWeights by group name and parses one GroupMember per
 * record. Each record holds two version fields, the member name, full name, two unused Int32
 * fields, the weight and the sequence. IsMemberOfGroup matches a user name against each member's
 * name or full name and treats the mapped "not available" COM error as not a member.
 */
using System;
using System.IO ;
using System.Runtime.InteropServices;
using System.Data.SqlTypes;
using ULTOCLib;
using GeneralFuncs;

namespace Rensatix.OC
{
	/// <summary>
	/// The group.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None),Guid("95B76348-1D68-42e2-A488-03FBE053CCE8")]
	public class Group : MarshalByRefObject, IGroup
	{
		private	string		m_strGroupName ;
		private	string		m_strGroupProfile ;
		private	int			m_nJobId ;
		/// <summary>
		/// A null value means members were never loaded or the group was empty, so every read of an
		/// empty group queries again.
		/// </summary>
		private	GroupMember[] 	m_GroupMembers ; 
  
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

		public string strGroupProfile
		{
			get
			{
				return m_strGroupProfile ;
			}
			set
			{
				m_strGroupProfile = value ;
			}
		}

		public int nJobId
		{
			get
			{
				return m_nJobId ;
			}
			set
			{
				m_nJobId = value ;
			}
		}

		public GroupMember[]	GroupMembers
		{
			get
			{
				// The return value of GetGroupMembers is ignored. With zero members the field
				// stays null, and null is returned.
				if (m_GroupMembers == null)
				{
					GetGroupMembers() ;
				}
				return m_GroupMembers ;
			}
			set
			{
				m_GroupMembers = value ; 
			}
		}

		public Group()
		{
			
		}


		public bool IsMemberOfGroup(string strUserName) 
		{
			Tracer.Trace ( this , "Start...") ;
			try
			{
				// The property is read twice. When the first read loads members, the foreach
				// reuses the cached array. When it returns null, the loop is skipped.
				if ( GroupMembers != null )
					foreach ( GroupMember gm in GroupMembers )
						if ( gm.strMemberName == strUserName || gm.strFullName == strUserName )
						{
							Tracer.Trace ( this , "Return... True") ;
							return true ;
						}
				Tracer.Trace ( this , "Return... False") ;
				return false ;
			}
			catch (COMException ex)
			{
				// The message is compared as well, because GetGroupMembers rethrows with code -1
				// and the "Error2" text. A mapped failure from the lazy load therefore yields
				// false instead of an exception.
				if (ex.ErrorCode == -2147467259 || ex.Message == Resources.GetString("Error2")) 
				{
					Tracer.Trace ( this , "Return... False") ;
					return false;;
				}
				else
				{
					throw new COMException(ex.Message, -1) ;
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message) ;
			}
		}


		internal bool GetGroupMembers()
		{
			Tracer.Trace ( this , "Start...") ;
			ULTOCLib.OrgChart newObj = null ;
			object objArr = null;
			try
			{
				newObj =new ULTOCLib.OrgChartClass() ;
				// The inner catch maps errors from the call itself. The outer catch then sees code
				// -1 and rethrows with the same message.
				try
				{
					((ULTOCLib.IOrgChart)newObj).GetAllGroupPersonsWithWeights(0, 0u, m_strGroupName, ref objArr) ;
				}
				catch(COMException ex)
				{
					if (ex.ErrorCode == -2147467259) 
					{
						string exStr = Resources.GetString("Error2") ;
						throw new COMException(exStr,-1) ;
					}
					else
					{
						throw new COMException(ex.Message, -1) ;
					}
				}
				byte[] dataArr	= (byte[])objArr ;
				MemoryStream ms ;
				ms				= new MemoryStream(dataArr) ;
				BinaryReader br	= new BinaryReader(ms) ;
				strFuncs strf	= new strFuncs() ;
				uint nMembersCount = br.ReadUInt32() ;
				// A count of zero clears the array and returns false.
				if (nMembersCount > 0)
				{
					m_GroupMembers = new GroupMember[nMembersCount] ;
					for (uint i=0; i<nMembersCount; i++)
					{
						br.ReadInt16() ;	//Major Version
						br.ReadInt16() ;	//Minor version
						GroupMember newMember = new GroupMember() ;
						newMember.strMemberName =strf.ReadCString(br)  ;					
						newMember.strFullName =strf.ReadCString(br)  ;
						// Each member records the name of the group it was loaded for.
						newMember.strGroupName = m_strGroupName ;
						//dwPosition
						br.ReadInt32() ;
						//nInactive
						br.ReadInt32() ;
						newMember.nWeight = br.ReadInt32() ;
						newMember.nSequence =br.ReadInt32() ;
						m_GroupMembers[i] = newMember ;
						
					}
					Tracer.Trace ( this , "Return... True") ;
					return true ;
				}
				else
				{
					m_GroupMembers = null ;
					Tracer.Trace ( this , "Return... False") ;
					return false ;
				}
			}
			catch(COMException ex)
			{
				m_GroupMembers = null ;
				if (ex.ErrorCode == -2147467259) 
				{
					string exStr = Resources.GetString("Error2") ;
					throw new COMException(exStr,-1) ;
				}
				else
				{
					throw new COMException(ex.Message, -1) ;
				}
			}
			catch(Exception ex)
			{
				// On any other failure the cache is cleared, so the next GroupMembers read retries
				// the query.
				m_GroupMembers = null ;
				throw new Exception(ex.Message) ;
			}
			finally
			{
				if (newObj != null)
					if (Marshal.IsComObject(newObj)) Marshal.ReleaseComObject(newObj) ;
			}
		}
	}
}
