// Stand-in for the workflow server's COM library UMSERVLib (miscellaneous server calls).
using System;

namespace UMSERVLib
{
	public interface ITaskInfo { }

	public interface IRIncidentInfo { }

	public class UMiscServClass
	{
		public void CallDotNetCodeForIncidentET(byte nType, ushort nFlags, uint nEvent, IRIncidentInfo objIncident, object objBlob, ref object objRet) { throw new NotImplementedException(); }
		public void CallDotNetCodeForTaskET(byte nType, ushort nFlags, uint nEvent, ITaskInfo objTask, IRIncidentInfo objIncident, object objBlob, ref object objRet) { throw new NotImplementedException(); }
		public void CallWebServiceForIncidentET(byte nType, ushort nFlags, uint nEvent, IRIncidentInfo objIncident, object objBlob, ref object objRet) { throw new NotImplementedException(); }
	}
}
