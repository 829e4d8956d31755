using System;
using System.Linq;
using Rensatix.OC;
using Rensatix.WFServer;
using Xunit;

namespace ObsaLix.Tests
{
	public class TaskTests : SeededTest
	{
		internal static Variable Var(string strName, params object[] values)
		{
			Variable v = new Variable();
			v.strVariableName = strName;
			v.objVariableValue = values;
			return v;
		}

		/// <summary>
		/// Starts an Expense incident as acc; its Check task then waits in the Approvers' queue.
		/// </summary>
		internal static int Start(string strSummary, int nAmount)
		{
			Task init = new Task();
			Assert.True(init.InitializeFromInitiateTaskId("acc", "S1"));
			int nIncident = 0;
			string strError;
			Assert.True(init.Send(new[] { Var("AMOUNT", nAmount) }, "please", strSummary, ref nIncident, out strError));
			return nIncident;
		}

		internal static Task Open(string strTaskId)
		{
			Task task = new Task();
			Assert.True(task.InitializeFromTaskId(strTaskId));
			return task;
		}

		[Fact]
		public void InitiateTaskStartsAnIncidentThatMovesStepByStep()
		{
			Task init = new Task();
			Assert.True(init.InitializeFromInitiateTaskId("acc", "S1"));
			Assert.Equal("Request", init.strStepName);
			Assert.Equal("acc", init.strAssignedToUser);
			string strUrl, strError;
			Assert.True(init.ExtractFormURL(out strUrl));
			Assert.Equal("Request.aspx?TaskID=S1&UserName=acc", strUrl);
			Assert.True(init.GetStepHelpURL(out strUrl));
			Assert.Equal("help/request.htm", strUrl);
			Assert.True(init.GetProcessHelpURL(out strUrl));
			Assert.Equal("help/expense.htm", strUrl);
			Assert.True(init.SetVariableValue("NOTE", "taxi", out strError));
			Assert.True(init.SetVariableValues("ITEMS", new object[] { "a", "b" }, out strError));
			int nIncident = 0;
			Assert.True(init.Send(new[] { Var("AMOUNT", 120) }, "memo", "Taxi fares", ref nIncident, out strError));
			Assert.Equal(1, nIncident);
			Assert.Equal(2, Start("Hotel", 300));

			// the Check step's task waits in the Approvers' queue until a member takes it
			string strNext;
			Task check = new Task();
			Assert.True(check.InitializeFromNextQueueTask("cash", out strError));
			Assert.Equal("Check", check.strStepName);
			Assert.Equal("cash", check.strAssignedToUser);
			Assert.Equal(1, check.nIncidentNo);
			Assert.Equal("Taxi fares", check.strSummary);
			Assert.Equal("Check.aspx?TaskID=" + check.strTaskId + "&UserName=cash", check.strFormUrl);
			object objValue;
			object[] values;
			Assert.True(check.GetVariableValue("NOTE", out objValue, out strError));
			Assert.Equal("taxi", objValue);
			Assert.True(check.GetVariableValues("ITEMS", out values, out strError));
			Assert.Equal(new object[] { "a", "b" }, values);
			Assert.True(check.GetVariableValueAtIndex("ITEMS", 1, out objValue, out strError));
			Assert.Equal("b", objValue);
			Assert.False(check.GetVariableValue("NOPE", out objValue, out strError));
			Assert.True(check.SetVariableValueAtIndex("ITEMS", "c", 2, out strError));
			check.nPriority = 1;
			Assert.True(check.Send(null, "ok", "Taxi fares", ref nIncident, out strError));

			Tasklist list = new Tasklist();
			TasklistFilter filter = new TasklistFilter();
			filter.strArrUserName = new[] { "fin" };
			filter.nFiltersMask = Filters.nFilter_Current;
			Assert.True(list.LoadFilteredTasks(filter));
			Task approve = list.GetFirstTask();
			Assert.Equal("Approve", approve.strStepName);
			Assert.Equal(2, approve.nPriority);
			Assert.Equal("AMOUNT", approve.DataBoundColumns.Single().strColumnName);
			Assert.Equal(120, approve.DataBoundColumns[0].objColumnValue);
			Variable[] all;
			Assert.True(approve.GetAllTaskVariables(out all, out strError));
			Assert.Equal(new object[] { "a", "b", "c" }, all.Single(v => v.strVariableName == "ITEMS").objVariableValue);
			Assert.True(approve.Send(null, null, null, ref nIncident, out strError));
			Assert.Equal(WFServerStub.Server.INCIDENT_COMPLETED, WFServerStub.Server.Current.Incidents[0].nStatus);
			Assert.Equal(1u, WFServerStub.Server.Current.Tasks.Single(t => t.Props.tbstrTaskID == check.strTaskId).Props.tdwPriority);
			Assert.False(new Task().InitializeFromNextQueueTask("acc", out strError));
			Assert.Equal("The server returned no task.", strError);
		}
	}
}
