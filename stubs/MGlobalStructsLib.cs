// Stand-in for the workflow server's COM library MGlobalStructsLib (task, filter and incident structures).
using System;
using System.Collections.Generic;
using System.Linq;
using WFServerStub;

namespace MGlobalStructsLib
{
	public enum FilterFields { UFF_TASK_ID = 1, UFF_USER = 8192, UFF_ASSIGNED_TO_USER = 32768, UFF_STATUS = 131072 }

	public enum FilterCriteria { SFC_EQUAL = 0, SFC_NOT_EQUAL = 1 }

	public enum TaskStatus { TASK_STATUS_INIT = 0, TASK_STATUS_ACTIVE = 1, TASK_STATUS_COMPLETE = 3, TASK_STATUS_RETURNED = 4, TASK_STATUS_ABORTED = 7, TASK_STATUS_INQUEUE = 13, TASK_STATUS_OUT_FOR_PROC = 21 }

	public enum TaskSubStatus { EIF_TASK_STATUS_COMPLETE = 0, EIF_TASK_STATUS_VOID = 32, EIF_TASK_STATUS_COMPLETE_NONE = 64 }

	public enum COMMIT_FLAG { COMMIT_FLAG_RUNNING = 1 }

	/// <summary>
	/// The simple statuses of AddSimpleStatusFilter.
	/// </summary>
	public enum SimpleStatus { SS_INIT = 1, SS_CURRENT = 2, SS_OVERDUE = 3, SS_URGENT = 4, SS_COMPLETE = 5, SS_ARCHIVE = 6 }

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
		public List<MUDataboundColClass> DBColumns = new List<MUDataboundColClass>();

		public int GetDBColumnsCount() { return DBColumns.Count; }
		public object GetDBColumnAt(int nIndex) { return DBColumns[nIndex]; }

		public MUTaskClass Clone()
		{
			MUTaskClass copy = (MUTaskClass)MemberwiseClone();
			copy.DBColumns = new List<MUDataboundColClass>(DBColumns);
			return copy;
		}

		public void DeSerialize(object objData)
		{
			MUTaskClass from = ((MUTaskClass)objData).Clone();
			foreach (System.Reflection.FieldInfo f in typeof(MUTaskClass).GetFields())
				f.SetValue(this, f.GetValue(from));
		}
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

	/// <summary>
	/// A list of tasks with a cursor.
	/// </summary>
	public class MUTasksResClass : MUTasksRes
	{
		private List<MUTaskClass> m_tasks = new List<MUTaskClass>();
		private int m_nPos = -1;

		public static object Serialize(List<TaskRec> tasks)
		{
			List<MUTaskClass> data = new List<MUTaskClass>();
			foreach (TaskRec t in tasks)
				data.Add(t.Props.Clone());
			return data.ToArray();
		}

		public void DeSerialize(object objData)
		{
			m_tasks = new List<MUTaskClass>((MUTaskClass[])objData);
			m_nPos = -1;
		}

		public int GetTaskCount() { return m_tasks.Count; }
		public object GetFirstTask() { return GetTaskAt(0); }
		public object GetNextTask() { return GetTaskAt(m_nPos + 1); }
		public object GetPrevTask() { return GetTaskAt(m_nPos - 1); }

		public object GetTaskAt(int nIndex)
		{
			if (nIndex < 0 || nIndex >= m_tasks.Count)
				return null;
			m_nPos = nIndex;
			return m_tasks[nIndex];
		}
	}

	public class MUTaskFilterExpressionClass
	{
		public FilterFields nField;
		public FilterCriteria nCriteria;
		public string strValue;

		public void SetExpression1(uint nField, byte nCriteria, string strValue, string strValue2)
		{
			this.nField = (FilterFields)nField;
			this.nCriteria = (FilterCriteria)nCriteria;
			this.strValue = strValue;
		}

		public void SetExpression7(uint nField, byte nCriteria, uint nValue)
		{
			SetExpression1(nField, nCriteria, nValue.ToString(), null);
		}

		public object Serialize()
		{
			return MemberwiseClone();
		}

		public bool Matches(TaskRec t)
		{
			string strOf = nField == FilterFields.UFF_TASK_ID ? t.Props.tbstrTaskID
				: nField == FilterFields.UFF_USER ? t.Props.tbstrUser
				: nField == FilterFields.UFF_ASSIGNED_TO_USER ? t.Props.tbstrAssignedToUser
				: t.Props.tdwStatus.ToString();
			return string.Equals(strOf, strValue, StringComparison.OrdinalIgnoreCase) == (nCriteria == FilterCriteria.SFC_EQUAL);
		}
	}

	/// <summary>
	/// Tasks that match all of its expressions.
	/// </summary>
	public class MUTaskQueryClass
	{
		private List<MUTaskFilterExpressionClass> m_expressions = new List<MUTaskFilterExpressionClass>();

		public void AddExpression(ref object objExpression)
		{
			m_expressions.Add((MUTaskFilterExpressionClass)objExpression);
		}

		public void Serialize(ref object objData)
		{
			MUTaskQueryClass copy = new MUTaskQueryClass();
			copy.m_expressions.AddRange(m_expressions);
			objData = copy;
		}

		public List<TaskRec> Select(IEnumerable<TaskRec> tasks)
		{
			List<TaskRec> selected = new List<TaskRec>();
			foreach (TaskRec t in tasks)
				if (m_expressions.TrueForAll(e => e.Matches(t)))
					selected.Add(t);
			return selected;
		}
	}

	/// <summary>
	/// Selects the tasks of its users by simple status, process, summary, step label, priority, due date
	/// and incident, in its sort order.
	/// </summary>
	public class MUTaskFilterClass
	{
		public List<string> Users = new List<string>();
		public List<SimpleStatus> Statuses = new List<SimpleStatus>();
		public string strProcess, strSummary, strStepLabel;
		public int nPriorityStart = -1, nPriorityEnd = -1, nDateType;
		public double dDate1, dDate2;
		public long nIncidentStart = -1, nIncidentEnd = -1;
		public List<KeyValuePair<uint, bool>> SortOrder = new List<KeyValuePair<uint, bool>>();

		public void AddUserFilter(string strUser) { Users.Add(strUser); }
		public void AddSimpleStatusFilter(uint nStatus) { Statuses.Add((SimpleStatus)nStatus); }
		public void AddProcessFilter(string strProcess) { this.strProcess = strProcess; }
		public void AddIncidentSummaryFilter(string strSummary) { this.strSummary = strSummary; }
		public void AddStepLabelFilter(string strStepLabel) { this.strStepLabel = strStepLabel; }
		public void AddPriorityFilter(ushort nStart, ushort nEnd) { nPriorityStart = nStart; nPriorityEnd = nEnd; }
		public void AddIncidentFilter(uint nStart, uint nEnd) { nIncidentStart = nStart; nIncidentEnd = nEnd; }
		public void AddSortOrder(uint nMember, short bAscending) { SortOrder.Add(new KeyValuePair<uint, bool>(nMember, bAscending != 0)); }

		public void AddDueDateFilter(ushort nType, double dDate1, double dDate2)
		{
			nDateType = nType;
			this.dDate1 = dDate1;
			this.dDate2 = dDate2;
		}

		public void Serialize(ref object objData)
		{
			MUTaskFilterClass copy = (MUTaskFilterClass)MemberwiseClone();
			copy.Users = new List<string>(Users);
			copy.Statuses = new List<SimpleStatus>(Statuses);
			copy.SortOrder = new List<KeyValuePair<uint, bool>>(SortOrder);
			objData = copy;
		}

		private bool HasStatus(TaskRec t, SimpleStatus nStatus)
		{
			double dNow = Server.Now();
			bool bActive = t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_ACTIVE;
			bool bDone = t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_COMPLETE || t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_RETURNED;
			switch (nStatus)
			{
				case SimpleStatus.SS_CURRENT: return bActive;
				case SimpleStatus.SS_OVERDUE: return bActive && t.Props.tdOverdueTime > 0 && t.Props.tdOverdueTime < dNow;
				case SimpleStatus.SS_URGENT: return bActive && t.Props.tdUrgentTime > 0 && t.Props.tdUrgentTime < dNow;
				case SimpleStatus.SS_COMPLETE: return bDone;
				case SimpleStatus.SS_ARCHIVE: return bDone && t.Incident.nStatus != Server.INCIDENT_ACTIVE;
			}
			return false;
		}

		private bool DueMatches(double dDue)
		{
			DateTime dtDue = DateTime.FromOADate(dDue).Date, dtToday = DateTime.Today;
			switch (nDateType)
			{
				case 1: return dDue > 0 && dtDue == dtToday;
				case 2: return dDue > 0 && dtDue == DateTime.FromOADate(dDate1).Date;
				case 3: return dDue >= dDate1 && dDue <= dDate2;
				case 4: return dDue > 0 && dtDue >= dtToday.AddDays(-dDate1) && dtDue <= dtToday.AddDays(dDate2);
			}
			return true;
		}

		private bool Matches(TaskRec t)
		{
			MUTaskClass p = t.Props;
			return (string.IsNullOrEmpty(strProcess) || p.tbstrProcessName == strProcess)
				&& (string.IsNullOrEmpty(strSummary) || (p.tbstrDescription ?? "").IndexOf(strSummary, StringComparison.OrdinalIgnoreCase) >= 0)
				&& (string.IsNullOrEmpty(strStepLabel) || p.tbstrStepLabel == strStepLabel)
				&& (nPriorityStart < 0 || (p.tdwPriority >= nPriorityStart && p.tdwPriority <= nPriorityEnd))
				&& (nIncidentStart < 0 || (p.tdwIncidentNo >= nIncidentStart && p.tdwIncidentNo <= nIncidentEnd))
				&& DueMatches(p.tdOverdueTime);
		}

		private static IComparable SortKey(TaskRec t, uint nMember)
		{
			switch (nMember)
			{
				case 207: return t.Props.tbstrProcessName;
				case 208: return t.Props.tbstrDescription ?? "";
				case 209: return t.Props.tdwIncidentNo;
				case 210: return t.Props.tbstrStepLabel;
				case 211: return t.Props.tdwPriority;
				case 212: return t.Props.tdOverdueTime;
				case 213: return t.Props.tbstrAssignedToUser;
				case 214: return t.Props.tbstrUser;
				case 215: return t.Props.tdwProcessVersion;
			}
			return 0;
		}

		/// <summary>
		/// The tasks this filter selects on the server: its users' initiate tasks (simple status Init)
		/// and their tasks of the other statuses (all statuses when it names none).
		/// </summary>
		public List<TaskRec> Select(Server srv)
		{
			List<TaskRec> candidates = new List<TaskRec>();
			if (Statuses.Contains(SimpleStatus.SS_INIT))
				foreach (string strUser in Users)
					candidates.AddRange(srv.InitiateTasks(strUser));
			foreach (TaskRec t in srv.Tasks)
				if ((Users.Count == 0 || Users.Exists(u => string.Equals(u, t.Props.tbstrAssignedToUser, StringComparison.OrdinalIgnoreCase)))
					&& (Statuses.Count == 0 || Statuses.Exists(s => HasStatus(t, s))))
					candidates.Add(t);
			List<TaskRec> selected = candidates.FindAll(Matches);
			for (int i = SortOrder.Count - 1; i >= 0; i--)
			{
				KeyValuePair<uint, bool> order = SortOrder[i];
				selected = (order.Value ? selected.OrderBy(t => SortKey(t, order.Key)) : selected.OrderByDescending(t => SortKey(t, order.Key))).ToList();
			}
			return selected;
		}
	}

	public class MCUIncidentClass
	{
		public string tbstrProcessName, tbstrDescription, tbstrInitiator, tbstrHelpURL, tbstrParentTaskID;
		public uint tdwProcessVersion, tdwIncident, tdwStatus;
		public double tdElapsedTime, tdEndTime, tdStartTime, tdTimeLimit;

		public void DeSerialize(object objData)
		{
			foreach (System.Reflection.FieldInfo f in typeof(MCUIncidentClass).GetFields())
				f.SetValue(this, f.GetValue(objData));
		}
	}

	/// <summary>
	/// An incident's status and the tasks of its steps.
	/// </summary>
	public class MCUIncidentStatusClass
	{
		private static readonly byte[] m_BlankGif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");
		public uint tdwIncidentStatus;
		public object tIMUTasksRes;

		public static object Serialize(IncidentRec inc)
		{
			MCUIncidentStatusClass data = new MCUIncidentStatusClass();
			data.tdwIncidentStatus = inc.nStatus;
			MUTasksResClass tasks = new MUTasksResClass();
			tasks.DeSerialize(MUTasksResClass.Serialize(Server.Current.TasksOf(inc)));
			data.tIMUTasksRes = tasks;
			return data;
		}

		public void DeSerialize(object objData)
		{
			tdwIncidentStatus = ((MCUIncidentStatusClass)objData).tdwIncidentStatus;
			tIMUTasksRes = ((MCUIncidentStatusClass)objData).tIMUTasksRes;
		}

		/// <summary>
		/// The picture of an incident's status: a plain blank GIF for an incident that exists, null otherwise.
		/// </summary>
		public object GetGraphicalIncStatus(string strProcess, int nIncident, int nVersion)
		{
			foreach (IncidentRec inc in Server.Current.Incidents)
				if (inc.Process.strName == strProcess && inc.nNo == nIncident)
					return m_BlankGif.Clone();
			return null;
		}
	}
}
