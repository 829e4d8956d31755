// Stand-in for the workflow server's COM library UMSERVLib (miscellaneous server calls).
using UServLib;

namespace UMSERVLib
{
	public interface ITaskInfo { }

	public interface IRIncidentInfo { }

	/// <summary>
	/// Calls of .NET code and web services for an event: recorded on the incident; no code runs here.
	/// </summary>
	public class UMiscServClass
	{
		private static void Record(string strKind, uint nEvent, IRIncidentInfo objIncident, ITaskInfo objTask, object objBlob)
		{
			string strTask = objTask == null ? "" : ((WFSIncInfoClass)objTask).m_task.Props.tbstrTaskID;
			((WFSIncidentClass)objIncident).m_inc.Calls.Add(strKind + ":" + nEvent + ":" + strTask + ":" + ((byte[])objBlob).Length);
		}

		/// <summary>
		/// objRet is left as passed in, so no result comes back from these calls.
		/// </summary>
		public void CallDotNetCodeForIncidentET(byte nType, ushort nFlags, uint nEvent, IRIncidentInfo objIncident, object objBlob, ref object objRet) { Record("DotNet", nEvent, objIncident, null, objBlob); }
		public void CallDotNetCodeForTaskET(byte nType, ushort nFlags, uint nEvent, ITaskInfo objTask, IRIncidentInfo objIncident, object objBlob, ref object objRet) { Record("DotNet", nEvent, objIncident, objTask, objBlob); }
		public void CallWebServiceForIncidentET(byte nType, ushort nFlags, uint nEvent, IRIncidentInfo objIncident, object objBlob, ref object objRet) { Record("WebService", nEvent, objIncident, null, objBlob); }
	}
}
