// Stand-in for the workflow server: the processes, tasks and incidents of the in-memory server state.
using System;
using System.Collections.Generic;
using System.Xml;
using MGlobalStructsLib;

namespace WFServerStub
{
	public class StepDef
	{
		public string strID, strLabel, strRecipient, strForm, strHelpURL;
		public uint nType;
		public double dDueDays;
	}

	public class ProcessDef
	{
		public string strName, strHelpURL;
		public uint nVersion;
		public int nIndex, nNextIncident = 1;
		public List<string> Variables = new List<string>(), DataboundVariables = new List<string>();
		public List<StepDef> Steps = new List<StepDef>();
	}

	public class IncidentRec
	{
		public ProcessDef Process;
		public uint nNo, nStatus;
		public string strSummary, strInitiator;
		public double dStart, dEnd;
		public Dictionary<string, object[]> Vars = new Dictionary<string, object[]>();
		public List<string> Calls = new List<string>();
	}

	public class TaskRec
	{
		public MUTaskClass Props = new MUTaskClass();
		public ProcessDef Process;
		public StepDef Step;
		public IncidentRec Incident;
		public object objSS;
	}

	public partial class Server
	{
		public const uint STEP_BEGIN = 2, STEP_END = 3, STEP_USER = 4;
		public const uint RECIPIENT_USER = 1, RECIPIENT_GROUP = 2;
		public const uint INCIDENT_ACTIVE = 1, INCIDENT_COMPLETED = 2, INCIDENT_ABORTED = 4;

		public List<ProcessDef> Processes = new List<ProcessDef>();
		public List<TaskRec> Tasks = new List<TaskRec>();
		public List<IncidentRec> Incidents = new List<IncidentRec>();
		public Dictionary<string, KeyValuePair<string, double>> Forwards = new Dictionary<string, KeyValuePair<string, double>>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, object> TrainingStorages = new Dictionary<string, object>();
		private int m_nNextTask = 1;

		private void LoadProcesses(XmlDocument doc)
		{
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("process"))
			{
				ProcessDef proc = new ProcessDef();
				proc.strName = e.GetAttribute("name");
				proc.nVersion = Convert.ToUInt32(e.GetAttribute("version"));
				proc.strHelpURL = e.GetAttribute("help");
				proc.nIndex = Processes.Count + 1;
				foreach (XmlElement v in e.SelectNodes("variable"))
				{
					proc.Variables.Add(v.GetAttribute("name"));
					if (v.GetAttribute("databound") == "1")
						proc.DataboundVariables.Add(v.GetAttribute("name"));
				}
				foreach (XmlElement s in e.SelectNodes("step"))
				{
					StepDef step = new StepDef();
					step.strID = (proc.Steps.Count + 1).ToString();
					step.strLabel = s.GetAttribute("label");
					step.strRecipient = s.GetAttribute("recipient");
					step.strForm = s.GetAttribute("form");
					step.strHelpURL = s.GetAttribute("help");
					step.nType = proc.Steps.Count == 0 ? STEP_BEGIN : s.GetAttribute("type") == "end" ? STEP_END : STEP_USER;
					step.dDueDays = s.HasAttribute("due") ? Convert.ToDouble(s.GetAttribute("due")) : 0;
					proc.Steps.Add(step);
				}
				Processes.Add(proc);
			}
		}

		public static double Now()
		{
			return DateTime.Now.ToOADate();
		}

		public ProcessDef GetProcess(string strName)
		{
			foreach (ProcessDef proc in Processes)
				if (proc.strName == strName)
					return proc;
			throw Fail("Unknown process: " + strName);
		}

		public IncidentRec GetIncident(string strProcess, uint nNo)
		{
			foreach (IncidentRec inc in Incidents)
				if (inc.Process.strName == strProcess && inc.nNo == nNo)
					return inc;
			throw Fail("Unknown incident: " + strProcess + " " + nNo);
		}

		public string FullNameOf(string strUser)
		{
			Person p = FindPerson(strUser);
			return p == null ? strUser : p.strFullName;
		}

		private TaskRec NewTask(ProcessDef proc, StepDef step, IncidentRec inc, string strTaskID)
		{
			TaskRec t = new TaskRec();
			t.Process = proc;
			t.Step = step;
			t.Incident = inc;
			MUTaskClass p = t.Props;
			p.tbstrTaskID = strTaskID;
			p.tbstrProcessName = proc.strName;
			p.tdwProcessVersion = proc.nVersion;
			p.tbstrProcessHelpUrl = proc.strHelpURL;
			p.tbstrStepID = step.strID;
			p.tbstrStepLabel = step.strLabel;
			p.tdwStepType = step.nType;
			p.tbstrHelpURL = step.strHelpURL;
			object[] priority;
			// Without SYS_PRIORITY on the incident, every task gets priority 2.
			p.tdwPriority = inc != null && inc.Vars.TryGetValue("SYS_PRIORITY", out priority) && priority.Length > 0 && priority[0] != null ? Convert.ToUInt32(priority[0]) : 2;
			p.tdStartTime = Now();
			if (inc != null)
			{
				p.tdwIncidentNo = inc.nNo;
				p.tbstrDescription = inc.strSummary;
			}
			if (step.dDueDays != 0)
			{
				p.tdOverdueTime = p.tdStartTime + step.dDueDays;
				// Urgent is always one day before overdue; for example, a step due in 3 days is
				// urgent after 2.
				p.tdUrgentTime = p.tdOverdueTime - 1;
			}
			return t;
		}

		/// <summary>
		/// Gives the task to a user: its assignee, and the form URL that opens it for that user.
		/// </summary>
		public void AssignTo(TaskRec t, string strUser)
		{
			t.Props.tbstrAssignedToUser = strUser;
			t.Props.tbstrAssignedToUserFullName = FullNameOf(strUser);
			t.Props.tbstrFormURL = t.Step.strForm + "?TaskID=" + Uri.EscapeDataString(t.Props.tbstrTaskID) + "&UserName=" + Uri.EscapeDataString(strUser);
		}

		/// <summary>
		/// The initiate task that a process's begin step offers the user.
		/// </summary>
		public TaskRec InitiateTask(ProcessDef proc, string strUser)
		{
			// A new task is built on each call and never added to Tasks, so changes made to it are
			// lost unless it is sent.
			return UserTask(proc, proc.Steps[0], null, "S" + proc.nIndex, strUser);
		}

		private TaskRec UserTask(ProcessDef proc, StepDef step, IncidentRec inc, string strTaskID, string strUser)
		{
			TaskRec t = NewTask(proc, step, inc, strTaskID);
			t.Props.tbstrUser = strUser;
			t.Props.tbstrRecipient = strUser;
			t.Props.tbstrUserFullName = FullNameOf(strUser);
			t.Props.tdwRecipientType = RECIPIENT_USER;
			AssignTo(t, strUser);
			return t;
		}

		public List<TaskRec> InitiateTasks(string strUser)
		{
			List<TaskRec> tasks = new List<TaskRec>();
			foreach (ProcessDef proc in Processes)
				tasks.Add(InitiateTask(proc, strUser));
			return tasks;
		}

		/// <summary>
		/// A task by its ID; an initiate task (S…) is made for the user.
		/// </summary>
		public TaskRec GetTask(string strTaskID, string strUser)
		{
			if (strTaskID != null && strTaskID.StartsWith("S"))
				foreach (ProcessDef proc in Processes)
					if ("S" + proc.nIndex == strTaskID)
						return InitiateTask(proc, strUser);
			foreach (TaskRec t in Tasks)
				if (t.Props.tbstrTaskID == strTaskID)
					return t;
			throw Fail("Unknown task: " + strTaskID);
		}

		/// <summary>
		/// Activates a step of an incident for its recipient (or the one given): a group's task waits in
		/// the group's queue, a user's goes to the user or to whom the user forwards future tasks.
		/// </summary>
		public TaskRec Activate(IncidentRec inc, StepDef step, string strRecipient)
		{
			TaskRec t = NewTask(inc.Process, step, inc, "T" + m_nNextTask++);
			string strTo = string.IsNullOrEmpty(strRecipient) ? step.strRecipient : strRecipient;
			t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_ACTIVE;
			if (FindPerson(strTo) == null && MembersOf(strTo).Count > 0)
			{
				t.Props.tdwRecipientType = RECIPIENT_GROUP;
				t.Props.tdwStatus = (uint)TaskStatus.TASK_STATUS_INQUEUE;
				t.Props.tbstrRecipient = strTo;
				t.Props.tbstrUser = strTo;
				t.Props.tbstrUserFullName = strTo;
				AssignTo(t, strTo);
			}
			else
			{
				Person p = GetPerson(strTo);
				t.Props.tdwRecipientType = RECIPIENT_USER;
				t.Props.tbstrRecipient = p.strName;
				t.Props.tbstrUser = p.strName;
				t.Props.tbstrUserFullName = p.strFullName;
				KeyValuePair<string, double> fwd;
				// A forward with a date of 0 never expires; otherwise it holds until that OLE date
				// has passed.
				bool bForward = Forwards.TryGetValue(p.strName, out fwd) && (fwd.Value == 0 || fwd.Value >= Now());
				AssignTo(t, bForward ? fwd.Key : p.strName);
			}
			foreach (string strVar in inc.Process.DataboundVariables)
			{
				MUDataboundColClass col = new MUDataboundColClass();
				col.tbstrColumnName = strVar;
				object[] values;
				col.tvrValue = inc.Vars.TryGetValue(strVar, out values) && values.Length > 0 ? values[0] : null;
				t.Props.DBColumns.Add(col);
			}
			t.Props.tdwDataBoundCols = (uint)t.Props.DBColumns.Count;
			Tasks.Add(t);
			return t;
		}

		/// <summary>
		/// Sends a task: an initiate task starts an incident; a step's task completes and activates the
		/// next step; after the last step the incident completes. Gives back the incident number.
		/// </summary>
		public uint Send(TaskRec t, Dictionary<string, object[]> vars)
		{
			IncidentRec inc = t.Incident;
			if (inc == null)
			{
				inc = new IncidentRec();
				inc.Process = t.Process;
				inc.nNo = (uint)t.Process.nNextIncident++;
				inc.nStatus = INCIDENT_ACTIVE;
				inc.strInitiator = t.Props.tbstrAssignedToUser;
				inc.dStart = Now();
				Incidents.Add(inc);
				TaskRec begin = UserTask(t.Process, t.Step, inc, "T" + m_nNextTask++, t.Props.tbstrAssignedToUser);
				Tasks.Add(begin);
				t = begin;
			}
			Commit(inc, vars);
			t.Props.tbstrDescription = inc.strSummary;
			Complete(t, TaskStatus.TASK_STATUS_COMPLETE);
			int nNext = t.Process.Steps.IndexOf(t.Step) + 1;
			if (nNext < t.Process.Steps.Count && t.Process.Steps[nNext].nType != STEP_END)
				Activate(inc, t.Process.Steps[nNext], null);
			else
			{
				inc.nStatus = INCIDENT_COMPLETED;
				inc.dEnd = Now();
			}
			return inc.nNo;
		}

		/// <summary>
		/// Returns a task: it completes as returned and the previous step is activated again
		/// (the begin step for the incident's initiator).
		/// </summary>
		public void Return(TaskRec t, Dictionary<string, object[]> vars)
		{
			int nIndex = t.Process.Steps.IndexOf(t.Step);
			if (t.Incident == null || nIndex < 1)
				throw Fail("Only a step's task of an incident can be returned");
			Commit(t.Incident, vars);
			Complete(t, TaskStatus.TASK_STATUS_RETURNED);
			StepDef prev = t.Process.Steps[nIndex - 1];
			Activate(t.Incident, prev, prev.nType == STEP_BEGIN ? t.Incident.strInitiator : null);
		}

		/// <summary>
		/// Refuses a task that is completed, returned, aborted or deleted.
		/// </summary>
		public void CheckOpen(TaskRec t)
		{
			TaskStatus nStatus = (TaskStatus)t.Props.tdwStatus;
			if (nStatus == TaskStatus.TASK_STATUS_COMPLETE || nStatus == TaskStatus.TASK_STATUS_RETURNED || nStatus == TaskStatus.TASK_STATUS_ABORTED
				|| (t.Incident != null && !Tasks.Contains(t)))
				throw Fail("The task " + t.Props.tbstrTaskID + " is no longer open");
		}

		/// <summary>
		/// Refuses an incident that is completed or aborted.
		/// </summary>
		public void CheckRunning(IncidentRec inc)
		{
			if (inc.nStatus != INCIDENT_ACTIVE)
				throw Fail("The incident " + inc.nNo + " is no longer running");
		}

		public void Complete(TaskRec t, TaskStatus nStatus)
		{
			t.Props.tdwStatus = (uint)nStatus;
			t.Props.tdCompleteTime = Now();
		}

		public void Commit(IncidentRec inc, Dictionary<string, object[]> vars)
		{
			if (inc == null)
				return;
			foreach (KeyValuePair<string, object[]> v in vars)
				inc.Vars[v.Key] = (object[])v.Value.Clone();
			object[] summary;
			if (inc.Vars.TryGetValue("SYS_SUMMARY", out summary) && summary.Length > 0 && summary[0] != null)
				inc.strSummary = summary[0].ToString();
		}

		/// <summary>
		/// The groups (and job function groups) whose queues the user works from.
		/// </summary>
		public bool InQueueOf(TaskRec t, string strUser)
		{
			if (t.Props.tdwStatus != (uint)TaskStatus.TASK_STATUS_INQUEUE)
				return false;
			foreach (Person p in MembersOf(t.Props.tbstrRecipient))
				if (string.Equals(p.strName, strUser, StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		public List<TaskRec> TasksOf(IncidentRec inc)
		{
			return Tasks.FindAll(t => t.Incident == inc);
		}

		public StepDef GetStep(ProcessDef proc, string strLabel)
		{
			StepDef step = proc.Steps.Find(s => s.strLabel == strLabel);
			if (step == null)
				throw Fail("Unknown step: " + strLabel);
			return step;
		}

		private static bool IsOpen(TaskRec t)
		{
			return t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_ACTIVE || t.Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_INQUEUE;
		}

		/// <summary>
		/// Aborts the open tasks of an incident's step.
		/// </summary>
		public void AbortStep(IncidentRec inc, string strLabel)
		{
			GetStep(inc.Process, strLabel);
			foreach (TaskRec t in TasksOf(inc))
				if (t.Step.strLabel == strLabel && IsOpen(t))
					Complete(t, TaskStatus.TASK_STATUS_ABORTED);
		}

		public void AbortIncident(IncidentRec inc)
		{
			CheckRunning(inc);
			foreach (TaskRec t in TasksOf(inc))
				if (IsOpen(t))
					Complete(t, TaskStatus.TASK_STATUS_ABORTED);
			inc.nStatus = INCIDENT_ABORTED;
			inc.dEnd = Now();
		}

		public void DeleteIncident(IncidentRec inc)
		{
			if (inc.nStatus == INCIDENT_ACTIVE)
				throw Fail("A running incident cannot be deleted");
			Tasks.RemoveAll(t => t.Incident == inc);
			Incidents.Remove(inc);
		}

		/// <summary>
		/// A step's status in an incident (UServLib.WFSTEP_STATUS): running while one of its tasks is open,
		/// else as its last task ended; not activated when it has none.
		/// </summary>
		public int StepStatus(IncidentRec inc, string strLabel)
		{
			GetStep(inc.Process, strLabel);
			List<TaskRec> tasks = TasksOf(inc).FindAll(t => t.Step.strLabel == strLabel);
			if (tasks.Count == 0)
				return 0;
			if (tasks.Exists(IsOpen))
				return 1;
			return tasks[tasks.Count - 1].Props.tdwStatus == (uint)TaskStatus.TASK_STATUS_ABORTED ? 4 : 2;
		}

		public MCUIncidentClass Snapshot(IncidentRec inc)
		{
			MCUIncidentClass data = new MCUIncidentClass();
			data.tbstrProcessName = inc.Process.strName;
			data.tdwProcessVersion = inc.Process.nVersion;
			data.tdwIncident = inc.nNo;
			data.tbstrDescription = inc.strSummary;
			data.tbstrInitiator = inc.strInitiator;
			data.tbstrHelpURL = inc.Process.strHelpURL;
			data.tbstrParentTaskID = "";
			data.tdwStatus = inc.nStatus;
			data.tdStartTime = inc.dStart;
			data.tdEndTime = inc.dEnd;
			// In OLE days: an incident started 1.5 days ago and still running shows 1.5.
			data.tdElapsedTime = (inc.dEnd == 0 ? Now() : inc.dEnd) - inc.dStart;
			return data;
		}
	}
}
