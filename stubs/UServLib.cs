// Stand-in for the workflow server's COM library UServLib (task list, task and incident servers).
using System;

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

	public interface ITaskInfo
	{
		int EventForContext { get; }
		void SetEValInfo(string strStepId, int nEvent, DateTime dtEventTime, object objEvalInfo);
		void InternalGetTaskProperties(ref object objTaskData);
		void GetTaskProperty(TaskProperties nProperty, ref object objValue);
		void GetTaskVariablesNames(ref object objNames);
		void GetVarValue(string strName, int nTable, ref object objValue);
		void GetVarValues(string strName, int nTable, ref object objValues);
		void GetVarValueAtIdx(string strName, int nTable, int nIndex, ref object objValue);
		void SetVarValue(string strName, object objValue);
		void SetVarValues(string strName, object objValues);
		void SetVarValueAtIdx(string strName, int nIndex, object objValue);
		void Send(int nFlags);
		void TransactSend(int nFlags, ref uint dwIncident);
		void Return();
		void Save();
		void Refresh();
		void Abort();
	}

	public interface IRIncidentInfo
	{
		int EventForContext { get; }
		void InternalGetIncidentProperties(ref object objIncident);
		void GetIncidentProperty(IncidentProperties nProperty, ref object objValue);
		void GetVarValue(string strName, int nTable, ref object objValue);
		void GetVarValues(string strName, int nTable, ref object objValues);
		void GetVarValueAtIdx(string strName, int nTable, int nIndex, ref object objValue);
		void SetVarValue(string strName, object objValue);
		void SetVarValues(string strName, object objValues);
		void SetVarValueAtIdx(string strName, int nIndex, object objValue);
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

	public class UTLServClass : UTLServ
	{
		public void GetTasksForView(byte nType, ushort nFlags, uint nReserved, string strUser, string strView, ref object objTasks) { throw new NotImplementedException(); }
		public void GetQueTasks(byte nType, ushort nFlags, uint nReserved, ref object objUser, ref object objQuery, ref object objTasks) { throw new NotImplementedException(); }
		public void GetTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks) { throw new NotImplementedException(); }
		public void GetInitiateTasks(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objQuery, ref object objTasks) { throw new NotImplementedException(); }
		public void GetTaskCountForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref uint nCount) { throw new NotImplementedException(); }
		public void GetTasksForFilter(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objFilter, ref object objTasks) { throw new NotImplementedException(); }
		public void GetPublicTasks(byte nType, ushort nFlags, uint nReserved, ref object objFilter, ref object objTasks) { throw new NotImplementedException(); }
		public void GetNextQueTask(byte nType, ushort nFlags, uint nReserved, string strUser, ref object objTask) { throw new NotImplementedException(); }
		public void AssignTasks(byte nType, ushort nFlags, uint nReserved, string strUser, object objTaskIDs, object objUsers) { throw new NotImplementedException(); }
		public void AssignAllCurrentTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, string strProcess, object objReserved) { throw new NotImplementedException(); }
		public void AssignAllFutureTasks(byte nType, ushort nFlags, uint nReserved, string strUser, string strAssignTo, object objUntil) { throw new NotImplementedException(); }
	}

	public class UTServClass
	{
		public void GetTaskInterface(byte nType, ushort nFlags, string strUser, string strTaskId, ref ITaskInfo objTaskInfo) { throw new NotImplementedException(); }
		public void DeleteTask(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId) { throw new NotImplementedException(); }
		public void AssignTask(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId, string strAssignTo, bool bNotify) { throw new NotImplementedException(); }
		public void PutTaskInQue(byte nType, ushort nFlags, uint nReserved, string strUser, string strTaskId) { throw new NotImplementedException(); }
		public void TakebackTask(byte nType, ushort nFlags, uint nReserved, string strAssignedTo, string strTaskId, string strUser) { throw new NotImplementedException(); }
	}

	public class WFSIncInfoClass
	{
		public void FindTaskAndInit(string strUser, string strTaskId, string strReserved) { throw new NotImplementedException(); }
		public void GetSS(ref object objSpreadSheet) { throw new NotImplementedException(); }
		public void SetSS(object objSpreadSheet) { throw new NotImplementedException(); }
		public void GetTrainingInfo(string strFormType, ref IStorage objStorage) { throw new NotImplementedException(); }
		public void InitFromEngineTask(ITask objTask, IIncident objIncident) { throw new NotImplementedException(); }
	}

	public class WFSIncidentClass
	{
		public void InitFromEngineIncident(int nFlags, IIncident objIncident) { throw new NotImplementedException(); }
	}

	public class UIServClass
	{
		public void GetIncidentForBRIVEREX(byte nType, ushort nFlags, string strProcess, uint nIncident, ref object objIncident) { throw new NotImplementedException(); }
		public void AbortIncident(byte nType, ushort nFlags, uint nReserved, string strUser, string strProcess, uint nIncident, string strReason) { throw new NotImplementedException(); }
		public void DeleteIncident(byte nType, ushort nFlags, uint nReserved, string strProcess, uint nIncident) { throw new NotImplementedException(); }
		public void GetDetailedIncidentStatus(byte nType, ushort nFlags, uint nReserved, string strProcess, uint nIncident, ref object objStatus) { throw new NotImplementedException(); }
		public void GetIncidentInterface(byte nType, ushort nFlags, string strProcess, uint nIncident, ref IRIncidentInfo objInfo) { throw new NotImplementedException(); }
	}
}
