/*
 * Wraps one user of an org-chart COM component as a remotable object that holds the user's name,
 * ID, department and job function, and queries the component for related data. Most methods follow
 * the same sequence: trace the start, create a fresh OrgChartClass (or a security or workflow COM
 * object), call it with the stored m_strUserName, copy or parse the result, release the COM object
 * and return true. GetViewList, GetUserPrefs and the subordinate methods decode byte arrays with
 * BinaryReader. Where a buffer can have two layouts, a leading pair of shorts picks the layout,
 * and SetUserPrefs writes that same pair back. The user name must be set before most calls;
 * GetDepartment, GetSubOrdinates and GetOCSubOrdinates also look up nUserID by name when it is
 * still zero and store the result.
 */
namespace Rensatix.OC
{
	/// <summary>
	/// User class. 
	/// </summary>
	/// <remarks>Holds information about a user.</remarks>
	/// <example>How to open a User object
		/// <code>
		/// User InitiateUser;
		/// InitiateUser = new User();
		/// </code>
	/// </example>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("17DFA3A5-C962-4859-9988-9672FB3DC07A")]
	public class User: System.MarshalByRefObject, IUser
	{
		/// <summary>
		/// Stores the user's name;
		/// </summary>
		private string	m_strUserName;

		/// <summary>
		/// Stores the user's full name;
		/// </summary>
		private string	m_strUserFullName;

		/// <summary>
		/// Stores the user's job function;
		/// </summary>
		private string	m_strJobFunction;
		/// <summary>
		/// Stores the user's ID(from People List);
		/// </summary>
		private int		m_nUserID;
		/// <summary>
		/// Stores a user's department name;
		/// </summary>
		private string	m_strDepartmentName;

		/// <summary>
		/// Stores if the user is a Job Function Group(JFG);
		/// </summary>
		private bool	m_bJFG;

		#region Properties
		/// <summary>
		/// Gets or Sets the user's name.
		/// </summary>
		/// <returns>user's name.
		/// <value> The user's name.
		/// <code>string Value = Useracount.strUserName;</code>
		/// </returns>
		public string strUserName
		{
			get{return m_strUserName;}
			set{ m_strUserName = value;}
		}

		
		/// <summary>
		/// Gets or Sets the user's full name.
		/// </summary>
		/// <returns>user's full name.
		/// <value> The user's full name.
		/// <code>string Value = Useracount.strUserFullName;</code>
		/// </returns>
		public string strUserFullName
		{
			get{return m_strUserFullName;}
			set{m_strUserFullName = value;}
		}

		
		/// <summary>
		/// Gets or Sets the user's job function.
		/// </summary>
		/// <returns>user's job function.
		/// <value> The user's job function.
		/// <code>string Value = Useracount.strJobFunction;</code>
		/// </returns>
		public string strJobFunction
		{
			get{return m_strJobFunction;}
			set{m_strJobFunction = value;}
		}

		
		/// <summary>
		/// Gets or Sets the user's ID.
		/// </summary>
		/// <returns>user's ID.
		/// <value> The user's ID(From People list).
		/// <code>int Value = Useracount.nUserID;</code>
		/// </returns>
		public int nUserID
		{
			get{return m_nUserID;}
			// The setter is also used inside the class to store an ID that has just been looked
			// up, so that later calls can skip the lookup.
			set{m_nUserID = value;}
		}

		
		/// <summary>
		/// Gets or Sets the user's department name.
		/// </summary>
		/// <returns>user's department name.
		/// <value> The user's department name.
		/// <code>string Value = Useracount.strDepartmentName;</code>
		/// </returns>
		public string strDepartmentName
		{
			get{return m_strDepartmentName;}
			set{m_strDepartmentName = value;}
		}
		#endregion
			
		/// <summary>
		/// Initialize the fields of the User to default values.
		/// </summary>
		/// <remarks>Sets the user person's ID to 0.
		/// </remarks>
		public User()
		{

			// Zero means the ID has not been looked up yet; GetDepartment, GetSubOrdinates and
			// GetOCSubOrdinates test for zero and then fetch the ID with GetPersonID.
			m_nUserID = 0;
			// The flag is set to true only on the User objects built by GetOCSubOrdinates; any
			// other User keeps false, and IsJFG returns it unchanged.
			m_bJFG = false;
		}
			
		/// <summary>
		/// Indicates that the user is a Job Function Group(JFG).
		/// </summary>
		/// <remarks>used to check if the user is a Job Function Group(JFG).
		/// </remarks>
		/// <returns>True or False.
		/// <value> A Boolean value. true or false.
		/// <code>if (Useraccount.IsJFG() == true) </code>
		/// </returns>
		public bool IsJFG()
		{
			return m_bJFG;
		}

		/// <summary>
		/// Retrieves information on views associated with the current user.
		/// </summary>
		/// <remarks>Retrieves views associated with the current user. You must have created a User object before calling IUser.GetViewList.
		/// </remarks>
		/// <param name="listOfViews">List of views created for the user.</param>
		/// <returns>True</returns>
		public bool GetViewList( out string[] listOfViews)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChartClass cOrgChart		= new ULTOCLib.OrgChartClass();

				System.Int16		nDataType		= 0;
				System.Object		Data			= null;

				// The COM call fills Data with the user's client views, and the casts below expect
				// a byte array; a null or differently typed Data makes the parse fail, and the
				// generic catch then takes the fallback.
				cOrgChart.GetClientViews(
					0,
					0,
					m_strUserName,
					ref nDataType,
					ref Data);
				// record and BinSearch refer to the same array, but each gets its own MemoryStream
				// and BinaryReader. BinRecordReader consumes the header, while BinReader still
				// starts at byte zero for the layout that has no header.
				System.Byte[]	record					= (System.Byte[])(Data);
				System.Byte[]	BinSearch				= (System.Byte[])(Data);
				System.IO.MemoryStream		sysMemoryStream			= new System.IO.MemoryStream(BinSearch);
				System.IO.BinaryReader		BinReader				= new System.IO.BinaryReader(sysMemoryStream);
				System.IO.MemoryStream		sysMemoryStream1			= new System.IO.MemoryStream(record);
				System.IO.BinaryReader		BinRecordReader				= new System.IO.BinaryReader(sysMemoryStream1);
				GeneralFuncs.strFuncs	objGenFuncs				= new GeneralFuncs.strFuncs();
				
				// The first two shorts are read as a major and minor version. Only 5 and 3 select
				// the versioned layout; any other pair means the data has no header and is read
				// again from offset zero by BinReader.
				System.Int16	nMajor = BinRecordReader.ReadInt16();
				System.Int16	nMinor = BinRecordReader.ReadInt16();
				
				if ((nMajor == 5 && nMinor == 3))
				{
					// An unsigned 32-bit count gives the number of view records. Only the first C
					// string of each record is kept, as the view name. Records carry no length
					// prefix, so every field must be consumed in exactly this order, or all later
					// views come out misaligned.
					System.UInt32 n = BinRecordReader.ReadUInt32();
					
					listOfViews=new string[n];
					for( int i=0; i < n; i++)
					{
						// Each versioned record begins with two shorts and an int, and the view
						// name follows.
						BinRecordReader.ReadInt16();
						BinRecordReader.ReadInt16();
						BinRecordReader.ReadInt32();
						listOfViews[i] = objGenFuncs.ReadCString(BinRecordReader);
						objGenFuncs.ReadCString(BinRecordReader);
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						objGenFuncs.ReadCString(BinRecordReader);
						objGenFuncs.ReadCString(BinRecordReader);
						objGenFuncs.ReadCString(BinRecordReader);
						objGenFuncs.ReadCString(BinRecordReader);
						objGenFuncs.ReadCString(BinRecordReader);
						// These three counts size the nested sub-lists that follow the fixed
						// fields. They are read in the order manual, task list, reports, but the
						// sub-lists appear in the data as reports first, then task lists, then
						// manual entries.
						int nManualCount = BinRecordReader.ReadInt32();
						int nTSListCount = BinRecordReader.ReadInt32();
						int nReportsCount = BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadDouble();
						BinRecordReader.ReadDouble();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						BinRecordReader.ReadInt32();
						// Each report entry holds two shorts, two C strings and an int; it is read
						// only to move the stream to the next record.
						for (int j = 0; j < nReportsCount; j++) 
						{
							BinRecordReader.ReadInt16();
							BinRecordReader.ReadInt16();
							objGenFuncs.ReadCString(BinRecordReader);
							objGenFuncs.ReadCString(BinRecordReader);
							BinRecordReader.ReadInt32();
						}
						// Each task-list entry holds two shorts, a C string, an int, a byte and
						// two ints.
						for (int j = 0; j < nTSListCount; j++) 
						{
							BinRecordReader.ReadInt16();
							BinRecordReader.ReadInt16();
							objGenFuncs.ReadCString(BinRecordReader);
							BinRecordReader.ReadInt32();
							BinRecordReader.ReadByte();
							BinRecordReader.ReadInt32();
							BinRecordReader.ReadInt32();
						}
						// Each manual entry holds two shorts, a C string and two ints.
						for (int j = 0; j < nManualCount; j++) 
						{
							BinRecordReader.ReadInt16();
							BinRecordReader.ReadInt16();
							objGenFuncs.ReadCString(BinRecordReader);
							BinRecordReader.ReadInt32();
							BinRecordReader.ReadInt32();
						}
					}
				}
				else
				{
					// In the layout without a header, the count sits at offset zero, strings are
					// read with ReadNonUTF8CString, and there are no leading shorts, either before
					// a record or before each sub-entry. For a buffer whose count is 2, the loop
					// reads two full records and returns a two-element array.
					System.UInt32 n = BinReader.ReadUInt32();
					listOfViews=new string[n];
					for( int i=0; i < n; i++)
					{
						BinReader.ReadInt32();
						listOfViews[i] = objGenFuncs.ReadNonUTF8CString(BinReader);
						objGenFuncs.ReadNonUTF8CString(BinReader);
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						objGenFuncs.ReadNonUTF8CString(BinReader);
						string strJobName = objGenFuncs.ReadNonUTF8CString(BinReader);
						string strJobQA = objGenFuncs.ReadNonUTF8CString(BinReader);
						string strTSList = objGenFuncs.ReadNonUTF8CString(BinReader);
						string strRptList = objGenFuncs.ReadNonUTF8CString(BinReader);
						// The fixed part of the record matches the versioned layout apart from the
						// missing leading shorts, so the three counts sit at the same relative
						// position.
						int nManualCount = BinReader.ReadInt32();
						int nTSListCount = BinReader.ReadInt32();
						int nReportsCount = BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadDouble();
						BinReader.ReadDouble();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						BinReader.ReadInt32();
						for (int j = 0; j < nReportsCount; j++) 
						{
							objGenFuncs.ReadNonUTF8CString(BinReader);
							objGenFuncs.ReadNonUTF8CString(BinReader);
							BinReader.ReadInt32();
						}				
						for (int j = 0; j < nTSListCount; j++) 
						{
							objGenFuncs.ReadNonUTF8CString(BinReader);
							BinReader.ReadInt32();
							BinReader.ReadByte();
							BinReader.ReadInt32();
							BinReader.ReadInt32();
						}
						for (int j = 0; j < nManualCount; j++) 
						{
							objGenFuncs.ReadNonUTF8CString(BinReader);
							BinReader.ReadInt32();
							BinReader.ReadInt32();
						}
					}
				}
				// IsComObject guards the call because ReleaseComObject throws for an object that
				// is not a COM wrapper.
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);

				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException)
			{
				// Any COMException falls back to OrgChart.CreatDefaultView, whose view names
				// become the result. The method therefore returns true even when the COM query
				// fails.
				Rensatix.OC.OrgChart cOrgChart1= new Rensatix.OC.OrgChart();
				listOfViews = null;
				Rensatix.OC.ViewInfo[] Views;
				cOrgChart1.CreatDefaultView(m_strUserName,out Views);
				listOfViews = new string[Views.Length];
				for(int i=0; i < Views.Length ; i++)
				{
					listOfViews[i] = Views[i].m_strViewName;
				}
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch
			{
				// Every other exception, including an EndOfStreamException from a truncated buffer
				// or a failed cast of Data, takes the same default-view fallback as the COM case.
				Rensatix.OC.OrgChart cOrgChart1= new Rensatix.OC.OrgChart();
				listOfViews = null;
				Rensatix.OC.ViewInfo[] Views;
				cOrgChart1.CreatDefaultView(m_strUserName,out Views);
				listOfViews = new string[Views.Length];
				for(int i=0; i < Views.Length ; i++)
				{
					listOfViews[i] = Views[i].m_strViewName;
				}
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
		}
			
		/// <summary>
		/// Returns the user's department in strDepartment. It first resolves nUserID by name when
		/// the ID is still zero, because the department query needs the numeric ID.
		/// </summary>
		public bool GetDepartment( out string strDepartment)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				int nPersonId		= 0;

				ULTOCLib.OrgChart	cOrgChart	= new ULTOCLib.OrgChartClass();

				if (nUserID == 0)
				{
					cOrgChart.GetPersonID(
						0,
						0,
						m_strUserName,
						out nPersonId);
					// With the ID stored here, later calls on this object skip GetPersonID; if the
					// lookup returns zero, the next call repeats it.
					nUserID = nPersonId;
				}
				cOrgChart.GetPersonDepartment(
					0,
					0,
					nUserID,
					out strDepartment);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				strDepartment	= "";
				// A COM error with this one specific code is rethrown with the localized text
				// stored under Error2, and any other COM error keeps its message. Both rethrows
				// use code -1, so the caller never sees the original error code.
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				strDepartment	= "";
				// Other exceptions are rethrown as a plain Exception that carries only the
				// message; the original exception type and stack trace are not kept.
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Lists the departments the user belongs to. Each name from GetUserDepartments is paired
		/// with the ID returned by GetDepartmentID, which costs one extra COM call per department.
		/// </summary>
		public bool GetUserDepartments(out Department[] DepartmentList)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				object Data = null;
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetUserDepartments(
					0, 
					0, 
					m_strUserName, 
					ref Data);
				// The cast expects Data to be a string array. A null result gives a null
				// DepartmentList and, after the try block, a false return; an empty array gives a
				// zero-length list and true.
				string[] strDepts = (string[])Data;

				if(strDepts!=null)
				{
					DepartmentList = new Department[strDepts.Length];
					for(int i=0; i < strDepts.Length; i++)
					{
						string strDeptId = "";

						cOrgChart.GetDepartmentID(0,			
													0,				
													strDepts[i],		
													out strDeptId);
						Department	oDepartment	= new Department();

						// Only the name and the ID are filled on each Department.
						oDepartment.strDepartmentName = strDepts[i];
						oDepartment.strDepartmentID= strDeptId;
						
						DepartmentList[i] = oDepartment;

					}
					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				// With no array returned, the out value is set to null, and control leaves the try
				// block to reach the false return below.
				DepartmentList = null;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				DepartmentList = null;
				// The error mapping is the same as in GetDepartment: one specific code becomes the
				// Error2 text, and everything else keeps its message with code -1.
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				DepartmentList = null;
				throw new System.Exception(Ex.Message);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <summary>
		/// Lists the user's groups by calling GetUserGroups2 with 0 as its fourth argument and
		/// wrapping each returned name in a Group with only strGroupName set. GetUserJFGs and
		/// IsMemberOfGroup pass 1 in the same position.
		/// </summary>
		public bool GetUserGroups(out Group[] GroupList)
		{
			Tracer.Trace(this,"Started",Rensatix.Tracer.Level.Always);
			try
			{
				object Data = null;
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetUserGroups2(
					0, 
					0, 
					m_strUserName, 
					0,
					ref Data);
				string[] strGroups = (string[])Data;

				// A null array gives a null GroupList and false; an empty array gives an empty
				// list and true.
				if(strGroups!=null)
				{
					GroupList = new Group[strGroups.Length];
					for(int i=0; i < strGroups.Length; i++)
					{
						Rensatix.OC.Group oGroup = new Rensatix.OC.Group();
							
						oGroup.strGroupName = strGroups[i];
											
						GroupList[i] = oGroup;

					}
					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				GroupList = null;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				GroupList = null;
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				GroupList = null;
				throw new System.Exception(Ex.Message);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <summary>
		/// Returns only those entries from GetUserGroups2 (called with 1) that contain an asterisk,
		/// each paired with the ID that GetJFGID returns for it.
		/// </summary>
		public bool GetUserJFGs(out Group[] JFGList)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				object Data = null;
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetUserGroups2(
					0, 
					0, 
					m_strUserName, 
					1,
					ref Data);
				string[] strGroups = (string[])Data;

				if(strGroups!=null)
				{
					System.Collections.ArrayList al=new System.Collections.ArrayList();
					for(int i=0; i < strGroups.Length; i++)
					{
						// Each entry is split at its first '*'. The text after it goes in the
						// position where GetSupervisorOfJobFunction passes the job function, and
						// the text before it where that method passes the department. For example
						// "Sales*Clerk" sends "Clerk" and "Sales", while an entry without '*' is
						// skipped entirely.
						int nPos = strGroups[i].IndexOf("*");
						if (nPos != -1) 
						{
							uint JFGID = 0;
							cOrgChart.GetJFGID(0, 0, strGroups[i].Substring(nPos + 1, strGroups[i].Length - nPos - 1), strGroups[i].Substring(0, nPos), out JFGID);

						Rensatix.OC.Group oGroup = new Rensatix.OC.Group();
							
						// The group keeps the whole entry text, asterisk included, and the
						// unsigned ID is cast to int for nJobId.
						oGroup.strGroupName = strGroups[i];
						oGroup.nJobId = (int)JFGID;
												
						al.Add(oGroup);
						}
							
					}

					// ArrayList.ToArray(typeof(Group)) builds a typed Group[], which is empty when
					// no entry contained an asterisk.
					JFGList = (Group[])al.ToArray(typeof(Group));

					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				JFGList = null;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				JFGList = null;
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				JFGList = null;
				throw new System.Exception(Ex.Message);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <remarks>used to get the user's supervisor.
		/// </remarks>
		/// <param name="strSupervisor">User's supervisor.
		/// </param>
		/// <returns>Information.
		/// </returns>
		/// <example>How to get the User's supervisor or Null if the supervisor is not available.
		/// <code>Useracount.GetSupervisor(out string strSupervisor); </code>
		/// </example>
		public bool GetSupervisor(out string  strSupervisor)
		{
			// Passes the user name directly to the COM GetSupervisor call and returns whatever
			// that call writes. The error mapping is the same as in GetDepartment, and
			// strSupervisor is set to empty before each rethrow.
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetSupervisor(
					0, 
					0, 
					m_strUserName, 
					out strSupervisor);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				strSupervisor = "";
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				strSupervisor = "";
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Finds the user's job ID in the given department, then the supervisor of that job. An
		/// empty job ID returns false with an empty supervisor; a non-numeric job ID makes
		/// Convert.ToInt32 throw, which lands in the general catch.
		/// </summary>
		public bool GetSupervisorInDepartment(string strDepartment, out string strSupervisor)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				string strJobID = string.Empty;
				
				ULTOCLib.OrgChart cOrgChart = new ULTOCLib.OrgChartClass();
								
				cOrgChart.GetUserJobIDInDepartment(
					0,
					0,
					strDepartment,
					m_strUserName,
					out strJobID);

				if (strJobID != string.Empty)
				{
					cOrgChart.GetSupervisorFromID(
						0, 
						0, 
						System.Convert.ToInt32(strJobID), 
						out strSupervisor);
					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				strSupervisor = string.Empty;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				strSupervisor = "";
				if (comEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				// Unlike the other methods, both rethrows here append the current stack trace and
				// the caught exception's stack trace to the message text.
				throw new System.Runtime.InteropServices.COMException(comEx.Message + System.Environment.StackTrace + comEx.StackTrace, -1);
			}
			catch (System.Exception ex)
			{
				strSupervisor = "";
				throw new System.Exception(ex.Message + System.Environment.StackTrace + ex.StackTrace);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <summary>
		/// Splits a Department\JobFunction string at its first backslash, resolves the job function
		/// ID with GetJFGID, and asks for the supervisor of that ID. For "Sales\Clerk" the
		/// department is "Sales" and the job function "Clerk"; "Clerk" (index -1) and "\Clerk"
		/// (index 0) both return false.
		/// </summary>
		public bool GetSupervisorOfJobFunction(
					string strJobFunction,
					out string strSupervisor)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				// The out parameter is assigned before anything else, so the early false return
				// below leaves it empty and the compiler's definite-assignment rule is met.
				strSupervisor = string.Empty;
				/*
				 * strJobFunction value must be of following format Department\JobFunction
				 */
				int nIndex = strJobFunction.IndexOf("\\");
				if (nIndex <= 0) 
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}

				string strDepartment = strJobFunction.Substring(0, nIndex);
				// Reassigning the parameter keeps only the text after the first backslash; any
				// further backslashes stay inside the job function part.
				strJobFunction = strJobFunction.Substring(nIndex + 1);

				/*
				 * Get the job id to pass it on to GetSupervisorFromID()
				 */
				uint nJFGID = 0;
				ULTOCLib.OrgChart cOrgChart = new ULTOCLib.OrgChartClass();
                cOrgChart.GetJFGID(0, 0, strJobFunction, strDepartment, out  nJFGID);
				
				// An ID of zero means no match, and the method ends with false and an empty
				// supervisor.
				if (nJFGID != 0) 
				{
					int nJobID = (int)nJFGID;
					cOrgChart.GetSupervisorFromID(0, 0, nJobID, out strSupervisor); 
					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				
				strSupervisor = string.Empty;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				// Here the specific COM error code produces a false return with a null supervisor
				// instead of a rethrow; other COM errors are still rethrown with code -1.
				strSupervisor = null;
				if (comEx.ErrorCode == -2147467259)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				Tracer.Trace(this,"Return... Exception",Rensatix.Tracer.Level.Always);
				throw new System.Runtime.InteropServices.COMException(comEx.Message, -1);
			}
			catch (System.Exception ex)
			{
				strSupervisor = null;
				Tracer.Trace(this,"Return... Exception",Rensatix.Tracer.Level.Always);
				throw new System.Exception(ex.Message);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <summary>
		/// Writes a new full name for the user through COM. It returns false without calling COM
		/// when the user name is null or empty, when the new name is null or empty, or when it
		/// equals m_strUserFullName. This method does not change m_strUserFullName itself.
		/// </summary>
		public bool SetPersonFullName(string strFullName)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				if(m_strUserName==null || m_strUserName==string.Empty || strFullName==null || strFullName==string.Empty || strFullName==m_strUserFullName)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.SetPersonFullName(
					0, 
					0, 
					m_strUserName, 
					strFullName);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				// The specific COM error code becomes false; other COM errors are rethrown with
				// code -1.
				if (COMEx.ErrorCode == -2147467259)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				Tracer.Trace(this,"Return... Exception",Rensatix.Tracer.Level.Always);
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				Tracer.Trace(this,"Return... Exception",Rensatix.Tracer.Level.Always);
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Builds User objects for the user's subordinates by parsing the byte array from
		/// GetSubordinates2 (last argument 0), which is scoped by m_strDepartmentName. Every entry
		/// whose name equals this user's name is dropped.
		/// </summary>
		public bool GetSubOrdinates(out User[] SubOrdinatesArr)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				object Data = null;
				int nPersonId		= 0;

				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();
				// The ID lookup fills nUserID on this object, while the subordinate query below
				// identifies the user by department and name rather than by ID.
				if (nUserID == 0) 
				{
					cOrgChart.GetPersonID(
						0, 
						0, 
						m_strUserName, 
						out nPersonId);
					nUserID = nPersonId;
				}
				cOrgChart.GetSubordinates2(
					0, 
					0, 
					m_strDepartmentName, 
					m_strUserName, 
					ref Data, 
					0);
				byte[] buffer = (byte[])Data;
				System.IO.MemoryStream		sysMemoryStream			= new System.IO.MemoryStream(buffer);
				System.IO.BinaryReader		BinReader				= new System.IO.BinaryReader(sysMemoryStream);
				GeneralFuncs.strFuncs	objGenFuncs				= new GeneralFuncs.strFuncs();

				// The buffer starts with an unsigned count. Each record then holds two shorts, the
				// user name, the full name, an int ID, the job function and a trailing int, read
				// in that order.
				uint nSize = BinReader.ReadUInt32();
				if(nSize>=1)
				{
					// IsMemberSubOrdinateOfItself parses the same buffer once beforehand to count
					// the entries that name this user, so the array can be sized exactly. For
					// example, 5 records of which 1 is the user give an array of 4, filled through
					// counter in the loop below.
					int nSelfCount = IsMemberSubOrdinateOfItself(buffer,m_strUserName);
					if (nSelfCount>0)
					{
						SubOrdinatesArr = new User[nSize - nSelfCount];
					}
					else
					{
						SubOrdinatesArr = new User[nSize];
					}

					int counter = 0;
					for(int i=0; i < nSize; i++)
					{
						BinReader.ReadInt16();
						BinReader.ReadInt16();
						User	oSubOrdinate	= new User();

						oSubOrdinate.m_strUserName = objGenFuncs.ReadCString(BinReader);
						oSubOrdinate.m_strUserFullName = objGenFuncs.ReadCString(BinReader);

						oSubOrdinate.m_nUserID = BinReader.ReadInt32();
						oSubOrdinate.m_strJobFunction = objGenFuncs.ReadCString(BinReader);
						BinReader.ReadInt32();
						// Entries that name the user are skipped, so counter stays within the
						// array length computed from nSelfCount; each entry that is kept costs one
						// more COM call to fetch its department.
						if (oSubOrdinate.m_strUserName != m_strUserName)
						{
							string strDepartMent = "";
							cOrgChart.GetPersonDepartment(
								0,
								0,
								oSubOrdinate.nUserID,
								out strDepartMent);
							oSubOrdinate.strDepartmentName = strDepartMent;
							SubOrdinatesArr[counter] = oSubOrdinate;
							counter++;
						}
					}
				}
				else 
				{
					// A count of zero gives a null array, yet the method still returns true.
					SubOrdinatesArr =null;
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				SubOrdinatesArr = null;
				// The specific COM error code gives false with a null array; other COM errors are
				// rethrown with code -1.
				if (COMEx.ErrorCode == -2147467259)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				SubOrdinatesArr = null;
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Returns a mixed ArrayList of User and Department objects built from GetSubordinates2
		/// (last argument 1). Records in this buffer end with three ints instead of one, and the
		/// third of them decides how each record is treated.
		/// </summary>
		public bool GetOCSubOrdinates(out System.Collections.ArrayList lstSubOrdinates)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			// The list is set to null before the try block, so the false return for the specific
			// COM error, and every exception path, leave the out value already assigned.
			lstSubOrdinates = null;
			try
			{
				object Data = null;
				int nPersonId		= 0;

				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();
				if (nUserID == 0) 
				{
					cOrgChart.GetPersonID(
						0, 
						0, 
						m_strUserName, 
						out nPersonId);
					nUserID = nPersonId;
				}
				string strIdentifier = "";
				string strDeptID = "";
				string strSubKey = "";
				
				strIdentifier = m_strUserName;
				strDeptID = m_strDepartmentName;
				// GetPrimaryJobFunction receives the numeric ID as a string; its result is only
				// tested for emptiness below.
				cOrgChart.GetPrimaryJobFunction(
					0,
					0,
					System.Convert.ToString(nUserID),
					out strSubKey);
					
				// If both name fields are empty, or no primary job function was found, the query
				// identifies the user by numeric ID with a department of "-1". For example,
				// nUserID 42 with an empty strSubKey sends "-1" and "42" instead of the department
				// name and user name.
				if(!(m_strUserName.Length>0 || m_strUserFullName.Length>0) || strSubKey.Length==0 )
				{
					int	nDeptID = -1;
					strDeptID = System.Convert.ToString(nDeptID);
					strIdentifier = System.Convert.ToString(m_nUserID);
				}
				cOrgChart.GetSubordinates2(
					0, 
					0, 
					strDeptID, 
					strIdentifier, 
					ref Data, 
					1);
				byte[] buffer = (byte[])Data;
				System.IO.MemoryStream		sysMemoryStream			= new System.IO.MemoryStream(buffer);
				System.IO.BinaryReader		BinReader				= new System.IO.BinaryReader(sysMemoryStream);
				GeneralFuncs.strFuncs	objGenFuncs				= new GeneralFuncs.strFuncs();

				// With a count of zero, lstSubOrdinates stays null and the method still returns
				// true.
				uint nSize = BinReader.ReadUInt32();
				if(nSize>=1)
				{
					lstSubOrdinates = new System.Collections.ArrayList();
					for(int i=0; i < nSize; i++)
					{

						BinReader.ReadInt16();
						BinReader.ReadInt16();
						User	oSubOrdinate	= new User();
						oSubOrdinate.m_strUserName = objGenFuncs.ReadCString(BinReader);
						oSubOrdinate.m_strUserFullName = objGenFuncs.ReadCString(BinReader);

						oSubOrdinate.m_nUserID = BinReader.ReadInt32();
						oSubOrdinate.m_strJobFunction = objGenFuncs.ReadCString(BinReader);
						// The first two trailing ints are overwritten; only the third is compared
						// with 16 and 32.
						int nReserved = BinReader.ReadInt32();
						nReserved = BinReader.ReadInt32();
						nReserved = BinReader.ReadInt32();
						// A value of 16 marks the entry with m_bJFG, so IsJFG returns true for it,
						// and the entry is kept below even when it matches this user.
						if (nReserved == 16) 
						{
							oSubOrdinate.m_bJFG = true;
						}
						// A value of 32 adds a Department whose name is the record's first string
						// instead of adding a User.
						if (nReserved == 32) //Department
						{
							Department objDept = new Department();
							objDept.strDepartmentName = oSubOrdinate.m_strUserName;
							lstSubOrdinates.Add(objDept);
						}
							else
						{
						
							// The department lookup is skipped only when both the name and the job
							// function equal this user's, the same test that decides below whether
							// the entry is the user itself.
							if (oSubOrdinate.m_strUserName != m_strUserName || oSubOrdinate.m_strJobFunction != m_strJobFunction)
							{
								string strDepartMent = "";
								cOrgChart.GetPersonDepartment(
									0,
									0,
									oSubOrdinate.nUserID,
									out strDepartMent);
								oSubOrdinate.strDepartmentName = strDepartMent;
							}
							if (oSubOrdinate.strUserName != null)
							{
								// An entry that differs from this user in name or in job function
								// is added, and the loop moves on. An entry matching both is
								// dropped unless it is a JFG, and a record with a null name goes
								// straight to the JFG test.
								if (!oSubOrdinate.strUserName.Equals(m_strUserName) || !oSubOrdinate.m_strJobFunction.Equals(m_strJobFunction))
								{
									//if not itself or his secondary jobs
									lstSubOrdinates.Add(oSubOrdinate);
									continue;
								}
							}
							if (oSubOrdinate.m_bJFG)
							{
								lstSubOrdinates.Add(oSubOrdinate);
							}
						}
					}
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				if (COMEx.ErrorCode == -2147467259)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				throw new System.Exception(Ex.Message);
			}
		}


		/// <summary>
		/// Counts the records in a subordinate buffer (the last-argument-0 form) whose first string
		/// equals strUserName. It uses its own stream, so the caller's reader position is
		/// unaffected. The record layout read here must match the loop in GetSubOrdinates exactly,
		/// or the count and the array size there disagree. The comparison uses string ==, which is
		/// ordinal and case-sensitive.
		/// </summary>
		internal int IsMemberSubOrdinateOfItself(byte[] data, string strUserName)
		{
			System.IO.MemoryStream memStream = new System.IO.MemoryStream(data);
			System.IO.BinaryReader BinReader				= new System.IO.BinaryReader(memStream);
			GeneralFuncs.strFuncs strDecoder				= new GeneralFuncs.strFuncs();
			uint	Size							= BinReader.ReadUInt32();
			int nOccurance = 0;

			string strTmp;
			for(int i=0; i < Size; i++)
			{
				BinReader.ReadInt16();
				BinReader.ReadInt16();

				strTmp = strDecoder.ReadCString(BinReader);
				strDecoder.ReadCString(BinReader);
				BinReader.ReadInt32();

				strDecoder.ReadCString(BinReader);
				BinReader.ReadInt32();
				if (strTmp == strUserName) 
				{
					nOccurance++;
				}

			}
		
			return nOccurance;
		}

		/// <summary>
		/// Has the same shape as GetSupervisor but calls GetManager; the error mapping is the same
		/// as in GetDepartment.
		/// </summary>
		public bool GetManager( out string strManager)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetManager(
					0, 
					0, 
					m_strUserName, 
					out strManager);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				strManager = "";
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				strManager = "";
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Mirrors GetSupervisorInDepartment: find the job ID in the department, then the manager
		/// for that ID. An empty job ID yields false and an empty manager, and the rethrown
		/// messages here carry no stack traces.
		/// </summary>
		public bool GetManagerInDepartment(
					string strDepartment, 
					out string strManager)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				string strJobID = string.Empty;
				
				ULTOCLib.OrgChart cOrgChart = new ULTOCLib.OrgChartClass();
				
				cOrgChart.GetUserJobIDInDepartment(
					0,
					0,
					strDepartment,
					m_strUserName,
					out strJobID);

				if (strJobID != string.Empty)
				{
					cOrgChart.GetManagerFromID(
						0, 
						0, 
						System.Convert.ToInt32(strJobID), 
						out strManager);
					if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
					Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
					return true;
				}
				strManager = string.Empty;
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				strManager = "";
				if (comEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(comEx.Message, -1);
			}
			catch (System.Exception ex)
			{
				strManager = "";
				throw new System.Exception(ex.Message);
			}
			Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
			return false;
		}

		/// <summary>
		/// Fills lRights with the rights the security COM object returns for the user name.
		/// </summary>
		public void GetUserRights(
					out int lRights)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);

			// This default satisfies the out rule. On success the COM result replaces it, and
			// every failure path throws, so the default never reaches a caller through a normal
			// return.
			lRights = UserRights.ACCESS_ALL_USER_RIGHTS;

			try
			{
				ULTSECLib.SecurityClass cSecurity			= new ULTSECLib.SecurityClass();

				lRights = cSecurity.GetUserRights(
					0, 
					0, 
					m_strUserName);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cSecurity)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cSecurity);
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				// The same error mapping as the org chart methods: the specific code becomes the
				// Error2 text, and other COM errors keep their message with code -1.
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				throw new System.Exception(Ex.Message);
			}
			Tracer.Trace(this,"Returinng",Rensatix.Tracer.Level.Always);
		}

		/// <summary>
		/// Asks COM for the stored spelling of the given user name; it neither reads nor changes
		/// this object's fields.
		/// </summary>
		public bool GetExactCaseUser(string strUserName, out string strExactUser)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChart		cOrgChart			= new ULTOCLib.OrgChartClass();

				cOrgChart.GetExactCaseUser(
					0, 
					0, 
					strUserName, 
					out strExactUser);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				strExactUser = "";
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				strExactUser = "";
				throw new System.Exception(Ex.Message);
			}
		}
		
		/// <summary>
		/// Indicates if the user belongs to a given group.
		/// </summary>
		/// <remarks>used to check if the user belongs to a given Group.
		/// </remarks>
		/// <param name="strGroupName">The name of the group to check.
		/// </param>
		/// <returns>True or False.
		/// <value> A Boolean value. true or false.
		/// <code>if (GroupObject.IsMemberOfGroup("Audit") == true) </code>
		/// </returns>
		public bool IsMemberOfGroup(string strGroupName)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);

			try
			{
				object Data			= null;

				ULTOCLib.OrgChart	cOrgChart			= new ULTOCLib.OrgChartClass();
				// Lower-casing both sides with current-culture ToLower makes the comparison
				// case-insensitive. The list comes from GetUserGroups2 with 1, so the names
				// compared are the ones GetUserJFGs receives before its asterisk filter.
				strGroupName = strGroupName.ToLower();

				cOrgChart.GetUserGroups2(
					0, 
					0, 
					m_strUserName, 
					1,
					ref Data
					);
				string[] strGroups = (string[])Data;

				if(strGroups!=null)
				{
					foreach(string strGroup in strGroups)
					{
						// Returns on the first match; a null list or no match gives false.
						if(strGroup.ToLower()==strGroupName)
						{
							if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
							Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
							return true;
						}
					}
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
				return false;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				// The specific COM error code gives false; other COM errors are rethrown with code
				// -1.
				if (COMEx.ErrorCode == -2147467259)
				{
					Tracer.Trace(this,"Return... False",Rensatix.Tracer.Level.Always);
					return false;
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				// A null strGroupName fails at ToLower and is rethrown here as a plain Exception.
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Reads the user's e-mail and a preference byte array from COM and builds a
		/// UserPreferences holding the refresh rate, the tasks per page and a list of associate
		/// User objects. Each associate is completed with its ID, department and primary job
		/// function through further COM calls.
		/// </summary>
		public bool GetUserPrefs(out UserPreferences UserPrefs)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChart		cOrgChart			= new ULTOCLib.OrgChartClass();

				string	strEmail;
				object	oPrefData;
				UserPrefs = null;
				
				cOrgChart.GetUserPrefs(
					0, 
					0, 
					m_strUserName, 
					out strEmail, 
					out oPrefData);
				UserPrefs								= new UserPreferences();

				UserPrefs.strUserName					= m_strUserName;
				// A null e-mail leaves UserPrefs.strEmail at its default.
				if (strEmail != null)
				{
					UserPrefs.strEmail						= strEmail;
				}
				if(oPrefData != null)
				{
					byte[] record							= (byte[])(oPrefData);
					byte[] BinSearch						= (byte[])(oPrefData);

					// An empty byte array returns true with only the user name and the e-mail
					// filled in.
					if(record.Length == 0)
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
						Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
						return true;
					}

					// As in GetViewList, there are two streams over the same array:
					// BinRecordReader consumes the header, and BinReader starts again at offset
					// zero for the layout without a header.
					System.IO.MemoryStream		sysMemoryStream			= new System.IO.MemoryStream(record);
					System.IO.MemoryStream		sysMemoryStream1		= new System.IO.MemoryStream(BinSearch);
					System.IO.BinaryReader		BinReader				= new System.IO.BinaryReader(sysMemoryStream);
					System.IO.BinaryReader		BinRecordReader			= new System.IO.BinaryReader(sysMemoryStream1);

					GeneralFuncs.strFuncs	objGenFuncs			= new GeneralFuncs.strFuncs();

					System.Int16 nMAJOR		= BinRecordReader.ReadInt16();
					System.Int16 nMINOR		= BinRecordReader.ReadInt16();
					// The 5.3 layout holds a count, a skipped string (the slot where SetUserPrefs
					// writes the e-mail), the refresh rate and the tasks per page. Each associate
					// then has two shorts, the full name, the user name and an int ID.
					if ((nMAJOR == 5 && nMINOR == 3))
					{
						// The count is read as a 32-bit int and widened to long; a negative count
						// makes the array allocation throw, and the catch-all turns that into the
						// Error3 message.
						System.Int64 lCount = BinRecordReader.ReadInt32();
						objGenFuncs.ReadCString(BinRecordReader);
						UserPrefs.strRefreshRate  = objGenFuncs.ReadCString(BinRecordReader);
						UserPrefs.nTasksPerPage   = BinRecordReader.ReadInt32() ;
						UserPrefs.AssociatesList  = new User[lCount];

						string		strDepartment		= "";
						int			nPersonId			= 0;
						for (int i = 0; i<lCount; i++)
						{
							User objUser = new User();

							BinRecordReader.ReadInt16();
							BinRecordReader.ReadInt16();
							objUser.m_strUserFullName = objGenFuncs.ReadCString(BinRecordReader);
							objUser.m_strUserName     = objGenFuncs.ReadCString(BinRecordReader);
							objUser.m_nUserID         = BinRecordReader.ReadInt32();

							try
							{
								// The ID stored in the data is replaced by a fresh GetPersonID
								// lookup by name, and that ID then drives the department query.
								cOrgChart.GetPersonID(0, 0, objUser.m_strUserName, out nPersonId);
								objUser.m_nUserID = nPersonId;
								cOrgChart.GetPersonDepartment(0, 0, objUser.m_nUserID, out strDepartment);
								objUser.m_strDepartmentName = strDepartment;
								strDepartment = "";
								// strDepartment is cleared and reused to receive the primary job
								// function.
								cOrgChart.GetPrimaryJobFunction(
									(byte)objUser.m_nUserID,
									0,
									objUser.m_strUserName,
									out strDepartment);
								objUser.m_strJobFunction = strDepartment;
							}
							catch{}
							// Lookup failures for a single associate are swallowed, so the
							// associate is still added with whatever fields were set before the
							// failure.
							UserPrefs.AssociatesList[i] = objUser;
						}

					}
					else
					{
						// The layout without a header has its count at offset zero, non-UTF8
						// strings, no tasks-per-page field and no per-associate shorts, so
						// nTasksPerPage keeps its default here.
						System.Int64 lCount = BinReader.ReadInt32();
						objGenFuncs.ReadNonUTF8CString(BinReader);

						UserPrefs.strRefreshRate  = objGenFuncs.ReadNonUTF8CString(BinReader);
						UserPrefs.AssociatesList  = new User[lCount];

						string		strDepartment		= "";
						int			nPersonId			= 0;
						for (int i = 0; i<lCount; i++)
						{
							User objUser = new User();

							objUser.m_strUserFullName = objGenFuncs.ReadNonUTF8CString(BinReader);
							objUser.m_strUserName     = objGenFuncs.ReadNonUTF8CString(BinReader);
							objUser.m_nUserID         = BinReader.ReadInt32();

							try
							{
								cOrgChart.GetPersonID(0, 0, objUser.m_strUserName, out nPersonId);
								objUser.m_nUserID = nPersonId;
								cOrgChart.GetPersonDepartment(0, 0, objUser.m_nUserID, out strDepartment);
								objUser.m_strDepartmentName = strDepartment;
								strDepartment = "";
								cOrgChart.GetPrimaryJobFunction(
									(byte)objUser.m_nUserID,
									0,
									objUser.m_strUserName,
									out strDepartment);
								objUser.m_strJobFunction = strDepartment;
							}
							catch{}
							UserPrefs.AssociatesList[i] = objUser;
						}
					}
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				UserPrefs = null;
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch
			{
				// Any non-COM failure, such as a truncated buffer or a failed cast of oPrefData,
				// becomes a COMException with the Error3 resource text and code -1.
				UserPrefs = null;
				string strError = Resources.GetString("Error3");
				throw new System.Runtime.InteropServices.COMException(strError, -1);
			}
		}

		/// <summary>
		/// Serializes preferences in the 5.3 layout that GetUserPrefs reads: header, associate
		/// count, e-mail, refresh rate, tasks per page, then for each associate the 5.3 header,
		/// full name, user name and ID. Null strings are written as empty. The bytes pass through a
		/// temporary file, are read back into an array, and are sent to COM together with the
		/// e-mail.
		/// </summary>
		public bool SetUserPrefs(UserPreferences oUserPref)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				ULTOCLib.OrgChart		cOrgChart			= new ULTOCLib.OrgChartClass();

				// GetTempFileName creates a zero-byte file, and OpenWrite then writes into it from
				// the start.
				string  TempFileName					= System.IO.Path.GetTempFileName();
				System.IO.FileInfo		sysFileInfo				= new System.IO.FileInfo(TempFileName);
				System.IO.FileStream	sysFileStreamTemp		= sysFileInfo.OpenWrite();
				System.IO.BinaryWriter	BinWriteredTmp			= new System.IO.BinaryWriter(sysFileStreamTemp);

				GeneralFuncs.strFuncs		objGenFuncs				= new GeneralFuncs.strFuncs();

				System.Int16 MAJOR						= 5;
				System.Int16 MINOR						= 3;

				// MAJOR and MINOR are Int16, so each takes two bytes, matching the two ReadInt16
				// calls in GetUserPrefs.
				BinWriteredTmp.Write(MAJOR);
				BinWriteredTmp.Write(MINOR);

				if (oUserPref.AssociatesList != null) 
				{
					// Length is an int, so BinaryWriter writes four bytes, matching the ReadInt32
					// count in GetUserPrefs; the literal 0 below is also an int.
					BinWriteredTmp.Write(oUserPref.AssociatesList.Length);
				}
				else 
				{
					BinWriteredTmp.Write(0);
				}

				if (oUserPref.strEmail != null) 
				{
					objGenFuncs.WriteUTF8String(oUserPref.strEmail, BinWriteredTmp);
				}
				else 
				{
					objGenFuncs.WriteUTF8String("", BinWriteredTmp);
				}
				
				if (oUserPref.strRefreshRate != null) 
				{
					objGenFuncs.WriteUTF8String(oUserPref.strRefreshRate, BinWriteredTmp);
				}
				else 
				{
					objGenFuncs.WriteUTF8String("", BinWriteredTmp);
				}

				// Tasks per page follows the two strings, matching the read order in GetUserPrefs.
				BinWriteredTmp.Write(oUserPref.nTasksPerPage);

				if (oUserPref.AssociatesList != null) 
				{
					for(int i=0;i < oUserPref.AssociatesList.Length; i++)
					{
						User oAssociate = new User();
						// Each associate gets its own 5.3 header, which is the pair of shorts
						// GetUserPrefs skips before the full name.
						BinWriteredTmp.Write(MAJOR);
						BinWriteredTmp.Write(MINOR);

						oAssociate = (User)oUserPref.AssociatesList.GetValue(i);
						if (oAssociate.m_strUserFullName != null) 
						{
							objGenFuncs.WriteUTF8String(oAssociate.m_strUserFullName, BinWriteredTmp);
						}
						else 
						{
							objGenFuncs.WriteUTF8String("", BinWriteredTmp);
						}

						if (oAssociate.m_strUserName != null) 
						{
							objGenFuncs.WriteUTF8String(oAssociate.m_strUserName, BinWriteredTmp);
						}
						else 
						{
							objGenFuncs.WriteUTF8String("", BinWriteredTmp);
						}

						
						// m_nUserID is an int, written as four bytes to match ReadInt32 on the
						// reading side.
						BinWriteredTmp.Write(oAssociate.m_nUserID);
					}
				}


				// The writer is closed before the file is reopened so that all buffered bytes are
				// on disk; closing the writer also closes its stream, so the next Close finds
				// nothing left open.
				BinWriteredTmp.Close();
				sysFileStreamTemp.Close();
				System.IO.FileStream fsWriteRcd	= new System.IO.FileStream(TempFileName, System.IO.FileMode.Open);

				System.Int64 nLen				= fsWriteRcd.Length;
				byte[] byteArray                = new byte[nLen];


				fsWriteRcd.Seek(0, System.IO.SeekOrigin.Begin);
				// The length is cast to int for Read, so the whole buffer is read back in one call
				// before the file is deleted.
				fsWriteRcd.Read(byteArray, 0, (int)nLen);
				fsWriteRcd.Close();
				sysFileInfo.Delete();

				object tmpObj = new object();
				
				tmpObj = byteArray;
				
				sysFileInfo.Delete();
				
				// The COM method receives the byte array boxed as an object, alongside the user
				// name and e-mail taken from oUserPref rather than from this object.
				cOrgChart.SetUserPrefs(
					0, 
					0, 
					oUserPref.strUserName, 
					oUserPref.strEmail, 
					tmpObj);
				if (System.Runtime.InteropServices.Marshal.IsComObject(cOrgChart)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cOrgChart);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				throw new System.Exception(Ex.Message);
			}
		}

		/// <summary>
		/// Hands all of this user's current tasks to strAssignedTo through the workflow server COM
		/// object. Unlike the org chart methods, rethrown COM errors keep the original ErrorCode,
		/// the specific code maps to the Error4 text, and the finally block releases the server on
		/// every path.
		/// </summary>
		public bool AssignAllCurrentTasks(string strAssignedTo)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			UServLib.UTLServ	cWFServer		= null;
			try
			{
				cWFServer = new UServLib.UTLServClass();

				// strUserName is the property, which returns m_strUserName.
				cWFServer.AssignAllCurrentTasks(
					0,
					0,
					0,
					strUserName,
					strAssignedTo,
					System.String.Empty,
					null);
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error4");
					throw new System.Runtime.InteropServices.COMException(strError, COMEx.ErrorCode);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, COMEx.ErrorCode);
			}
			catch(System.Exception Ex)
			{
				throw new System.Exception(Ex.Message);
			}
			finally
			{
				if(cWFServer!=null)
				{
					if (System.Runtime.InteropServices.Marshal.IsComObject(cWFServer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cWFServer);
				}
			}
		}

		/// <summary>
		/// Hands this user's future tasks to strAssignedTo until DateAssignedUntil, which is taken
		/// as an OLE Automation date. Error mapping and COM release are the same as in
		/// AssignAllCurrentTasks.
		/// </summary>
		public bool AssignAllFutureTasks(string strAssignedTo, double DateAssignedUntil)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			UServLib.UTLServ	cWFServer		= null;
			try
			{
				cWFServer = new UServLib.UTLServClass();
				// FromOADate runs before the zero test, so an out-of-range value throws before
				// either COM call and is rethrown by the general catch.
				System.DateTime dateAssign		= System.DateTime.FromOADate(DateAssignedUntil);
				// Zero is passed on as the raw double; any other value goes as the DateTime
				// converted from it.
				if(DateAssignedUntil==0)
				{
					cWFServer.AssignAllFutureTasks(
						0,
						0,
						0,
						strUserName,
						strAssignedTo,
						DateAssignedUntil);
				}
				else
				{
					cWFServer.AssignAllFutureTasks(
						0,
						0,
						0,
						strUserName,
						strAssignedTo,
						dateAssign);
				}
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error4");
					throw new System.Runtime.InteropServices.COMException(strError, COMEx.ErrorCode);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, COMEx.ErrorCode);
			}
			catch(System.Exception Ex)
			{
				throw new System.Exception(Ex.Message);
			}
			finally
			{
				if(cWFServer!=null)
				{
					if (System.Runtime.InteropServices.Marshal.IsComObject(cWFServer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cWFServer);
				}
			}
		}


		/// <summary>
		/// Loads the tasks of the view strViewName for this user through Tasklist.LoadViewTasks and
		/// returns that object's TasklistViewObj. The error mapping is the same as in
		/// GetDepartment, with taskListViewObj set to null before each rethrow.
		/// </summary>
		public bool GetTaskListView(string strViewName,out Rensatix.WFServer.TasklistView taskListViewObj)
		{
			Tracer.Trace(this,"Start...",Rensatix.Tracer.Level.Always);
			try
			{
				Rensatix.WFServer.Tasklist objTaskList1 = new Rensatix.WFServer.Tasklist();
				objTaskList1.LoadViewTasks(m_strUserName,strViewName);
				taskListViewObj = objTaskList1.TasklistViewObj;
				Tracer.Trace(this,"Return... True",Rensatix.Tracer.Level.Always);
				return true;
			}
			catch(System.Runtime.InteropServices.COMException COMEx)
			{
				taskListViewObj = null;
				if (COMEx.ErrorCode == -2147467259)
				{
					string strError = Resources.GetString("Error2");
					throw new System.Runtime.InteropServices.COMException(strError, -1);
				}
				throw new System.Runtime.InteropServices.COMException(COMEx.Message, -1);
			}
			catch(System.Exception Ex)
			{
				taskListViewObj = null;
				throw new System.Exception(Ex.Message);
			}
		}
		

	}//------end of class User
}
