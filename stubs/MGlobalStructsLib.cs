// Stand-in for the workflow server's COM library MGlobalStructsLib (task, filter and incident structures).
using System;

namespace MGlobalStructsLib
{
	public enum FilterFields { UFF_TASK_ID = 1, UFF_USER = 8192, UFF_ASSIGNED_TO_USER = 32768, UFF_STATUS = 131072 }

	public enum FilterCriteria { SFC_NOT_EQUAL = 0, SFC_EQUAL = 1 }

	public enum TaskStatus { TASK_STATUS_ACTIVE = 1, TASK_STATUS_COMPLETE = 3, TASK_STATUS_RETURNED = 4, TASK_STATUS_ABORTED = 7, TASK_STATUS_INQUEUE = 13, TASK_STATUS_OUT_FOR_PROC = 21 }

	public enum TaskSubStatus { EIF_TASK_STATUS_COMPLETE = 0, EIF_TASK_STATUS_VOID = 32, EIF_TASK_STATUS_COMPLETE_NONE = 64 }

	public enum COMMIT_FLAG { COMMIT_FLAG_RUNNING = 1 }

	public class MUDataboundColClass
	{
		public string tbstrColumnName;
		public object tvrValue;
		public int tnColType;
	}

	public class MUTaskClass
	{
		public string tbstrTaskID, tbstrProcessName, tbstrRecipient, tbstrUserFullName, tbstrAssignedToUser,
			tbstrAssignedToUserFullName, tbstrStepLabel, tbstrDescription, tbstrStepID, tbstrUser, tbstrHelpURL,
			tbstrTaskNotes, tbstrFormURL, tbstrProcessHelpUrl;
		public uint tdwProcessVersion, tdwIncidentNo, tdwStepProps, tdwPriority, tdwStatus, tdwSubStatus, tdwStepType,
			tdwRecipientType, tdwDataBoundCols;
		public double tdStartTime, tdCompleteTime, tdTaskRate, tdTaskTime, tdOverdueTime, tdQStartTime, tdQEndTime,
			tdDelayTime, tdUrgentTime, tdCost;

		public int GetDBColumnsCount() { throw new NotImplementedException(); }
		public object GetDBColumnAt(int nIndex) { throw new NotImplementedException(); }
		public void DeSerialize(object objData) { throw new NotImplementedException(); }
	}

	public interface IMUTasksRes
	{
		void DeSerialize(object objData);
		int GetTaskCount();
		object GetFirstTask();
		object GetNextTask();
		object GetPrevTask();
		object GetTaskAt(int nIndex);
	}

	public interface MUTasksRes : IMUTasksRes { }

	public class MUTasksResClass : MUTasksRes
	{
		public void DeSerialize(object objData) { throw new NotImplementedException(); }
		public int GetTaskCount() { throw new NotImplementedException(); }
		public object GetFirstTask() { throw new NotImplementedException(); }
		public object GetNextTask() { throw new NotImplementedException(); }
		public object GetPrevTask() { throw new NotImplementedException(); }
		public object GetTaskAt(int nIndex) { throw new NotImplementedException(); }
	}

	public class MUTaskFilterExpressionClass
	{
		public void SetExpression1(uint nField, byte nCriteria, string strValue, string strValue2) { throw new NotImplementedException(); }
		public void SetExpression7(uint nField, byte nCriteria, uint nValue) { throw new NotImplementedException(); }
		public object Serialize() { throw new NotImplementedException(); }
	}

	public class MUTaskQueryClass
	{
		public void AddExpression(ref object objExpression) { throw new NotImplementedException(); }
		public void Serialize(ref object objData) { throw new NotImplementedException(); }
	}

	public class MUTaskFilterClass
	{
		public void AddUserFilter(string strUser) { throw new NotImplementedException(); }
		public void AddSimpleStatusFilter(uint nStatus) { throw new NotImplementedException(); }
		public void AddProcessFilter(string strProcess) { throw new NotImplementedException(); }
		public void AddIncidentSummaryFilter(string strSummary) { throw new NotImplementedException(); }
		public void AddStepLabelFilter(string strStepLabel) { throw new NotImplementedException(); }
		public void AddPriorityFilter(ushort nStart, ushort nEnd) { throw new NotImplementedException(); }
		public void AddDueDateFilter(ushort nType, double dStart, double dEnd) { throw new NotImplementedException(); }
		public void AddIncidentFilter(uint nStart, uint nEnd) { throw new NotImplementedException(); }
		public void AddSortOrder(uint nMember, short bAscending) { throw new NotImplementedException(); }
		public void Serialize(ref object objData) { throw new NotImplementedException(); }
	}

	public class MCUIncidentClass
	{
		public string tbstrProcessName, tbstrDescription, tbstrInitiator, tbstrHelpURL, tbstrParentTaskID;
		public uint tdwProcessVersion, tdwIncident, tdwStatus;
		public double tdElapsedTime, tdEndTime, tdStartTime, tdTimeLimit;

		public void DeSerialize(object objData) { throw new NotImplementedException(); }
	}

	public class MCUIncidentStatusClass
	{
		public uint tdwIncidentStatus;
		public object tIMUTasksRes;

		public void DeSerialize(object objData) { throw new NotImplementedException(); }
		public object GetGraphicalIncStatus(string strProcess, int nIncident, int nVersion) { throw new NotImplementedException(); }
	}
}
