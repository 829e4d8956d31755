// Stand-in for the workflow server's COM library OENGINELib (the engine's process, step, incident and task objects).
using System;
using WFServerStub;

namespace OENGINELib
{
	public interface Task { }

	public class ProcessdbClass
	{
		private ProcessDef m_proc;

		public void LoadLatestMapRecord(string strProcess, bool bReadOnly) { m_proc = Server.Current.GetProcess(strProcess); }

		/// <summary>
		/// GLOBALDATA: the process's declared variables.
		/// </summary>
		public void GetProperty(string strName, ref object objValue)
		{
			if (strName != "GLOBALDATA")
				throw Server.Fail("Unknown process property: " + strName);
			objValue = m_proc.Variables.ToArray();
		}
	}

	public class WfVarsClass
	{
		private string[] m_names;

		public void LoadVarsFromVariant(object objVars) { m_names = (string[])objVars; }

		/// <summary>
		/// The variable at nIndex, moving nIndex on; nIndex stays as it is after the last one.
		/// </summary>
		public void GetNextVariableName(ref int nIndex, ref string strName)
		{
			if (nIndex < m_names.Length)
				strName = m_names[nIndex++];
		}
	}

	public class StepdbClass
	{
		public void GetStepLabels(string strProcess, int nVersion, ref object objLabels)
		{
			ProcessDef proc = Server.Current.GetProcess(strProcess);
			if (proc.nVersion != nVersion)
				throw Server.Fail("Unknown version " + nVersion + " of " + strProcess);
			objLabels = proc.Steps.ConvertAll(s => s.strLabel).ToArray();
		}
	}

	/// <summary>
	/// The engine's incident, created for an event.
	/// </summary>
	public class IncidentClass : UServLib.IIncident
	{
		internal IncidentRec m_inc;
		public int EventForContext;
		public Task TaskForContext;

		public void FindIncident(string strProcess, int nIncident, bool bReadOnly) { m_inc = Server.Current.GetIncident(strProcess, (uint)nIncident); }

		public void GetStepStatus(string strStepLabel, string strStepId, ref int nStatus, ref int nFlags)
		{
			nStatus = Server.Current.StepStatus(m_inc, strStepLabel);
			nFlags = 0;
		}

		public object GetTask(string strTaskId, bool bReadOnly)
		{
			TaskRec t = Server.Current.GetTask(strTaskId, null);
			if (t.Incident != m_inc)
				throw Server.Fail("The task is not one of the incident's");
			TaskClass task = new TaskClass();
			task.m_task = t;
			return task;
		}
	}

	public class TaskClass : Task, UServLib.ITask
	{
		internal TaskRec m_task;
		internal object[] EvalInfo;
		public int EventForContext;

		public void SetEvalInfoForEvent(int nEvent, DateTime dtEvent, object objEvalInfo) { EvalInfo = new object[] { nEvent, dtEvent, objEvalInfo }; }
	}
}
