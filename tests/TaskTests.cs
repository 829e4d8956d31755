/*
 * Tests the task, task list and assignment calls, following Expense tasks from the initiate task
 * S1 through Request, Check and Approve. Var builds a Variable whose value is the array of its
 * arguments. Start, also used by IncidentTests, returns the new incident number. The tests expect
 * incident numbers to restart at 1 in every test, as each test reloads the seed.
 */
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
			// With no values, the variable holds an empty array; the first test relies on this to
			// make a Send fail.
			v.objVariableValue = values;
			return v;
		}

		/// <summary>
		/// Starts an Expense incident as acc; its Check task then waits in the Approvers' queue.
		/// </summary>
		internal static int Start(string strSummary, int nAmount)
		{
			Task init = new Task();
			// S1 names the initiate task of the first process, Expense, offered to acc.
			Assert.True(init.InitializeFromInitiateTaskId("acc", "S1"));
			int nIncident = 0;
			string strError;
			// Send writes the number of the incident it started into nIncident.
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
			// The form URL is the step's form with the task ID and the assigned user added as
			// query values.
			Assert.Equal("Request.aspx?TaskID=S1&UserName=acc", strUrl);
			Assert.True(init.GetStepHelpURL(out strUrl));
			Assert.Equal("help/request.htm", strUrl);
			Assert.True(init.GetProcessHelpURL(out strUrl));
			Assert.Equal("help/expense.htm", strUrl);
			Assert.True(init.SetVariableValue("NOTE", "taxi", out strError));
			Assert.True(init.SetVariableValues("ITEMS", new object[] { "a", "b" }, out strError));
			int nIncident = 0;
			Assert.False(init.Send(new[] { Var("ITEMS") }, "memo", "Taxi fares", ref nIncident, out strError));
			// Sending an empty ITEMS list fails and starts no incident, so the next Send still
			// gets number 1.
			Assert.Equal("!SetVars2SS", strError);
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
			// Index 2 appends "c" to the two-item ITEMS list, which Approve later sees as a, b, c.
			Assert.True(check.SetVariableValueAtIndex("ITEMS", "c", 2, out strError));
			check.nPriority = 1;
			// Setting a property on a Task that was never initialized throws.
			Assert.ThrowsAny<Exception>(() => { new Task().strSummary = "no task"; });
			Assert.True(check.Send(null, "ok", "Taxi fares", ref nIncident, out strError));

			Tasklist list = new Tasklist();
			TasklistFilter filter = new TasklistFilter();
			filter.strArrUserName = new[] { "fin" };
			filter.nFiltersMask = Filters.nFilter_Current;
			// Start and end of 1 select only tasks of priority exactly 1, which Approve has after
			// Check's priority was set to 1.
			filter.nPriorityStart = filter.nPriorityEnd = 1;
			Assert.True(list.LoadFilteredTasks(filter));
			Task approve = list.GetFirstTask();
			Assert.Equal("Approve", approve.strStepName);
			Assert.Equal(1, approve.nPriority);
			Assert.Equal("AMOUNT", approve.DataBoundColumns.Single().strColumnName);
			// AMOUNT is the only databound column, and its value is the one sent when the incident
			// started.
			Assert.Equal(120, approve.DataBoundColumns[0].objColumnValue);
			Variable[] all;
			Assert.True(approve.GetAllTaskVariables(out all, out strError));
			Assert.Equal(new object[] { "a", "b", "c" }, all.Single(v => v.strVariableName == "ITEMS").objVariableValue);
			Assert.True(approve.Send(null, null, null, ref nIncident, out strError));
			// Approve is the last step before End, so sending it completes the incident.
			Assert.Equal(WFServerStub.Server.INCIDENT_COMPLETED, WFServerStub.Server.Current.Incidents[0].nStatus);
			Assert.Equal(1u, WFServerStub.Server.Current.Tasks.Single(t => t.Props.tbstrTaskID == check.strTaskId).Props.tdwPriority);
			Incident done = new Incident();
			Assert.True(done.LoadIncident("Expense", 1));
			Assert.False(done.AbortIncident("acc", "late", out strError));
			Assert.False(done.DirectActivateStep("Approve"));
			Assert.Equal(WFServerStub.Server.INCIDENT_COMPLETED, WFServerStub.Server.Current.Incidents[0].nStatus);
			// The refused abort and activation add no task: incident 1 keeps its Request, Check
			// and Approve tasks only.
			Assert.Equal(3, WFServerStub.Server.Current.Tasks.Count(t => t.Props.tdwIncidentNo == 1));
			Assert.False(new Task().InitializeFromNextQueueTask("acc", out strError));
			// acc is not an Approvers member, so the remaining queued Check task of incident 2 is
			// not offered to acc.
			Assert.Equal("The server returned no task.", strError);
		}
	
		[Fact]
		public void AssignmentMovesTasksBetweenQueueAndUsers()
		{
			Start("Taxi", 1);
			Start("Hotel", 2);
			Tasklist queue = new Tasklist();
			Assert.True(queue.LoadQueueTasks("cash"));
			Task check = queue.GetFirstTask();
			Assert.Equal("Approvers", check.strGroupName);
			string strAssigned, strError;
			object objAmount;
			Task reused = Open(queue.GetAt(1).strTaskId);
			reused.GetVariableValue("AMOUNT", out objAmount, out strError);
			Assert.True(reused.InitializeFromTaskId(check.strTaskId));
			reused.GetVariableValue("AMOUNT", out objAmount, out strError);
			// Reinitializing a used Task object reloads its variables: AMOUNT is now the first
			// incident's 1, not the second's 2.
			Assert.Equal(1, objAmount);
			Assert.True(check.AssignQueueTask("cash", out strAssigned, out strError));
			Assert.Equal("cash", Open(check.strTaskId).strAssignedToUser);
			Assert.True(Open(check.strTaskId).PutTaskInQueue(out strError));
			// Back in the queue, the task's assignee is the group name again.
			Assert.Equal("Approvers", Open(check.strTaskId).strAssignedToUser);

			Task taken = new Task();
			Assert.True(taken.InitializeFromNextQueueTask("fin", out strError));
			Assert.True(taken.AssignTask("acc"));
			Task assigned = Open(taken.strTaskId);
			Assert.Equal("acc", assigned.strAssignedToUser);
			Assert.Equal("Approvers", assigned.strRecipient);
			// Only the recipient, here the Approvers group, may take the task back, not the user
			// it was assigned to.
			Assert.Equal("Only the original recipient can take back the task.", Assert.Throws<Exception>(() => assigned.TakeBack("acc")).Message);
			Assert.True(assigned.TakeBack("Approvers"));
			Assert.Equal("Approvers", Open(taken.strTaskId).strAssignedToUser);
			Assert.True(Open(taken.strTaskId).DeleteTask());
			// A deleted task can no longer be loaded by its ID.
			Assert.False(new Task().InitializeFromTaskId(taken.strTaskId));

			User fin, acc;
			new OrgChart().FindUser("fin", null, 0, out fin);
			new OrgChart().FindUser("acc", null, 0, out acc);
			Assert.True(new Task().InitializeFromNextQueueTask("fin", out strError));
			Assert.True(fin.AssignAllCurrentTasks("cash"));
			TasklistFilter filter = new TasklistFilter();
			filter.strArrUserName = new[] { "cash" };
			filter.nFiltersMask = Filters.nFilter_Current;
			Tasklist list = new Tasklist();
			list.LoadFilteredTasks(filter);
			// fin's one current task, the queued Check just taken, now belongs to cash alone.
			Assert.Equal(1, list.GetTasksCount());

			// An end time of 0 forwards fin's future tasks with no end.
			Assert.True(fin.AssignAllFutureTasks("acc", 0));
			int nIncident = 0;
			Assert.True(list.GetFirstTask().Send(null, null, null, ref nIncident, out strError));
			Assert.Equal("acc", WFServerStub.Server.Current.Tasks.Last().Props.tbstrAssignedToUser);
			// The forwarded Approve task is assigned to acc, while fin stays its user.
			Assert.Equal("fin", WFServerStub.Server.Current.Tasks.Last().Props.tbstrUser);
			// An end time already past is accepted; the stub's Activate would not forward to such
			// an entry.
			Assert.True(fin.AssignAllFutureTasks("cash", DateTime.Now.AddDays(-1).ToOADate()));
			// Forwarding to an unknown user throws a COMException.
			Assert.Throws<System.Runtime.InteropServices.COMException>(() => acc.AssignAllCurrentTasks("nobody"));
		}

		[Fact]
		public void ReturnSaveRefreshAbortAndSendFrom()
		{
			Start("Taxi", 1);
			string strError;
			Task check = new Task();
			check.InitializeFromNextQueueTask("cash", out strError);
			Assert.True(check.SetAllTaskVariables(new[] { Var("NOTE", "saved") }, out strError));
			Assert.True(check.Save(null, out strError));
			Assert.True(check.SetVariableValue("NOTE", "dropped", out strError));
			Assert.True(check.Refresh(null, out strError));
			object objNote;
			check.GetVariableValue("NOTE", out objNote, out strError);
			// Save commits "saved" to the incident, and Refresh discards the unsaved "dropped".
			Assert.Equal("saved", objNote);

			// Returning Check reactivates the begin step Request for the incident's initiator,
			// acc, with the returned NOTE.
			Assert.True(check.Return(new[] { Var("NOTE", "receipt missing") }, "back", null, out strError));
			TasklistFilter filter = new TasklistFilter();
			filter.strArrUserName = new[] { "acc" };
			filter.nFiltersMask = Filters.nFilter_Current;
			Tasklist list = new Tasklist();
			list.LoadFilteredTasks(filter);
			Task request = list.GetFirstTask();
			Assert.Equal("Request", request.strStepName);
			Assert.Equal("Request.aspx?TaskID=" + request.strTaskId + "&UserName=acc", request.strFormUrl);
			request.GetVariableValue("NOTE", out objNote, out strError);
			Assert.Equal("receipt missing", objNote);
			Assert.Equal((int)MGlobalStructsLib.TaskStatus.TASK_STATUS_RETURNED, Open(check.strTaskId).nTaskStatus);
			// A returned task is closed, so it can no longer be saved.
			Assert.False(check.Save(null, out strError));

			int nIncident = 0;
			Assert.True(request.SendFrom("cash", null, null, null, ref nIncident, out strError));
			// Sending the returned Request continues the same incident 1 and queues Check again.
			Assert.Equal(1, nIncident);
			Task again = new Task();
			again.InitializeFromNextQueueTask("fin", out strError);
			Assert.Equal("Check", again.strStepName);
			Assert.True(again.Abort(out strError));
			Assert.Equal((int)MGlobalStructsLib.TaskStatus.TASK_STATUS_ABORTED, Open(again.strTaskId).nTaskStatus);
			Assert.False(again.Abort(out strError));
			// An aborted task is closed: a second abort and a return both fail.
			Assert.False(Open(again.strTaskId).Return(null, null, null, out strError));
		}

		[Fact]
		public void TasksKeepSpreadsheetAndStorages()
		{
			Start("Taxi", 1);
			string strError;
			Task check = new Task();
			check.InitializeFromNextQueueTask("cash", out strError);
			object objSS, objTraining, objAgain, objTemplate;
			Assert.True(check.GetLocalSS(out objSS));
			// No local spreadsheet is set until SetLocalSS is called.
			Assert.Null(objSS);
			byte[] sheet = { 1, 2, 3 };
			Assert.True(check.SetLocalSS(sheet));
			Assert.True(Open(check.strTaskId).GetLocalSS(out objSS));
			// The task keeps the same array object it was given, even when it is loaded anew by
			// ID.
			Assert.Same(sheet, objSS);
			Assert.True(check.GetTrainingStorage("Check", out objTraining));
			Assert.True(check.GetTrainingStorage("Check", out objAgain));
			Assert.NotNull(objTraining);
			// Repeated requests for one step's training storage give back the same object.
			Assert.Same(objTraining, objAgain);
			Assert.True(Open(check.strTaskId).GetTemplateStorage("Check", out objTemplate));
		}
	}
}
