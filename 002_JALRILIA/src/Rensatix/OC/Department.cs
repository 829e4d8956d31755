/*
 * Wraps queries against the ULTOCLib org chart COM component for one department, identified by its
 * name and ID. Each query method creates its own OrgChartClass instance, makes one call that
 * returns a byte array, and parses it sequentially with a BinaryReader and strFuncs.ReadCString.
 * Records whose type code is 16 or 32 are filtered out, and the remaining records are compacted
 * into a result array. The COM object is released in a finally block. A COMException with code
 * -2147467259 is replaced by the "Error2" resource text, and any other COMException is rethrown
 * with code -1 and its message. Setting the name resolves the ID only when no ID is held yet.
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
	/// The department for Organizational Chart.
	/// </summary>
	[Guid("6C633857-D264-486f-9F7C-EBB27660AD65"),ClassInterface(ClassInterfaceType.None)]
	public class Department : MarshalByRefObject, IDepartment
	{
		/// <summary>
		/// Department name, set directly or through the strDepartmentName setter.
		/// </summary>
		private string	m_strDepartmentName ;
		/// <summary>
		/// Department ID; null until it is assigned or resolved from the name.
		/// </summary>
		private string	m_strDepartmentID ;

		public string strDepartmentName
		{
			get
			{
				return m_strDepartmentName ;
			}
			// Stores the name, then looks up the ID by name only while no ID is held. A caller
			// that sets the ID before the name skips the COM round trip. Setting the name first
			// fills the ID from the org chart.
			set
			{
				m_strDepartmentName = value ;
				if ((m_strDepartmentID != null)) return;
				// A fresh COM object is created for the lookup and released right after the call.
				ULTOCLib.OrgChart newObj =new ULTOCLib.OrgChartClass() ;
				((ULTOCLib.IOrgChart)newObj).GetDepartmentID(0, 0u, m_strDepartmentName, ref m_strDepartmentID ) ;
				if (Marshal.IsComObject(newObj)) Marshal.ReleaseComObject(newObj) ;

			}
		}

		public string strDepartmentID
		{
			get
			{
				return m_strDepartmentID ;
			}
			set
			{
				m_strDepartmentID = value ;
			}
		}

		/// <summary>
		/// Both fields start null, so the first name assignment triggers an ID lookup.
		/// </summary>
		public Department()
		{
			m_strDepartmentID = null ;
			m_strDepartmentName = null ; 
		}


		/// <summary>
		/// Gets the sub-departments.
		/// </summary>
		public bool GetSubDepartments(out Department[] subDepts)
		{
			// Lists the sub-departments of m_strDepartmentID. Each record holds two Int16 version
			// fields, the name, the ID, the parent name and an Int32 flag.
			Tracer.Trace ( this , "Start...") ;
            object objArr = null;
			ULTOCLib.OrgChart newObj = null ;
			try
			{
				newObj =new ULTOCLib.OrgChartClass() ;
				((ULTOCLib.IOrgChart)newObj).GetDepartments (0, 0u, m_strDepartmentID, ref objArr) ;
				// If the call returns null, the MemoryStream constructor throws, and the general
				// catch rethrows the error as a plain Exception.
				byte[] dataArr	= (byte[])objArr ;
				MemoryStream ms ;
				ms				= new MemoryStream(dataArr) ;
				BinaryReader br	= new BinaryReader(ms) ;
				strFuncs strf	= new strFuncs() ;
				// The leading UInt32 is the record count, and the result array is sized to it
				// exactly.
				uint count		= br.ReadUInt32() ;
				subDepts		= new Department[count] ;
				uint i;
				for (i=0; i<count; i++)
				{
					Department newDep = new Department() ;
					// Every field must be read in order, even when unused, because the reader is
					// positioned by what was already consumed.
					br.ReadInt16() ;	//Major Version
					br.ReadInt16() ;	//Minor version
					// newDep has no ID yet, so this assignment goes through the setter and calls
					// GetDepartmentID once per record.
					newDep.strDepartmentName  = strf.ReadCString(br) ;
					if (newDep.strDepartmentName != null)
					{
						// The trimmed name is set again. Another lookup runs only if the previous
						// lookup left the ID null.
						newDep.strDepartmentName = newDep.strDepartmentName.Trim() ;
					}
					// The ID read from the record overwrites whatever the name lookups stored.
					newDep.strDepartmentID =strf.ReadCString(br)  ;	
					//strFatherDepartment
					strf.ReadCString(br) ;
					//nIsDepartment
					br.ReadInt32() ;
					subDepts[i] = newDep ;
				}
				Tracer.Trace ( this , "Return... True") ;
				return true ;
			}
			catch(COMException ex)
			{
				subDepts = null ;
				// This specific COM error is turned into the localized "Error2" message, and every
				// other COM error keeps its message. Both are rethrown with error code -1.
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
				subDepts = null ;
				// Only the message survives; the original exception type and stack are dropped.
				throw new Exception(ex.Message) ;
			}
			finally
			{
				// Runs on success and on failure, so each created COM object is released once.
				if (newObj != null)
					if (Marshal.IsComObject(newObj)) Marshal.ReleaseComObject(newObj) ;
			}
		}


		/// <summary>
		/// Gets the department managers.
		/// </summary>
		[Obsolete("Use GetDepartmentManagers() method.")]
		public bool GetDepartmentMenagers(out User[] Users)
		{
			// Forwards to GetDepartmentManagers unchanged.
			return GetDepartmentManagers(out Users) ;
		}

		public bool GetDepartmentManagers(out User[] Users)
		{
			// Reads the people returned by GetPersonBelow for this department ID with -1 as the
			// third argument. Each record holds two version fields, the user name, full name, user
			// ID, job function and person type.
			Tracer.Trace ( this , "Start...") ;
			object objArr = null;
			string strDeptName = null;
			ULTOCLib.OrgChart objOrgChart = null ;
			try
			{
				objOrgChart =new ULTOCLib.OrgChartClass() ;
				((ULTOCLib.IOrgChart)objOrgChart).GetPersonBelow (0, 0u, -1, m_strDepartmentID, ref objArr) ;
				byte[] dataArr	= (byte[])objArr ;
				MemoryStream ms ;
				ms				= new MemoryStream(dataArr) ;
				BinaryReader br	= new BinaryReader(ms) ;
				strFuncs strf	= new strFuncs() ;
				uint nCount		= br.ReadUInt32() ;
				// Indexed by record position, so skipped records leave null slots that the
				// compaction loop removes.
				User[] objTempUsers = new User[nCount] ;
				int nValidCount = 0;
				uint i;

				for (i=0; i<nCount; i++)
				{
					br.ReadInt16() ;	//Major Version
					br.ReadInt16() ;	//Minor version
					User newUser = new User() ;

					//user name
					newUser.strUserName  = strf.ReadCString(br) ;
					if (newUser.strUserName != null)
						newUser.strUserName = newUser.strUserName.Trim() ;
					//user full name
					newUser.strUserFullName  = strf.ReadCString(br) ;
					if (newUser.strUserFullName != null)
						newUser.strUserFullName = newUser.strUserFullName.Trim() ;
					//user id
					newUser.nUserID = br.ReadInt32() ;
					//job function (position)
					newUser.strJobFunction  = strf.ReadCString(br) ;
					if (newUser.strJobFunction != null)
						newUser.strJobFunction = newUser.strJobFunction.Trim() ;
					int nPersonType =br.ReadInt32() ;
					// Types 16 and 32 are dropped. Every other person costs one extra COM call to
					// fetch the department name.
					switch (nPersonType) 
					{	
						case 16 :
							break ;
						case 32 :
							break ;
						default	:
							//department name
							((ULTOCLib.IOrgChart)objOrgChart).GetPersonDepartment(0, 0u, newUser.nUserID, ref strDeptName) ;
							newUser.strDepartmentName = strDeptName ;
							objTempUsers[i] = newUser ;
							nValidCount++ ;							
							break;
					}
				}
				// Compaction keeps record order. Example: types 16, 0, 32 and 5 give a temp array
				// of [null, u1, null, u3], a count of 2, and Users = [u1, u3].
				Users = new User[nValidCount];
				int k = 0;
				for(int j=0;j<objTempUsers.Length;j++)
				{
					if(objTempUsers[j] != null) 
					{
						Users.SetValue(objTempUsers[j], k);
						k++;
					}
				}
			}
			catch(COMException ex)
			{
				Users = null ;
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
				Users = null ;
				throw new Exception(ex.Message) ;
			}
			finally
			{
				if (objOrgChart != null)
					if (Marshal.IsComObject(objOrgChart)) Marshal.ReleaseComObject(objOrgChart) ;
			}
			// Reached only when no exception was thrown, after the finally block has released the
			// COM object.
			Tracer.Trace ( this , "Return... True") ;
			return true ;
		}


		/// <summary>
		/// Gets the Department members.
		/// </summary>
		public bool GetDepartmentMembers(out User[] UserList )
		{

			// Returns false without querying when the name is null or empty, and also when
			// GetDepartmentMembers2 returns null.
			Tracer.Trace ( this , "Start...") ;
			object objArr = null;
            string exStr;
			ULTOCLib.OrgChart newObj = null ;

			try
			{
				// The non-short-circuit | evaluates both sides, which is harmless because string
				// == accepts null.
				if (strDepartmentName == null | strDepartmentName == "")
				{
					UserList = null ;
					Tracer.Trace ( this , "Return... False") ;
					return false ;
				}
				newObj =new ULTOCLib.OrgChartClass() ;
				((ULTOCLib.IOrgChart)newObj).GetDepartmentMembers2 (0, 0u, m_strDepartmentName, ref objArr);
				if ((objArr == null)) 
				{
					UserList = null ;
					Tracer.Trace ( this , "Return... False") ;
					return false ;
				}
				byte[] dataArr	= (byte[])objArr ;
				MemoryStream ms ;
				ms				= new MemoryStream(dataArr) ;
				BinaryReader br	= new BinaryReader(ms) ;
				strFuncs strf	= new strFuncs() ;
				uint nCount		= br.ReadUInt32() ;
				User[] objTempUserList = new User[nCount] ;
				int nValidCount = 0;
				uint i;
				for (i=0; i<nCount; i++)
				{
					// This record layout differs from the other methods. It holds the department
					// name, user name, position, full name, description, an Int32 position, user
					// ID, type, an Int32 inactive flag and a bool. All fields are read before the
					// type check so that skipped records still keep the reader aligned.
					br.ReadInt16() ;	//Major Version
					br.ReadInt16() ;	//Minor version
					User newUser = new User() ;
					
					//departemnt name
					newUser.strDepartmentName  = strf.ReadCString(br) ;
					if (newUser.strDepartmentName != null)
						newUser.strDepartmentName = newUser.strDepartmentName.Trim() ;
					//user name
					newUser.strUserName  = strf.ReadCString(br) ;
					if (newUser.strUserName != null)
						newUser.strUserName = newUser.strUserName.Trim() ;
					//position name
					newUser.strJobFunction  = strf.ReadCString(br) ;
					if (newUser.strJobFunction != null)
						newUser.strJobFunction = newUser.strJobFunction.Trim() ;
					//user full name
					newUser.strUserFullName  = strf.ReadCString(br) ;
					if (newUser.strUserFullName != null)
						newUser.strUserFullName = newUser.strUserFullName.Trim() ;
					//description
					strf.ReadCString(br) ;
					//dwPosition
					br.ReadInt32() ;
					//user id
					newUser.nUserID = br.ReadInt32() ;
					int nType	= br.ReadInt32() ;
					//nInactive
					br.ReadInt32() ;
					//bGroupManager
					br.ReadBoolean() ;
					switch (nType) 
					{
						case 16 :
							// continue leaves the slot null; it is dropped during compaction.
							continue;
						case 32 :
							continue;
						default	:
							objTempUserList[i] = newUser ;
							nValidCount++ ;
							break;
					}
				}
				// Copies the non-null entries in order into an array of exactly nValidCount
				// elements.
				UserList = new User[nValidCount];
				int k = 0;
				for(int j=0;j<objTempUserList.Length;j++)
				{
					if(objTempUserList[j] != null) 
					{
						UserList.SetValue(objTempUserList[j], k);
						k++;
					}
				}
				Tracer.Trace ( this , "Return... True") ;
				return true ;
			}
			catch(COMException ex)
			{
                UserList = null;
                if (ex.ErrorCode == -2147467259)
                {
                    exStr = Resources.GetString("Error2");
                    throw new COMException(exStr, -1);
                }
                throw new COMException(ex.Message, -1);
			}
			catch(Exception ex)
			{
				UserList = null ;
				throw new Exception(ex.Message) ;
			}
			finally
			{
				if (newObj != null)
					if (Marshal.IsComObject(newObj)) Marshal.ReleaseComObject(newObj) ;
			}
		}


		/// <summary>
		/// Gets the Department member names.
		/// </summary>
		public bool GetDepartmentMemberNames(out string[] UserNamesList)
		{
			// Builds a de-duplicated list of member user names from GetDepartmentMembers. Its
			// false result is signalled here only through a null UserList.
			Tracer.Trace ( this , "Start...") ;
            UserNamesList = null;
            try
            {
                Rensatix.OC.User[] UserList;
                this.GetDepartmentMembers(out UserList);
                if (UserList != null)
                {
                    // The Hashtable tracks names already added while the ArrayList keeps
                    // first-seen order. Example: "a", "b", "a", "" gives ["a", "b"]. Matching is
                    // case-sensitive.
                    System.Collections.ArrayList namesList = new System.Collections.ArrayList();
                    System.Collections.Hashtable ht = new System.Collections.Hashtable();
                    for (int j = 0; j < UserList.Length; j++)
                    {
                        if (UserList[j] != null)
                        {
                            string currUserName = UserList[j].strUserName;
                            if ((currUserName != null) && (currUserName != string.Empty))
                            {
                                if (!ht.Contains(currUserName))
                                {
                                    namesList.Add(currUserName);
                                    ht.Add(currUserName, currUserName);
                                }
                            }
                        }
                    }
                    // ToArray with typeof(string) yields a string[], so the cast succeeds.
                    UserNamesList = (string[])namesList.ToArray(typeof(string));
                }
                else
                {
                    Tracer.Trace(this, "Return... False");
                    return false;
                }
            }
            catch (COMException comException)
            {
                UserNamesList = null;
                if (comException.ErrorCode == -2147467259)
                {
                    System.String resString = Resources.GetString("Error2");
                    throw new COMException(resString, -1);
                }
                else
                {
                    throw new COMException(comException.Message, -1);
                }
            }
            catch (Exception exp)
            {
                UserNamesList = null;
                throw new Exception(exp.Message);
            }
            Tracer.Trace(this, "Return... True");
            return true;
		}


		/// <summary>
		/// Gets the Department job function groups.
		/// </summary>
		public bool GetDepartmentJobFunctionGroups(out System.String[] strDeptJobFnGpsArr)
		{
			// Collects the job functions of records with type 16 for this department.
			Tracer.Trace ( this , "Start...") ;
			object objArr = null;
			ULTOCLib.OrgChart objOrgChart = null ;
			try
			{
				objOrgChart =new ULTOCLib.OrgChartClass();
				// If the ID is null or empty, it is resolved from the name and written straight
				// into the field, bypassing the property setter.
				if (this.strDepartmentID == null || this.strDepartmentID == "") ((ULTOCLib.IOrgChart)objOrgChart).GetDepartmentID(0, 0u, this.strDepartmentName, ref this.m_strDepartmentID);
				((ULTOCLib.IOrgChart)objOrgChart).GetDepartmentMembers (0, 0u, this.m_strDepartmentID, ref objArr);
				byte[] dataArr	= (byte[])objArr ;
				MemoryStream ms ;
				ms				= new MemoryStream(dataArr) ;
				BinaryReader br	= new BinaryReader(ms) ;
				strFuncs strf	= new strFuncs() ;
				uint nCount		= br.ReadUInt32();
				string[] tempListArr	= new String[nCount] ;
				int nValidCount = 0;
				for (uint i=0; i<nCount; i++)
				{
					br.ReadInt16() ;	//Major Version
					br.ReadInt16() ;	//Minor version
					int nType = 0;
					User newUser = new User() ;
			
					//user name
					newUser.strUserName  = strf.ReadCString(br) ;
					if (newUser.strUserName != null)
						newUser.strUserName = newUser.strUserName.Trim() ;
					//user full name
					newUser.strUserFullName  = strf.ReadCString(br) ;
					if (newUser.strUserFullName != null)
						newUser.strUserFullName = newUser.strUserFullName.Trim() ;
					//user id
					newUser.nUserID = br.ReadInt32() ;
					//job function (position)
					newUser.strJobFunction  = strf.ReadCString(br) ;
					if (newUser.strJobFunction != null)
						newUser.strJobFunction = newUser.strJobFunction.Trim() ;
					//get type
					nType = br.ReadInt32() ;
					switch (nType) 
					{	
						case 16 :
							// Only non-null job functions are counted. A null value stays null in
							// tempListArr, so the compaction loop skips it and the count still
							// matches.
							if (newUser.strJobFunction != null)
								nValidCount++ ;
							tempListArr[i] = newUser.strJobFunction ;
							break ;
						default	:
							break;
					}
					
				}
				strDeptJobFnGpsArr = new String[nValidCount];
				int k=0;
				// Duplicates are kept: two type-16 records with the same job function both appear
				// in the result.
				for(int a=0; a < nCount; a++)
				{
					if(tempListArr[a] != null) 
					{
						strDeptJobFnGpsArr.SetValue(tempListArr[a], k);
						k++;
					}
					
				}
				Tracer.Trace ( this , "Return... True") ;
				return true ;
			}
			catch(COMException ex)
			{
				strDeptJobFnGpsArr = null ;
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
				strDeptJobFnGpsArr = null ;
				throw new Exception(ex.Message) ;
			}
			finally
			{
				if (objOrgChart != null)
					if (Marshal.IsComObject(objOrgChart)) Marshal.ReleaseComObject(objOrgChart) ;
			}
		}
	}
}
