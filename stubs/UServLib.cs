// Stand-in for the workflow server's COM library UServLib (task list, task and incident servers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MGlobalStructsLib;
using WFServerStub;

namespace UServLib
{
	public enum ServProcessType { UPROC_REVC = 0 }

	public enum RensatixEvent
	{
		UEVENT_APP_OTHER = 0, UEVENT_ASSIGNMENT_RULE = 1, UEVENT_ASSIGNMENT_ASYNCH = 2, UEVENT_ASYNCHRONOUS = 3,
		UEVENT_ESCALATION_RULE = 4, UEVENT_NOTIFICATION = 5, UEVENT_OTHER = 6, UEVENT_PROGRAM = 7,
		UEVENT_PROGRAM_ASYNCH = 8, UEVENT_ROUTING_RULE = 9
	}

	public enum EventsForContext
	{
		E_DOT_NET_START = 100, E_ON_TASK_ACTIVATED = 101, E_NEW_INCIDENT = 102, E_ON_INCIDENT_ACTION = 103,
		E_ON_INCIDENT_BEFORE_ACTIVATE = 104, E_ON_INCIDENT_ABORT = 105, E_TASK_OF_COMPLETED_INCIDENT_START = 106,
		E_ON_INCIDENT_BEFORE_COMPLETE = 107, E_WEB_BEFORE_ACTIVATE = 108
	}

	public enum TaskProperties
	{
		UTP_ASSIGNED_TO_USER, UTP_DESCRIPTION, UTP_HELP_URL, UTP_PROCESS_NAME, UTP_RECIPIENT, UTP_STEP_ID,
		UTP_STEP_LABEL, UTP_TASK_ID, UTP_TASK_NOTES, UTP_USER, UTP_COMPLETE_TIME, UTP_COST, UTP_DELAY_TIME,
		UTP_OVERDUE_TIME, UTP_QCOMPLETE_TIME, UTP_QSTART_TIME, UTP_START_TIME, UTP_TASK_RATE, UTP_TASK_TIME,
		UTP_URGENT_TIME, UTP_INCIDENT_NO, UTP_PRIORITY, UTP_PROC_VERSION, UTP_RECIPIENT_TYPE, UTP_STATUS,
		UTP_STEP_PROPS, UTP_STEP_TYPE, UTP_SUB_STATUS
	}

	public enum IncidentProperties
	{
		IP_DESCRIPTION, IP_HELPURL, IP_OWNERNAME, IP_PARENTTASKID, IP_PROCESSNAME, IP_ELAPSEDTIME, IP_ENDTIME,
		IP_STARTTIME, IP_TIMELIMIT, IP_INCIDENTNUMBER, IP_VERSION, IP_STATUS
	}

	public enum WFSTEP_STATUS { WF_NOT_ACTIVATED_STEP = 0, WF_RUNNING_STEP = 1, WF_COMPLETED_STEP = 2, WF_ACT_COND_FALSE = 3, WF_ABORTED_STEP = 4 }

	public enum StepStatusFlags { STEP_STATUS_COND_FALSE = 1 }

	public interface IStorage { }

	public interface ITask { }

	public interface IIncident { }

	/// <summary>
	/// The variables of a task's and an incident's interface.
	/// </summary>
	public interface IVariablesInfo
	{
		void GetVarValue(string strName, int nTable, ref object objValue);
		void GetVarValues(string strName, int nTable, ref object objValues);
		void GetVarValueAtIdx(string strName, int nTable, int nIndex, ref object objValue);
		void SetVarValue(string strName, object objValue);
		void SetVarValues(string strName, object objValues);
		void SetVarValueAtIdx(string strName, int nIndex, object objValue);
	}

	public interface ITaskInfo : IVariablesInfo
	{
		int EventForContext { get; }
		void SetEValInfo(string strStepId, int nEvent, DateTime dtEventTime, object objEvalInfo);
		void InternalGetTaskProperties(ref object objTaskData);
		void GetTaskProperty(TaskProperties nProperty, ref object objValue);
		void GetTaskVariablesNames(ref object objNames);
		void Send(int nFlags);
		void TransactSend(int nFlags, ref uint dwIncident);
		void Return();
		void Save();
		void Refresh();
		void Abort();
	}

	public interface IRIncidentInfo : IVariablesInfo
	{
		int EventForContext { get; }
		void InternalGetIncidentProperties(ref object objIncident);
		void GetIncidentProperty(IncidentProperties nProperty, ref object objValue);
		void SaveVariables();
		void ReloadVariables();
		void Abort(string strUser, string strReason);
		void AbortStep(string strStepLabel);
		void DirectActivateStep(string strStepLabel);
		void DirectActivateStep2(ITaskInfo objAfterTask, string strStepLabel, bool bEvaluateActConditions);
		void ActivateStepWithRecipient(ITaskInfo objStepTask, int nUserType, string strUser);
		void GetStepStatus(string strStepId, string strStepLabel, ref int nStatus, ref int nFlags);
	}

	public interface UTLServ
	{
		void GetTasksForView(byte nType, ushort nFlags, uint nReserved, string strUser, string strView, ref object objTasks);
		void GetQueTasks(byte nType, ushort nFlags, uint nReserved, ref object objUser, ref object objQuery, ref object objTasks);
		void GetTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks);
		void GetInitiateTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks);
		void GetTaskCountForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref uint nCount);
		void GetTasksForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref object objTasks);
		void GetPublicTasks(byte nType, ushort nFlags, uint nReserved, ref object objFilter, ref object objTasks);
		void GetNextQueTask(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objTask);
		void AssignTasks(byte nType, ushort nFlags, uint nReserved, string strUser, object objTaskIDs, object objUsers);
		void AssignAllCurrentTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, string strProcess, object objReserved);
		void AssignAllFutureTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, object objUntil);
	}

	/// <summary>
	/// The task list server: selects tasks by view, query and filter, and moves them between users and queues.
	/// </summary>
	public class UTLServClass : UTLServ
	{
		private Server m_srv = Server.Current;

		private static string ReadCString(BinaryReader br)
		{
			return Encoding.UTF8.GetString(br.ReadBytes((int)br.ReadUInt32()));
		}

		/// <summary>
		/// The filter of a view as the SDK stores the user's views (header 5, 3 and the views' records),
		/// or in the older format it keeps (no header or record versions, strings as BinaryWriter writes them).
		/// </summary>
		private static MUTaskFilterClass ReadViewFilter(byte[] views, string strView)
		{
			BinaryReader br = new BinaryReader(new MemoryStream(views));
			bool bOlder = br.ReadInt32() != (5 | 3 << 16);
			if (bOlder)
				br.BaseStream.Position = 0;
			Func<BinaryReader, string> ReadCString = bOlder ? (Func<BinaryReader, string>)(r => r.ReadString()) : UTLServClass.ReadCString;
			Action ReadVersion = () => { if (!bOlder) br.ReadInt32(); };
			uint nCount = br.ReadUInt32();
			for (uint i = 0; i < nCount; i++)
			{
				MUTaskFilterClass filter = new MUTaskFilterClass();
				ReadVersion();
				br.ReadInt32();
				string strName = ReadCString(br);
				ReadCString(br);
				for (int nBit = 1; nBit <= 32; nBit *= 2)
					if (br.ReadInt32() != 0)
						filter.AddSimpleStatusFilter((uint)(nBit == 1 ? SimpleStatus.SS_INIT : nBit == 2 ? SimpleStatus.SS_URGENT : nBit == 4 ? SimpleStatus.SS_OVERDUE
							: nBit == 8 ? SimpleStatus.SS_CURRENT : nBit == 16 ? SimpleStatus.SS_COMPLETE : SimpleStatus.SS_ARCHIVE));
				filter.AddProcessFilter(ReadCString(br));
				filter.AddIncidentSummaryFilter(ReadCString(br));
				filter.AddStepLabelFilter(ReadCString(br));
				string strStart = ReadCString(br), strEnd = ReadCString(br);
				if (strStart != "" && strEnd != "")
					filter.AddPriorityFilter(Convert.ToUInt16(strStart), Convert.ToUInt16(strEnd));
				int nButtons = br.ReadInt32(), nColumns = br.ReadInt32(), nAssociates = br.ReadInt32();
				int nDateType = br.ReadInt32();
				double dStart = br.ReadDouble(), dEnd = br.ReadDouble();
				int nDaysAgo = br.ReadInt32(), nDaysAfter = br.ReadInt32();
				if (nDateType == 4)
					filter.AddDueDateFilter(4, nDaysAgo, nDaysAfter);
				else
					filter.AddDueDateFilter((ushort)nDateType, dStart, nDateType == 2 ? 0 : dEnd);
				int nSortDirection = br.ReadInt32();
				br.ReadInt32();
				int nSortColumn = br.ReadInt32();
				if (nSortColumn != 0)
					filter.AddSortOrder((uint)nSortColumn, (short)(nSortDirection == 2 ? 0 : 1));
				for (int j = 0; j < nAssociates; j++)
				{
					ReadVersion();
					ReadCString(br);
					filter.AddUserFilter(ReadCString(br));
					br.ReadInt32();
				}
				for (int j = 0; j < nColumns; j++)
				{
					ReadVersion();
					ReadCString(br);
					// Column and button records are read only to skip them, so the filter returned
					// keeps only the selection, sort and users.
					br.ReadBytes(13);
				}
				for (int j = 0; j < nButtons; j++)
				{
					ReadVersion();
					ReadCString(br);
					br.ReadBytes(8);
				}
				if (strName == strView)
					return filter;
			}
			return null;
		}

		public void GetTasksForView(byte nType, ushort nFlags, uint nReserved, string strUser, string strView, ref object objTasks)
		{
			object objViews = m_srv.GetPerson(strUser).objViews;
			// A user without views, or a view name not found, gives null tasks rather than an
			// error.
			MUTaskFilterClass filter = objViews == null ? null : ReadViewFilter((byte[])objViews, strView);
			objTasks = filter == null ? null : MUTasksResClass.Serialize(filter.Select(m_srv));
		}

		/// <summary>
		/// The tasks waiting in the queues of the user's groups.
		/// </summary>
		public void GetQueTasks(byte nType, ushort nFlags, uint nReserved, ref object objUser, ref object objQuery, ref object objTasks)
		{
			string strUser = (string)objUser;
			List<TaskRec> tasks = m_srv.Tasks.FindAll(t => m_srv.InQueueOf(t, strUser));
			objTasks = MUTasksResClass.Serialize(objQuery == null ? tasks : ((MUTaskQueryClass)objQuery).Select(tasks));
		}

		public void GetTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks)
		{
			// strUser is ignored, so the query runs over every task the server holds.
			objTasks = MUTasksResClass.Serialize(((MUTaskQueryClass)objQuery).Select(m_srv.Tasks));
		}

		public void GetInitiateTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks)
		{
			objTasks = MUTasksResClass.Serialize(((MUTaskQueryClass)objQuery).Select(m_srv.InitiateTasks(strUser)));
		}

		public void GetTaskCountForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref uint nCount)
		{
			nCount = (uint)((MUTaskFilterClass)objFilter).Select(m_srv).Count;
		}

		public void GetTasksForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref object objTasks)
		{
			objTasks = MUTasksResClass.Serialize(((MUTaskFilterClass)objFilter).Select(m_srv));
		}

		/// <summary>
		/// The tasks that the filter selects for anyone (its user is Anonymous).
		/// </summary>
		public void GetPublicTasks(byte nType, ushort nFlags, uint nReserved, ref object objFilter, ref object objTasks)
		{
			// GetTasksForFilter ignores its user, so passing an empty user changes nothing here.
			GetTasksForFilter(nType, nFlags, nReserved, "", ref objFilter, ref objTasks);
		}

		/// <summary>
		/// Takes the first task from the queues of the user's groups and gives it to the user; null when none waits.
		/// </summary>
		public void GetNextQueTask(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objTask)
		{
			TaskRec t = m_srv.Tasks.Find(q => m_srv.InQueueOf(q, strUser));
			objTask = null;
			if (t == null)
				return;
			t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_ACTIVE;
			m_srv.AssignTo(t, m_srv.GetPerson(strUser).strName);
			objTask = t.Props.Clone();
		}

		public void AssignTasks(byte nType, ushort nFlags, uint nReserved, string strUser, object objTaskIDs, object objUsers)
		{
			string[] ids = (string[])objTaskIDs, users = (string[])objUsers;
			for (int i = 0; i < ids.Length; i++)
			{
				TaskRec t = m_srv.GetTask(ids[i], strUser);
				t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_ACTIVE;
				// No rights are checked; any user given in objUsers gets the task with the same
				// index.
				m_srv.AssignTo(t, m_srv.GetPerson(users[i]).strName);
			}
		}

		public void AssignAllCurrentTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, string strProcess, object objReserved)
		{
			string strTo = m_srv.GetPerson(strAssignTo).strName;
			foreach (TaskRec t in m_srv.Tasks)
				if (t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_ACTIVE && string.Equals(t.Props.tbstrAssignedToUser, strUser, StringComparison.OrdinalIgnoreCase))
					m_srv.AssignTo(t, strTo);
		}

		/// <summary>
		/// From now on the user's new tasks go to another user, until the date given (0: for good).
		/// </summary>
		public void AssignAllFutureTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, object objUntil)
		{
			double dUntil = objUntil is DateTime ? ((DateTime)objUntil).ToOADate() : Convert.ToDouble(objUntil);
			m_srv.Forwards[m_srv.GetPerson(strUser).strName] = new KeyValuePair<string, double>(m_srv.GetPerson(strAssignTo).strName, dUntil);
		}
	}

	/// <summary>
	/// The task server: a task's interface, its deletion and its assignment.
	/// </summary>
	public class UTServClass
	{
		private Server m_srv = Server.Current;

		public void GetTaskInterface(byte nType, ushort nFlags, string strUser, string strTaskId, ref ITaskInfo objTaskInfo)
		{
			WFSIncInfoClass info = new WFSIncInfoClass();
			info.FindTaskAndInit(strUser, strTaskId, "");
			objTaskInfo = info;
		}

		public void DeleteTask(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId)
		{
			m_srv.Tasks.Remove(m_srv.GetTask(strTaskId, strUser));
		}

		public void AssignTask(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId, string strAssignTo, bool bNotify)
		{
			TaskRec t = m_srv.GetTask(strTaskId, strUser);
			// bNotify is ignored, so no notification is sent.
			t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_ACTIVE;
			m_srv.AssignTo(t, m_srv.GetPerson(strAssignTo).strName);
		}

		/// <summary>
		/// Puts a group's task back in the group's queue.
		/// </summary>
		public void PutTaskInQue(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId)
		{
			TaskRec t = m_srv.GetTask(strTaskId, strUser);
			if (t.Props.tdwRecipientType != Server.RECIPIENT_GROUP)
				throw Server.Fail("The task was not sent to a group");
			t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_INQUEUE;
			m_srv.AssignTo(t, t.Props.tbstrRecipient);
		}

		public void TakebackTask(byte nType, ushort nFlags, uint nReserved, string strAssignedTo, string strTaskId, string strUser)
		{
			TaskRec t = m_srv.GetTask(strTaskId, strUser);
			if (!string.Equals(t.Props.tbstrUser, strUser, StringComparison.OrdinalIgnoreCase))
				throw Server.Fail("Only the original recipient can take back the task");
			m_srv.AssignTo(t, t.Props.tbstrUser);
		}
	}

	public class StorageClass : IStorage
	{
		public string strName;
	}

	/// <summary>
	/// The variables of a task's or an incident's interface, kept until they are sent or saved.
	/// </summary>
	public abstract class VariablesInfo
	{
		protected Server m_srv = Server.Current;
		internal Dictionary<string, object[]> m_vars = new Dictionary<string, object[]>();

		protected abstract ProcessDef Process { get; }
		protected abstract IncidentRec Incident { get; }

		public void GetTaskVariablesNames(ref object objNames)
		{
			List<string> names = new List<string>(Process.Variables);
			foreach (string strName in m_vars.Keys)
				if (!names.Contains(strName))
					names.Add(strName);
			objNames = names.ToArray();
		}

		private object[] Values(string strName)
		{
			object[] values;
			if (m_vars.TryGetValue(strName, out values))
				return values;
			if (Process.Variables.Contains(strName))
				return new object[] { null };
			throw Server.Fail("Unknown variable: " + strName);
		}
		/// <summary>
		/// nTable is ignored here and in the other getters; every variable is looked up by name
		/// only.
		/// </summary>
		public void GetVarValue(string strName, int nTable, ref object objValue)
		{
			object[] values = Values(strName);
			objValue = values.Length == 1 ? values[0] : values.Clone();
		}

		public void GetVarValues(string strName, int nTable, ref object objValues) { objValues = Values(strName).Clone(); }
		public void GetVarValueAtIdx(string strName, int nTable, int nIndex, ref object objValue) { objValue = Values(strName)[nIndex]; }

		public void SetVarValue(string strName, object objValue)
		{
			m_vars[strName] = new object[] { objValue };
		}

		public void SetVarValues(string strName, object objValues) { m_vars[strName] = ((Array)objValues).Cast<object>().ToArray(); }

		public void SetVarValueAtIdx(string strName, int nIndex, object objValue)
		{
			object[] values = m_vars.ContainsKey(strName) ? m_vars[strName] : new object[0];
			if (values.Length <= nIndex)
				Array.Resize(ref values, nIndex + 1);
			values[nIndex] = objValue;
			m_vars[strName] = values;
		}

		public void ReloadVariables()
		{
			m_vars = new Dictionary<string, object[]>();
			if (Incident != null)
				foreach (KeyValuePair<string, object[]> v in Incident.Vars)
					m_vars[v.Key] = (object[])v.Value.Clone();
		}

		public void SaveVariables()
		{
			m_srv.Commit(Incident, m_vars);
		}
	}

	/// <summary>
	/// A task's interface: its properties, its variables (kept until sent or saved) and its actions.
	/// </summary>
	public class WFSIncInfoClass : VariablesInfo, ITaskInfo, UMSERVLib.ITaskInfo
	{
		private static readonly string[] m_PropertyFields = {
			"tbstrAssignedToUser", "tbstrDescription", "tbstrHelpURL", "tbstrProcessName", "tbstrRecipient", "tbstrStepID",
			"tbstrStepLabel", "tbstrTaskID", "tbstrTaskNotes", "tbstrUser", "tdCompleteTime", "tdCost", "tdDelayTime",
			"tdOverdueTime", "tdQEndTime", "tdQStartTime", "tdStartTime", "tdTaskRate", "tdTaskTime",
			"tdUrgentTime", "tdwIncidentNo", "tdwPriority", "tdwProcessVersion", "tdwRecipientType", "tdwStatus",
			"tdwStepProps", "tdwStepType", "tdwSubStatus" };

		internal TaskRec m_task;
		private int m_nEvent = (int)RensatixEvent.UEVENT_APP_OTHER;
		public object[] EvalInfo;

		public int EventForContext { get { return m_nEvent; } }
		protected override ProcessDef Process { get { return m_task.Process; } }
		protected override IncidentRec Incident { get { return m_task.Incident; } }

		public void FindTaskAndInit(string strUser, string strTaskId, string strReserved)
		{
			m_task = m_srv.GetTask(strTaskId, strUser);
			ReloadVariables();
		}

		public void GetSS(ref object objSpreadSheet) { objSpreadSheet = m_task.objSS; }
		public void SetSS(object objSpreadSheet) { m_task.objSS = objSpreadSheet; }

		/// <summary>
		/// The training storage of a form type, the same one each time it is asked for.
		/// </summary>
		public void GetTrainingInfo(string strFormType, ref IStorage objStorage)
		{
			if (!m_srv.TrainingStorages.ContainsKey(strFormType))
				m_srv.TrainingStorages[strFormType] = new StorageClass { strName = strFormType };
			objStorage = (IStorage)m_srv.TrainingStorages[strFormType];
		}

		public void SetEValInfo(string strStepId, int nEvent, DateTime dtEventTime, object objEvalInfo)
		{
			EvalInfo = new object[] { strStepId, nEvent, dtEventTime, objEvalInfo };
		}

		public void InternalGetTaskProperties(ref object objTaskData)
		{
			objTaskData = m_task.Props.Clone();
		}

		public void GetTaskProperty(TaskProperties nProperty, ref object objValue)
		{
			string strField = m_PropertyFields[(int)nProperty];
			objValue = typeof(MUTaskClass).GetField(strField).GetValue(m_task.Props);
			if (strField.EndsWith("Time"))
				objValue = DateTime.FromOADate((double)objValue);
		}

		private void KeepPriority()
		{
			object[] priority;
			if (m_vars.TryGetValue("SYS_PRIORITY", out priority))
				m_task.Props.tdwPriority = Convert.ToUInt32(priority[0]);
		}

		public void Send(int nFlags)
		{
			uint dwIncident = 0;
			// nFlags is ignored in this stub.
			TransactSend(nFlags, ref dwIncident);
		}

		public void TransactSend(int nFlags, ref uint dwIncident)
		{
			m_srv.CheckOpen(m_task);
			KeepPriority();
			dwIncident = m_srv.Send(m_task, m_vars);
		}

		public void Return()
		{
			m_srv.CheckOpen(m_task);
			KeepPriority();
			m_srv.Return(m_task, m_vars);
		}

		public void Save()
		{
			m_srv.CheckOpen(m_task);
			KeepPriority();
			SaveVariables();
		}

		public void Refresh() { ReloadVariables(); }

		public void Abort()
		{
			m_srv.CheckOpen(m_task);
			m_srv.Complete(m_task, TaskStatus.TASK_STATUS_ABORTED);
		}

		/// <summary>
		/// The interface of an engine task, answering the event the engine task was created for.
		/// </summary>
		public void InitFromEngineTask(ITask objTask, IIncident objIncident)
		{
			OENGINELib.TaskClass task = (OENGINELib.TaskClass)objTask;
			m_task = task.m_task;
			m_nEvent = task.EventForContext;
			EvalInfo = task.EvalInfo;
			ReloadVariables();
		}
	}

	/// <summary>
	/// An incident's interface: its properties, its variables, its steps and its abort.
	/// </summary>
	public class WFSIncidentClass : VariablesInfo, IRIncidentInfo, UMSERVLib.IRIncidentInfo
	{
		private static readonly string[] m_PropertyFields = {
			"tbstrDescription", "tbstrHelpURL", "tbstrInitiator", "tbstrParentTaskID", "tbstrProcessName", "tdElapsedTime",
			"tdEndTime", "tdStartTime", "tdTimeLimit", "tdwIncident", "tdwProcessVersion", "tdwStatus" };

		internal IncidentRec m_inc;
		private int m_nEvent = -1;

		public int EventForContext { get { return m_nEvent; } }
		protected override ProcessDef Process { get { return m_inc.Process; } }
		protected override IncidentRec Incident { get { return m_inc; } }

		internal void Init(IncidentRec inc)
		{
			m_inc = inc;
			ReloadVariables();
		}

		public void InitFromEngineIncident(int nFlags, IIncident objIncident)
		{
			OENGINELib.IncidentClass inc = (OENGINELib.IncidentClass)objIncident;
			m_nEvent = inc.EventForContext;
			Init(inc.m_inc);
		}

		public void InternalGetIncidentProperties(ref object objIncident)
		{
			objIncident = m_srv.Snapshot(m_inc);
		}

		public void GetIncidentProperty(IncidentProperties nProperty, ref object objValue)
		{
			objValue = typeof(MCUIncidentClass).GetField(m_PropertyFields[(int)nProperty]).GetValue(m_srv.Snapshot(m_inc));
		}

		/// <summary>
		/// strUser and strReason are ignored, so neither is recorded on the incident.
		/// </summary>
		public void Abort(string strUser, string strReason) { m_srv.AbortIncident(m_inc); }
		public void AbortStep(string strStepLabel) { m_srv.AbortStep(m_inc, strStepLabel); }

		public void DirectActivateStep(string strStepLabel)
		{
			m_srv.CheckRunning(m_inc);
			m_srv.Activate(m_inc, m_srv.GetStep(m_inc.Process, strStepLabel), null);
		}

		/// <summary>
		/// Completes the task given and activates the step after it.
		/// </summary>
		public void DirectActivateStep2(ITaskInfo objAfterTask, string strStepLabel, bool bEvaluateActConditions)
		{
			m_srv.CheckRunning(m_inc);
			StepDef step = m_srv.GetStep(m_inc.Process, strStepLabel);
			m_srv.Complete(((WFSIncInfoClass)objAfterTask).m_task, TaskStatus.TASK_STATUS_COMPLETE);
			// bEvaluateActConditions is ignored, so the step is always activated.
			m_srv.Activate(m_inc, step, null);
		}

		public void ActivateStepWithRecipient(ITaskInfo objStepTask, int nUserType, string strUser)
		{
			m_srv.CheckRunning(m_inc);
			// nUserType is ignored; Activate decides between user and group by whether strUser
			// names a person.
			m_srv.Activate(m_inc, ((WFSIncInfoClass)objStepTask).m_task.Step, strUser);
		}

		public void GetStepStatus(string strStepId, string strStepLabel, ref int nStatus, ref int nFlags)
		{
			// strStepId is ignored, and the status is never WF_ACT_COND_FALSE.
			nStatus = m_srv.StepStatus(m_inc, strStepLabel);
			// Always 0, so STEP_STATUS_COND_FALSE is never reported.
			nFlags = 0;
		}
	}

	/// <summary>
	/// The incident server.
	/// </summary>
	public class UIServClass
	{
		private Server m_srv = Server.Current;

		/// <summary>
		/// An incident's properties; null for an incident that does not exist.
		/// </summary>
		public void GetIncidentForBRIVEREX(byte nType, ushort nFlags, string strProcess, uint nIncident, ref object objIncident)
		{
			IncidentRec inc = m_srv.Incidents.Find(i => i.Process.strName == strProcess && i.nNo == nIncident);
			objIncident = inc == null ? null : m_srv.Snapshot(inc);
		}

		public void AbortIncident(byte nType, ushort nFlags, uint nReserved, string strUser, string strProcess, uint nIncident, string strReason)
		{
			// strUser and strReason are ignored.
			m_srv.AbortIncident(m_srv.GetIncident(strProcess, nIncident));
		}

		public void DeleteIncident(byte nType, ushort nFlags, uint nReserved, string strProcess, uint nIncident)
		{
			m_srv.DeleteIncident(m_srv.GetIncident(strProcess, nIncident));
		}

		public void GetDetailedIncidentStatus(byte nType, ushort nFlags, uint nReserved, string strProcess, uint nIncident, ref object objStatus)
		{
			objStatus = MCUIncidentStatusClass.Serialize(m_srv.GetIncident(strProcess, nIncident));
		}

		public void GetIncidentInterface(byte nType, ushort nFlags, string strProcess, uint nIncident, ref IRIncidentInfo objInfo)
		{
			WFSIncidentClass info = new WFSIncidentClass();
			info.Init(m_srv.GetIncident(strProcess, nIncident));
			objInfo = info;
		}
	}
}
