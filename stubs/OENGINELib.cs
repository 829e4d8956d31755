// Stand-in for the workflow server's COM library OENGINELib (the engine's process, step, incident and task objects).
using System;

namespace OENGINELib
{
	public interface Task { }

	public class ProcessdbClass
	{
		public void LoadLatestMapRecord(string strProcess, bool bReadOnly) { throw new NotImplementedException(); }
		public void GetProperty(string strName, ref object objValue) { throw new NotImplementedException(); }
	}

	public class WfVarsClass
	{
		public void LoadVarsFromVariant(object objVars) { throw new NotImplementedException(); }
		public void GetNextVariableName(ref int nIndex, ref string strName) { throw new NotImplementedException(); }
	}

	public class StepdbClass
	{
		public void GetStepLabels(string strProcess, int nVersion, ref object objLabels) { throw new NotImplementedException(); }
	}

	public class IncidentClass : UServLib.IIncident
	{
		public int EventForContext;
		public Task TaskForContext;

		public void FindIncident(string strProcess, int nIncident, bool bReadOnly) { throw new NotImplementedException(); }
		public void GetStepStatus(string strStepLabel, string strStepId, ref int nStatus, ref int nFlags) { throw new NotImplementedException(); }
		public object GetTask(string strTaskId, bool bReadOnly) { throw new NotImplementedException(); }
	}

	public class TaskClass : Task, UServLib.ITask
	{
		public int EventForContext;

		public void SetEvalInfoForEvent(int nEvent, DateTime dtEvent, object objEvalInfo) { throw new NotImplementedException(); }
	}
}
