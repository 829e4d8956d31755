/*
 * Wraps one workflow task for callers. Task properties are read from a MUTaskClass record held in
 * m_objTask, while actions such as send, return, save, refresh, abort and variable reads or writes
 * go through a live ITaskInfo held in m_objWfInc. The record is filled in one of three ways: from
 * a constructor argument, by deserializing data pulled from a passed-in ITaskInfo, or by querying
 * UTLServClass by task id or for the next queued task. InitWfIncidentObj fetches the ITaskInfo
 * lazily, using the record's assigned user and task id. Most public actions first ask
 * EvaluateMethodAvailabilityForContext whether the calling method may run in the current event
 * context. On errors, the result of Tracer.LogExceptionFalseOnEFAIL decides between rethrowing and
 * returning false.
 */
using System;
using System.Reflection;
using ObsaLix;
using System.Runtime.InteropServices;
using MGlobalStructsLib;
using UMSERVLib;
using ULTSECLib;
using UServLib;

namespace Rensatix.WFServer
{
	/// <summary>
	/// MarshalByRefObject gives remoting callers a proxy rather than a copy.
	/// ClassInterfaceType.None exposes no generated class interface to COM, so COM callers reach
	/// the members through ITask.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C3175FAA-F981-46c6-8118-D12C3BE21FF3")] 
	[Serializable()]
	public class Task : MarshalByRefObject, ITask
	{
		/// <summary>
		/// Holds one DataboundInfo per data-bound column of m_objTask, built by
		/// DeSerializeDBColumns. The DataBoundColumns setter replaces the array without touching
		/// m_objTask.
		/// </summary>
		public DataboundInfo[]			m_listDataboundColumns;
		/// <summary>
		/// Live task interface used by every action. It is null until InitFromUserv_Internal,
		/// InitWfIncidentObj or GetTemplateStorage sets it. Release_Internal, and Send after a
		/// transacted send of an initiate task, set it back to null so that the next action fetches
		/// a fresh one.
		/// </summary>
		internal UServLib.ITaskInfo				m_objWfInc; 
		/// <summary>
		/// Task record behind all read-only properties. InitFromTaskIdInternal and
		/// InitializeFromNextQueueTask replace it, and the finalizer releases whichever record is
		/// held last.
		/// </summary>
		internal MUTaskClass			m_objTask;
		/// <summary>
		/// Both constructors set this to false; only a successful InitFromUserv_Internal sets it to
		/// true.
		/// </summary>
		internal bool					m_bInitFromServer;
		/// <summary>
		/// Forwards straight to the interface, with no availability check and no lazy fetch, so
		/// m_objWfInc must already be set or a NullReferenceException follows.
		/// </summary>
		public void SetEvalInfo(string strStepId, int nEvent, DateTime dtEventTime, object objEvalInfo)
		{
			m_objWfInc.SetEValInfo(strStepId, nEvent, dtEventTime, objEvalInfo);
		}

		/// <summary>
		/// The getters below read the cached record only. They go back to the server only after a
		/// re-initialization, not after Refresh.
		/// </summary>
		public string strTaskId 
		{
			get { return m_objTask.tbstrTaskID; }
		}
		public string strProcessName 
		{		
			get { return m_objTask.tbstrProcessName; }
		}
		public int nProcessVersion 
		{		
			// The record stores unsigned values. The (int) casts run unchecked by default, so a
			// value above int.MaxValue comes back negative.
			get { return (int)m_objTask.tdwProcessVersion; }
		}
		public string strRecipient 
		{		
			get { return m_objTask.tbstrRecipient; }
		}
		public string strRecipientFullName 
		{		
			get { return m_objTask.tbstrUserFullName; }
		}
		public string strAssignedToUser 
		{		
			get { return m_objTask.tbstrAssignedToUser; }
		}
		public string strAssignedToUserFullName 
		{		
			get { return m_objTask.tbstrAssignedToUserFullName; }
		}
		public string strStepName 
		{		
			get { return m_objTask.tbstrStepLabel; }
		}
		public string strSummary 
		{		
			get { return m_objTask.tbstrDescription; }
			// Writes SYS_SUMMARY on the server first and updates the cached description only if
			// that call succeeds. The exception is always rethrown after logging, whatever the
			// tracer returns. It needs m_objWfInc to be set.
			set 
			{ 
				try
				{
					m_objWfInc.SetVarValue("SYS_SUMMARY", value);
					m_objTask.tbstrDescription = value; 
				}
				catch(Exception excep)
				{
					Tracer.LogExceptionFalseOnEFAIL(this, excep);
					throw;
				}
			}
		}

		public string strStepId 
		{		
			get { return m_objTask.tbstrStepID; }
		}
		public int nIncidentNo 
		{
			get { return (int)m_objTask.tdwIncidentNo; }
		}
		public int nStepProperties 
		{
			get { return (int)m_objTask.tdwStepProps; }
		}
		public int nPriority 
		{
			get { return (int)m_objTask.tdwPriority; }
			// Same order as the summary setter: the server variable SYS_PRIORITY first, then the
			// cache. The value is stored as uint, so -1 becomes 4294967295 in the record while the
			// server receives the int as given.
			set 
			{ 
				try
				{
					m_objWfInc.SetVarValue("SYS_PRIORITY", value);
					m_objTask.tdwPriority = (uint)value; 
				}
				catch(Exception excep)
				{
					Tracer.LogExceptionFalseOnEFAIL(this, excep);
					throw;
				}
			}
		}
		public int nTaskStatus 
		{
			get { return (int)m_objTask.tdwStatus; }
		}
		public int nTaskSubStatus 
		{
			get { return (int)m_objTask.tdwSubStatus; }
		}
		public double dStartTime 
		{
			get { return m_objTask.tdStartTime; }
		}
		public double dEndTime 
		{
			get { return m_objTask.tdCompleteTime; }
		}
		public int nTaskRate 
		{
			// Truncates the stored double toward zero; for example, 2.9 is read as 2.
			get { return (int)m_objTask.tdTaskRate; }
		}
		public int nTaskTime 
		{
			// Also a truncating cast; InitTaksPropsFromITaskInfo fills tdTaskTime from a DateTime
			// converted with ToOADate, so the fraction of a day is lost here.
			get { return (int)m_objTask.tdTaskTime; }
		}
		public double dOverDueTime		
		{
			get { return m_objTask.tdOverdueTime; }
		}

		public int nStepType		
		{
			get { return (int)m_objTask.tdwStepType; }
		}
		/// <summary>
		/// Returns the same record field as strAssignedToUser.
		/// </summary>
		public string strGroupName 
		{
			get { return m_objTask.tbstrAssignedToUser; }
		}
		public int nRecipientType 
		{		
			get { return (int)m_objTask.tdwRecipientType; }
		}
		public string strUser
		{
			get { return m_objTask.tbstrUser; }
		}
		public string strUserFullName
		{
			// Reads the same field as strRecipientFullName.
			get { return m_objTask.tbstrUserFullName; }
		}
		public double dQueueStartTime
		{
			get { return m_objTask.tdQStartTime; }
		}
		public double dQueueEndTime
		{
			get { return m_objTask.tdQEndTime; }
		}
		public double dDelayTime
		{
			get { return m_objTask.tdDelayTime; }
		}
		public double dUrgentTime
		{
			get { return m_objTask.tdUrgentTime; }
		}
		public double dCost
		{
			get { return m_objTask.tdCost; }
		}
		public string strHelpUrl
		{
			get { return m_objTask.tbstrHelpURL; }
		}
		public string strTaskNotes
		{
			get { return m_objTask.tbstrTaskNotes; }
		}
		public string strFormUrl
		{
			get { return m_objTask.tbstrFormURL; }
		}
		/// <summary>
		/// Comes from the record's count field, not from m_listDataboundColumns.Length. The two can
		/// differ once the setter replaces the array.
		/// </summary>
		public int nDataBoundColumns
		{
			get{ return (int)m_objTask.tdwDataBoundCols; }
		}
		/// <summary>
		/// The setter only swaps the managed array; nothing is written back to the record or the
		/// server.
		/// </summary>
		public DataboundInfo[] DataBoundColumns
		{
			get{ return m_listDataboundColumns; }
			set{ m_listDataboundColumns = value; }
		}

		/// <summary>
		/// Starts from an empty record, so strTaskId and the other fields hold whatever a new
		/// MUTaskClass gives until one of the Initialize methods runs.
		/// </summary>
		public Task()
		{
			Tracer.Trace(this, "Task() start ...", Tracer.Level.Info);
			m_objTask = new MUTaskClass();
			m_bInitFromServer = false;
			DeSerializeDBColumns();
			Tracer.Trace(this, "Task() leaving ...", Tracer.Level.Info);
		}
		/// <summary>
		/// Runs on the finalizer thread and drops this object's COM references if they were not
		/// already released. Release_Internal nulls m_objWfInc, so it is not released twice.
		/// </summary>
		~Task()
		{
			if(m_objWfInc != null)
				if (Marshal.IsComObject(m_objWfInc)) Marshal.ReleaseComObject(m_objWfInc);
			if(m_objTask != null)
				if (Marshal.IsComObject(m_objTask)) Marshal.ReleaseComObject(m_objTask);
		}
		/// <summary>
		/// Takes the given record as its own: the finalizer later releases it, so the caller should
		/// not release it as well.
		/// </summary>
		internal Task(MUTaskClass objTask)
		{
			Tracer.Trace(this, "Task(MGlobalStructsLib.MUTaskClass) start ...", Tracer.Level.Info);
			m_objTask = objTask;
			m_bInitFromServer = false;
			DeSerializeDBColumns();
			Tracer.Trace(this, "Task(MGlobalStructsLib.MUTaskClass) leaving ...", Tracer.Level.Info);
		}
		/// <summary>
		/// Sizes the array from GetDBColumnsCount and wraps each COM column in a DataboundInfo,
		/// releasing the column right after wrapping it. If GetDBColumnAt throws, the loop stops
		/// and later slots stay null while the method still returns true; with a count of 3 and a
		/// failure at index 1, the result is [info0, null, null].
		/// </summary>
		internal bool DeSerializeDBColumns()
		{
			MUDataboundColClass objDBColumn = null;
			try
			{
				m_listDataboundColumns = new DataboundInfo[m_objTask.GetDBColumnsCount()];
				// The count is asked for again on every pass, so each iteration makes an extra
				// call on the record.
				for(int index = 0; index < m_objTask.GetDBColumnsCount(); index++)
				{
					try
					{
						objDBColumn = (MUDataboundColClass)(m_objTask.GetDBColumnAt(index));
					}
					catch
					{
						break;
					}
					// The column is wrapped before the release below, while its COM object is
					// still live.
					DataboundInfo objDataboundInfo = new DataboundInfo(objDBColumn);   
					if(objDBColumn != null)
						if (Marshal.IsComObject(objDBColumn)) Marshal.ReleaseComObject(objDBColumn);
					// Nulling here keeps the finally block from releasing the same column a second
					// time.
					objDBColumn = null;
					m_listDataboundColumns.SetValue(objDataboundInfo, index);
				}				
				return true;
			}
			catch(Exception excep)
			{
				// Same error pattern as the rest of the class: if the tracer returns true the
				// exception is rethrown, otherwise the method reports false.
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				// Releases a column only when an exception struck between fetching it and the
				// release inside the loop.
				if(objDBColumn != null)
					if (Marshal.IsComObject(objDBColumn)) Marshal.ReleaseComObject(objDBColumn);
			}
		}
		/// <summary>
		/// Adopts an ITaskInfo handed in by the caller and loads its serialized properties into the
		/// existing record. A null argument returns false and changes nothing. An object that is
		/// not an ITaskInfo fails the cast and goes through the tracer. If no data comes back,
		/// m_objWfInc stays set but m_bInitFromServer stays false.
		/// </summary>
		public bool InitFromUserv_Internal(object objITaskInfo)
		{
			Tracer.Trace(this, "InitFromUserv_Internal() invoked", Tracer.Level.Info);
			if(objITaskInfo == null) 
				return false;
			try
			{
				m_objWfInc = (UServLib.ITaskInfo)objITaskInfo;

				object objTaskData = null;
				m_objWfInc.InternalGetTaskProperties(ref objTaskData);
				if(objTaskData == null)
				return false;

				// Deserializes into the current m_objTask instance rather than a new one, so the
				// record passed to the constructor is overwritten in place.
				m_objTask.DeSerialize(objTaskData);
				m_bInitFromServer = true;
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}	
				else
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Decides whether the direct caller may run in the interface's event context. With no
		/// interface, or in UEVENT_APP_OTHER, every call is allowed. The assignment, escalation,
		/// UEVENT_OTHER and UEVENT_PROGRAM contexts deny all calls. The asynchronous,
		/// program-asynchronous and routing-rule contexts allow only variable access,
		/// ExtractFormURL and the two help-URL getters. Notification additionally allows the task
		/// actions. Any other context denies.
		/// </summary>
		internal bool EvaluateMethodAvailabilityForContext()
		{
			// EventForContext is a property on the COM interface and is read again for each
			// comparison below.
			if(m_objWfInc == null || m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_APP_OTHER)
				return true;

			// Frame 1 is the method that called this one, and its name is matched exactly. A check
			// made through a helper method, or a renamed public method, is judged by that other
			// name.
			System.Diagnostics.StackFrame objStackFrame = new System.Diagnostics.StackTrace().GetFrame(1);
			string strMethodName = objStackFrame.GetMethod().Name;
			
			// Methods missing from every list below, such as DeleteTask, GetLocalSS, SetLocalSS,
			// the storage getters and InitializeFromNextQueueTask, can run only when there is no
			// interface or the context is UEVENT_APP_OTHER.
			if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_ASSIGNMENT_RULE)
			{
				return false;
			}
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_ASSIGNMENT_ASYNCH)
			{
				return false;
			}
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_ASYNCHRONOUS)
			{
				if	(
					strMethodName == "ExtractFormURL"            ||
					strMethodName == "GetAllTaskVariables"		 ||
					strMethodName == "GetVariableValue"			 ||
					strMethodName == "GetVariableValues"		 || 
					strMethodName == "GetVariableValueAtIndex"	 ||
					strMethodName == "SetVariableValue"			 ||
					strMethodName == "SetVariableValues"		 ||
					strMethodName == "SetVariableValueAtIndex"   ||
					strMethodName == "GetStepHelpURL"		     ||									
					strMethodName == "GetProcessHelpURL"		 ||
					strMethodName == "SetAllTaskVariables"
					)
					return true;
				return false;
			}
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_ESCALATION_RULE)
			{
				return false;
			}
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_NOTIFICATION )
			{
				// Under notification, SendFrom passes here, and the Send it calls is checked again
				// under its own name and also passes. Under a routing rule both would be denied.
				if	(
					strMethodName == "ExtractFormURL"            ||
					strMethodName == "GetAllTaskVariables"		 ||
					strMethodName == "GetVariableValue"			 ||
					strMethodName == "GetVariableValues"		 || 
					strMethodName == "GetVariableValueAtIndex"	 ||
					strMethodName == "SetVariableValue"			 ||
					strMethodName == "SetVariableValues"		 ||
					strMethodName == "SetVariableValueAtIndex"   ||
					strMethodName == "GetStepHelpURL"		     ||									
					strMethodName == "GetProcessHelpURL"		 ||
					strMethodName == "Send"						 ||
					strMethodName == "SendFrom"					 ||		
					strMethodName == "Return"					 ||
					strMethodName == "Save"						 ||
					strMethodName == "Refresh"					 ||
					strMethodName == "AssignTask"				 ||
					strMethodName == "AssignQueueTask"			 ||	
					strMethodName == "PutTaskInQueue"			 ||
					strMethodName == "Abort"					 ||
					strMethodName == "TakeBack"					 ||
					strMethodName == "SetAllTaskVariables"		
					)
					return true;
				return false;
			}				
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_OTHER)
				return false;
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_PROGRAM)
				return false;
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_PROGRAM_ASYNCH)
			{
				if	(					
					strMethodName == "ExtractFormURL"            ||
					strMethodName == "GetAllTaskVariables"		 ||
					strMethodName == "GetVariableValue"			 ||
					strMethodName == "GetVariableValues"		 || 
					strMethodName == "GetVariableValueAtIndex"	 ||
					strMethodName == "SetVariableValue"			 ||
					strMethodName == "SetVariableValues"		 ||
					strMethodName == "SetVariableValueAtIndex"   ||
					strMethodName == "GetStepHelpURL"		     ||									
					strMethodName == "GetProcessHelpURL"		 ||
					strMethodName == "SetAllTaskVariables"
					)
					return true;
				return false;
			}				
			else if(m_objWfInc.EventForContext == (int)RensatixEvent.UEVENT_ROUTING_RULE)
			{
				if	(
					strMethodName == "ExtractFormURL"            ||
					strMethodName == "GetAllTaskVariables"		 ||
					strMethodName == "GetVariableValue"			 ||
					strMethodName == "GetVariableValues"		 || 
					strMethodName == "GetVariableValueAtIndex"	 ||
					strMethodName == "SetVariableValue"			 ||
					strMethodName == "SetVariableValues"		 ||
					strMethodName == "SetVariableValueAtIndex"   ||
					strMethodName == "GetStepHelpURL"		     ||									
					strMethodName == "GetProcessHelpURL"		 ||
					strMethodName == "SetAllTaskVariables"
					)
					return true;
				return false;
			}
			// Any context value not tested above denies every caller.
			return false;
		}
		/// <summary>
		/// Drops this object's reference to the task interface and returns the count that
		/// ReleaseComObject reports, or 0 when there was no interface or it was not a COM object.
		/// The next action then fetches a new interface through InitWfIncidentObj.
		/// </summary>
		public int Release_Internal()
		{
			if(m_objWfInc != null)
			{
				Tracer.Trace(this, "m_objWfInc isn't null, going to release", Tracer.Level.Info);
				int nRefCount = Marshal.IsComObject(m_objWfInc) ? Marshal.ReleaseComObject(m_objWfInc) : 0;
				m_objWfInc = null;
				return nRefCount;
			}
			return 0;
		}
		/// <summary>
		/// Passes an empty user. GetInitiateTasks then receives it as is, while GetTasks falls back
		/// to the current record's strUser.
		/// </summary>
		public bool InitializeFromTaskId(string strTaskId)
		{
			return InitFromTaskIdInternal("", strTaskId);
		}
		public bool InitializeFromInitiateTaskId(string strUser, string strTaskId)
		{
			return InitFromTaskIdInternal(strUser, strTaskId);	
		}
		/// <summary>
		/// Queries the server for the single task whose id equals strTaskId, puts the first match
		/// in m_objTask, and rebinds the task interface to it. An empty id makes strTaskId[0]
		/// throw, and a null strUser throws on .Length in the non-initiate branch; both go through
		/// the tracer. No match, or any null serialization step, returns false and leaves the old
		/// record in place.
		/// </summary>
		internal bool InitFromTaskIdInternal(string strUser, string strTaskId)
		{
			UTLServClass objTLogServ = null;
			MUTaskQueryClass objTaskQry = null;
			MUTaskFilterExpressionClass objTaskFilterExp = null;
			MUTasksResClass objTaskRes = null;
			try
			{
				objTLogServ = new UTLServClass();
				objTaskQry = new MUTaskQueryClass();
				objTaskFilterExp = new MUTaskFilterExpressionClass();
				// The filter is one expression (task id equal to strTaskId), serialized and added
				// to the query. The server calls take only the serialized form.
				objTaskFilterExp.SetExpression1((uint)FilterFields.UFF_TASK_ID,
												(byte)FilterCriteria.SFC_EQUAL, 
												strTaskId, 
												null);
				object objTaskData = null;
				object objTaskFilterExpData = objTaskFilterExp.Serialize();
				if(objTaskFilterExpData == null)
				{
					Tracer.Trace(this, "objTaskFilterExp.Serialize()==null", Tracer.Level.Info);
					return false;
				}
				objTaskQry.AddExpression(ref objTaskFilterExpData);
				object objTaskQryData = null;
				objTaskQry.Serialize(ref objTaskQryData);
				if(objTaskQryData == null)
				{
					Tracer.Trace(this, "objTaskQry.Serialize()==null", Tracer.Level.Info);
					return false;
				}
				// Ids beginning with 'S' are looked up as initiate tasks; all others are looked up
				// as ordinary tasks.
				if(strTaskId[0] == 'S')
				{
					objTLogServ.GetInitiateTasks((byte)ServProcessType.UPROC_REVC,   
						0,  
						0, 
						strUser, 
						ref objTaskQryData, 
						ref objTaskData); 								
				}
				else
				{
					// The fallback this.strUser is read from the record held before the
					// replacement below, so it is the previous task's user.
					objTLogServ.GetTasks((byte)ServProcessType.UPROC_REVC,   
						0,  
						0, 
						strUser.Length > 0 ? strUser: this.strUser,
						ref objTaskQryData, 
						ref objTaskData); 			
				}				
				if(objTaskData == null)
				{
					Tracer.Trace(this, "objTaskData!=null", Tracer.Level.Info);
					return false;
				}
				objTaskRes = new MUTasksResClass();
				objTaskRes.DeSerialize(objTaskData);
				if(objTaskRes.GetTaskCount() == 0)
				{
					Tracer.Trace(this, "objTaskRes.GetTaskCount()==0", Tracer.Level.Info);
					return false;
				}
				// The order matters. The record is replaced first, so that InitWfIncidentObj looks
				// up the interface using the new task's assigned user and id. The old interface is
				// dropped in between, because InitWfIncidentObj does nothing while one is held.
				m_objTask = (MUTaskClass)objTaskRes.GetFirstTask();
				Release_Internal();
				InitWfIncidentObj();
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				// Releases every helper COM object this method created, on success, on early
				// return and on error alike.
				if(objTLogServ != null)
					if (Marshal.IsComObject(objTLogServ)) Marshal.ReleaseComObject(objTLogServ);
				if(objTaskQry != null)
					if (Marshal.IsComObject(objTaskQry)) Marshal.ReleaseComObject(objTaskQry);
				if(objTaskFilterExp != null)
					if (Marshal.IsComObject(objTaskFilterExp)) Marshal.ReleaseComObject(objTaskFilterExp);
				if(objTaskRes != null)
					if (Marshal.IsComObject(objTaskRes)) Marshal.ReleaseComObject(objTaskRes);
			}
		}
		/// <summary>
		/// Pushes any variables, summary and memo, then sends the task. When nParamIncidentNo is -1
		/// it does a plain Send; otherwise it does TransactSend and reports an incident number. For
		/// an initiate task ('S' id) that number comes from the server, for example 42, after which
		/// the interface is dropped. For other tasks it reports the record's own nIncidentNo.
		/// </summary>
		public bool Send(Variable[] listVars, string strMemo, string strSummary, 
			             ref int nParamIncidentNo, out string strError)
		{
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			UTServClass objTServ = null;
			strError = "";
			try
			{
				InitWfIncidentObj();
				// InitWfIncidentObj can swallow an error and leave the interface null. That case
				// returns false with an empty strError.
				if(m_objWfInc == null)
				{
					return false;
				}
				if(listVars != null)
				{
					// A failure to write any variable stops the send before the summary and memo
					// are set.
					if(!HelperFuncs.SetVars2Task(listVars, m_objWfInc))
					{
						strError = "!SetVars2SS";
						Tracer.Trace(this, strError, Tracer.Level.Error);
						return false;
					}
				}
				// Summary and memo are written as task variables before the send, so they travel
				// with it.
				SetSummaryAndMemo(strSummary, strMemo);
				uint dwIncident = 0;
				if(nParamIncidentNo == -1)
				{
					Tracer.Trace(this, "Send is being invoked", Tracer.Level.Info);
					m_objWfInc.Send(0);
				}
				else
				{
					Tracer.Trace(this, "TransactSend is being invoked", Tracer.Level.Info);
					m_objWfInc.TransactSend(0, ref dwIncident);
					// An initiate send creates a new incident, so the interface bound to the
					// initiate task is released rather than reused.
					bool bInitiate = strTaskId[0] == 'S';
					if(bInitiate)
					{
						Tracer.Trace(this, dwIncident.ToString(), Tracer.Level.Info);
						nParamIncidentNo = (int)dwIncident;
						if (Marshal.IsComObject(m_objWfInc)) Marshal.ReleaseComObject(m_objWfInc);
						m_objWfInc = null;
					}
					else
					{
						nParamIncidentNo = nIncidentNo;
					}
				}
				return true;
			}
			catch(Exception excep)
			{
				// The caller sees only the localized Error5 text; the original message goes to the
				// tracer alone.
				strError = Resources.GetString("Error5");
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(strError);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Sends on behalf of another user. It overwrites the record's assigned user, drops the
		/// current interface and fetches one bound to that user, then runs Send. The changed
		/// assigned user stays in the record even if Send fails.
		/// </summary>
		public bool SendFrom(string strUserName, Variable[] listVars, string strMemo, string strSummary, ref int nParamIncidentNo, out string strError)
		{
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			m_objTask.tbstrAssignedToUser = strUserName;
			Release_Internal();
			InitWfIncidentObj();
			return Send(listVars, strMemo, strSummary, ref nParamIncidentNo, out strError);
		}
		/// <summary>
		/// Same preparation as Send, followed by Return on the interface. Exceptions are rethrown
		/// unchanged, or reported as false with an empty strError.
		/// </summary>
		public bool Return(Variable[] listVars, string strMemo, string strSummary, out string strError)
		{
			strError = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			UTServClass objTServ = null;
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				if(listVars != null)
				{
					if(!HelperFuncs.SetVars2Task(listVars, m_objWfInc))
					{
						strError = "!SetVars2SS";
						Tracer.Trace(this, strError, Tracer.Level.Error);
						return false;
					}
				}
				SetSummaryAndMemo(strSummary, strMemo);
				m_objWfInc.Return();
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Works through a fresh UTServClass under the record's user and task id rather than
		/// through the task interface, so it gives no error text. Outside UEVENT_APP_OTHER, with an
		/// interface present, it is always denied.
		/// </summary>
		public bool DeleteTask()
		{
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			UTServClass objTServ = null;
			try
			{
				objTServ = new UTServClass();
				objTServ.DeleteTask((byte)ServProcessType.UPROC_REVC,    
						0,			
						0,					
						strUser,				
						strTaskId);
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Writes any variables and then saves through the interface. On an exception the caller
		/// gets the localized Error1 text.
		/// </summary>
		public bool Save(Variable[] listVars, out string strError)
		{
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			UTServClass objTServ = null;
			strError = "";
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				if(listVars != null)
				{
					if(!HelperFuncs.SetVars2Task(listVars, m_objWfInc))
					{
						strError = "!SetVars2SS";
						Tracer.Trace(this, strError, Tracer.Level.Error);
						return false;
					}
				}
				m_objWfInc.Save();
				return true;
			}			
			catch(Exception excep)
			{
				strError = Resources.GetString("Error1");
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(strError);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// Writes any variables and calls Refresh on the interface. The cached record and the
		/// properties above are not reloaded by this.
		/// </summary>
		public bool Refresh(Variable[] listVars,  out string strError)
		{
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			UTServClass objTServ = null;
			strError = "";
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				if(listVars != null)
				{
					if(!HelperFuncs.SetVars2Task(listVars, m_objWfInc))
					{
						strError = "!SetVars2SS";
						Tracer.Trace(this, strError, Tracer.Level.Error);
						return false;
					}
				}
				m_objWfInc.Refresh();
				return true;
			}			
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(Resources.GetString("Error1"));
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// Returns the form URL from the cached record; strURL stays empty when the call is denied.
		/// </summary>
		public bool ExtractFormURL(out string strURL)
		{
			strURL = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}

			strURL = strFormUrl;

			return true;
		}

		/// <summary>
		/// Reads every variable name from the interface and builds one Variable per name through
		/// GetVariableValue_Internal. A value that cannot be read leaves that entry with a null
		/// value rather than failing the call. Names that do not come back as a string array fail
		/// the cast and go through the tracer.
		/// </summary>
		public bool GetAllTaskVariables(out Variable[] listVars, out string strError)
		{
			UTServClass objTServ = null;
			listVars = null;
			strError = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			object objVarNames = null;
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				// A null name list returns false, and listVars then stays null.
				m_objWfInc.GetTaskVariablesNames(ref objVarNames);
				if(objVarNames == null)
				{
					Tracer.Trace(this, "GetVariableNames==null", Tracer.Level.Info);
					return false;
				}
				string[] listNames = (string[])objVarNames;
				Variable[] retListVars = new Variable[listNames.Length];
				int i = 0;
				foreach(string strVarName in listNames)
				{
					Variable objVar = new Variable();
					objVar.strVariableName = strVarName;
					GetVariableValue_Internal(ref objVar);
					retListVars[i++] = objVar;
				}
				listVars = retListVars;
				return true;
			}			
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(Resources.GetString("Error1"));
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// Returns the interface's value as it is, without the object[] wrapping that
		/// GetVariableValue_Internal applies. On error, strError carries the exception message.
		/// </summary>
		public bool GetVariableValue(string strVariableName, out object objRetValue, out string strError)
		{
			objRetValue = null;
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			object objVarValue = null;
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.GetVarValue(strVariableName, -1, ref objVarValue);
				objRetValue = objVarValue;
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				objRetValue = null;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}		
		/// <summary>
		/// A null result from the interface still returns true, with objArrRetValues null. Any
		/// non-null result is cast to object[], and a value of another type throws into the catch.
		/// </summary>
		public bool GetVariableValues(string strVariableName, out object[] objArrRetValues, out string strError)
		{
			objArrRetValues = null;
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			object objVarValue = null;
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.GetVarValues(strVariableName, -1, ref objVarValue);
				if(objVarValue == null)
				{
					Tracer.Trace(this, "after GetVariableValues ... objVarValue==null", Tracer.Level.Info);
					return true;
				}
				objArrRetValues = (object[])objVarValue;
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// index goes straight to GetVarValueAtIdx; no range check is made here.
		/// </summary>
		public bool GetVariableValueAtIndex(string strVariableName, int index, out object objRetValue, out string strError)
		{
			objRetValue = null;
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			object objVarValue = null;
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.GetVarValueAtIdx(strVariableName, -1, index, ref objVarValue);
				objRetValue = objVarValue;
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}		

		/// <summary>
		/// Writes each variable with one or more values. A Variable with a null value array, or a
		/// null first value, is skipped. Exactly one value goes through SetVarValue with that
		/// element, and more than one goes through SetVarValues with the whole array. For example,
		/// {A,[5]} calls SetVarValue(A,5), {B,[1,2]} calls SetVarValues, and {C,[null,3]} is
		/// skipped.
		/// </summary>
		public bool SetAllTaskVariables(Variable[] listVarInfo, out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				foreach(Variable v in listVarInfo)
				{
					if(v.objVariableValue != null)
					{
						// An empty value array makes this index throw; the outer catch then stops
						// the loop, leaving later variables unwritten.
						if(v.objVariableValue[0] != null)
						{
							if(v.objVariableValue.GetLength(0) == 1)
							{
								try
								{
									// A failure on one variable is dropped without logging, so the
									// method can return true with some variables unchanged.
									m_objWfInc.SetVarValue(v.strVariableName, v.objVariableValue[0]);  
								}
								catch{}
							}
							else
							{
								try
								{
									m_objWfInc.SetVarValues(v.strVariableName, v.objVariableValue);  
								}
								catch{}
							}
						}
					}
				}
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Aborts the task through the interface; the success result is returned only after the
		/// finally block has run.
		/// </summary>
		public bool Abort(out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.Abort();
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
			return true;
		}
		/// <summary>
		/// Writes one value through the interface and puts the exception message in strError on
		/// failure.
		/// </summary>
		public bool SetVariableValue(string strVariableName, object objVariableValue, out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.SetVarValue(strVariableName, objVariableValue);
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Writes the whole array under one name; a null array is passed through as it is.
		/// </summary>
		public bool SetVariableValues(string strVariableName, object[] objArrVariableValue, out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.SetVarValues(strVariableName, objArrVariableValue);
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
			return true;
		}
		/// <summary>
		/// The index comes second in SetVarValueAtIdx, before the value, in the reverse of this
		/// method's parameter order.
		/// </summary>
		public bool SetVariableValueAtIndex(string strVariableName, object objVariableValue, int index, out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{
				InitWfIncidentObj();
				if(m_objWfInc == null)
				{
					return false;
				}
				m_objWfInc.SetVarValueAtIdx(strVariableName, index, objVariableValue);
				return true;
			}			
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Finds the task afresh through a WFSIncInfoClass using the record's user and task id and
		/// returns its spreadsheet object. Unlike the other methods, every error is logged and
		/// rethrown as a new Exception carrying only the message, so this never returns false on
		/// failure.
		/// </summary>
		public bool GetLocalSS(out object pObjSpreadSheet)
		{
			pObjSpreadSheet = null;
			WFSIncInfoClass objWFSIncInfo = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{
				objWFSIncInfo = new WFSIncInfoClass();
				objWFSIncInfo.FindTaskAndInit(strUser, strTaskId, "");
				objWFSIncInfo.GetSS(ref pObjSpreadSheet);
				return true;
			}
			catch(Exception excep)
			{
				Tracer.LogException(this, excep);
				throw new Exception(excep.Message);
			}
			finally
			{
				if(objWFSIncInfo != null)
					if (Marshal.IsComObject(objWFSIncInfo)) Marshal.ReleaseComObject(objWFSIncInfo);
			}
		}
		/// <summary>
		/// Uses the same lookup as GetLocalSS and writes the given spreadsheet object back through
		/// it.
		/// </summary>
		public bool SetLocalSS(Object ObjSpreadSheet)
		{
			UTServClass objTServ = null;
			WFSIncInfoClass objWFSIncInfo = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{
				objWFSIncInfo = new WFSIncInfoClass();
				objWFSIncInfo.FindTaskAndInit(strUser, strTaskId, "");
				objWFSIncInfo.SetSS(ObjSpreadSheet);
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
				if(objWFSIncInfo != null)
					if (Marshal.IsComObject(objWFSIncInfo)) Marshal.ReleaseComObject(objWFSIncInfo);
			}
		}
		/// <summary>
		/// Reads the step help URL from the cached record; the try block only guards the COM
		/// property read.
		/// </summary>
		public bool GetStepHelpURL(out string strHelpURL)
		{
			strHelpURL = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{
				strHelpURL = m_objTask.tbstrHelpURL;
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Reads tbstrProcessHelpUrl, a record field that has no property of its own in this class.
		/// </summary>
		public bool GetProcessHelpURL(out string strHelpURL)
		{
			strHelpURL = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{
				strHelpURL = m_objTask.tbstrProcessHelpUrl;
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Reassigns the task through a fresh UTServClass, acting as the record's user. The final
		/// false is passed on as given.
		/// </summary>
		public bool AssignTask(string strAssignedTo)
		{
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{   
				objTServ = new UTServClass();
				objTServ.AssignTask((byte)ServProcessType.UPROC_REVC, 
									0, 
									0, 
									strUser, 
									strTaskId, 
									strAssignedTo,
									false); 
				return true;
			}	
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Asks a new WFSIncInfoClass, not tied to this task by FindTaskAndInit, for the storage of
		/// the given form type. The storage is not released here, so the reference passes to the
		/// caller.
		/// </summary>
		public bool GetTrainingStorage(string strFormType, out object stgTraining)
		{
			stgTraining = null;

			WFSIncInfoClass objIncinfo = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{   
				IStorage objStg = null;
				objIncinfo = new WFSIncInfoClass( );
				objIncinfo.GetTrainingInfo(strFormType, ref objStg);
				stgTraining = objStg;
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw excep;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objIncinfo != null)
					if (Marshal.IsComObject(objIncinfo)) Marshal.ReleaseComObject(objIncinfo);
			}
		}
		/// <summary>
		/// Fetches the task interface only when none is held. It binds under strUser, whereas
		/// InitWfIncidentObj binds under strAssignedToUser.
		/// </summary>
		public bool GetTemplateStorage(string strFormType, out object stgTemplate)
		{
			stgTemplate = null;
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{   
				if(m_objWfInc == null)
				{
					objTServ = new UTServClass();
					objTServ.GetTaskInterface((byte)ServProcessType.UPROC_REVC,  
															 0,	
															 strUser,
															 strTaskId,
															 ref m_objWfInc);
				}
				return true;
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Asks the server for the next queued task for strUserName and makes it the current
		/// record. It then reloads that task by id through InitFromTaskIdInternal, which also binds
		/// a new interface. The reload's result is not checked, so true is returned once the queued
		/// record is in place.
		/// </summary>
		public bool InitializeFromNextQueueTask(string strUserName, out string strError)
		{
			strError = "";
			// Created before the availability check, so the denial path below must release it
			// itself.
			UTLServClass objTLogServ = new UTLServClass();
			MUTaskClass objQueuedTaskInfo = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{ 
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				if (Marshal.IsComObject(objTLogServ)) Marshal.ReleaseComObject(objTLogServ);
				return false;
			}

			object objTaskData = null;
			try
			{
				objTLogServ.GetNextQueTask( ( byte )ServProcessType.UPROC_REVC, 
					0,
					0,
					strUserName,
					ref objTaskData );
				// A null result means there is no queued task to hand out; this is reported as an
				// error with the localized text.
				if(objTaskData == null)
				{
					strError = Resources.GetString("IDS_NOTASKFROMSERVER");
					Tracer.Trace(this, strError, Tracer.Level.Error);
					return false;
				}
				objQueuedTaskInfo = new MUTaskClass();
				objQueuedTaskInfo.DeSerialize(objTaskData);
				m_objTask = objQueuedTaskInfo;
				InitFromTaskIdInternal( strUserName, m_objTask.tbstrTaskID); 
				return true;
			}
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTLogServ != null)
					if (Marshal.IsComObject(objTLogServ)) Marshal.ReleaseComObject(objTLogServ);
			}
		}
		/// <summary>
		/// Puts the task back into its queue through UTServClass, acting as the record's user.
		/// </summary>
		public bool PutTaskInQueue(out string strError)
		{
			strError = "";
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			try
			{   
				objTServ = new UTServClass();
				objTServ.PutTaskInQue((byte)ServProcessType.UPROC_REVC, 
					                  0, 
					                  0, 
					                  strUser, 
					                  strTaskId); 
				return true;
			}	
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// The server call takes parallel arrays of task ids and users; here each holds a single
		/// entry. strAssignedUser echoes the requested user after a successful call and is not read
		/// back from the server.
		/// </summary>
		public bool AssignQueueTask(string strAssignToUser, out string strAssignedUser, out string strError)
		{
			strAssignedUser = "";
			strError = "";
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
				return false;
			}
			UTLServClass objTServ = null;
			
			string[] listUsers = new string[1];
			string[] listTaskIDs = new string[1];
			
			listUsers[0] = strAssignToUser;
			listTaskIDs[0] = strTaskId;

			try
			{   
				objTServ = new UTLServClass();
				objTServ.AssignTasks((byte)ServProcessType.UPROC_REVC, 
					                  0, 
					                  0, 
					                  strUser, 
					                  listTaskIDs,
					                  listUsers); 
				strAssignedUser = strAssignToUser;
				return true;
			}	
			catch(Exception excep)
			{
				strError = excep.Message;
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// The parameter strUser hides the property, so this.strUser below is the record's user.
		/// The names are compared after ToLower, so "Ann" matches "ann". A mismatch throws a
		/// COMException with code -1 into this method's own catch, so the tracer decides between
		/// throwing and returning false.
		/// </summary>
		public bool TakeBack(string strUser)
		{
			UTServClass objTServ = null;
			if(EvaluateMethodAvailabilityForContext() == false)
			{
				return false;
			}
			try
			{     
				if(strUser.ToLower() != this.strUser.ToLower())
				{
					string strError = Resources.GetString("IDS_ONLY_ORIG_RECIP_CANTAKEBACK");
					COMException comExc = new COMException(strError, -1);
					throw comExc;
				}

				objTServ = new UTServClass();
				// Sends the record's assigned user as the acting user, and the caller's name as
				// the one taking the task back.
				objTServ.TakebackTask((byte)ServProcessType.UPROC_REVC, 
								  0, 
								  0, 
								  strAssignedToUser, 
								  strTaskId,
								  strUser); 
				return true;
			}	
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return false;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}

		/// <summary>
		/// Binds m_objWfInc to the task for its assigned user and id, and does nothing if an
		/// interface is already held. Every action calls it first. When the tracer returns false
		/// the error is swallowed and m_objWfInc stays null, which is why callers test for null
		/// afterwards.
		/// </summary>
		internal void InitWfIncidentObj()
		{
			UTServClass objTServ = null;
			try
			{
				if(m_objWfInc == null)
				{
					objTServ = new UTServClass();
					objTServ.GetTaskInterface((byte)ServProcessType.UPROC_REVC,   
															 0,
															 strAssignedToUser,
															 strTaskId,
															 ref m_objWfInc);
				}

			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
				else
				{
					return;
				}
			}
			finally
			{
				if(objTServ != null)
					if (Marshal.IsComObject(objTServ)) Marshal.ReleaseComObject(objTServ);
			}
		}
		/// <summary>
		/// Sets the summary on the record and then as SYS_SUMMARY, so the record changes even if
		/// the server write fails. A non-string summary fails the cast. A memo gets a header of a
		/// newline, the record's user, " on ", the local short date and long time, " : " and a
		/// newline, and a newline is added after it; user u1 writing "ok" produces that header
		/// followed by ok. Needs m_objWfInc to be set.
		/// </summary>
		internal void SetSummaryAndMemo(object objSummary, object objMemo)
		{
			try
			{
				if(objSummary != null)
				{   
					m_objTask.tbstrDescription = (string)objSummary;
					m_objWfInc.SetVarValue("SYS_SUMMARY", objSummary); // Set summary
				}
				if(objMemo != null)
				{
					String strTmp = "\r\n";
					strTmp += strUser;
					strTmp += " on ";
					// The date and time use the current culture's formats, so the header text
					// varies with locale.
					strTmp += DateTime.Now.ToShortDateString();
					strTmp += " ";
					strTmp +=  DateTime.Now.ToLongTimeString();
					strTmp += " : \r\n";
					String strMemo = strTmp;
					strMemo += objMemo.ToString();
					strMemo += "\r\n";
					m_objWfInc.SetVarValue("SYS_MEMO", strMemo ); // Set user memo
				}
			}
			catch(Exception excep)
			{
				// When the tracer returns false the error is dropped, and Send or Return carries
				// on as if the summary and memo had been set.
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
			}
		}
		/// <summary>
		/// Writes the memo value as given, without the user and time header that SetSummaryAndMemo
		/// adds.
		/// </summary>
		internal void SetMemo(object objMemo)
		{
			try
			{
			m_objWfInc.SetVarValue("SYS_MEMO", objMemo);
			}
			catch(Exception excep)
			{
				if(Tracer.LogExceptionFalseOnEFAIL(this, excep))
				{
					throw new Exception(excep.Message);
				}
			}
		}
		/// <summary>
		/// Fills v.objVariableValue as an object[] from the interface. Array values are copied
		/// element by element, and any other value becomes a one-element array, so int[]{1,2} gives
		/// {1,2} and "x" gives {"x"}. A failed read leaves the value null, and other errors are
		/// only logged.
		/// </summary>
		internal void GetVariableValue_Internal(ref Variable v)
		{
			try
			{
				object obj = null;
				try
				{
					// A failure here is caught on its own so that the variable reads as null
					// instead of ending the caller's loop.
					m_objWfInc.GetVarValue(v.strVariableName, -1, ref obj);
				}
				catch
				{
					Tracer.Trace(this, "GetVariableValue_Internal: ex.ErrorCode==-2147467259", Tracer.Level.Info);
					v.objVariableValue = null;
				}
				if(obj != null)
				{
					// Every array type has System.Array as its base type. A string's base type is
					// System.Object, so strings are wrapped rather than split into characters.
					if(obj.GetType().BaseType.ToString() == "System.Array")
					{
						v.objVariableValue = new Object[((System.Array)obj).Length];
						for(int i = 0; i < ((System.Array)obj).Length; i++)
						{
							v.objVariableValue[i] = ((Array)obj).GetValue(i);
						}
					}
					else
					{
						v.objVariableValue = new object[1];
						v.objVariableValue[0] = obj;
					}
				}
			}
			catch(Exception excep)
			{
				Tracer.LogExceptionFalseOnEFAIL(this, excep);
			}
		}

		/// <summary>
		/// Copies each task property from the interface into the cached record, overwriting a field
		/// only when a non-null value comes back. Time properties arrive as DateTime and are stored
		/// as OLE Automation dates; for example, 1 Jan 1900 at midnight becomes 2.0. A value of an
		/// unexpected boxed type fails its cast, and the fields that follow are skipped, while
		/// those already copied stay.
		/// </summary>
		internal void InitTaksPropsFromITaskInfo()
		{
			try
			{
				object objVal = null;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_ASSIGNED_TO_USER,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrAssignedToUser = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_DESCRIPTION,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrDescription = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_HELP_URL,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrHelpURL = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_PROCESS_NAME,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrProcessName = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_RECIPIENT,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrRecipient = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_STEP_ID,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrStepID = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_STEP_LABEL,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrStepLabel = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_TASK_ID,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrTaskID = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_TASK_NOTES,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrTaskNotes = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_USER,  ref objVal);
				if(objVal != null)
					m_objTask.tbstrUser = (string)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_COMPLETE_TIME,  ref objVal);
				// ToOADate gives days since 30 Dec 1899 as a double, which matches the double time
				// fields read by dStartTime and the other time getters.
				if(objVal != null)
					m_objTask.tdCompleteTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_COST,  ref objVal);
				if(objVal != null)
					m_objTask.tdCost = (double)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_DELAY_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdDelayTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_OVERDUE_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdOverdueTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_QCOMPLETE_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdQEndTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_QSTART_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdQStartTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_START_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdStartTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_TASK_RATE,  ref objVal);
				if(objVal != null)
					m_objTask.tdTaskRate = (double)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_TASK_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdTaskTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_URGENT_TIME,  ref objVal);
				if(objVal != null)
					m_objTask.tdUrgentTime = ((DateTime)objVal).ToOADate();
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_INCIDENT_NO,  ref objVal);
				// Unboxing to UInt32 succeeds only if the boxed value is exactly a uint; a boxed
				// int throws, and the catch ends the copy at this point.
				if(objVal != null)
					m_objTask.tdwIncidentNo = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_PRIORITY,  ref objVal);
				if(objVal != null)
					m_objTask.tdwPriority = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_PROC_VERSION,  ref objVal);
				if(objVal != null)
					m_objTask.tdwProcessVersion = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_RECIPIENT_TYPE,  ref objVal);
				if(objVal != null)
					m_objTask.tdwRecipientType = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_STATUS,  ref objVal);
				if(objVal != null)
					m_objTask.tdwStatus = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_STEP_PROPS,  ref objVal);
				if(objVal != null)
					m_objTask.tdwStepProps = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_STEP_TYPE,  ref objVal);
				if(objVal != null)
					m_objTask.tdwStepType = (UInt32)objVal;
				m_objWfInc.GetTaskProperty(TaskProperties.UTP_SUB_STATUS,  ref objVal);
				if(objVal != null)
					m_objTask.tdwSubStatus = (UInt32)objVal;
			}
			catch(Exception excep)
			{
				Tracer.LogExceptionFalseOnEFAIL(this, excep);
			}
		}
	} // end of class Task
}
