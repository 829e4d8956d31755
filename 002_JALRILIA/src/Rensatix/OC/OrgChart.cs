/*
 * Reads organization-chart data from the ULTOCLib OrgChart COM component and turns it into User,
 * Department, Group and ViewInfo objects, and checks logins through ULTSECLib. Most calls return a
 * byte array that is walked with a BinaryReader in the exact order the fields sit in it: a count,
 * then records that each begin with two version words. Methods that talk to the server each create
 * their own COM object instead of sharing one, so the class keeps no state besides the static
 * job-function delimiter. Task-list views are loaded per user by GetViewList and parsed by
 * GetView5. When they are absent or unreadable, CreatDefaultView builds them and saves them back
 * to the server.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Resources;
using UMSERVLib;
using Rensatix.WFServer;

namespace Rensatix.OC
{
	/// <summary>
	/// Exposed to COM under a fixed GUID with no generated class interface, so COM clients reach it
	/// only through IOrgChart. Deriving from MarshalByRefObject lets remoting callers use it by
	/// reference instead of receiving a copy. The constructor does nothing because all work happens
	/// per call.
	/// </summary>
	[GuidAttribute("FA27C73C-463D-44b6-8394-0C43051D422C")]
	[ClassInterface(ClassInterfaceType.None)]
	public class OrgChart : System.MarshalByRefObject,IOrgChart 
		{
			//---------------------------------------------------------------
			//constructor
			//---------------------------------------------------------------
			public OrgChart()
			{
			}

			//---------------------------------------------------------------
			//---------------------------------------------------------------
			public bool GetAllOCMembers(out User[] UserList) { 

				// Builds one flat list of members across every department. The department list is
				// fetched first, and for each department read from it a second call fetches that
				// department's members, so the two streams are read in alternation. A person in
				// two departments appears twice, once per department, because nothing merges
				// entries. False is never returned; failures surface as exceptions with UserList
				// set to null.
				Tracer.Trace(this,"Start...",Tracer.Level.Always);

				// Obj receives the raw variant from each COM call and is reused for the member
				// lists, so it is cast to a byte array right after each call, before the next call
				// replaces it.
				object Obj = null;
				ULTOCLib.OrgChart OrgChartObj = null;
				string strUserName;
				byte[] ObjByteArr;
				MemoryStream MemoryStreamObj;
				BinaryReader BinaryReaderObj;
				GeneralFuncs.strFuncs strFuncsObj;
				uint nDeptCount;
				// An ArrayList is used because the final size is not known until every department
				// has been read and filtered.
				System.Collections.ArrayList UserListArr;
				int i;
				Department DeptObj;
				byte[] MembObjByteArr;
				MemoryStream MembMemoryStreamObj;
				BinaryReader MembBinaryReaderObj;
				ulong nMembCount;
				ulong j;
				User UserObj;
				int nMemberType;


				try {	

					// The COM object is created inside the try so the finally block can release it
					// whenever it exists, including when a later read fails.
					OrgChartObj = new ULTOCLib.OrgChartClass();

					// A fixed user name is passed for the department query instead of a
					// caller-supplied one; GetDepartments passes the same name, while
					// GetTopLevelDepartments passes an empty one.
					strUserName="HOST-USER01";

					OrgChartObj.GetDepartments((byte)(ULTOCLib.eSorts.SortbyNone),0,strUserName,out Obj);					

					// The cast throws InvalidCastException if the component hands back anything
					// other than a byte array; that lands in the general catch below and is
					// rethrown as a plain Exception.
					ObjByteArr = (byte[]) Obj; 
											
					MemoryStreamObj = new MemoryStream(ObjByteArr);
					BinaryReaderObj = new BinaryReader(MemoryStreamObj);
					strFuncsObj = new GeneralFuncs.strFuncs();

					// The buffer starts with a 32-bit unsigned count. Every department record
					// after it must be consumed completely, or the next record would be read from
					// the middle of this one.
					nDeptCount = BinaryReaderObj.ReadUInt32();
					UserListArr=new System.Collections.ArrayList();

					// The int counter is compared with the uint count by widening both to long, so
					// the loop stops at the count. A count larger than the data makes a read past
					// the end throw instead.
					for(i=0;i<nDeptCount;i++)
					{
						DeptObj = new Department();
						// The two version words are read only to advance the stream; their values
						// are never checked.
						BinaryReaderObj.ReadInt16();  //Major Version
						BinaryReaderObj.ReadInt16();  //Minor version
						DeptObj.strDepartmentName=strFuncsObj.ReadCString(BinaryReaderObj);

						// The null check guards Trim, so a null name passes through unchanged.
						if(DeptObj.strDepartmentName !=null)
						{
							DeptObj.strDepartmentName = DeptObj.strDepartmentName.Trim();
						}
						// The ID is kept exactly as read, untrimmed, because it is handed straight
						// back to GetDepartmentMembers below.
						DeptObj.strDepartmentID=strFuncsObj.ReadCString(BinaryReaderObj);

						// Both trailing fields must still be read, with their values discarded, so
						// that the reader ends at the start of the next department record.
						strFuncsObj.ReadCString(BinaryReaderObj);  //owner name
						BinaryReaderObj.ReadInt32();  //password protected,  not used here

						// Members are requested by the department ID just read, not by name.
						OrgChartObj.GetDepartmentMembers((byte)(ULTOCLib.eSorts.SortbyNone),0,DeptObj.strDepartmentID,
							out Obj);
						MembObjByteArr = (byte[]) Obj; 
						MembMemoryStreamObj = new MemoryStream(MembObjByteArr);
						MembBinaryReaderObj = new BinaryReader(MembMemoryStreamObj);

						// Each member record holds two version words, short name, full name, a
						// 32-bit user ID, job function and a 32-bit member type, in that order.
						nMembCount = MembBinaryReaderObj.ReadUInt32();

						for(j=0;j<nMembCount;j++)
						{
							MembBinaryReaderObj.ReadInt16();  //Major Version
							MembBinaryReaderObj.ReadInt16();  //Minor version
							UserObj = new User();
							UserObj.strUserName=strFuncsObj.ReadCString(MembBinaryReaderObj);
							if(UserObj.strUserName !=null)
							{
								UserObj.strUserName = UserObj.strUserName.Trim();
							}
							UserObj.strUserFullName=strFuncsObj.ReadCString(MembBinaryReaderObj);
							if(UserObj.strUserFullName!=null)
							{
								UserObj.strUserFullName = UserObj.strUserFullName.Trim();
							}
							UserObj.nUserID=MembBinaryReaderObj.ReadInt32();
							UserObj.strJobFunction=strFuncsObj.ReadCString(MembBinaryReaderObj);
							if(UserObj.strJobFunction!=null)
							{
								UserObj.strJobFunction = UserObj.strJobFunction.Trim();
							}

							// The member type must be read even for entries that are then dropped,
							// because it is the last field of the record and the next iteration
							// starts right after it.
							nMemberType = MembBinaryReaderObj.ReadInt32();

							// Entries with member type 16 or 32 are left out and all other types
							// are kept. Skipping with continue is harmless here because the whole
							// record has already been consumed.
							if((nMemberType==16)|| (nMemberType == 32))
							{
								continue;
							}
							else 
							{

								// The member record has no department field, so the name of the
								// department being walked is copied onto each kept user.
								UserObj.strDepartmentName = DeptObj.strDepartmentName;
								UserListArr.Add(UserObj);
							}
						}
					}					

					// The ArrayList is copied into a User array of exactly the kept count. With no
					// departments or no kept members the result is an empty array, not null.
					UserList = new User[UserListArr.Count];
					for(i=0;i<UserListArr.Count;i++)
					{
						UserList[i] = (User) UserListArr[i];
					}



				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
					return true;
				}

				catch(COMException exp)
				{
					// On a COM failure the out parameter is cleared and a new COMException with
					// error code -1 is thrown. The original HRESULT and stack trace are not
					// carried into the new exception.
					UserList = null;

					// Only this one HRESULT gets the message from the Error2 resource; every other
					// code keeps the original message. The same value is matched in every public
					// lookup here, and VerifyUser maps it to false instead of throwing.
					if(exp.ErrorCode==(-2147467259))
					{
						String m_strError;
						m_strError = Resources.GetString("Error2");
						throw new COMException(m_strError,-1);
					}

					else
					{
						throw new COMException(exp.Message,-1);
					}

				}
				catch(Exception exp)
				{
					// Non-COM failures, such as a bad cast or a read past the end of the buffer,
					// are rethrown as a plain Exception carrying only the message.
					UserList = null;
					throw new Exception(exp.Message);
				}
				finally
				{
					// Release happens in finally so the COM reference is dropped on both success
					// and failure; the null check covers a failure in creating the object itself.
					if(OrgChartObj != null)
						if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
				}
			}
	
		/// <summary>
		/// Takes name of Job function Group and returns all the members based on that Group
		/// </summary>
		public bool GetJobFunctionGroupMembers(String strJobFunctionGroup, out User[] UserList) {
		
			// Fetches the members of one job function group by name and returns them in server
			// order with no filtering. Each record has the same layout as a department member
			// record, but here the trailing member type is read and ignored, so every type is
			// kept.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);

			object Obj = null;
			ULTOCLib.OrgChart OrgChartObj = null;
			byte[] ObjByteArr;
			MemoryStream MemoryStreamObj;
			BinaryReader BinaryReaderObj;
			GeneralFuncs.strFuncs strFuncsObj;
			uint nUserCount;
			int i;
			User UserObj;
			

			try {	

				OrgChartObj = new ULTOCLib.OrgChartClass();

				// The group name is passed as given, without trimming.
				OrgChartObj.GetJFGMembers((byte)(ULTOCLib.eSorts.SortbyNone),0,strJobFunctionGroup,out Obj);
				ObjByteArr = (byte[]) Obj; 
				
				MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				strFuncsObj = new GeneralFuncs.strFuncs();

				nUserCount = BinaryReaderObj.ReadUInt32();
				// The array is sized from the count up front and every slot is filled by the loop,
				// or the method throws; there is no partially filled success.
				UserList = new User[nUserCount];

				for(i=0;i<nUserCount;i++)
				{
					UserObj = new User();
					BinaryReaderObj.ReadInt16();  //Major Version
					BinaryReaderObj.ReadInt16();  //Minor version
					UserObj.strUserName=strFuncsObj.ReadCString(BinaryReaderObj);
					if(UserObj.strUserName!=null)
					{
						UserObj.strUserName = UserObj.strUserName.Trim();
					}
					UserObj.strUserFullName=strFuncsObj.ReadCString(BinaryReaderObj);
					if(UserObj.strUserFullName!=null)
					{
						UserObj.strUserFullName = UserObj.strUserFullName.Trim();
					}
					UserObj.nUserID=BinaryReaderObj.ReadInt32();
					UserObj.strJobFunction=strFuncsObj.ReadCString(BinaryReaderObj);
					if(UserObj.strJobFunction!=null)
					{
						UserObj.strJobFunction = UserObj.strJobFunction.Trim();
					}

					// This is the member-type field; it is skipped here, unlike in
					// GetAllOCMembers, where types 16 and 32 are filtered out.
					BinaryReaderObj.ReadInt32();
					
			   		int nStart;
					// A job function may carry its department before the last m_Delimiter. For
					// example, "Sales*Clerk" gives index 5, department "Sales" and job function
					// "Clerk", and "A*B*C" splits at the last star into "A*B" and "C". A result of
					// 0 (leading star) or -1 (no star) leaves the job function whole and the
					// department unset.
					nStart=UserObj.strJobFunction.LastIndexOf(m_Delimiter);
					if(nStart>0)
					{
						String strDept;
						strDept=UserObj.strJobFunction.Substring(0,nStart);
						UserObj.strDepartmentName =strDept;
						UserObj.strJobFunction = UserObj.strJobFunction.Substring(nStart+1);
					}

					UserList[i] = UserObj;
				}


				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
				return true;
			}

			catch(COMException exp)
			{
				UserList = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					// This method appends the caught exception's stack trace to the new message,
					// here and in the general catch below, which the other methods do not do.
					throw new COMException(exp.Message + exp.StackTrace,-1);
				}

			}
			catch(Exception exp)
			{
				UserList = null;
				throw new Exception(exp.Message + " : "+ exp.StackTrace);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}
	

		
		
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool VerifyUser(String strUser,String strPassword) {

			// Checks a user name and password through ULTSECLib; a call that completes normally
			// means valid and returns true. Rejection shows up as the COM component throwing, and
			// only the one HRESULT matched below becomes false. Any other COM error is rethrown
			// with code -1, and any other exception is rethrown as a plain Exception.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);
			try 
			{
				ULTSECLib.SecurityClass SecurityClassObj;
				SecurityClassObj = new ULTSECLib.SecurityClass();
				// Nothing is read back from this call; success is inferred solely from it
				// completing without an exception.
				SecurityClassObj.ValidateUser((byte)(ULTSECLib.eSorts.SortbyNone),0,strUser,strPassword);								
				if (Marshal.IsComObject(SecurityClassObj)) Marshal.ReleaseComObject(SecurityClassObj);

				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
				return true;
			}
			catch (COMException exp)
			{
				if(exp.ErrorCode==(-2147467259))
				{
					Tracer.Trace(this,"Return... False",Tracer.Level.Always);
					return false;				
				}
				else
				{
					throw new COMException(exp.Message,-1);
				}
			}

			catch (Exception exp)
			{
				throw new Exception(exp.Message);
			}


		}
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool GetGroupNames(out String[] strGroupArr) {

			// Lists the names of all groups. Each group record is parsed in full (name, profile
			// and a 32-bit job ID) because the next record starts only after the last field, but
			// only the name goes into the output array.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);



			object Obj = null;  
			ULTOCLib.OrgChart OrgChartObj = null;
			byte[] ObjByteArr;
			MemoryStream MemoryStreamObj;
			BinaryReader BinaryReaderObj;
			GeneralFuncs.strFuncs strFuncsObj;
			uint nGroupCount;
			int i;
			Group GroupObj;		
			
			try
			{	
				OrgChartObj = new ULTOCLib.OrgChartClass();
				
				OrgChartObj.GetGroups((byte)(ULTOCLib.eSorts.SortbyNone),0,out Obj,1);	
				ObjByteArr = (byte[]) Obj; 
							
				MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				strFuncsObj = new GeneralFuncs.strFuncs();

				nGroupCount = BinaryReaderObj.ReadUInt32();
				// The array is sized from the leading count; an empty group list gives a
				// zero-length array and true.
				strGroupArr=new String[nGroupCount];

				for(i=0;i<nGroupCount;i++)
				{
					BinaryReaderObj.ReadInt16();  //Major Version
					BinaryReaderObj.ReadInt16();  //Minor version
					// The Group object only holds the fields while they are read, and it is
					// dropped once its name is copied.
					GroupObj = new Group();
					GroupObj.strGroupName=strFuncsObj.ReadCString(BinaryReaderObj);
					GroupObj.strGroupProfile=strFuncsObj.ReadCString(BinaryReaderObj);
					GroupObj.nJobId=BinaryReaderObj.ReadInt32();					
					strGroupArr[i] = GroupObj.strGroupName;
				}


				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
				return true;
			}

			catch(COMException exp)
			{
				strGroupArr = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}

			}
			catch(Exception exp)
			{
				strGroupArr = null;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}

		}
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool GetGroup  (String strGroupName,out Group group) {	

			// Looks up one group by name and returns true only if the record returned by the
			// component carries exactly that name. The comparison is ordinal and case-sensitive
			// with no trimming, so asking for "Sales" when the record says "sales" gives false
			// with group set to null.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);

			object Obj = null;  
			ULTOCLib.OrgChart OrgChartObj = null;
			byte[] ObjByteArr;
			MemoryStream MemoryStreamObj;
			BinaryReader BinaryReaderObj;
			GeneralFuncs.strFuncs strFuncsObj;						
			Group GroupObj;


			try {	
				OrgChartObj = new ULTOCLib.OrgChartClass();
	
				Tracer.Trace(this,"Getting Group...",Tracer.Level.Always);

				// The traces before and after this call bracket it, so a log showing only the
				// first of the two points at GetGroup itself failing.
				OrgChartObj.GetGroup((byte)(ULTOCLib.eSorts.SortbyNone),0,strGroupName,out Obj);	

				Tracer.Trace(this,"Group found...",Tracer.Level.Always);

				ObjByteArr = (byte[]) Obj; 			
				MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				strFuncsObj = new GeneralFuncs.strFuncs();
		
				// The leading count is read and ignored; only the first record is parsed, whatever
				// the count says.
				BinaryReaderObj.ReadUInt32();				
				GroupObj = new Group();
				BinaryReaderObj.ReadInt16();  //Major Version
				BinaryReaderObj.ReadInt16();  //Minor version
				GroupObj.strGroupName=strFuncsObj.ReadCString(BinaryReaderObj);
				GroupObj.strGroupProfile=strFuncsObj.ReadCString(BinaryReaderObj);
				GroupObj.nJobId=BinaryReaderObj.ReadInt32();			
			
				// A name mismatch is reported as false, not thrown.
				if(GroupObj.strGroupName==strGroupName)
				{
					group = GroupObj;
					Tracer.Trace(this,"Return... True",Tracer.Level.Always);
					return true;
				}				

				group = null;
				Tracer.Trace(this,"Return... False",Tracer.Level.Always);
				return false;
			}

			catch(COMException exp)
			{
				group = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}

			}
			catch(Exception exp)
			{
				group = null;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool FindUser(String strShortName,
			String strFullName,int UserId, out User user) {

			// Resolves a user through the component's FindUser, which fills the ID, names,
			// department and job function through ref parameters. All four strings are trimmed
			// when not null and copied into a new User.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);
			ULTOCLib.OrgChart OrgChartObj = null;



			try {

			OrgChartObj = new ULTOCLib.OrgChartClass();

			String strDepartmentName=null;
			String strJobFunction=null;
				
			// UserId and both names are passed by ref, so the values stored in user are the ones
			// the component wrote back, not necessarily the ones passed in. Department and job
			// function start as null and are filled only by the call.
			OrgChartObj.FindUser((byte)(ULTOCLib.eSorts.SortbyNone),0,ref UserId,
				ref strShortName,ref strFullName, ref strDepartmentName, ref strJobFunction);
				
				user = new User();
				if(strShortName!=null)
				{
					strShortName = strShortName.Trim();
				}
				user.strUserName=strShortName;
				
				if(strFullName!=null)
				{
					strFullName = strFullName.Trim();
				}
				user.strUserFullName=strFullName;
				
				user.nUserID=UserId;

				if(strDepartmentName!=null)
				{
					strDepartmentName = strDepartmentName.Trim();
				}
				user.strDepartmentName  =strDepartmentName;

				if(strJobFunction!=null)
				{
					strJobFunction = strJobFunction.Trim();
				}
				user.strJobFunction=strJobFunction;
				
				// The user counts as not found only when department and job function both come
				// back as empty strings after trimming. A null in either makes this test fail, so
				// true is returned. The User object is still assigned on the false path.
				if(strDepartmentName=="" && strJobFunction=="")
				{
					Tracer.Trace(this,"Return... False",Tracer.Level.Always);
					return false;
				}
				
				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
					return true;
			}
				
			catch(COMException exp)
			{
				user = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}

			}
			catch(Exception exp)
			{
				user = null;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}


		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool GetDepartments(out Department[] DeptList) {	

			// Returns every department record for the fixed user name, in server order, with names
			// trimmed and IDs as read. The parse matches the department part of GetAllOCMembers
			// and GetTopLevelDepartments, so a change to the record layout has to be made in all
			// three places.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);
			
			object Obj = null;
			String strUserName;
			ULTOCLib.OrgChart OrgChartObj = null;
			byte[] ObjByteArr;
			MemoryStream MemoryStreamObj;
			BinaryReader BinaryReaderObj;
			GeneralFuncs.strFuncs strFuncsObj;
			uint nDeptCount;
			int i;
			Department DeptObj;


			try {	

				strUserName="HOST-USER01";

				OrgChartObj = new ULTOCLib.OrgChartClass();

				// This is the same call, with the same arguments, as the first step of
				// GetAllOCMembers.
				OrgChartObj.GetDepartments((byte)(ULTOCLib.eSorts.SortbyNone),0,strUserName,out Obj);
				ObjByteArr = (byte[]) Obj; 

				MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				strFuncsObj = new GeneralFuncs.strFuncs();

				nDeptCount = BinaryReaderObj.ReadUInt32();
				// The array is sized from the count; zero departments gives an empty array and
				// true.
				DeptList = new Department[nDeptCount];
				
				for(i=0;i<nDeptCount;i++)
				{
					DeptObj = new Department();
					BinaryReaderObj.ReadInt16();  //Major Version
					BinaryReaderObj.ReadInt16();  //Minor version
					DeptObj.strDepartmentName=strFuncsObj.ReadCString(BinaryReaderObj);
					if(DeptObj.strDepartmentName!=null)
					{
						DeptObj.strDepartmentName = DeptObj.strDepartmentName.Trim();
					}
					DeptObj.strDepartmentID=strFuncsObj.ReadCString(BinaryReaderObj);						
					strFuncsObj.ReadCString(BinaryReaderObj);  //owner name
					BinaryReaderObj.ReadInt32();  //password protected,  not used here
					DeptList[i] = DeptObj;

				}


				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
				return true;
			}

			catch(COMException exp)
			{
				DeptList = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}

			}
			catch(Exception exp)
			{
				DeptList = null;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public bool GetTopLevelDepartments(out Department[] DeptList) {	

			// Uses the same request and parse as GetDepartments and differs only in the user name
			// argument, which is empty here.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);
			
			object Obj = null;
			String strUserName;
			ULTOCLib.OrgChart OrgChartObj = null;
			byte[] ObjByteArr;
			MemoryStream MemoryStreamObj;
			BinaryReader BinaryReaderObj;
			GeneralFuncs.strFuncs strFuncsObj;
			uint nDeptCount;
			int i;
			Department DeptObj;


			try {	

				strUserName="";

				OrgChartObj = new ULTOCLib.OrgChartClass();

				OrgChartObj.GetDepartments((byte)(ULTOCLib.eSorts.SortbyNone),0,strUserName,out Obj);
				ObjByteArr = (byte[]) Obj; 

				MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				strFuncsObj = new GeneralFuncs.strFuncs();

				nDeptCount = BinaryReaderObj.ReadUInt32();
				DeptList = new Department[nDeptCount];
				
				for(i=0;i<nDeptCount;i++)
				{
					DeptObj = new Department();
					BinaryReaderObj.ReadInt16();  //Major Version
					BinaryReaderObj.ReadInt16();  //Minor version
					DeptObj.strDepartmentName=strFuncsObj.ReadCString(BinaryReaderObj);
					if(DeptObj.strDepartmentName!=null)
					{
						DeptObj.strDepartmentName = DeptObj.strDepartmentName.Trim();
					}
					DeptObj.strDepartmentID=strFuncsObj.ReadCString(BinaryReaderObj);						
					strFuncsObj.ReadCString(BinaryReaderObj);  //owner name
					BinaryReaderObj.ReadInt32();  //password protected,  not used here
					DeptList[i] = DeptObj;

				}

				Tracer.Trace(this,"Return... True",Tracer.Level.Always);
				return true;
			}

			catch(COMException exp)
			{
				DeptList = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}
			}
			catch(Exception exp)
			{
				DeptList = null;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}
	 
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		public System.Boolean FindDepartment (String strDeptName, String strDeptId, out Department Dept) {
				
			// Completes a department from either its name or its ID. Given only a name, it asks
			// the component for the ID; given only an ID, it asks for the name; given both, it
			// makes no call and uses them as passed. Dept is filled whenever a lookup path is
			// reached, even when false is returned.
			Tracer.Trace(this,"Start...",Tracer.Level.Always);

			// Dept is cleared first so the early false returns leave it null.
			Dept = null;

			String strDeptID;
			String strdeptName;
			ULTOCLib.OrgChart OrgChartObj = null;

			try 
			{
				// strDeptID starts as the original ID argument, before a null argument is turned
				// into an empty string. It is then either overwritten by a lookup or left as
				// passed.
				strDeptID = strDeptId;  
				strdeptName = "";
				OrgChartObj = new ULTOCLib.OrgChartClass();
	
				// Null and empty are treated alike: with both arguments missing in either form,
				// false is returned before any lookup call.
				if(strDeptId == null && strDeptName == null)
				{
					Tracer.Trace(this,"Return... False",Tracer.Level.Always);
					return false;
				}
				if(strDeptId == null)
				{
					strDeptId = "";
				}
				if(strDeptName == null)
				{
					strDeptName = "";
				}

				if(strDeptId.Length == 0 && strDeptName.Length == 0)
				{
					Tracer.Trace(this,"Return... False",Tracer.Level.Always);
					return false;
				}
				// The two lookup branches exclude each other, since each needs one side empty and
				// the other non-empty, so at most one of them runs.
				if(strDeptId.Length == 0 && strDeptName.Length > 0)
				{
					OrgChartObj.GetDepartmentID((byte)(ULTOCLib.eSorts.SortbyNone), 0, strDeptName, 
						out strDeptID);
				}
				if(strDeptName.Length == 0 && strDeptId.Length > 0)
				{
					// The looked-up name is stored untrimmed, unlike names read elsewhere in this
					// class.
					OrgChartObj.GetDepartmentName((byte)(ULTOCLib.eSorts.SortbyNone), 0, strDeptId, 
						out strdeptName);
					strDeptID = strDeptId;
					strDeptName = strdeptName;
				}

				Dept=new Department();
				Dept.strDepartmentID=strDeptID;
				Dept.strDepartmentName=strDeptName;
				
				Tracer.Trace(this,"Return... True",Tracer.Level.Always);

				// An ID that converts to zero counts as not found. For example, GetDepartmentID
				// writing "0" gives false with Dept holding ID "0". A non-numeric ID makes
				// Convert.ToInt32 throw FormatException, which leaves the method as is because
				// only COMException is caught here.
				if(strDeptID.Length>0 &&    Convert.ToInt32(strDeptID) == 0)
				{
					return false;
				}
				else 
				{
					return true;				
				}
			}

			catch(COMException exp)
			{
				// COM errors follow the same mapping as in the other methods. Any other exception
				// propagates unchanged after the finally block releases the COM object.
				Dept = null;

				if(exp.ErrorCode==(-2147467259))
				{
					String m_strError;
					m_strError = Resources.GetString("Error2");
					throw new COMException(m_strError,-1);
				}

				else
				{
					throw new COMException(exp.Message,-1);
				}

			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}	



		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal bool GetViewList(string strUserName, out ViewInfo[] listOfViews)
		{
			// Loads the saved task-list views for a user and falls back to built defaults. If the
			// stored data cannot be parsed, or a COM call throws, CreatDefaultView builds four
			// views and writes them back to the server for this user. Failures are reported
			// through the return value instead of being thrown, except that an exception from the
			// fallback inside the COM catch escapes.
			ULTOCLib.OrgChartClass orgChartObj = null;
			object obj = null;

			try
			{
				orgChartObj = new ULTOCLib.OrgChartClass();

				// nIsDefault is passed by ref and set by the component; a value of 1 triggers the
				// associate rewrite below.
				short nIsDefault = 0;
				// The name is trimmed before any use, so a null name throws here and the general
				// catch returns false.
				strUserName = strUserName.Trim();
				orgChartObj.GetClientViews((byte)(ULTOCLib.eSorts.SortbyNone), 0, 
											strUserName, ref nIsDefault, ref obj);

				if(GetView5(obj, out listOfViews)== true)
				{
					if(nIsDefault == 1)
					{
						// When the component flags the views as default, every associate in every
						// view is overwritten with the short name, full name and ID that FindUser
						// resolves for this user, through a second OrgChart instance. Only userObj
						// is used from that call; its return value plays no part. A COMException
						// from FindUser is handled by the catch below, which replaces the result
						// with default views.
						OrgChart orgChartObj1 = new OrgChart();
						User userObj;
						orgChartObj1.FindUser(strUserName, null, 0, out userObj);

						// A view with no associates is left as it is by the inner loop.
						for(int i = 0; i<listOfViews.GetLength(0); i++)
						{
							ViewInfo view = listOfViews[i];

							for(int j = 0; j< view.ListAssociates.GetLength(0);j++)
							{
								view.ListAssociates[j].strUserFullName = userObj.strUserFullName;
								view.ListAssociates[j].strUserName = userObj.strUserName;
								view.ListAssociates[j].nUserID = userObj.nUserID;
							}
						}
					}
					return true;
				}
				else  
				{
					// This branch is reached when GetView5 returns false, which it does for any
					// exception while parsing, such as data shorter than its counts require.
					if(CreatDefaultView(strUserName, out listOfViews) == true)
					{
						return true;
					}
					else
					{
						listOfViews = null;
						return false;
					}							
				}
			}
			catch(COMException)
			{
				// Any COM failure, whether from reading the views or from FindUser, ends in
				// default views and true. The result of CreatDefaultView does not change the
				// return value here.
				CreatDefaultView(strUserName, out listOfViews);
				return true;
			}
			catch (Exception)
			{
				// Other exceptions, such as the null name noted above, clear the output and return
				// false.
				listOfViews = null;
				return false;
			}
			finally
			{
				if(orgChartObj != null)
					if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);
			}
		}


		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal bool GetView5(object Obj,out ViewInfo[] listOfViews)
		{
			// Parses a client-views blob in one of two layouts, chosen by its first four bytes. If
			// they read as major 5 and minor 3, the versioned layout follows, with UTF-8 strings
			// and version words before every record. Otherwise the whole buffer, from byte 0, is
			// read as an older layout with no version words, through a second reader. Any
			// exception during parsing, including running off the end, yields false and a null
			// list.
			try
			{
				// Both casts give the same array. The two MemoryStreams over it keep separate
				// positions, so the fallback reader starts at byte 0 even though the first reader
				// has already consumed the version header.
				byte[] ObjByteArrSwap = (byte[]) Obj; 
				byte[] ObjByteArr = (byte[]) Obj; 
				MemoryStream MemoryStreamObjSwap = new MemoryStream(ObjByteArrSwap);
				BinaryReader BinaryReaderObjSwap = new BinaryReader(MemoryStreamObjSwap);
				MemoryStream MemoryStreamObj = new MemoryStream(ObjByteArr);
				BinaryReader BinaryReaderObj = new BinaryReader(MemoryStreamObj);
				GeneralFuncs.strFuncs strFuncsObj = new GeneralFuncs.strFuncs();
				short nMinor;
				short nMajor = BinaryReaderObj.ReadInt16();  //Major Version
				nMinor = BinaryReaderObj.ReadInt16();  //Minor version

				// A blob written by CreatDefaultView starts with 5 and 3, so it takes this branch.
				// An older blob with four views starts with the bytes 04 00 00 00, which read here
				// as major 4 and minor 0, so it goes to the else branch.
				if(nMajor == 5 && nMinor == 3)
				{
					uint nViewCount = BinaryReaderObj.ReadUInt32();
					listOfViews = new ViewInfo[nViewCount];		

					for(int j = 0; j < nViewCount; j ++)
					{
						ViewInfo viewInfo = new ViewInfo();
						// Each view's layout is: version words, a 32-bit pad, name, tooltip, six
						// 32-bit filter words, five strings, and three 32-bit counts (buttons,
						// columns, associates). Then come the due-date fields, sort direction,
						// another pad and sort column, followed by the associate, column and
						// button records.
						BinaryReaderObj.ReadInt16();  //Major Version
						BinaryReaderObj.ReadInt16();  //Minor version

						//Pad double word - 4 bytes
						BinaryReaderObj.ReadInt32();
						viewInfo.m_strViewName = strFuncsObj.ReadCString(BinaryReaderObj);
						viewInfo.m_strToolTip = strFuncsObj.ReadCString(BinaryReaderObj);

				
				// Each filter word only has to be positive to set its bit, and the magnitude is
				// ignored. So the 1, 2, 4, 8, 16 and 32 written by CreatDefaultView and a plain 1
				// give the same result. Bits are OR-ed into m_nFilters on top of whatever a new
				// ViewInfo holds.
				int nFilterInitiate = BinaryReaderObj.ReadInt32();
				if(nFilterInitiate > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Initiate;
				}

				int nFilterUrgent = BinaryReaderObj.ReadInt32();
				if(nFilterUrgent > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Urgent;
				}

				int nFilterOverdue = BinaryReaderObj.ReadInt32();
				if(nFilterOverdue > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Overdue;
				}

				int nFilterCurrent = BinaryReaderObj.ReadInt32();
				if(nFilterCurrent > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Current;
				}

				int nFilterComplete = BinaryReaderObj.ReadInt32();
				if(nFilterComplete > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Complete;
				}

				int nFilterArchive = BinaryReaderObj.ReadInt32();
				if(nFilterArchive > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Archive;
				}				

						// The fourth and fifth strings are kept as text for the priority range;
						// FillTaskListViewObject later converts them to integers.
						viewInfo.m_strFilter_ProcessName = strFuncsObj.ReadCString(BinaryReaderObj);
						viewInfo.m_strSummary = strFuncsObj.ReadCString(BinaryReaderObj);
						viewInfo.m_strStepLabel = strFuncsObj.ReadCString(BinaryReaderObj);
						viewInfo.m_strStartingPriority = strFuncsObj.ReadCString(BinaryReaderObj);
						viewInfo.m_strEndingPriority = strFuncsObj.ReadCString(BinaryReaderObj);

						// The three counts are read here but used only after the fixed fields that
						// follow, by the associate, column and button loops. The order they are
						// read in differs from the order their records appear.
						Int32 nViewButtCount = BinaryReaderObj.ReadInt32();
						Int32 nViewColCount = BinaryReaderObj.ReadInt32();
						Int32 nViewAssocCount = BinaryReaderObj.ReadInt32();

						// Due dates are stored as 64-bit doubles and copied without conversion.
						viewInfo.m_iDueDateType = BinaryReaderObj.ReadInt32();
						viewInfo.m_DueDate_StartingFrom = BinaryReaderObj.ReadDouble();
						viewInfo.m_DueDate_EndingAt = BinaryReaderObj.ReadDouble();
						viewInfo.m_iStartingDaysOfDueDateRelativeFromToday = BinaryReaderObj.ReadInt32();

						viewInfo.m_iEndingDaysOfDueDateRelativeFromToday = BinaryReaderObj.ReadInt32();

						viewInfo.m_nSortDirection = BinaryReaderObj.ReadInt32();

						//Pad double word - 4 bytes
						BinaryReaderObj.ReadInt32();

						// In blobs from CreatDefaultView, the three zero padding words written
						// after the relative-day fields land here as sort direction 0, this pad,
						// and sort column ID 0.
						viewInfo.m_nSortColID = BinaryReaderObj.ReadInt32();
	
						viewInfo.ListAssociates = new User[nViewAssocCount];
						for(int i = 0; i < nViewAssocCount; i++)
						{
							User userObj = new  User();

							BinaryReaderObj.ReadInt16();  //Major Version
							BinaryReaderObj.ReadInt16();  //Minor version

							// Full name comes before short name in associate records, and only the
							// short name is trimmed.
							userObj.strUserFullName = strFuncsObj.ReadCString(BinaryReaderObj) ;
							userObj.strUserName = strFuncsObj.ReadCString(BinaryReaderObj) ;
							userObj.strUserName = userObj.strUserName.Trim();
							userObj.nUserID  = BinaryReaderObj.ReadInt32()  ;
							viewInfo.ListAssociates[i] = userObj;
						}

						viewInfo.m_listColumnInViews = new TasklistView.ViewColumn[nViewColCount];

						for(int k = 0; k <nViewColCount; k ++)
						{
							TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();

							BinaryReaderObj.ReadInt16();  //Major Version
							BinaryReaderObj.ReadInt16();  //Minor version

							columnInView.strName = strFuncsObj.ReadCString(BinaryReaderObj);
							columnInView.nID = BinaryReaderObj.ReadInt32();
							// Any nonzero data-bound byte marks both the column and the whole view
							// as data-bound. No later column clears the view flag.
							Byte bDataBound = BinaryReaderObj.ReadByte();
							if(bDataBound != 0)
							{
								viewInfo.m_bDataBound = true;
								columnInView.bDatabound = true;
							}

							// Only the value 1 shows a column; 0, 2 or any other value hides it.
							int nColumnShow = BinaryReaderObj.ReadInt32();
							if(nColumnShow == 1)
							{		
								columnInView.bShowIt = true;
							}
							else
							{
								columnInView.bShowIt = false;
							}
							columnInView.nWidth = BinaryReaderObj.ReadInt32();

							viewInfo.m_listColumnInViews[k] = columnInView;
						}

						viewInfo.m_listButtonsInViews = new TasklistView.ViewButton[nViewButtCount];

						for(int l = 0; l < nViewButtCount; l ++)
						{
							TasklistView.ViewButton buttonObj = new TasklistView.ViewButton();

							BinaryReaderObj.ReadInt16();  //Major Version
							BinaryReaderObj.ReadInt16();  //Minor version

							buttonObj.strText  = strFuncsObj.ReadCString(BinaryReaderObj);
							buttonObj.nID= BinaryReaderObj.ReadInt32();

							// As with columns, only the value 1 shows a button; every other value
							// hides it.
							int nButtonShow = BinaryReaderObj.ReadInt32();
							if(nButtonShow == 1)
							{		
								buttonObj.bShowIt = true;
							}
							else
							{
								buttonObj.bShowIt = false;
							}


							viewInfo.m_listButtonsInViews[l] = buttonObj;
						}
						listOfViews[j] = viewInfo;
					}


				}
				else
				{
					// In the older layout the buffer starts straight with the view count and
					// records carry no version words. Apart from that, the field order matches the
					// versioned branch.
					uint nViewCount = BinaryReaderObjSwap.ReadUInt32();
					listOfViews = new ViewInfo[nViewCount];		

					for(int j = 0; j < nViewCount; j ++)
					{
						ViewInfo viewInfo = new ViewInfo();

						//Pad double word - 4 bytes
						BinaryReaderObjSwap.ReadInt32();
						// ReadNonUTF8CString decodes strings in this layout. The versioned layout
						// uses ReadCString, and CreatDefaultView writes with WriteUTF8String to
						// match that one.
						viewInfo.m_strViewName = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);
						viewInfo.m_strToolTip = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);

				
				int nFilterInitiate = BinaryReaderObjSwap.ReadInt32();
				if(nFilterInitiate > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Initiate;
				}

				int nFilterUrgent = BinaryReaderObjSwap.ReadInt32();
				if(nFilterUrgent > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Urgent;
				}

				int nFilterOverdue = BinaryReaderObjSwap.ReadInt32();
				if(nFilterOverdue > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Overdue;
				}

				int nFilterCurrent = BinaryReaderObjSwap.ReadInt32();
				if(nFilterCurrent > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Current;
				}

				int nFilterComplete = BinaryReaderObjSwap.ReadInt32();
				if(nFilterComplete > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Complete;
				}

				int nFilterArchive = BinaryReaderObjSwap.ReadInt32();
				if(nFilterArchive > 0)
				{
					viewInfo.m_nFilters |= Filters.nFilter_Archive;
				}				

						viewInfo.m_strFilter_ProcessName = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);
						viewInfo.m_strSummary = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);
						viewInfo.m_strStepLabel = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);
						viewInfo.m_strStartingPriority = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);
						viewInfo.m_strEndingPriority = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap);

						Int32 nViewButtCount = BinaryReaderObjSwap.ReadInt32();
						Int32 nViewColCount = BinaryReaderObjSwap.ReadInt32();
						Int32 nViewAssocCount = BinaryReaderObjSwap.ReadInt32();

						viewInfo.m_iDueDateType = BinaryReaderObjSwap.ReadInt32();
						viewInfo.m_DueDate_StartingFrom = BinaryReaderObjSwap.ReadDouble();
						viewInfo.m_DueDate_EndingAt = BinaryReaderObjSwap.ReadDouble();
						viewInfo.m_iStartingDaysOfDueDateRelativeFromToday = BinaryReaderObjSwap.ReadInt32();

						viewInfo.m_iEndingDaysOfDueDateRelativeFromToday = BinaryReaderObjSwap.ReadInt32();

						viewInfo.m_nSortDirection = BinaryReaderObjSwap.ReadInt32();

						//Pad double word - 4 bytes
						BinaryReaderObjSwap.ReadInt32();

						viewInfo.m_nSortColID = BinaryReaderObjSwap.ReadInt32();
	
						viewInfo.ListAssociates = new User[nViewAssocCount];
						for(int i = 0; i < nViewAssocCount; i++)
						{
							User userObj = new  User();

							userObj.strUserFullName = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap) ;
							userObj.strUserName = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap) ;
							userObj.strUserName = userObj.strUserName.Trim();
							userObj.nUserID  = BinaryReaderObjSwap.ReadInt32()  ;
							viewInfo.ListAssociates[i] = userObj;
						}

						viewInfo.m_listColumnInViews = new TasklistView.ViewColumn[nViewColCount];

						for(int k = 0; k <nViewColCount; k ++)
						{
							TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();


							columnInView.strName = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap) ;
							columnInView.nID = BinaryReaderObjSwap.ReadInt32();
							Byte bDataBound = BinaryReaderObjSwap.ReadByte();
							if(bDataBound != 0)
							{
								viewInfo.m_bDataBound = true;
								columnInView.bDatabound = true;
							}

							int nColumnShow = BinaryReaderObjSwap.ReadInt32();
							if(nColumnShow == 1)
							{		
								columnInView.bShowIt = true;
							}
							else
							{
								columnInView.bShowIt = false;
							}
							columnInView.nWidth = BinaryReaderObjSwap.ReadInt32();

							viewInfo.m_listColumnInViews[k] = columnInView;
						}

						viewInfo.m_listButtonsInViews = new TasklistView.ViewButton[nViewButtCount];

						for(int l = 0; l < nViewButtCount; l ++)
						{
							TasklistView.ViewButton buttonObj = new TasklistView.ViewButton();

							buttonObj.strText  = strFuncsObj.ReadNonUTF8CString(BinaryReaderObjSwap) ;
							buttonObj.nID= BinaryReaderObjSwap.ReadInt32();

							int nButtonShow = BinaryReaderObjSwap.ReadInt32();
							if(nButtonShow == 1)
							{		
								buttonObj.bShowIt = true;
							}
							else
							{
								buttonObj.bShowIt = false;
							}


							viewInfo.m_listButtonsInViews[l] = buttonObj;
						}
						listOfViews[j] = viewInfo;
					}
				}

				// Reaching here means every count was satisfied by the data; any bytes after the
				// last view are ignored.
				return true;

			}
			catch(Exception)
			{
				listOfViews = null;
				return false;
			}
		}

			

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal void FillTaskListViewObject(ViewInfo viewInfo, out TasklistView OutTaskListViewObj)
		{
						// Converts a parsed ViewInfo into a TasklistView. Names, buttons, columns
						// and associates are moved into new containers element by element, and the
						// filter fields are mapped into a new TasklistFilter. No COM call is made,
						// and exceptions from the conversions below pass straight to the caller.
						TasklistView newTasklistView = new TasklistView();
						newTasklistView.strViewName = viewInfo.m_strViewName;
						newTasklistView.strHelpText = viewInfo.m_strToolTip;
						// Buttons and columns go into untyped ArrayLists in array order.
						newTasklistView.buttonList= new System.Collections.ArrayList();

						for(int i = 0; i < viewInfo.m_listButtonsInViews.Length ; i++)
						{
							newTasklistView.buttonList.Add(viewInfo.m_listButtonsInViews.GetValue(i));
						}

						newTasklistView.columnList= new System.Collections.ArrayList();

						for(int i = 0; i < viewInfo.m_listColumnInViews.Length ; i++)
						{
							newTasklistView.columnList.Add(viewInfo.m_listColumnInViews.GetValue(i));
						}

						// Associates are copied slot by slot into a new array of the same length,
						// so replacing an entry in one array does not affect the other.
						newTasklistView.ListAssociates = new User[viewInfo.ListAssociates.Length];
						for(int i = 0; i < viewInfo.ListAssociates.Length ; i++)
						{
							newTasklistView.ListAssociates.SetValue(viewInfo.ListAssociates.GetValue(i), i);
						}

						newTasklistView.m_TaskListFilterObj = new TasklistFilter();
						newTasklistView.m_TaskListFilterObj.nFiltersMask = viewInfo.m_nFilters;
						// Priority strings are turned into integers with Convert.ToInt32, which
						// gives 0 for a null string and throws FormatException for text that is
						// not a number.
						newTasklistView.m_TaskListFilterObj.nPriorityEnd= Convert.ToInt32(viewInfo.m_strEndingPriority);
						newTasklistView.m_TaskListFilterObj.nPriorityStart= Convert.ToInt32(viewInfo.m_strStartingPriority);
						newTasklistView.m_TaskListFilterObj.strProcessNameFilter= viewInfo.m_strFilter_ProcessName;
						newTasklistView.m_TaskListFilterObj.strStepLabelFilter= viewInfo.m_strStepLabel;
						newTasklistView.m_TaskListFilterObj.strSummaryFilter= viewInfo.m_strSummary;
						newTasklistView.m_TaskListFilterObj.m_dStartDate= viewInfo.m_DueDate_StartingFrom;
						newTasklistView.m_TaskListFilterObj.m_dEndDate= viewInfo.m_DueDate_EndingAt;
						// m_Span is derived as end minus start; for example, a start of 100.0 and
						// an end of 107.5 give a span of 7.5.
						newTasklistView.m_TaskListFilterObj.m_Span = viewInfo.m_DueDate_EndingAt - viewInfo.m_DueDate_StartingFrom;
						newTasklistView.m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday= viewInfo.m_iEndingDaysOfDueDateRelativeFromToday;
						newTasklistView.m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday= viewInfo.m_iStartingDaysOfDueDateRelativeFromToday;
						newTasklistView.m_TaskListFilterObj.m_nDateType = viewInfo.m_iDueDateType;
						newTasklistView.nSortColID= viewInfo.m_nSortColID;
						newTasklistView.nSortDirection= viewInfo.m_nSortDirection;

						OutTaskListViewObj = newTasklistView;
		}

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal bool CreatDefaultView(String strUserName, out ViewInfo[] listOfViews)
		{
			// Builds four default views for a user and saves them on the server. Each view is
			// built twice: once as a ViewInfo placed in listOfViews for the caller, and once as a
			// TasklistView serialized into the 5.3 layout that GetView5 reads. The blob goes to a
			// temporary file, is read back into a byte array and is sent with SetClientViews. The
			// method returns true or throws.
			listOfViews = new ViewInfo[4];

			GeneralFuncs.strFuncs funcs = new GeneralFuncs.strFuncs();
			// This COM object is used once, at the end, for SetClientViews, and is released after
			// it.
			ULTOCLib.OrgChartClass orgChartObj = new ULTOCLib.OrgChartClass();

			ViewInfo view = new ViewInfo();

			//Initiate View
			view.m_strViewName = Resources.GetString("Initiate");
			// All four views share this single User as their only associate, so the values set
			// below appear in every view.
			view.ListAssociates = new User[1];
			User user = new User();
			user.strUserName = strUserName;

			// If either lookup throws, the user keeps its short name and gets an empty full name,
			// ID 0, and empty department and job function, so view creation continues for an
			// unknown user. When both lookups succeed, department and job function are left unset.
			try
			{
				String strUserFullName;
				int iUserID;
				GetFullName(strUserName, out strUserFullName);
				user.strUserFullName = strUserFullName;

				GetUserID(strUserName, out iUserID);
				user.nUserID  = iUserID ;
			}
			catch
			{
				user.strUserFullName = "";
				user.nUserID  = 0;
				user.strDepartmentName  = "";
				user.strJobFunction = "";
			}

			// The first view filters on the Initiate bit only and has four columns; the other
			// three views have nine.
			view.m_nFilters = Filters.nFilter_Initiate;
			view.ListAssociates[0] = user;

			view.m_listColumnInViews = new TasklistView.ViewColumn[4];
			// The loop fills shared defaults (each column shown and 100 wide); the IDs it sets are
			// then replaced by the fixed column IDs below.
			for(int i = 0; i<4; i++)
			{
				TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();
				columnInView.nID = i;
				columnInView.bShowIt = true;
				columnInView.nWidth = 100;
				view.m_listColumnInViews[i] = columnInView;
			}
			// Column IDs are fixed values shared by all four views, and the same column name
			// always carries the same ID.
			view.m_listColumnInViews[0].strName = Resources.GetString("Process Name");
			view.m_listColumnInViews[0].nID = 207;
			view.m_listColumnInViews[1].strName = Resources.GetString("Summary");
			view.m_listColumnInViews[1].nID = 208;
			view.m_listColumnInViews[2].strName = Resources.GetString("Step");
			view.m_listColumnInViews[2].nID = 210;
			view.m_listColumnInViews[3].strName = Resources.GetString("Version");
			view.m_listColumnInViews[3].nID = 215;


			view.m_listButtonsInViews = new TasklistView.ViewButton[12];
			// There are twelve buttons with IDs 0 to 11, all shown, and the same set appears in
			// all four views; their texts come from resources.
			for(int i = 0; i<12; i++)
			{
				TasklistView.ViewButton buttonInView = new TasklistView.ViewButton();
				buttonInView.nID = i;
				buttonInView.bShowIt = true;
				view.m_listButtonsInViews[i] = buttonInView;
			}
			view.m_listButtonsInViews[0].strText = Resources.GetString("Customize Views");
			view.m_listButtonsInViews[1].strText = Resources.GetString("User Preferences");
			view.m_listButtonsInViews[2].strText = Resources.GetString("User Information");
			view.m_listButtonsInViews[3].strText = Resources.GetString("Get Next Queue Task");
			view.m_listButtonsInViews[4].strText = Resources.GetString("View Queue List");
			view.m_listButtonsInViews[5].strText = Resources.GetString("Assign Task(s)");
			view.m_listButtonsInViews[6].strText = Resources.GetString("Take Back Task(s)");
			view.m_listButtonsInViews[7].strText = Resources.GetString("Show Incident Status");
			view.m_listButtonsInViews[8].strText = Resources.GetString("Abort Incident");
			view.m_listButtonsInViews[9].strText = Resources.GetString("Delete Task");
			view.m_listButtonsInViews[10].strText = Resources.GetString("Refresh Tasklist");
			view.m_listButtonsInViews[11].strText = Resources.GetString("Client Help");

			listOfViews[0] = view;


			string fileName;
			// The blob is assembled in a temporary file from GetTempFileName, which is read back
			// and deleted once all four views are written.
			fileName = System.IO.Path.GetTempFileName();
			System.IO.FileInfo wrtFile = new System.IO.FileInfo(fileName);
			System.IO.FileStream wrStream = wrtFile.OpenWrite();
			BinaryWriter wrBits = new BinaryWriter(wrStream);

			// The header is version 5.3, exactly what GetView5 tests to choose its versioned
			// branch, and it is followed by the view count.
			short nMajor = 5;
			short nMinor = 3;
			wrBits.Write(nMajor);
			wrBits.Write(nMinor);

			// The literal is an int, so BinaryWriter writes a 32-bit value, matching the
			// ReadUInt32 count in GetView5.
			wrBits.Write(4);

			// viewStructure is a separate TasklistView filled from the ViewInfo above, and the
			// blob is written from it, not from view.
			TasklistView viewStructure = new TasklistView();
			viewStructure.m_TaskListFilterObj = new TasklistFilter();
			viewStructure.m_TaskListFilterObj.strProcessNameFilter = "";
			viewStructure.strHelpText = "";
			viewStructure.m_TaskListFilterObj.nFiltersMask =  view.m_nFilters;
			viewStructure.m_TaskListFilterObj.strSummaryFilter = "";
			viewStructure.m_TaskListFilterObj.strStepLabelFilter = ""; 

			viewStructure.ListAssociates = new User[1];
			viewStructure.ListAssociates.SetValue(user, 0);

			viewStructure.columnList= new System.Collections.ArrayList();
			for(int i = 0; i < view.m_listColumnInViews.Length ; i++)
			{
				// AddColumn and AddButton fill the lists that the writers below enumerate, so the
				// order here is the order the records appear in the blob.
				viewStructure.AddColumn(view.m_listColumnInViews[i].nID , view.m_listColumnInViews[i].strName ,
					view.m_listColumnInViews[i].nWidth, view.m_listColumnInViews[i].bShowIt, view.m_listColumnInViews[i].bDatabound);
			}
			viewStructure.buttonList= new System.Collections.ArrayList();

			for(int i = 0; i < view.m_listButtonsInViews.Length ; i++)
			{
				viewStructure.AddButton (view.m_listButtonsInViews[i].nID  ,
					view.m_listButtonsInViews[i].strText, view.m_listButtonsInViews[i].bShowIt);
			}

			//View 1
			wrBits.Write(nMajor);
			wrBits.Write(nMinor);

			String strViewName = Resources.GetString("Initiate");

			// This word fills the pad slot that GetView5 skips after the version words. The four
			// views write 0, 1, 2 and 3 into it, and the reader discards the value.
			wrBits.Write(0);  // just for aligment
			// The view name uses the same resource key as the ViewInfo's name, so the stored name
			// and the returned name agree.
			funcs.WriteUTF8String(strViewName,wrBits);

			if(viewStructure.strHelpText == null)
			{
				viewStructure.strHelpText = "";
			}
			funcs.WriteUTF8String(viewStructure.strHelpText,wrBits);

			// Each filter bit is written as its own 32-bit word, positive when set and 0 when
			// clear, in the order Initiate, Urgent, Overdue, Current, Complete, Archive that
			// GetView5 reads back. For this first view's mask the six words are 1, 0, 0, 0, 0, 0.
			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate)
			{
				int nFilterValue = 1;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
			{
				int nFilterValue = 2;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
			{
				int nFilterValue = 4;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current)
			{
				int nFilterValue = 8;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete)
			{
				int nFilterValue = 16;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive)
			{
				int nFilterValue = 32;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			// Null strings are turned into empty ones before each WriteUTF8String call; these
			// filters were set to empty above, so on this path the checks change nothing.
			if(viewStructure.m_TaskListFilterObj.strProcessNameFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strProcessNameFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strProcessNameFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strSummaryFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strSummaryFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strSummaryFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strStepLabelFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strStepLabelFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strStepLabelFilter, wrBits);

			// The two empty strings fill the starting and ending priority slots that GetView5
			// reads after the step label.
			String emptyStr = "";

			funcs.WriteUTF8String(emptyStr, wrBits);
			funcs.WriteUTF8String(emptyStr, wrBits);

			// Counts go in the order buttons, columns, associates, as GetView5 expects: 12, 4 and
			// 1 for this view, and 12, 9 and 1 for the other three.
			wrBits.Write(viewStructure.buttonList.Count);
			wrBits.Write(viewStructure.columnList.Count);
			wrBits.Write(viewStructure.ListAssociates.Length);

			// The date fields come from the new TasklistFilter, which this method never sets, so
			// whatever its defaults are is what gets stored.
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nDateType);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dStartDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dEndDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday );
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday);

			// Three zero words fill the slots that GetView5 reads as sort direction, pad and sort
			// column ID, so every default view is stored with sort direction 0 and sort column 0.
			Int32 nPadding=0;
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);

			// Associate records are written as version words, full name before short name, then
			// the 32-bit ID, the order GetView5 reads.
			for(int i = 0; i < viewStructure.ListAssociates.Length ; i++)
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				User userObj = (User) viewStructure.ListAssociates.GetValue(i);
				funcs.WriteUTF8String(userObj.strUserFullName, wrBits);
				funcs.WriteUTF8String(userObj.strUserName, wrBits);
				wrBits.Write(userObj.nUserID);
			}

			// Columns are written by enumerating columnList, so they come out in the order
			// AddColumn added them.
			System.Collections.IEnumerable enm = viewStructure.columnList;
			System.Collections.IEnumerator enu = enm.GetEnumerator();
	     
			while(enu.MoveNext())
			{     
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewColumn column = (TasklistView.ViewColumn) enu.Current;
				funcs.WriteUTF8String(column.strName, wrBits);

				wrBits.Write(column.nID);
				// The data-bound byte is always written as 0 and the show word as 1, whatever the
				// column's own flags hold; all default columns are built as shown anyway.
				Byte bDbound = 0;
				wrBits.Write(bDbound);
				int nShowIt = 1;
				wrBits.Write(nShowIt);
				wrBits.Write(column.nWidth);
			}
      
			enm = viewStructure.buttonList;
			enu = enm.GetEnumerator();
			while(enu.MoveNext())
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewButton button = (TasklistView.ViewButton) enu.Current;
				funcs.WriteUTF8String(button.strText , wrBits);
				wrBits.Write(button.nID); 
				// Every button is written as shown, whatever its bShowIt holds.
				int nShowIt = 1;
				wrBits.Write(nShowIt);
			}

			//View 2

			view = new ViewInfo();

			//In Box View
			view.m_strViewName = Resources.GetString("Inbox");
			view.ListAssociates = new User[1];
			view.ListAssociates[0] = user;
			// The second view sets the Current, Urgent and Overdue bits and uses nine columns.
			view.m_nFilters = (Filters.nFilter_Current | Filters.nFilter_Urgent |  Filters.nFilter_Overdue);
			view.m_listColumnInViews = new TasklistView.ViewColumn[9];
			for(int i = 0; i<9; i++)
			{
				TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();
				columnInView.nID = i;
				columnInView.bShowIt = true;
				columnInView.nWidth = 100;
				view.m_listColumnInViews[i] = columnInView;
			}
			// This column set adds IDs 209, 211, 212, 213 and 214 to the four used by the first
			// view, and these same nine columns are repeated in the last two views.
			view.m_listColumnInViews[0].strName = Resources.GetString("Process Name");
			view.m_listColumnInViews[0].nID = 207;
			view.m_listColumnInViews[1].strName = Resources.GetString("Summary");
			view.m_listColumnInViews[1].nID = 208;			
			view.m_listColumnInViews[2].strName = Resources.GetString("Incident #");
			view.m_listColumnInViews[2].nID = 209;
			view.m_listColumnInViews[3].strName = Resources.GetString("Step");
			view.m_listColumnInViews[3].nID = 210;
			view.m_listColumnInViews[4].strName = Resources.GetString("Priority");
			view.m_listColumnInViews[4].nID = 211;
			view.m_listColumnInViews[5].strName = Resources.GetString("Time Due");
			view.m_listColumnInViews[5].nID = 212;
			view.m_listColumnInViews[6].strName = Resources.GetString("Client");
			view.m_listColumnInViews[6].nID = 213;			
			view.m_listColumnInViews[7].strName = Resources.GetString("Owner");
			view.m_listColumnInViews[7].nID = 214;
			view.m_listColumnInViews[8].strName = Resources.GetString("Version");
			view.m_listColumnInViews[8].nID = 215;

			view.m_listButtonsInViews = new TasklistView.ViewButton[12];
			for(int i = 0; i<12; i++)
			{
				TasklistView.ViewButton buttonInView = new TasklistView.ViewButton();
				buttonInView.nID = i;
				buttonInView.bShowIt = true;
				view.m_listButtonsInViews[i] = buttonInView;
			}

			view.m_listButtonsInViews[0].strText = Resources.GetString("Customize Views");
			view.m_listButtonsInViews[1].strText = Resources.GetString("User Preferences");
			view.m_listButtonsInViews[2].strText = Resources.GetString("User Information");
			view.m_listButtonsInViews[3].strText = Resources.GetString("Get Next Queue Task");
			view.m_listButtonsInViews[4].strText = Resources.GetString("View Queue List");
			view.m_listButtonsInViews[5].strText = Resources.GetString("Assign Task(s)");
			view.m_listButtonsInViews[6].strText = Resources.GetString("Take Back Task(s)");
			view.m_listButtonsInViews[7].strText = Resources.GetString("Show Incident Status");
			view.m_listButtonsInViews[8].strText = Resources.GetString("Abort Incident");
			view.m_listButtonsInViews[9].strText = Resources.GetString("Delete Task");
			view.m_listButtonsInViews[10].strText = Resources.GetString("Refresh Tasklist");
			view.m_listButtonsInViews[11].strText = Resources.GetString("Client Help");

			// Each view goes into listOfViews before its TasklistView twin is serialized, so the
			// caller receives these ViewInfo objects, not a parse of the blob.
			listOfViews[1] = view;

			// A fresh TasklistView is built for each view, so nothing from the previous view's
			// lists or filter carries into this view's blob record.
			viewStructure = new TasklistView();
			viewStructure.m_TaskListFilterObj = new TasklistFilter();
			viewStructure.strHelpText = "";
			viewStructure.m_TaskListFilterObj.nFiltersMask =  view.m_nFilters;
			viewStructure.m_TaskListFilterObj.strProcessNameFilter = "";
			viewStructure.m_TaskListFilterObj.strSummaryFilter = "";
			viewStructure.m_TaskListFilterObj.strStepLabelFilter = "";

			viewStructure.ListAssociates = new User[1];
			viewStructure.ListAssociates.SetValue(user, 0);

			viewStructure.columnList= new System.Collections.ArrayList();
			for(int i = 0; i < view.m_listColumnInViews.Length ; i++)
			{
				viewStructure.AddColumn(view.m_listColumnInViews[i].nID , view.m_listColumnInViews[i].strName ,
					view.m_listColumnInViews[i].nWidth, view.m_listColumnInViews[i].bShowIt, view.m_listColumnInViews[i].bDatabound);
			}
			viewStructure.buttonList= new System.Collections.ArrayList();

			for(int i = 0; i < view.m_listButtonsInViews.Length ; i++)
			{
				viewStructure.AddButton (view.m_listButtonsInViews[i].nID  ,
					view.m_listButtonsInViews[i].strText, view.m_listButtonsInViews[i].bShowIt);
			}			

			//View 2
			wrBits.Write(nMajor);
			wrBits.Write(nMinor);

			strViewName = Resources.GetString("Inbox");

			// The second view writes 1 into the pad word that the reader discards.
			wrBits.Write(1);  // just for aligment
			funcs.WriteUTF8String(strViewName,wrBits);

			if(viewStructure.strHelpText == null)
			{
				viewStructure.strHelpText = "";
			}
			funcs.WriteUTF8String(viewStructure.strHelpText,wrBits);

			// For this view's mask of Current, Urgent and Overdue, the six filter words come out
			// as 0, 2, 4, 8, 0, 0.
			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate)
			{
				int nFilterValue = 1;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
			{
				int nFilterValue = 2;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
			{
				int nFilterValue = 4;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current)
			{
				int nFilterValue = 8;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete)
			{
				int nFilterValue = 16;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive)
			{
				int nFilterValue = 32;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if(viewStructure.m_TaskListFilterObj.strProcessNameFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strProcessNameFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strProcessNameFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strSummaryFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strSummaryFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strSummaryFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strStepLabelFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strStepLabelFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strStepLabelFilter, wrBits);

			funcs.WriteUTF8String(emptyStr, wrBits);
			funcs.WriteUTF8String(emptyStr, wrBits);

			wrBits.Write(viewStructure.buttonList.Count);
			wrBits.Write(viewStructure.columnList.Count);
			wrBits.Write(viewStructure.ListAssociates.Length);

			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nDateType);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dStartDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dEndDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday );
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday);

			// The padding is the same as in the first view, so this view is also stored with sort
			// direction 0 and sort column 0.
			nPadding=0;
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);

			for(int i = 0; i < viewStructure.ListAssociates.Length ; i++)
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				User userObj = (User) viewStructure.ListAssociates.GetValue(i);
				funcs.WriteUTF8String(userObj.strUserFullName, wrBits);
				funcs.WriteUTF8String(userObj.strUserName, wrBits);
				wrBits.Write(userObj.nUserID);
			}

			enm = viewStructure.columnList;
			enu = enm.GetEnumerator();
	     
			while(enu.MoveNext())
			{     
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewColumn column = (TasklistView.ViewColumn) enu.Current;
				funcs.WriteUTF8String(column.strName, wrBits);

				wrBits.Write(column.nID);

				Byte bDbound = 0;
				wrBits.Write(bDbound);

				int nShowIt = 1;
				wrBits.Write(nShowIt);
				wrBits.Write(column.nWidth);
			}
      
			enm = viewStructure.buttonList;
			enu = enm.GetEnumerator();
			while(enu.MoveNext())
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewButton button = (TasklistView.ViewButton) enu.Current;
				funcs.WriteUTF8String(button.strText , wrBits);
				wrBits.Write(button.nID); 
				int nShowIt = 1;
				wrBits.Write(nShowIt);
			}


			//View 3
			view = new ViewInfo();

			//In complete View
			view.m_strViewName = Resources.GetString("Completed");
			view.ListAssociates = new User[1];
			view.ListAssociates[0] = user;
			// The third view sets only the Complete bit, so its filter words are 0, 0, 0, 0, 16,
			// 0; its columns and buttons match the second view.
			view.m_nFilters = (Filters.nFilter_Complete );
			view.m_listColumnInViews = new TasklistView.ViewColumn[9];
			for(int i = 0; i<9; i++)
			{
				TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();
				columnInView.nID = i;
				columnInView.bShowIt = true;
				columnInView.nWidth = 100;
				view.m_listColumnInViews[i] = columnInView;
			}
			view.m_listColumnInViews[0].strName = Resources.GetString("Process Name");
			view.m_listColumnInViews[0].nID = 207;
			view.m_listColumnInViews[1].strName = Resources.GetString("Summary");
			view.m_listColumnInViews[1].nID = 208;			
			view.m_listColumnInViews[2].strName = Resources.GetString("Incident #");
			view.m_listColumnInViews[2].nID = 209;
			view.m_listColumnInViews[3].strName = Resources.GetString("Step");
			view.m_listColumnInViews[3].nID = 210;
			view.m_listColumnInViews[4].strName = Resources.GetString("Priority");
			view.m_listColumnInViews[4].nID = 211;
			view.m_listColumnInViews[5].strName = Resources.GetString("Time Due");
			view.m_listColumnInViews[5].nID = 212;
			view.m_listColumnInViews[6].strName = Resources.GetString("Client");
			view.m_listColumnInViews[6].nID = 213;			
			view.m_listColumnInViews[7].strName = Resources.GetString("Owner");
			view.m_listColumnInViews[7].nID = 214;
			view.m_listColumnInViews[8].strName = Resources.GetString("Version");
			view.m_listColumnInViews[8].nID = 215;

			view.m_listButtonsInViews = new TasklistView.ViewButton[12];
			for(int i = 0; i<12; i++)
			{
				TasklistView.ViewButton buttonInView = new TasklistView.ViewButton();
				buttonInView.nID = i;
				buttonInView.bShowIt = true;
				view.m_listButtonsInViews[i] = buttonInView;
			}

			view.m_listButtonsInViews[0].strText = Resources.GetString("Customize Views");
			view.m_listButtonsInViews[1].strText = Resources.GetString("User Preferences");
			view.m_listButtonsInViews[2].strText = Resources.GetString("User Information");
			view.m_listButtonsInViews[3].strText = Resources.GetString("Get Next Queue Task");
			view.m_listButtonsInViews[4].strText = Resources.GetString("View Queue List");
			view.m_listButtonsInViews[5].strText = Resources.GetString("Assign Task(s)");
			view.m_listButtonsInViews[6].strText = Resources.GetString("Take Back Task(s)");
			view.m_listButtonsInViews[7].strText = Resources.GetString("Show Incident Status");
			view.m_listButtonsInViews[8].strText = Resources.GetString("Abort Incident");
			view.m_listButtonsInViews[9].strText = Resources.GetString("Delete Task");
			view.m_listButtonsInViews[10].strText = Resources.GetString("Refresh Tasklist");
			view.m_listButtonsInViews[11].strText = Resources.GetString("Client Help");

			listOfViews[2] = view;

			viewStructure = new TasklistView();
			viewStructure.m_TaskListFilterObj = new TasklistFilter();			
			viewStructure.strHelpText = "";
			viewStructure.m_TaskListFilterObj.nFiltersMask =  view.m_nFilters;
			viewStructure.m_TaskListFilterObj.strProcessNameFilter = "";
			viewStructure.m_TaskListFilterObj.strSummaryFilter = "";
			viewStructure.m_TaskListFilterObj.strStepLabelFilter = "";

			viewStructure.ListAssociates = new User[1];
			viewStructure.ListAssociates.SetValue(user, 0);

			viewStructure.columnList= new System.Collections.ArrayList();
			for(int i = 0; i < view.m_listColumnInViews.Length ; i++)
			{
				viewStructure.AddColumn(view.m_listColumnInViews[i].nID , view.m_listColumnInViews[i].strName ,
					view.m_listColumnInViews[i].nWidth, view.m_listColumnInViews[i].bShowIt, view.m_listColumnInViews[i].bDatabound);
			}
			viewStructure.buttonList= new System.Collections.ArrayList();

			for(int i = 0; i < view.m_listButtonsInViews.Length ; i++)
			{
				viewStructure.AddButton (view.m_listButtonsInViews[i].nID  ,
					view.m_listButtonsInViews[i].strText, view.m_listButtonsInViews[i].bShowIt);
			}			

			//View 3
			wrBits.Write(nMajor);
			wrBits.Write(nMinor);

			strViewName = Resources.GetString("Completed");

			// The third view writes 2 into the discarded pad word.
			wrBits.Write(2);  // just for aligment
			funcs.WriteUTF8String(strViewName,wrBits);

			if(viewStructure.strHelpText == null)
			{
				viewStructure.strHelpText = "";
			}
			funcs.WriteUTF8String(viewStructure.strHelpText,wrBits);

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate)
			{
				int nFilterValue = 1;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
			{
				int nFilterValue = 2;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
			{
				int nFilterValue = 4;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current)
			{
				int nFilterValue = 8;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete)
			{
				int nFilterValue = 16;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive)
			{
				int nFilterValue = 32;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if(viewStructure.m_TaskListFilterObj.strProcessNameFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strProcessNameFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strProcessNameFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strSummaryFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strSummaryFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strSummaryFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strStepLabelFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strStepLabelFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strStepLabelFilter, wrBits);

			funcs.WriteUTF8String(emptyStr, wrBits);
			funcs.WriteUTF8String(emptyStr, wrBits);

			wrBits.Write(viewStructure.buttonList.Count);
			wrBits.Write(viewStructure.columnList.Count);
			wrBits.Write(viewStructure.ListAssociates.Length);

			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nDateType);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dStartDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dEndDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday );
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday);

			nPadding=0;
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);

			for(int i = 0; i < viewStructure.ListAssociates.Length ; i++)
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				User userObj = (User) viewStructure.ListAssociates.GetValue(i);
				funcs.WriteUTF8String(userObj.strUserFullName, wrBits);
				funcs.WriteUTF8String(userObj.strUserName, wrBits);
				wrBits.Write(userObj.nUserID);
			}

			enm = viewStructure.columnList;
			enu = enm.GetEnumerator();
	     
			while(enu.MoveNext())
			{     
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewColumn column = (TasklistView.ViewColumn) enu.Current;
				funcs.WriteUTF8String(column.strName, wrBits);

				wrBits.Write(column.nID);
				Byte bDbound = 0;
				wrBits.Write(bDbound);

				int nShowIt = 1;
				wrBits.Write(nShowIt);
				wrBits.Write(column.nWidth);
			}
      
			enm = viewStructure.buttonList;
			enu = enm.GetEnumerator();
			while(enu.MoveNext())
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewButton button = (TasklistView.ViewButton) enu.Current;
				funcs.WriteUTF8String(button.strText , wrBits);
				wrBits.Write(button.nID); 
				int nShowIt = 1;
				wrBits.Write(nShowIt);
			}


			//View 4
			view = new ViewInfo();

			//Archive View
			view.m_strViewName = Resources.GetString("Archive");
			view.ListAssociates = new User[1];
			view.ListAssociates[0] = user;
			// The fourth view sets only the Archive bit, giving filter words 0, 0, 0, 0, 0, 32.
			view.m_nFilters = (Filters.nFilter_Archive );
			view.m_listColumnInViews = new TasklistView.ViewColumn[9];
			for(int i = 0; i<9; i++)
			{
				TasklistView.ViewColumn columnInView = new TasklistView.ViewColumn();
				columnInView.nID = i;
				columnInView.bShowIt = true;
				columnInView.nWidth = 100;
				view.m_listColumnInViews[i] = columnInView;
			}
			view.m_listColumnInViews[0].strName = Resources.GetString("Process Name");
			view.m_listColumnInViews[0].nID = 207;
			view.m_listColumnInViews[1].strName = Resources.GetString("Summary");
			view.m_listColumnInViews[1].nID = 208;			
			view.m_listColumnInViews[2].strName = Resources.GetString("Incident #");
			view.m_listColumnInViews[2].nID = 209;
			view.m_listColumnInViews[3].strName = Resources.GetString("Step");
			view.m_listColumnInViews[3].nID = 210;
			view.m_listColumnInViews[4].strName = Resources.GetString("Priority");
			view.m_listColumnInViews[4].nID = 211;
			view.m_listColumnInViews[5].strName = Resources.GetString("Time Due");
			view.m_listColumnInViews[5].nID = 212;
			view.m_listColumnInViews[6].strName = Resources.GetString("Client");
			view.m_listColumnInViews[6].nID = 213;			
			view.m_listColumnInViews[7].strName = Resources.GetString("Owner");
			view.m_listColumnInViews[7].nID = 214;
			view.m_listColumnInViews[8].strName = Resources.GetString("Version");
			view.m_listColumnInViews[8].nID = 215;

			view.m_listButtonsInViews = new TasklistView.ViewButton[12];
			for(int i = 0; i<12; i++)
			{
				TasklistView.ViewButton buttonInView = new TasklistView.ViewButton();
				buttonInView.nID = i;
				buttonInView.bShowIt = true;
				view.m_listButtonsInViews[i] = buttonInView;
			}

			view.m_listButtonsInViews[0].strText = Resources.GetString("Customize Views");
			view.m_listButtonsInViews[1].strText = Resources.GetString("User Preferences");
			view.m_listButtonsInViews[2].strText = Resources.GetString("User Information");
			view.m_listButtonsInViews[3].strText = Resources.GetString("Get Next Queue Task");
			view.m_listButtonsInViews[4].strText = Resources.GetString("View Queue List");
			view.m_listButtonsInViews[5].strText = Resources.GetString("Assign Task(s)");
			view.m_listButtonsInViews[6].strText = Resources.GetString("Take Back Task(s)");
			view.m_listButtonsInViews[7].strText = Resources.GetString("Show Incident Status");
			view.m_listButtonsInViews[8].strText = Resources.GetString("Abort Incident");
			view.m_listButtonsInViews[9].strText = Resources.GetString("Delete Task");
			view.m_listButtonsInViews[10].strText = Resources.GetString("Refresh Tasklist");
			view.m_listButtonsInViews[11].strText = Resources.GetString("Client Help");

			listOfViews[3] = view;

			viewStructure = new TasklistView();
			viewStructure.m_TaskListFilterObj = new TasklistFilter();			
			viewStructure.strHelpText = "";
			viewStructure.m_TaskListFilterObj.nFiltersMask =  view.m_nFilters;
			viewStructure.m_TaskListFilterObj.strProcessNameFilter = "";
			viewStructure.m_TaskListFilterObj.strSummaryFilter = "";
			viewStructure.m_TaskListFilterObj.strStepLabelFilter = "";

			viewStructure.ListAssociates = new User[1];
			viewStructure.ListAssociates.SetValue(user, 0);

			viewStructure.columnList= new System.Collections.ArrayList();
			for(int i = 0; i < view.m_listColumnInViews.Length ; i++)
			{
				viewStructure.AddColumn(view.m_listColumnInViews[i].nID , view.m_listColumnInViews[i].strName ,
					view.m_listColumnInViews[i].nWidth, view.m_listColumnInViews[i].bShowIt, view.m_listColumnInViews[i].bDatabound);
			}
			viewStructure.buttonList= new System.Collections.ArrayList();

			for(int i = 0; i < view.m_listButtonsInViews.Length ; i++)
			{
				viewStructure.AddButton (view.m_listButtonsInViews[i].nID  ,
					view.m_listButtonsInViews[i].strText, view.m_listButtonsInViews[i].bShowIt);
			}			

			//View 4
			wrBits.Write(nMajor);
			wrBits.Write(nMinor);

			strViewName = Resources.GetString("Archive");

			// The fourth view writes 3 into the discarded pad word.
			wrBits.Write(3);  // just for aligment
			funcs.WriteUTF8String(strViewName,wrBits);

			if(viewStructure.strHelpText == null)
			{
				viewStructure.strHelpText = "";
			}
			funcs.WriteUTF8String(viewStructure.strHelpText,wrBits);

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate)
			{
				int nFilterValue = 1;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
			{
				int nFilterValue = 2;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
			{
				int nFilterValue = 4;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current)
			{
				int nFilterValue = 8;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete)
			{
				int nFilterValue = 16;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if((viewStructure.m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive)
			{
				int nFilterValue = 32;
				wrBits.Write(nFilterValue);
			}
			else
			{
				int nFilterValue = 0;
				wrBits.Write(nFilterValue);
			}

			if(viewStructure.m_TaskListFilterObj.strProcessNameFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strProcessNameFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strProcessNameFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strSummaryFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strSummaryFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strSummaryFilter, wrBits);

			if(viewStructure.m_TaskListFilterObj.strStepLabelFilter== null)
			{
				viewStructure.m_TaskListFilterObj.strStepLabelFilter= "";
			}
			funcs.WriteUTF8String(viewStructure.m_TaskListFilterObj.strStepLabelFilter, wrBits);

			funcs.WriteUTF8String(emptyStr, wrBits);
			funcs.WriteUTF8String(emptyStr, wrBits);

			wrBits.Write(viewStructure.buttonList.Count);
			wrBits.Write(viewStructure.columnList.Count);
			wrBits.Write(viewStructure.ListAssociates.Length);

			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nDateType);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dStartDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_dEndDate);
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday );
			wrBits.Write(viewStructure.m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday);

			nPadding=0;
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);
			wrBits.Write(nPadding);

			for(int i = 0; i < viewStructure.ListAssociates.Length ; i++)
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				User userObj = (User) viewStructure.ListAssociates.GetValue(i);
				funcs.WriteUTF8String(userObj.strUserFullName, wrBits);
				funcs.WriteUTF8String(userObj.strUserName, wrBits);
				wrBits.Write(userObj.nUserID);
			}

			enm = viewStructure.columnList;
			enu = enm.GetEnumerator();
	     
			while(enu.MoveNext())
			{     
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewColumn column = (TasklistView.ViewColumn) enu.Current;
				funcs.WriteUTF8String(column.strName, wrBits);

				wrBits.Write(column.nID);
				Byte bDbound = 0;
				wrBits.Write(bDbound);

				int nShowIt = 1;
				wrBits.Write(nShowIt);
				wrBits.Write(column.nWidth);
			}
      
			enm = viewStructure.buttonList;
			enu = enm.GetEnumerator();
			while(enu.MoveNext())
			{
				wrBits.Write(nMajor);
				wrBits.Write(nMinor);
				TasklistView.ViewButton button = (TasklistView.ViewButton) enu.Current;
				funcs.WriteUTF8String(button.strText , wrBits);
				wrBits.Write(button.nID); 
				int nShowIt = 1;
				wrBits.Write(nShowIt);
			}


			// The writer and stream are closed before the file is reopened, so all buffered bytes
			// are in the file when its length is taken.
			wrBits.Close();
			wrStream.Close();


			System.IO.FileStream objFStream2;
			objFStream2= new System.IO.FileStream(fileName,System.IO.FileMode.Open);

			long longInt;
			longInt=objFStream2.Length;
			// The length is cast to int, and the whole file is read into one array in a single
			// Read call.
			Byte[] FileByteArr=new Byte[(int) longInt];
			objFStream2.Seek(0,System.IO.SeekOrigin.Begin);
			objFStream2.Read(FileByteArr,0,(int) longInt);
			objFStream2.Close();
			// The temporary file is deleted before the COM call, so it does not stay on disk even
			// if SetClientViews throws.
			wrtFile.Delete();

			wrtFile.Delete();

			// The blob is stored under the given user name; on the path from GetViewList this is
			// the name already trimmed there.
			orgChartObj.SetClientViews((byte)ULTOCLib.eSorts.SortbyNone,0, strUserName, 0, FileByteArr);		

			if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);

			return true;
				
		}


		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal bool GetFullName(string strShortName, out string strFullName)
		{
			// Maps a short name to a full name through ShortNameToFullName and returns true or
			// throws. On failure the out value is set to an empty string and the exception is
			// rethrown, COM errors with code -1 and no special message for any HRESULT, unlike the
			// public lookups.
			ULTOCLib.OrgChart OrgChartObj = null;
			try
			{				
				OrgChartObj = new ULTOCLib.OrgChartClass();
				OrgChartObj.ShortNameToFullName((byte)(ULTOCLib.eSorts.SortbyNone),0,
												  strShortName, out strFullName);	
				return true;
			}
			catch(COMException exp)
			{
				strFullName = "";
				throw new COMException(exp.Message,-1);
			}
			catch(Exception exp)
			{
				strFullName = "";
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}

		//---------------------------------------------------------------
		//---------------------------------------------------------------
		internal bool GetUserID(string strShortName, out int iUserID)
		{
			// Follows the same pattern as GetFullName for the 32-bit person ID, which is set to 0
			// before any rethrow. CreatDefaultView catches these throws and falls back to an empty
			// name and ID 0.
			ULTOCLib.OrgChart OrgChartObj = null;
			try
			{				
				OrgChartObj = new ULTOCLib.OrgChartClass();
				OrgChartObj.GetPersonID((byte)(ULTOCLib.eSorts.SortbyNone),0,
												  strShortName, out iUserID);	
				return true;
			}
			catch(COMException exp)
			{
				iUserID = 0;
				throw new COMException(exp.Message,-1);
			}
			catch(Exception exp)
			{
				iUserID = 0;
				throw new Exception(exp.Message);
			}
			finally
			{
				if(OrgChartObj != null)
					if (Marshal.IsComObject(OrgChartObj)) Marshal.ReleaseComObject(OrgChartObj);
			}
		}


 	//---------------------------------------------------------------
	// Delimiter for JFG
	//---------------------------------------------------------------
	 protected internal static char m_Delimiter='*'; 
			
	}
	
}
